/*
 * Groups a logging service, a dialog service, a resource manager, a session and a navigator behind
 * one interface whose members are all get-only.
 */
using BabelGlobalInterface.Interface;
using Vallalor.Babel;
using Vallalor.Babel.Interface;

namespace PellaLix.Session.Service.Extensions
{
    public interface IWasCallContext
    {
        ILoggingService Logger { get; }

        IDialogService DialogService { get; }

        IBabelResourceManager Manager { get; }

        ISession Session { get; }

        INavigator Navigator { get; }
    }
}
