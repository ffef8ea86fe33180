/*
 * Runs work on the application's UI dispatcher, calling it inline when already on that thread and
 * queuing it otherwise.
 */
using BabelGlobalInterface.Interface;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using System;
using System.Threading.Tasks;

namespace Vallalor.Babel.Util;

public class UIDispatcherService : IUIDispatcherService
{
    [Inject]
    public UIDispatcherService() { }

    public void BeginInvokeOnMainThread(Action action)
    {
        var dispatcher = Microsoft.Maui.Controls.Application.Current.Dispatcher;
        if (dispatcher.IsDispatchRequired)
        {
            // Queued without waiting, so the caller may continue before action runs.
            dispatcher.Dispatch(action);
        }
        else
        {
            action();
        }
    }

    public Task BeginInvokeOnMainThreadAsync(Func<Task> func)
    {
        var dispatcher = Microsoft.Maui.Controls.Application.Current.Dispatcher;
        if (dispatcher.IsDispatchRequired)
        {
            // The returned task completes when func's task does, whether it was dispatched or
            // called inline.
            return dispatcher.DispatchAsync(func);
        }
        else
        {
            return func();
        }
    }
}
