/*
 * Lets bundle maintenance skip company-code and plant mismatches when the user's
 * UPDATE_CYL_ON_BUNDLE_MAINT parameter is active. In that case both handlers return null without a
 * dialog; otherwise they defer to the MDM handler.
 */
using Vallalor.Babel.BO;
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Interface;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Vallalor.Babel.Validating.ErrorHandler
{
    public class MdmBundleMaintenanceErrorHandler : MdmValidationErrorHandler
    {
        public MdmBundleMaintenanceErrorHandler(ISession session, IBabelSessionService sessionService, IDialogService dialog,
                                                IBabelResourceManager manager, ILoggingService log)
            : base(session, sessionService, dialog, manager, log)
        { }

        public override async Task<HandleValidationErrorException> HandleWrongCompanyCode(IContainer container, string message, string caption, List<string> messages)
        {
            // The same parameter gates both overrides, so turning it on relaxes the company-code
            // and plant checks together.
            if (session.User.ParameterActive("UPDATE_CYL_ON_BUNDLE_MAINT"))
                return null;

            return await base.HandleWrongCompanyCode(container, message, caption, messages);
        }

        public override async Task<HandleValidationErrorException> HandleWrongPlant(IContainer container, string message, string caption, List<string> messages)
        {
            if (session.User.ParameterActive("UPDATE_CYL_ON_BUNDLE_MAINT"))
                return null;

            return await base.HandleWrongPlant(container, message, caption, messages);
        }
    }
}
