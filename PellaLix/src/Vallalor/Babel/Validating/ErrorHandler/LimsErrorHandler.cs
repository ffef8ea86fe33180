/*
 * Uses the default validation error handling unchanged, only handing its five services to
 * DefaultValidationErrorHandler.
 */
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Interface;

namespace Vallalor.Babel.Validating.ErrorHandler
{
    internal class LimsErrorHandler : DefaultValidationErrorHandler
    {
        public LimsErrorHandler(ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager, ILoggingService log)
            : base(session, sessionService, dialog, manager, log)
        { }
    }
}
