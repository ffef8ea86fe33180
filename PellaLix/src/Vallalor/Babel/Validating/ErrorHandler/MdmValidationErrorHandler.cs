/*
 * Relaxes several default checks for master data maintenance. Temporary barcodes with the user's
 * prefix, containers with picking type "019", offline temporary or mapped containers and expired
 * test dates produce at most an information dialog and a null result. Remaining cases go to the
 * base handler. The PO and bundle maintenance handlers inherit these rules.
 */
using Vallalor.Babel.BO;
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Vallalor.Babel.Validating.ErrorHandler
{
    public class MdmValidationErrorHandler : DefaultValidationErrorHandler
    {

        public MdmValidationErrorHandler(
            ISession session,
            IBabelSessionService sessionService,
            IDialogService dialog,
            IBabelResourceManager manager,
            ILoggingService log)
                : base(session, sessionService, dialog, manager, log)
        { }

        protected override async Task<HandleValidationErrorException> HandleTemporaryBarcodeScanned(IContainer container, string message, string caption, List<string> messages)
        {
            // A barcode starting with the user's TEMP_BC_PREFIX, compared ignoring case in the
            // current culture, is only reported; any other temporary barcode gives an
            // IncompleteClientData exception rather than its own error.
            if (container.Barcode.StartsWith(session.User.GetParameterValue("TEMP_BC_PREFIX"), System.StringComparison.CurrentCultureIgnoreCase))
            {
                await dialog.QueueDialog(IDialogService.DialogType.Information, caption, message);
                return null;
            }

            return await ShowAndReturnException(message, caption, Validators.ValidatingError.IncompleteClientData);
        }

        protected override async Task<HandleValidationErrorException> HandleContainerPicked(IContainer container, string message, string caption, List<string> messages)
        {
            // Picking type "019" is accepted outright; other types go to the base handler.
            if (container.CheckResult.PickingType.Equals("019"))
                return null;

            return await base.HandleContainerPicked(container, message, caption, messages);
        }

        public override async Task<HandleValidationErrorException> HandleContainerOffline(IContainer container, string message, string caption, List<string> messages)
        {
            // Accepted when the session holds a scanned temporary container or the container is a
            // Cylinder mapped from an existing one.
            if (session.ScannedTemporaryContainer != null || (container is Cylinder && (container as Cylinder).IsMappedFromExistingCylinder))
                return null;

            return await base.HandleContainerOffline(container, message, caption, messages);
        }


        public async override Task<HandleValidationErrorException> HandleExpiredTestDate(IContainer container, string message, string caption, List<string> messages)
        {
            // Never returns an exception; the dialog appears only when the user has
            // AlertExpiredTestDate and ALERT_EXPIRED_TEST_DATE is non-empty.
            if (session.User.Credentials.IsValidTransaction(Transactions.AlertExpiredTestDate) && !session.User.GetParameterValue("ALERT_EXPIRED_TEST_DATE").Equals(string.Empty))
                await dialog.QueueDialog(IDialogService.DialogType.Information, caption, message);

            return null;

        }
    }
}
