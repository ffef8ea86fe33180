using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Validating.Validators;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Vallalor.Babel.Validating.ErrorHandler
{
    /// <summary>
    /// the error handler for the sorting area transaction
    /// </summary>
    public class SortingAreaErrorHandler : DefaultValidationErrorHandler
    {
        /// <summary>
        /// initialize a new instance of the sorting area error handler
        /// </summary>
        /// <param name="session"></param>
        /// <param name="sessionService"></param>
        /// <param name="dialog"></param>
        /// <param name="manager"></param>
        /// <param name="log"></param>
        public SortingAreaErrorHandler(ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager, ILoggingService log) : base(session, sessionService, dialog, manager, log)
        {
        }

        #region HandleErrors

        /// <summary>
        /// This waits synchronously for the dialog. The expired test date is shown only with the
        /// AlertExpiredTestDate transaction and a non-empty ALERT_EXPIRED_TEST_DATE, and it never
        /// returns an error.
        /// </summary>
        public override Task<HandleValidationErrorException> HandleExpiredTestDate(IContainer container, string message, string caption, List<string> messages)
        {
            if (this.session.User.Credentials.IsValidTransaction(Transactions.AlertExpiredTestDate) && !this.session.User.GetParameterValue("ALERT_EXPIRED_TEST_DATE").Equals(string.Empty))
            {
                this.dialog.QueueDialog(IDialogService.DialogType.ERROR, caption, message, null, null, false).GetAwaiter().GetResult();
            }

            return Task.FromResult((HandleValidationErrorException)null);
        }

        /// <summary>
        /// Best-before, shelf-life and ownership mismatch errors are all ignored in the sorting
        /// area, and no message is shown.
        /// </summary>
        protected override Task<HandleValidationErrorException> HandleExpiredBestBeforeDate(IContainer container, string message, string caption, List<string> messages)
        {
            return Task.FromResult((HandleValidationErrorException)null);
        }

        protected override Task<HandleValidationErrorException> HandleUnderRunMinRemainingShelfLife(IContainer container, string message, string caption, List<string> messages)
        {
            return Task.FromResult((HandleValidationErrorException)null);
        }

        protected override Task<HandleValidationErrorException> HandleOwnershipMismatch(IContainer container, string message, string caption, List<string> messages)
        {
            return Task.FromResult((HandleValidationErrorException)null);
        }

        /// <summary>
        /// Only lock type "02" returns the ContainerOffline error; any other lock type is accepted
        /// without a message.
        /// </summary>
        public override async Task<HandleValidationErrorException> HandleContainerOffline(IContainer container, string message, string caption, List<string> messages)
        {
            // RG Nachfüllen ist erlaubt also nur Lagergut blocken
            if (container.LockType.Equals("02"))
            {
                return await this.ShowAndReturnException(message, caption, ValidatingError.ContainerOffline);
            }
            else
            {
                return null;
            }
        }
        #endregion HandleErrors
    }

    /// <summary>
    /// the sorting claims p2p movement with the claim send to plant error handler
    /// </summary>
    public class SortingClaimsP2PErrorHandler : SortingAreaEmptiesErrorHandler
    {
        /// <summary>
        /// initialze a new instance of the sorting claims p2p error handler
        /// </summary>
        /// <param name="session"></param>
        /// <param name="sessionService"></param>
        /// <param name="dialog"></param>
        /// <param name="manager"></param>
        /// <param name="log"></param>
        public SortingClaimsP2PErrorHandler(ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager, ILoggingService log) : base(session, sessionService, dialog, manager, log)
        {
        }

        /// <summary>
        /// Handles the wrong plant behaivor on the claim transaction.
        /// if the container plant is different from the plant in the deliverable the container will be ignore
        /// </summary>
        /// <param name="container"></param>
        /// <param name="message"></param>
        /// <param name="caption"></param>
        /// <param name="messages"></param>
        /// <returns></returns>
        public override async Task<HandleValidationErrorException> HandleWrongPlant(IContainer container, string message, string caption, List<string> messages)
        {
            // The cast assumes the scanned deliverable is a ClaimsP2PMovement; any other type
            // yields null and the Plant access throws.
            if (!(this.session.ScannedDeliverable as ClaimsP2PMovement).Plant.Equals(container.Plant))
            {
                // The passed message is replaced by ERROR_WRONG_PLANT formatted with the
                // container's plant.
                return await this.ShowAndReturnException(string.Format(this.manager.GetString("ERROR_WRONG_PLANT"), container.Plant), caption, ValidatingError.WrongPlant);
            }

            // A container whose plant matches the claim's plant is accepted, even though a wrong
            // plant was reported for it.
            return await Task.FromResult((HandleValidationErrorException)null);
        }
    }
}
