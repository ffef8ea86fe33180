/*
 * Handles validation errors while working on the session's selected delivery. The outcome depends
 * on the delivery's kind and on user parameters. Picked containers are accepted for the same
 * delivery or for certain picking types. Offline containers on claims, and missing Aufnr on GM or
 * stock deliveries, are accepted. Expired test dates and shelf-life underruns on stock deliveries
 * become information dialogs. CollectErrors can drop the two material errors for component
 * deliveries before the base class collects the rest.
 */
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Validating.Validators;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Vallalor.Babel.Validating.ErrorHandler
{
    public class OnlineDeliveryErrorHandler : DefaultValidationErrorHandler
    {
        public OnlineDeliveryErrorHandler(ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager, ILoggingService log)
            : base(session, sessionService, dialog, manager, log)
        { }

        protected override async Task<HandleValidationErrorException> HandleContainerPicked(IContainer container, string message, string caption, List<string> messages)
        {
            // Picking type "005" is accepted only when the check result's delivery number equals
            // the selected delivery's number, and "010" is always accepted. Everything else,
            // including a "005" pick for another delivery, shows the message and returns a
            // ContainerPicked exception.
            if ("005".Equals(container.CheckResult.PickingType))
            {
                Delivery selectedDelivery = session.SelectedDelivery;
                if (container.CheckResult.DeliveryNumber.Equals(selectedDelivery.Number))
                    return await Task.FromResult<HandleValidationErrorException>(null);
            }
            else if ("010".Equals(container.CheckResult.PickingType))
            { return await Task.FromResult<HandleValidationErrorException>(null); }

            return await ShowAndReturnException(message, caption, ValidatingError.ContainerPicked);
        }

        protected override List<string> CollectErrors(Hashtable errorTable, ValidatingError error, IContainer container)
        {
            Delivery selectedDelivery = session.SelectedDelivery;
            // Both material errors are removed only for a selected component delivery, when
            // ALLOW_PRODUCT_CHANGE_COMP is active and the user has MdmChangeMaterial.
            if (selectedDelivery != null && selectedDelivery.IsComponent 
                && session.User.ParameterActive("ALLOW_PRODUCT_CHANGE_COMP") 
                && session.User.Credentials.IsValidTransaction(Transactions.MdmChangeMaterial))
            {
                errorTable.Remove(ValidatingError.NoValidEmptyMaterial);
                errorTable.Remove(ValidatingError.NoValidFullMaterial);
            }

            return base.CollectErrors(errorTable, error, container);
        }

        public override async Task<HandleValidationErrorException> HandleContainerOffline(IContainer container, string message, string caption, List<string> messages)
        {
            // Offline containers are accepted on claim deliveries; a null selection or any other
            // delivery goes to the base handler.
            if (session.SelectedDelivery != null && session.SelectedDelivery.IsClaim)
                return await Task.FromResult<HandleValidationErrorException>(null);

            return await base.HandleContainerOffline(container, message, caption, messages);
        }

        public override async Task<HandleValidationErrorException> HandleExpiredTestDate(IContainer container, string message, string caption, List<string> messages)
        {
            // Without AlertExpiredTestDate, an expired test date produces no dialog and no
            // exception.
            if (!session.User.Credentials.IsValidTransaction(Transactions.AlertExpiredTestDate))
                return await Task.FromResult<HandleValidationErrorException>(null);

            // Stock deliveries marked IsGmTestersSto4All return at once. Other stock deliveries
            // show an information dialog when ALERT_EXPIRED_TEST_DATE is non-empty and never
            // return an exception.
            if (session.SelectedDelivery.IsStock || session.SelectedDelivery.IsStockCC)
            {
                if (session.SelectedDelivery.IsGmTestersSto4All)
                    return null;
                
                if(!session.User.GetParameterValue("ALERT_EXPIRED_TEST_DATE").Equals(string.Empty))
                    await dialog.QueueDialog(IDialogService.DialogType.Information, caption,message);
                
                return await Task.FromResult<HandleValidationErrorException>(null);
            }
            else if (session.SelectedDelivery.IsComponent || session.SelectedDelivery.IsReturnsPO)
            {
                string param = session.User.GetParameterValue("ALERT_EXPIRED_TEST_DATE");
                // For component and returns deliveries, the values "X" and empty fall through to
                // the base handler. Only the first item is examined: if its LgOrt is "0002"
                // nothing is shown, otherwise one dialog is queued. Both breaks end the loop after
                // that item, and a delivery with no items shows nothing.
                if (!(param.Equals("X") || param.Equals(string.Empty)))
                {
                    foreach (IItem item in session.SelectedDelivery.Items)
                    {
                        if ((item as DeliveryItem).LgOrt.Equals("0002"))
                            break;
                        await dialog.QueueDialog(IDialogService.DialogType.Information, caption, message);
                        break;
                    }
                    return await Task.FromResult<HandleValidationErrorException>(null);
                }
            }
            else if (container.IsEmpty && session.User.GetParameterValue("ALERT_EXPIRED_TEST_DATE").Equals("E"))
            {
                // For other delivery kinds, an empty container with ALERT_EXPIRED_TEST_DATE "E"
                // only gets a dialog. Everything else, including component or returns deliveries
                // with "X" or an empty value, reaches the base handler.
                await dialog.QueueDialog(IDialogService.DialogType.Information, caption, message);
                return await Task.FromResult<HandleValidationErrorException>(null);
            }
            return await base.HandleExpiredTestDate(container, message, caption, messages);
        }


        protected override async Task<HandleValidationErrorException> HandleUnderRunMinRemainingShelfLife(IContainer container, string message, string caption, List<string> messages)
        {
            // On stock deliveries a shelf-life underrun is at most an information dialog, shown
            // when ALERT_UNDERRUN_MIN_SHELF_LIFE is non-empty; other deliveries use the base
            // handler.
            if (session.SelectedDelivery.IsStock || session.SelectedDelivery.IsStockCC)
            {
                if (!session.User.GetParameterValue("ALERT_UNDERRUN_MIN_SHELF_LIFE").Equals(string.Empty))
                    await dialog.QueueDialog(IDialogService.DialogType.Information, caption, message);

                return await Task.FromResult<HandleValidationErrorException>(null);
            }
            return await base.HandleUnderRunMinRemainingShelfLife(container, message, caption, messages);
        }

        protected override async Task<HandleValidationErrorException> HandleMissingAufnr(IContainer container, string message, string caption, List<string> messages)
        {
            // Missing Aufnr is accepted on GM and stock deliveries.
            if (session.SelectedDelivery.IsGmDelivery || session.SelectedDelivery.IsStock)
                return await Task.FromResult<HandleValidationErrorException>(null);

            return await base.HandleMissingAufnr(container, message, caption, messages);
        }

        protected override async Task<HandleValidationErrorException> HandleExpiredBestBeforeDate(IContainer container, string message, string caption, List<string> messages)
        {
            // Expired best-before dates are accepted on empties stock deliveries.
            if (session.SelectedDelivery.IsEmptiesStock)
                return await Task.FromResult<HandleValidationErrorException>(null);

            return await base.HandleExpiredBestBeforeDate(container, message, caption, messages);
        }
    }
}
