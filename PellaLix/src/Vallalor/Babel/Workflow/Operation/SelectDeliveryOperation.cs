/*
 * Finds the delivery that a scanned number refers to and stores it in session.SelectedDelivery, or
 * clears it, after checks that queue dialogs and wait for them synchronously. Online, the delivery
 * comes from the session service. It is rejected if it belongs to a shipment the user may not
 * handle online, or if it is already updated. Its delivery date is checked, and it can be
 * pre-filled with untracked mass products and services. Offline, the number is matched against the
 * complete deliveries of the scanned offline ticket. A number that matches nothing ends in
 * DeliveryNumberNotFoundException.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Vallalor.Babel.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.Exceptions;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Workflow.Command;
using PellaLix.Session.Service;
using PellaLix.Session;
using PellaLix.Workflow;
using Vallalor.Babel.Workflow;

namespace Vallalor.Babel.Workflow.Operation
{
    public class SelectDeliveryOperation
    {
        private ISession session;
        private IBabelResourceManager manager;
        private readonly ILoggingService log;
        private readonly IDialogService dialog;
        private IBabelSessionService sessionService;

        public SelectDeliveryOperation(ISession session, IBabelResourceManager manager, ILoggingService log, IDialogService dialog, IBabelSessionService sessionService)
        {
            this.session = session;
            this.manager = manager;
            this.log = log;
            this.dialog = dialog;
            this.sessionService = sessionService;
        }
        /// <summary>
        /// There are four outcomes. A selection returns normally. An online rejection returns with
        /// SelectedDelivery null. A closed offline delivery throws ActionAbortedException with
        /// SelectedDelivery already set to it. No match throws DeliveryNumberNotFoundException.
        /// </summary>
        public void Operate(String number, Boolean online)
        {
            if (online)
            {
                // Only the online path rejects an empty number; offline, the number goes straight
                // to the ticket search.
                if (number.Equals(String.Empty))
                {
                    throw new EmptyDeliveryNumberException();
                }   
                Delivery delivery = this.sessionService.GetDelivery(number, "X", false);
                // A delivery tied to a shipment can be opened online only by users holding the
                // ShipmentDeliveryOnline transaction; other users get an info dialog and no
                // selection.
                if(delivery != null && !delivery.ShipmentNumber.Equals(String.Empty) && !session.User.Credentials.IsValidTransaction(Transaction.Transactions.ShipmentDeliveryOnline))
                {
                    dialog.QueueDialog(IDialogService.DialogType.Info, null, String.Format(manager.GetString("ERROR_DELIVERY_PART_OF_SHIPMENT"), number, delivery.ShipmentNumber)).GetAwaiter().GetResult();
                    session.SelectedDelivery = null;
                    return;
                }
                // This is stored even when null; a null delivery skips the block below and reaches
                // DeliveryNumberNotFoundException with SelectedDelivery left null.
                session.SelectedDelivery = delivery;
               
                if (delivery != null)
                {
                    // The online date check is best effort: any failure, such as an unparsable
                    // DeliveryDate, is only logged and selection continues.
                    try
                    {
                        if (!delivery.IsNew)
                        {
                            // This warns when the delivery date lies beyond now plus one month.
                            // For example, a delivery dated 40 days ahead is later than that
                            // limit, so the dialog appears; one dated 20 days ahead is not.
                            DateTime deviceDate = DateTime.Now;
                            deviceDate = deviceDate.AddMonths(1);

                            if (deviceDate.CompareTo(StringUtil.ConvertString2DateTime(delivery.DeliveryDate)) < 0)
                            {
                                dialog.QueueDialog(IDialogService.DialogType.Info, null, manager.GetString("MESSAGE_CHECK_PDA_DATE")).GetAwaiter().GetResult();
                            }
                        }
                    }
                    catch
                    {
                        log.Debug(this, "SelectDeliveryOperation: PDA GI date check failed because of invalid/missing date");
                    }
                    // For a picked delivery with picked content, the first callback clears the
                    // picking and the second calls MovePicked2Delivered; the dialog task is
                    // awaited synchronously.
                    if (delivery.IsPicked && delivery.HasAnythingPicked && session.User.ParameterActive("ALERT_DELIVERABLE_PICKED"))
                    {
                        dialog.QueueDialog(IDialogService.DialogType.Confirmation, IDialogService.DialogButtons.YesNo, null, String.Format(manager.GetString("DIALOG_ONLINE_DELIVERY_ALREADY_PICKED"), delivery.Number),
                            new Func<Task>[] {
                            () => {
                                delivery.ClearPicking();
                                return Task.CompletedTask;
                            },
                            () =>
                            {
                                delivery.MovePicked2Delivered();
                                return Task.CompletedTask;
                            } }
                        ).GetAwaiter().GetResult();
                    }

                    // This check comes after the picking dialog, so an updated delivery is still
                    // rejected after a picking callback has run.
                    if (delivery.IsUpdated)
                    {
                        dialog.QueueDialog(IDialogService.DialogType.Info, null, String.Format(manager.GetString("ERROR_DELIVERY_ALREADY_PROCESSED"), delivery.Number)).GetAwaiter().GetResult();
                        session.SelectedDelivery = null;
                        return;
                    }

                    // Untracked mass products are auto-delivered only for unpicked deliveries;
                    // batch or split-valuated products are skipped.
                    if (session.User.ParameterActive("DELIVERY_AUTO_DELIV_UNTRACKED") && !delivery.IsPicked)
                    {
                        foreach (DeliveryItem item in delivery.Items)
                        {
                            if (item.Product.IsMassproduct && !item.Product.IsBatchOrSplitValuation)
                            {
                                MassProduct newMassProduct = new MassProduct(item.Product, item.Charge);
                                newMassProduct.Quantity = item.QuantityOrdered;
                                // This is the untracked quantity already delivered for this
                                // product; the stock check covers it plus the ordered quantity.
                                decimal qtyDeliveredUntracked = delivery.DeliveredUntrackedQty(newMassProduct);

                                try
                                {
                                    // Configurable products skip the stock check and are added
                                    // with the full ordered quantity.
                                    if (!newMassProduct.Product.IsConfigurable)
                                        sessionService.CheckAvailability(newMassProduct, newMassProduct.Quantity + qtyDeliveredUntracked, item.Unit, item.LgOrt);

                                    item.AddDeliveredUntracked(newMassProduct);
                                }
                                catch (InsufficientStockException ex)
                                {
                                    // On short stock, only the remainder is added. For example,
                                    // with 10 ordered, 3 already delivered and 8 available, 8 - 3
                                    // = 5 is added; with 3 available the result is 0 and nothing
                                    // is added.
                                    newMassProduct.Quantity = ex.Available - qtyDeliveredUntracked;

                                    if (newMassProduct.Quantity > 0)
                                    {
                                        item.AddDeliveredUntracked(newMassProduct);
                                    }
                                }
                            }
                        }
                    }

                    if (session.User.ParameterActive("DELIVERY_AUTO_DELIV_SERVICES"))
                    {
                        AddDeliveredExtraServices(delivery, true);
                    }

                    return;
                }
            }
            else // offline
            {
                // The first complete delivery whose IsNumber accepts the number is selected; the
                // loop returns or throws on that match.
                foreach (Delivery d in session.ScannedOfflineTicket.CompleteDeliveries)
                {
                    if (d.IsNumber(number))
                    {
                        session.SelectedDelivery = d;
                        if (!d.IsOpen)
                        {
                            dialog.QueueDialog(IDialogService.DialogType.Info, null, String.Format(manager.GetString("ERROR_DELIVERY_ALREADY_PROCESSED"), d.Number)).GetAwaiter().GetResult();
                            throw new ActionAbortedException();
                        }

                        DateTime deviceDate = DateTime.Now;
                        deviceDate = deviceDate.AddMonths(1);

                        // A conversion exception from this date check is not caught here and
                        // reaches the caller.
                        if (deviceDate.CompareTo(StringUtil.ConvertString2DateTime(d.DeliveryDate)) < 0)
                        {
                            dialog.QueueDialog(IDialogService.DialogType.Info, null, manager.GetString("MESSAGE_CHECK_PDA_DATE")).GetAwaiter().GetResult();
                        }

                        if (session.User.ParameterActive("DELIVERY_AUTO_DELIV_SERVICES"))
                        {
                            AddDeliveredExtraServices(d, false);
                        }
                        return;
                    }
                }
            }
            // This is reached online when GetDelivery returned null, and offline when no ticket
            // delivery matched.
            throw new DeliveryNumberNotFoundException();
        }

        /// <summary>
        /// Each service item that still needs a quantity runs its own nested
        /// AddUntracked2Deliverable workflow. A failure on one item is logged, and the remaining
        /// items are still processed.
        /// </summary>
        private void AddDeliveredExtraServices(Delivery delivery, Boolean online)
        {
            foreach (DeliveryItem deliveryItem in delivery.GetServiceItems(online))
            {
                IUntracked product = new ExtraService(deliveryItem.Product);
                product.Quantity = deliveryItem.NeededQty;

                // A zero or negative needed quantity leaves nothing to deliver for this service.
                if (product.Quantity <= 0) // no need to deliver a service anymore
                    continue;

                try
                {
                    log.Debug(this, string.Format("SelectDeliveryOperation: Autodeliver Service item {0} added {1} pieces.", deliveryItem.ItemNumber, product.Quantity));
                    IWorkflowController controller = new WorkflowController(new AddUntracked2Deliverable(new AddUntracked2DeliverableOperation(dialog, session, sessionService, manager), delivery, product, delivery.GetServiceItemType(), false));
                    controller.Process(false);
                }
                catch (Exception e)
                {
                    log.Error(this, string.Format("SelectDeliveryOperation: Autodeliver Service item {0} failed", deliveryItem.ItemNumber), e);
                }
            }
        }
    }
}
