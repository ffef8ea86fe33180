/*
 * Builds on the MDM error handling and changes two cases: an offline container and an ownership
 * mismatch both return null at once, with no dialog and no further checks, before any logic in the
 * parent classes runs.
 */
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Vallalor.Babel.Validating.ErrorHandler
{
    public class Mdm4POValidationErrorHandler : MdmValidationErrorHandler
    {
        public Mdm4POValidationErrorHandler(ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager, ILoggingService log)
            : base(session, sessionService, dialog, manager, log)
        { }

        public override Task<HandleValidationErrorException> HandleContainerOffline(IContainer container, string message, string caption, List<string> messages)
        {
            return null;
        }
      
        protected override Task<HandleValidationErrorException> HandleOwnershipMismatch(IContainer container, string message, string caption, List<string> messages)
        {
            return null;
        }
    }
}
