using PellaLix.Session;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Validating.Validators;
using System.Collections.Generic;
using System.Threading.Tasks;
using PellaLix.Session.Service;

namespace Vallalor.Babel.Validating.ErrorHandler
{
    /// <summary>
    /// the error handler for the sorting default transaction
    /// </summary>
    public class SortingDefaultErrorHandler : DefaultValidationErrorHandler
    {
        /// <summary>
        /// initialize a new instance of the sorting default error handler
        /// </summary>
        /// <param name="session"></param>
        /// <param name="sessionService"></param>
        /// <param name="dialog"></param>
        /// <param name="manager"></param>
        /// <param name="log"></param>
        public SortingDefaultErrorHandler(ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager, ILoggingService log) : base(session, sessionService, dialog, manager, log)
        {
        }

        #region HandleErrors

        /// <summary>
        /// Best-before, shelf-life and ownership mismatch errors are ignored in sorting and its
        /// derived handlers.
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
        /// Handles an ExpireTestDate error - Shows the error message.
        /// </summary>
        /// <param name="container">container</param>
        /// <param name="message">error text</param>
        /// <param name="caption">dialog caption</param>
        /// <param name="messages">additional message</param>
        /// <returns>the error</returns>
        public override async Task<HandleValidationErrorException> HandleExpiredTestDate(IContainer container, string message, string caption, List<string> messages)
        {
            IDeliverable deliverable = this.session.ScannedDeliverable;

            // Without the AlertExpiredTestDate transaction the expired test date is ignored
            // outright.
            if (!this.session.User.Credentials.IsValidTransaction(Transactions.AlertExpiredTestDate))
            {
                return await Task.FromResult((HandleValidationErrorException)null);
            }
            else if (deliverable is ChangeStoreLocMovement ||
                deliverable is ScrapMovement ||
                deliverable is ProductRededicationMovement && "0002".Equals(container.StorageLoc) &&
                container.IsEmpty ||
                (deliverable is OutOfBlockedStockMovement ||
                deliverable is ToBlockedStockMovement ||
                deliverable is ToClaimedStockMovement))
            {
                // Because && binds tighter than ||, the branch above covers change of storage
                // location, scrap, and blocked or claimed stock movements. It covers rededication
                // only for an empty container in "0002". Of these, a change into "0002" is
                // accepted silently.
                if (deliverable is ChangeStoreLocMovement && ((ChangeStoreLocMovement)deliverable).To.Equals("0002"))
                {
                    return await Task.FromResult((HandleValidationErrorException)null);
                }
                else
                {
                    // A rededication reaching this point is an empty container in "0002" and is
                    // accepted silently. The other movements show the alert when
                    // ALERT_EXPIRED_TEST_DATE is non-empty, and none returns an error.
                    if (!(deliverable is ProductRededicationMovement))
                    {
                        if (!session.User.GetParameterValue("ALERT_EXPIRED_TEST_DATE").Equals(string.Empty) && this.session.User.Credentials.IsValidTransaction(Transactions.AlertExpiredTestDate))
                        {
                            await this.dialog.QueueDialog(IDialogService.DialogType.ERROR, caption, message, null, null, false);
                        }
                    }

                    return await Task.FromResult((HandleValidationErrorException)null);
                }
            }

            // Everything else follows the base handling, e.g. a full container in a rededication,
            // or an empty one outside "0002".
            return await base.HandleExpiredTestDate(container, message, caption, messages);
        }

        #endregion HandleErrors
    }

    /// <summary>
    /// error handler for the sorting prod to prod validation
    /// </summary>
    public class SortingProd2ProdValidationErrorHandler : SortingDefaultErrorHandler
    {
        /// <summary>
        /// initialze a new instance of the sorting prod to prod validation error handler
        /// </summary>
        /// <param name="session"></param>
        /// <param name="sessionService"></param>
        /// <param name="dialog"></param>
        /// <param name="manager"></param>
        /// <param name="log"></param>
        public SortingProd2ProdValidationErrorHandler(ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager, ILoggingService log) : base(session, sessionService, dialog, manager, log)
        {
        }

        protected override async Task<HandleValidationErrorException> HandleContainerPicked(IContainer container, string message, string caption, List<string> messages)
        {
            // Picking type "019" is tolerated only for an empty container in storage location
            // "0002"; a full container with "019" still goes to the base handling.
            if (container.CheckResult.PickingType.Equals("019") && "0002".Equals(container.StorageLoc) &&
                container.IsEmpty)
            {
                return await Task.FromResult((HandleValidationErrorException)null);
            }
            else
            {
                return await base.HandleContainerPicked(container, message, caption, messages);
            }
        }

    }

    /// <summary>
    /// error handler for the sorting scrap movement
    /// </summary>
    public class SortingScrapValidationErrorHandler : SortingDefaultErrorHandler
    {
        /// <summary>
        /// initialize a new instance of the sorting scrap validation error handler
        /// </summary>
        /// <param name="session"></param>
        /// <param name="sessionService"></param>
        /// <param name="dialog"></param>
        /// <param name="manager"></param>
        /// <param name="log"></param>
        public SortingScrapValidationErrorHandler(ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager, ILoggingService log) : base(session, sessionService, dialog, manager, log)
        {
        }

        #region HandleErrors
        /// <summary>
        /// Handles a bin behavior. If the container stock type is '1' or '2' in a scrap movement then the container should be checked or analyzed
        /// </summary>
        /// <param name="container">container</param>
        /// <param name="message">message to be shown</param>
        /// <param name="caption">dialog caption</param>
        /// <param name="messages">additional message to be shown</param>
        /// <returns>the error</returns>
        protected override async Task<HandleValidationErrorException> HandleWrongStockType(IContainer container, string message, string caption, List<string> messages)
        {
            // The third clause only adds that AllowAllContainers is false, since the first clause
            // already requires a ScrapMovement.
            if (this.session.ScannedDeliverable is ScrapMovement &&
                (container.StockType.Equals("1") || container.StockType.Equals("2")) &&
                (!(this.session.ScannedDeliverable is ScrapMovement) || ((ScrapMovement)this.session.ScannedDeliverable).AllowAllContainers == false))
            {
                bool hasPickedContainerCount = false;

                foreach (IItem item in this.session.ScannedDeliverable.Items)
                {
                    if (item.PickedContainerCount > 0)
                    {
                        hasPickedContainerCount = true;
                        break;
                    }
                }

                // The scanned container may change the movement only while no item has a picked
                // container. After that, the base handling applies.
                if (hasPickedContainerCount == false)
                {
                    // if the analysis is enabled it is ok to scan the '2er' bin
                    if (container.StockType.Equals("2") && this.session.User.ParameterActive("ANALYSIS_ENTER_VALUES") &&
                        container.FullProduct.IsBatchManaged == true)
                    {
                        // With analysis enabled, a batch-managed container in stock type "2" gets
                        // the base handling instead of changing the movement.
                        return await base.HandleWrongStockType(container, message, caption, messages);
                    }

                    // The movement is replaced by a new ScrapMovement with the same number and
                    // this container's stock type, and no error is returned; e.g. a first
                    // container in stock type "2" rebuilds the movement with "2".
                    this.session.ScannedDeliverable = new ScrapMovement(((ScrapMovement)this.session.ScannedDeliverable).Number,
                        container.StockType, false);
                    return await Task.FromResult((HandleValidationErrorException)null);
                }
            }

            return await base.HandleWrongStockType(container, message, caption, messages);
        }

        #endregion HandleErrors
    }

    /// <summary>
    /// the default error handler for the sorting StToSt movement
    /// </summary>
    public class SortingSt2StValidationErrorHandler : SortingDefaultErrorHandler
    {
        /// <summary>
        /// initialize a new instance of the sorting st to st validation error handler
        /// </summary>
        /// <param name="session"></param>
        /// <param name="sessionService"></param>
        /// <param name="dialog"></param>
        /// <param name="manager"></param>
        /// <param name="log"></param>
        public SortingSt2StValidationErrorHandler(ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager, ILoggingService log) : base(session, sessionService, dialog, manager, log)
        {

        }

        #region HandleErrors

        /// <summary>
        /// Handles a wrong storage location. A container in the source storage location of the change movement is accepted.
        /// </summary>
        /// <param name="container">container</param>
        /// <param name="message">message to be shown</param>
        /// <param name="caption">dialog caption</param>
        /// <param name="messages">additional message to be shown</param>
        /// <returns>the error</returns>
        protected override async Task<HandleValidationErrorException> HandleWrongStorageLocation(IContainer container, string message, string caption, List<string> messages)
        {
            // A container still in the From storage location of the change movement is accepted;
            // any other location follows the base handling.
            if (this.session.ScannedDeliverable is ChangeStoreLocMovement && ((ChangeStoreLocMovement)this.session.ScannedDeliverable).From.Equals(container.StorageLoc))
            {
                return null;
            }

            return await base.HandleWrongStorageLocation(container, message, caption, messages);
        }
        #endregion HandleErrors
    }
}
