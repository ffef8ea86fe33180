using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Vallalor.Babel.BO;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Validating.Validators;
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Interface;

namespace Vallalor.Babel.Validating.ErrorHandler.Picking
{
    /// <summary>
    /// Default Error Handler for Picking Scans
    /// </summary>
    public class DefaultPickingErrorHandler : DefaultValidationErrorHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultPickingErrorHandler"/> class.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="sessionService">The session service.</param>
        /// <param name="dialog">The dialog.</param>
        /// <param name="manager">The manager.</param>
        /// <param name="log">The log.</param>
        public DefaultPickingErrorHandler(ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager, ILoggingService log) : base(session, sessionService, dialog, manager, log)
        {
        }

        /// <summary>
        /// Handle the container scanned error used for Generic container and make a decision what to do
        /// </summary>
        /// <param name="container">The container being validated</param>
        /// <param name="message">the message from the business validation</param>
        /// <param name="caption">the caption of the popup</param>
        /// <param name="messages">is a container for formatting in case of a multiple error</param>
        /// <returns>A handling of the ContainerPicked validation error</returns>
        protected override Task<HandleValidationErrorException> HandleContainerPicked(IContainer container, string message, string caption, List<string> messages)
        {
            // An active delivery takes precedence; the scanned deliverable is checked only when no
            // delivery is being processed.
            IDeliverable deliverable = session.DeliveryToProcess == null ? session.ScannedDeliverable : (IDeliverable)session.DeliveryToProcess;
            // A null result lets picking continue without a popup; any case that breaks out of
            // this switch ends in the blocking popup below.
            switch (container.CheckResult.PickingType)
            {
                // "005" is accepted only for a Delivery whose number equals the delivery number
                // recorded in the container's check result.
                case "005":
                    if (deliverable is Delivery
                        && container.CheckResult.DeliveryNumber.Equals(deliverable.Number))
                    {
                        return Task.FromResult<HandleValidationErrorException>(null!);
                    }
                    break;
                case "006":
                    if (deliverable is Shipment)
                    {
                        // The type test uses the resolved deliverable, but the number is compared
                        // with session.ScannedDeliverable, not with the active delivery.
                        if (container.CheckResult.PickingNumber.Equals(session.ScannedDeliverable.Number))
                        {
                            return Task.FromResult<HandleValidationErrorException>(null!);
                        }
                    }
                    break;
                // "010" is accepted for every deliverable, with no number check.
                case "010":
                    return Task.FromResult<HandleValidationErrorException>(null!);
                default:
                    break;
            }
            // Reached for every other picking type and for failed number matches: shows the
            // message and blocks with ContainerPicked.
            return ShowAndReturnException(message, caption, ValidatingError.ContainerPicked);
        }
        
        /// <summary>
        /// This can be used to remove errors with the validation
        /// </summary>
        /// <param name="errorTable">all validations as a reference</param>
        /// <param name="error">the validation error which we are processing right now</param>
        /// <param name="container">the container being checked</param>
        /// <returns>a List of error messages</returns>
        protected override List<string> CollectErrors(Hashtable errorTable, ValidatingError error, IContainer container)
        {
            // special feature in comp. logistics to change product even if a correct product is in the container
            if (session.ScannedDeliverable is Delivery
                && (session.ScannedDeliverable as Delivery)!.IsComponent
                && !container.ContainerId!.Equals(string.Empty)
                && session.User.ParameterActive("ALLOW_PRODUCT_CHANGE_COMP")
                && session.User.Credentials.IsValidTransaction(Transactions.MdmChangeMaterial))
            {
                // Both material errors must be removed before base.CollectErrors runs, or the base
                // would still report them for this component delivery.
                errorTable.Remove(ValidatingError.NoValidEmptyMaterial);
                errorTable.Remove(ValidatingError.NoValidFullMaterial);
            }
            return base.CollectErrors(errorTable, error, container);
        }

        /// <summary>
        /// The Handling of an expired test date
        /// </summary>
        /// <param name="container">The container being validated</param>
        /// <param name="message">the message from the business validation</param>
        /// <param name="caption">the caption of the popup</param>
        /// <param name="messages">is a container for formatting in case of a multiple error</param>
        /// <returns></returns>
        public override async Task<HandleValidationErrorException> HandleExpiredTestDate(IContainer container, string message, string caption, List<string> messages)
        {

            // Same resolution as above: the active delivery wins over the scanned deliverable.
            IDeliverable deliverable = session.DeliveryToProcess == null ? session.ScannedDeliverable : (IDeliverable)session.DeliveryToProcess;

            // Berechtigung erforderlich
            if (!session.User.Credentials.IsValidTransaction(Transactions.AlertExpiredTestDate!))
            {
                // Without this permission an expired test date is ignored completely, with no
                // warning and no exception.
                return (HandleValidationErrorException)null!;
            }
            // stock
            if (deliverable is Delivery)
            {
                // Stock deliveries never block on an expired test date; at most they show a
                // warning.
                if (((Delivery)deliverable).IsStock || ((Delivery)deliverable).IsStockCC)
                {
                    // These stock deliveries skip even the warning.
                    if (((Delivery)deliverable).IsGmTestersSto4All)
                    {
                        return (HandleValidationErrorException)null!;
                    }

                    // Any non-empty parameter value turns the warning on; the result stays null,
                    // so it is informational only.
                    if (!session.User.GetParameterValue("ALERT_EXPIRED_TEST_DATE").Equals(string.Empty))
                    {
                        await dialog.QueueDialog(IDialogService.DialogType.MessageWarning, caption, message, (string[])null!, null!, false);
                    }
                    return (HandleValidationErrorException)null!;
                }
            }
            // returns pc
            if (deliverable is Delivery)
            {
                // For component and returns PO deliveries, "X" or an empty parameter hands the
                // decision to the base handler.
                if (((Delivery)deliverable).IsComponent || ((Delivery)deliverable).IsReturnsPO)
                {
                    string alertExpiredTestDate = session.User.GetParameterValue("ALERT_EXPIRED_TEST_DATE");
                    if (alertExpiredTestDate.Equals("X") || alertExpiredTestDate.Equals(string.Empty))
                    {
                        return await base.HandleExpiredTestDate(container, message, caption, messages);
                    }
                    // Only the first item is looked at because of the break; a delivery with no
                    // items gets no warning and is accepted.
                    foreach (var i in ((Delivery)deliverable).Items)
                    {
                        if (!(i as DeliveryItem).LgOrt.Equals("0002"))
                        {
                            await dialog.QueueDialog(IDialogService.DialogType.MessageWarning, caption, message, (string[])null!, null!, false);
                        }
                        break;
                    }
                    return (HandleValidationErrorException)null!;
                }
            }
            
            // An empty container with parameter "E" gets a warning only, for any deliverable that
            // reached this point.
            if(container.IsEmpty && session.User.GetParameterValue("ALERT_EXPIRED_TEST_DATE").Equals("E"))
            {
                await dialog.QueueDialog(IDialogService.DialogType.MessageWarning, caption, message, (string[])null!, null!, false);
                return (HandleValidationErrorException)null!;
            }

            // Every other case keeps the base handling, which may block.
            return await base.HandleExpiredTestDate(container, message, caption, messages);
        }

        /// <summary>
        /// The Handling a Minremainingshelflife Error
        /// </summary>
        /// <param name="container">The container being validated</param>
        /// <param name="message">the message from the business validation</param>
        /// <param name="caption">the caption of the popup</param>
        /// <param name="messages">is a container for formatting in case of a multiple error</param>
        /// <returns></returns>
        protected override async Task<HandleValidationErrorException> HandleUnderRunMinRemainingShelfLife(IContainer container, string message, string caption, List<string> messages)
        {

            IDeliverable deliverable = session.DeliveryToProcess == null ? session.ScannedDeliverable : (IDeliverable)session.DeliveryToProcess;

            // stock
            if (deliverable is Delivery)
            {
                // Stock deliveries never block on shelf life; a non-empty parameter only adds a
                // warning.
                if (((Delivery)deliverable).IsStock || ((Delivery)deliverable).IsStockCC)
                {
                    if (!session.User.GetParameterValue("ALERT_UNDERRUN_MIN_SHELF_LIFE").Equals(string.Empty))
                    {
                        await dialog.QueueDialog(IDialogService.DialogType.MessageWarning, caption, message, (string[])null!, null!, false);
                    }
                    return (HandleValidationErrorException)null!;
                }
            }

            // All other deliverables, including non-Delivery ones, use the base handling.
            return await base.HandleUnderRunMinRemainingShelfLife(container, message, caption, messages);
        }
        /// <summary>
        /// Handles a missing process number, which can only be related to a SKU issue
        /// </summary>
        /// <param name="container">The container being validated</param>
        /// <param name="message">the message from the business validation</param>
        /// <param name="caption">the caption of the popup</param>
        /// <param name="messages">is a container for formatting in case of a multiple error</param>
        /// <returns></returns>
        protected override async Task<HandleValidationErrorException> HandleMissingAufnr(IContainer container, string message, string caption, List<string> messages)
        {
            IDeliverable deliverable = session.DeliveryToProcess == null ? session.ScannedDeliverable : (IDeliverable)session.DeliveryToProcess;

            // component and filling / stock / returns CC delivery (stock returns from sites). Process number is entered later
            if (deliverable is Delivery)
            {
                // Stock and GM deliveries are accepted without a process number, because it is
                // entered later.
                if (((Delivery)deliverable).IsStock || ((Delivery)deliverable).IsGmDelivery)
                {
                    return (HandleValidationErrorException)null!;
                }
            }

            return await base.HandleMissingAufnr(container, message, caption, messages);
        
        }

    }
}
