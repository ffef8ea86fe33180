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
using System;

namespace Vallalor.Babel.Validating.ErrorHandler.Picking
{
    /// <summary>
    /// Purchase Order Default Error Handler for Picking Scans
    /// </summary>
    public class POPickingErrorHandler : DefaultValidationErrorHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="POPickingErrorHandler"/> class.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="sessionService">The session service.</param>
        /// <param name="dialog">The dialog.</param>
        /// <param name="manager">The manager.</param>
        /// <param name="log">The log.</param>
        public POPickingErrorHandler(ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager, ILoggingService log) : base(session, sessionService, dialog, manager, log)
        {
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
            // special feature in Admin to change product even if a correct product is in the container
            if (!container.ContainerId.Equals(string.Empty)
                && session.User.ParameterActive("ALLOW_PRODUCT_CHANGE_PO")
                && session.User.Credentials.IsValidTransaction(Transactions.MasterdataMaintenance))
            {
                // Unlike the default handler there is no deliverable type check here; the
                // parameter and the permission are the only conditions.
                errorTable.Remove(ValidatingError.NoValidFullMaterial);
                errorTable.Remove(ValidatingError.NoValidEmptyMaterial);
            }
            return base.CollectErrors(errorTable, error, container);
        }

        /// <summary>
        /// The Handling of a Container being offline. Option for short buying here
        /// </summary>
        /// <param name="container">The container being validated</param>
        /// <param name="message">the message from the business validation</param>
        /// <param name="caption">the caption of the popup</param>
        /// <param name="messages">is a container for formatting in case of a multiple error</param>
        /// <returns></returns>
        public override async Task<HandleValidationErrorException> HandleContainerOffline(IContainer container, string message, string caption, List<string> messages)
        {
            // The dialog callbacks write into this local; the value returned is whatever they have
            // set by the time QueueDialog's task completes, otherwise null.
            HandleValidationErrorException result = default(HandleValidationErrorException)!;
            // lock number is the product id in this case, then continue anyway
            if (container.LockNumber != null && session.ScannedDeliverable is PurchaseOrder)
            {
                // An offline lock whose number equals this order's vendor or order number is
                // accepted without asking.
                if (container.LockNumber.Equals((session.ScannedDeliverable as PurchaseOrder)!.Vendor)
                    || container.LockNumber.Equals(session.ScannedDeliverable.Number))
                {
                    return null!;
                }
            }
            // Short buying
            if (session.User.GetParameterValue("ALERT_OFFLINE_LOCK").Equals("X"))
            {
                // The prompt needs the vendor and the order number, so a non-PurchaseOrder
                // deliverable throws here instead of formatting an empty message.
                PurchaseOrder po = session.ScannedDeliverable as PurchaseOrder ?? throw new InvalidOperationException("ScannedDeliverable is not a PurchaseOrder");
                // Format placeholders: {0} barcode, {1} vendor, {2} lock number, {3} order number.
                message = string.Format(manager.GetString("ERROR_TOLLMA_CONTAINER_OFFLINE"), container.Barcode, po.Vendor, container.LockNumber, po.Number);
                // The first callback accepts the container; the second blocks it with
                // ContainerOffline.
                await dialog.QueueDialog(IDialogService.DialogType.DialogQuestion, IDialogService.DialogButtons.YesNoNo, null!, message,
                    new Func<Task>[]
                    {
                        () =>
                        {
                            result = null!;
                            return Task.CompletedTask;
                        },
                        () =>
                        {
                            result = new HandleValidationErrorException(ValidatingError.ContainerOffline);
                            return Task.CompletedTask;
                        }
                    }, false);
                return result;
            }
            return null!;
        }
        /// <summary>
        /// In Case that someone wants to change the Companycode we correct that automatically here
        /// </summary>
        /// <param name="container">The container being validated</param>
        /// <param name="message">the message from the business validation</param>
        /// <param name="caption">the caption of the popup</param>
        /// <param name="messages">is a container for formatting in case of a multiple error</param>
        /// <returns></returns>
        public override async Task<HandleValidationErrorException> HandleWrongCompanyCode(IContainer container, string message, string caption, List<string> messages)
        {
            // Without the cross-border permission a wrong company code always shows an error and
            // blocks.
            if (session.User.Credentials.IsValidTransaction(Transactions.CrossBorderMovement!))
            {
                // With "X" the user chooses between correcting and rejecting; any other value
                // corrects silently below.
                if (session.User.GetParameterValue("ALERT_COMPANYCODE").Equals("X"))
                {
                    HandleValidationErrorException result = default(HandleValidationErrorException)!;
                    await dialog.QueueDialog(IDialogService.DialogType.DialogQuestion, IDialogService.DialogButtons.YesNoNo, (string)caption,
                        string.Format(manager.GetString("CBM_WRONG_COMPANYCODE"), container.CompanyCode),
                        new Func<Task>[]
                        {
                            async () =>
                            {
                                // The outcome of the correction becomes the result, so a failed
                                // correction can still block.
                                result = await CorrectContainerCompanyCode(container, "0001");
                            },
                            async () =>
                            {
                                result = await Task.FromResult(new HandleValidationErrorException(ValidatingError.WrongCompanyCode));
                            }
                        }, false);
                    // As in HandleContainerOffline, this is null unless a callback has set it
                    // before QueueDialog's task completed.
                    return result;
                }
                // Silent correction, with the same target code as the dialog path.
                return await CorrectContainerCompanyCode(container, "0001");
            }
            return await ShowAndReturnException(string.Format(manager.GetString("ERROR_CBM_NOT_ALLOWED"), container.CompanyCode),
                caption, ValidatingError.WrongCompanyCode);
        }
        /// <summary>
        /// Wrong Plant is no Error for PO Picking
        /// </summary>
        /// <param name="container">The container being validated</param>
        /// <param name="message">the message from the business validation</param>
        /// <param name="caption">the caption of the popup</param>
        /// <param name="messages">is a container for formatting in case of a multiple error</param>
        /// <returns></returns>
        public override Task<HandleValidationErrorException> HandleWrongPlant(IContainer container, string message, string caption, List<string> messages)
        {
            // These overrides return a null task itself, not a task holding null; the same holds
            // for storage location, missing process number, shelf life and best-before date.
            return (Task<HandleValidationErrorException>)null!;
        }

        /// <summary>
        /// Wrong Storage Location is no Error for PO Picking
        /// </summary>
        /// <param name="container">The container being validated</param>
        /// <param name="message">the message from the business validation</param>
        /// <param name="caption">the caption of the popup</param>
        /// <param name="messages">is a container for formatting in case of a multiple error</param>
        /// <returns></returns>
        protected override Task<HandleValidationErrorException> HandleWrongStorageLocation(IContainer container, string message, string caption, List<string> messages)
        {
            return (Task<HandleValidationErrorException>)null!;
        }

        /// <summary>
        /// Handles a missing process number, which can only be related to a SKU issue
        /// </summary>
        /// <param name="container">The container being validated</param>
        /// <param name="message">the message from the business validation</param>
        /// <param name="caption">the caption of the popup</param>
        /// <param name="messages">is a container for formatting in case of a multiple error</param>
        /// <returns></returns>
        protected override Task<HandleValidationErrorException> HandleMissingAufnr(IContainer container, string message, string caption, List<string> messages)
        {
            return (Task<HandleValidationErrorException>)null!;
        }

        /// <summary>
        /// The Handling a Minremainingshelflife Error
        /// </summary>
        /// <param name="container">The container being validated</param>
        /// <param name="message">the message from the business validation</param>
        /// <param name="caption">the caption of the popup</param>
        /// <param name="messages">is a container for formatting in case of a multiple error</param>
        /// <returns></returns>
        protected override Task<HandleValidationErrorException> HandleUnderRunMinRemainingShelfLife(IContainer container, string message, string caption, List<string> messages)
        {
            return (Task<HandleValidationErrorException>)null!;
        }

        /// <summary>
        /// The Handling of an expired bestbefore date
        /// </summary>
        /// <param name="container">The container being validated</param>
        /// <param name="message">the message from the business validation</param>
        /// <param name="caption">the caption of the popup</param>
        /// <param name="messages">is a container for formatting in case of a multiple error</param>
        /// <returns></returns>
        protected override Task<HandleValidationErrorException> HandleExpiredBestBeforeDate(IContainer container, string message, string caption, List<string> messages)
        {
            return (Task<HandleValidationErrorException>)null!;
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
            // The relaxed rule applies only to a purchase order scan where the container has lock
            // type "03" and its lock number equals this order's number.
            PurchaseOrder? purchaseOrder = session.ScannedDeliverable as PurchaseOrder;
            if
            (
                purchaseOrder != null
                && container.LockType.Equals("03")
                && container.LockNumber!.Equals(purchaseOrder.Number)
            )
            {
                // Even then it never blocks; a warning needs both the permission and a non-empty
                // parameter.
                if (session.User.Credentials.IsValidTransaction(Transactions.AlertExpiredTestDate!)
                    && !session.User.GetParameterValue("ALERT_EXPIRED_TEST_DATE").Equals(string.Empty))
                {
                    await dialog.QueueDialog(IDialogService.DialogType.MessageWarning, caption, message, (string[])null!, null!, false);
                }
                return (HandleValidationErrorException)null!;
            }
            // Containers locked for other orders, or not locked with "03", keep the base handling.
            return await base.HandleExpiredTestDate(container, message, caption, messages);
        }
    }
}
