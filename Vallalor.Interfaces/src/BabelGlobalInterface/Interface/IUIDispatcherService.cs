/*
 * Runs a synchronous action, or an awaitable function, on the main UI thread.
 */
using System;
using System.Threading.Tasks;

namespace BabelGlobalInterface.Interface
{
    public interface IUIDispatcherService
    {
        void BeginInvokeOnMainThread(Action action);
        Task BeginInvokeOnMainThreadAsync(Func<Task> func);
    }
}
