/*
 * Relaxes the inherited validation error handling so that offline, wrong-plant, best-before and
 * shelf-life errors return a completed task with a null result instead of reaching the base class.
 * An expired test date or a container message error can at most queue an error dialog, and both
 * still return null. A missing Aufnr is skipped for deliveries flagged IsGmDelivery and otherwise
 * handled by the base class.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Transaction;
using System.Collections.Generic;
using System.Threading.Tasks;
using PellaLix.Session;
using Vallalor.Babel.Interface;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Validating.ErrorHandler
{
    public class OnlineDeliveryReturnsErrorHandler : DefaultValidationErrorHandler
    {
        public OnlineDeliveryReturnsErrorHandler(ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager, ILoggingService log) : base(session, sessionService, dialog, manager, log)
        {
        }

        #region HandleErrors

        /// <summary>
        /// Returning a completed null task without calling the base reports no error for an offline
        /// container.
        /// </summary>
        public override Task<HandleValidationErrorException> HandleContainerOffline(IContainer container, string message, string caption, List<string> messages)
        {
            return Task.FromResult((HandleValidationErrorException)null);
        }

        public override async Task<HandleValidationErrorException> HandleExpiredTestDate(IContainer container, string message, string caption, List<string> messages)
        {
            // The dialog needs both checks: the credentials must allow AlertExpiredTestDate and
            // the parameter value must differ from an empty string. The method returns null on
            // every path, so an expired test date is only ever a notice.
            if (this.session.User.Credentials.IsValidTransaction(Transactions.AlertExpiredTestDate))
            {
                if (!session.User.GetParameterValue("ALERT_EXPIRED_TEST_DATE").Equals(string.Empty))
                {
                    await this.dialog.QueueDialog(IDialogService.DialogType.ERROR, caption, message, null, null, false);
                }
            }

            return await Task.FromResult((HandleValidationErrorException)null);
        }

        public override Task<HandleValidationErrorException> HandleWrongPlant(IContainer container, string message, string caption, List<string> messages)
        {
            return Task.FromResult((HandleValidationErrorException)null);
        }

        protected override Task<HandleValidationErrorException> HandleExpiredBestBeforeDate(IContainer container, string message, string caption, List<string> messages)
        {
            return Task.FromResult((HandleValidationErrorException)null);
        }

        protected override Task<HandleValidationErrorException> HandleUnderRunMinRemainingShelfLife(IContainer container, string message, string caption, List<string> messages)
        {
            return Task.FromResult((HandleValidationErrorException)null);
        }


        /// <summary>
        /// The message is always shown, but the error is not handed back as an exception.
        /// </summary>
        protected override async Task<HandleValidationErrorException> HandleContainerMessageError(IContainer container, string message, string caption, List<string> messages)
        {
            await this.dialog.QueueDialog(IDialogService.DialogType.ERROR, caption, message, null, null, false);

            return await Task.FromResult((HandleValidationErrorException)null);
        }

        protected override Task<HandleValidationErrorException> HandleMissingAufnr(IContainer container, string message, string caption, List<string> messages)
        {
            // In case of a RG/DEL2 delivery we want to skip those validations
            if (session.SelectedDelivery.IsGmDelivery)
            {
                return Task.FromResult((HandleValidationErrorException)null);
            }
            else
            {
                // Deliveries not flagged IsGmDelivery fall back to the inherited handling of a
                // missing Aufnr.
                return base.HandleMissingAufnr(container, message, caption, messages);
            }
        }

        #endregion HandleErrors

    }
}
