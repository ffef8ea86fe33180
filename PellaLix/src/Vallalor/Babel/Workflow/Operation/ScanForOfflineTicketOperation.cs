/*
 * Records a scanned shipment or delivery on the session's offline ticket, for unloading or for
 * loading, and offers to remove or replace it when the ticket already has it. The ticket holds one
 * shipment and a list of deliveries; a delivery that belongs to a shipment is refused with a
 * message. Operate picks the path by forUnloading and then calls the optional initDataAction.
 * Yes/no dialogs change the ticket only in their first callback. Message helpers are async void,
 * so callers go on without waiting for them.
 */
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.Workflow.Operation
{
    public class ScanForOfflineTicketOperation
    {
        private IBabelResourceManager manager;
        private IDialogService dialog;
        private ISession session;
        private IBabelSessionService sessionService;
        /// <summary>
        /// Optional callback run after each Operate and after a confirmed replace or delivery
        /// removal; null means none.
        /// </summary>
        private Action initDataAction;

        public ScanForOfflineTicketOperation(IBabelResourceManager manager, IDialogService dialog, ISession session, IBabelSessionService sessionService, Action? initDataAction = null)
        {
            this.manager = manager;
            this.dialog = dialog;
            this.session = session;
            this.sessionService = sessionService;
            this.initDataAction = initDataAction;
        }

        public void Operate(string number, bool forUnloading)
        {
            if (forUnloading)
            {
                ForUnloading(number);
            }
            else
            {
                ForLoading(number);
            }
            initDataAction?.Invoke();
        }

        public void ForUnloading(string number)
        {
            // The scanned number is converted to the internal shipment format, and that one value
            // is used whether the lookup returns a shipment or a delivery.
            string shipmentNumber = StringUtil.ConvertShipmentNumberToInternalFormat(number);
            var deliverable = sessionService.GetUnloadingDoc(shipmentNumber);
            // No document found means nothing happens and no message is shown.
            if (deliverable != null)
            {
                if (deliverable is Shipment)
                {
                    Shipment shipment = deliverable as Shipment;
                    // With a shipment already on the ticket, the same number offers its removal
                    // and a different number offers a replacement; otherwise the shipment is set
                    // directly.
                    if (session.ScannedOfflineTicket.Shipment != null)
                    {
                        //shipment number is identical
                        if (session.ScannedOfflineTicket.Shipment.Number.Equals(shipment.Number))
                        {
                            ShowRemoveShipmentDialog(shipment);
                        }
                        else //shipment number differs
                        {
                            ShowReplaceShipmentDialog(shipment);
                        }
                    }
                    else
                        session.ScannedOfflineTicket.Shipment = shipment;

                    return;
                }
                else if (deliverable is Delivery)
                {
                    Delivery delivery = deliverable as Delivery;
                    // Any non-empty shipment number means the delivery must be handled through its
                    // shipment; ShipmentNumber must be non-null.
                    if (!delivery.ShipmentNumber.Equals(String.Empty))
                    {
                        DeliveryIsPartOfShipment(delivery.Number, delivery.ShipmentNumber);
                        return;
                    }
                    // Deliveries are matched by number, so scanning one already on the ticket
                    // offers to remove the stored instance rather than adding a second.
                    foreach (Delivery existingDelivery in session.ScannedOfflineTicket.Deliveries)
                    {
                        if (existingDelivery.Number.Equals(delivery.Number))
                        {
                            ShowRemoveDeliveryDialog(existingDelivery);
                            return;
                        }
                    }
                    // Unlike loading, unloading checks neither the plant nor the picking state;
                    // the new delivery is added and stamped with the ticket's number.
                    session.ScannedOfflineTicket.Deliveries.Add((Delivery)deliverable);
                    delivery.OfflineTicketNumber = session.ScannedOfflineTicket.OfflineTicketNumber; 
                }
            }
        }

        /// <summary>
        /// Tries the number as a shipment first, blocking on that lookup, and falls back to a
        /// delivery lookup when none comes back. Any exception in the body is shown as a yellow
        /// dialog. As async void, the caller does not wait for the dialogs awaited inside.
        /// </summary>
        public async void ForLoading(string number)
        {
            try
            {
            //try shipment
            IDeliverable deliverable = sessionService.GetShipment(number, "X", true).GetAwaiter().GetResult();

            Delivery delivery = null;
            if (deliverable != null)
            {
                Shipment shipment = deliverable as Shipment;
                // Every delivery in the shipment must pass the plant check and must not be updated
                // already. It must also be picked, picked for shipment, a claim or loaded. The
                // first one that fails ends the scan with its message, and the shipment is not
                // added.
                foreach (Delivery del in shipment.Deliveries)
                {
                    delivery = del;
                    if (!await IsFittingVstel(delivery)) { 
                        return; }
                    if (delivery.IsUpdated)
                    {
                        await dialog.QueueDialog(IDialogService.DialogType.Yellow, null, String.Format(manager.GetString("ERROR_DELIVERY_ALREADY_PROCESSED"), delivery.Number));
                        return;
                    }
                    if (!delivery.IsPicked && !delivery.IsPicked4Shipment && !delivery.IsClaim && !delivery.IsLoaded)
                    {
                        DeliverableNotPicked(delivery.Number);
                        return;
                    }
                }
                // The same remove, replace or set choice as in ForUnloading.
                if (session.ScannedOfflineTicket.Shipment != null)
                {
                    //shipment number is identical
                    if (session.ScannedOfflineTicket.Shipment.Number.Equals(shipment.Number))
                    {
                        ShowRemoveShipmentDialog(shipment);
                    }
                    else //shipment number differs
                    {
                        ShowReplaceShipmentDialog(shipment);
                    }
                }
                else
                {
                    session.ScannedOfflineTicket.Shipment = shipment;
                }
            }
            else 
            {
                //try delivery
                deliverable = sessionService.GetDelivery(number, "X", false);
                delivery = deliverable as Delivery;

                if (delivery != null)
                {
                    // The shipment membership check comes before the plant check, so a delivery of
                    // another plant that belongs to a shipment gets the shipment message.
                    if (!delivery.ShipmentNumber.Equals(String.Empty))
                    {
                        DeliveryIsPartOfShipment(delivery.Number, delivery.ShipmentNumber);
                        return;
                    }
                    if (!await IsFittingVstel(delivery)) { 
                        return; }
                    if (delivery.IsUpdated)
                    {
                        await dialog.QueueDialog(IDialogService.DialogType.Yellow, null, String.Format(manager.GetString("ERROR_DELIVERY_ALREADY_PROCESSED"), delivery.Number));
                        return;
                    }
                    // A lone delivery needs to be picked, loaded or a claim; being picked for a
                    // shipment alone does not count here.
                    if(!delivery.IsPicked && !delivery.IsLoaded && !delivery.IsClaim)
                    {
                        DeliverableNotPicked(deliverable.Number);
                        return;
                    }
                    foreach (Delivery existingDelivery in session.ScannedOfflineTicket.Deliveries)
                    {
                        if (existingDelivery.Number.Equals(delivery.Number))
                        {
                            ShowRemoveDeliveryDialog(existingDelivery);
                            return;
                        }
                    }
                    session.ScannedOfflineTicket.Deliveries.Add((Delivery)deliverable);
                    ((Delivery)deliverable).OfflineTicketNumber = session.ScannedOfflineTicket.OfflineTicketNumber;
                    
                }
            }
            }
            catch (Exception ex)
            {
                await dialog.QueueDialog(IDialogService.DialogType.Yellow, null, ex.Message);
            }
        }

        private async void DeliveryIsPartOfShipment(string number, string shipmentNumber)
        {
            await dialog.QueueDialog(IDialogService.DialogType.White, null, String.Format(manager.GetString("DELIVERY_PART_OF_SHIPMENT"), number, shipmentNumber));
        }

        /// <summary>
        /// The message shows the current and the new shipment number. The first callback replaces
        /// the ticket's shipment and runs initDataAction; the second leaves everything as it is.
        /// </summary>
        private async void ShowReplaceShipmentDialog(Shipment shipment)
        {

            await dialog.QueueDialog(
                IDialogService.DialogType.YesNo,
                IDialogService.DialogButtons.YesNo,
                null,
                String.Format(manager.GetString("SHIPMENT_ALREADY_LOADED"), session.ScannedOfflineTicket.Shipment.Number, shipment.Number),
                new Func<Task>[]
                {
                    async () =>
                    {
                        session.ScannedOfflineTicket.Shipment = shipment;
                        initDataAction?.Invoke();
                        await Task.CompletedTask;
                    },
                    async () =>
                    {
                        await Task.CompletedTask;
                    }
                }
            );
        }

        /// <summary>
        /// The first callback removes the given instance from the ticket's deliveries and runs
        /// initDataAction; callers pass the instance found in that list.
        /// </summary>
        public async void ShowRemoveDeliveryDialog(Delivery delivery)
        {
            await dialog.QueueDialog(
                IDialogService.DialogType.YesNo,
                IDialogService.DialogButtons.YesNo,
                null,
                String.Format(manager.GetString("DELIVERY_ALREADY_LOADED"), delivery.Number),
                new Func<Task>[]
                {
                    async () =>
                    {
                        session.ScannedOfflineTicket.Deliveries.Remove(delivery);
                        initDataAction?.Invoke();
                        await Task.CompletedTask;
                    },
                    async () =>
                    {
                        await Task.CompletedTask;
                    }
                }
            );
        }

        /// <summary>
        /// Confirming clears the ticket's shipment without calling initDataAction.
        /// </summary>
        private async void ShowRemoveShipmentDialog(Shipment shipment)
        {
            await dialog.QueueDialog(
                IDialogService.DialogType.YesNo,
                IDialogService.DialogButtons.YesNo,
                null,
                String.Format(manager.GetString("SHIPMENT_ALREADY_LOADED_SAME"), shipment.Number),
                new Func<Task>[]
                {
                    async () =>
                    {
                        session.ScannedOfflineTicket.Shipment = null;
                        await Task.CompletedTask;
                    },
                    async () =>
                    {
                        await Task.CompletedTask;
                    }
                }
            );
        }

        protected async void DeliverableNotPicked(string number)
        {
            await dialog.QueueDialog(IDialogService.DialogType.White, null, String.Format(manager.GetString("DELIVERABLE_NOT_PICKED"), number));
        }
        protected async void DeliverableNotUpdated(string number)
        {
            await dialog.QueueDialog(IDialogService.DialogType.White, null, String.Format(manager.GetString(""), number));
        }

        /// <summary>
        /// Compares the delivery's VStel with the session plant's Werks. A mismatch queues a white
        /// dialog naming the delivery and its VStel, waits for it, and returns false so the caller
        /// stops.
        /// </summary>
        private async Task<bool> IsFittingVstel(Delivery delivery)
        {
            if (!delivery.VStel.Equals(session.Plant.Werks))
            {
                await dialog.QueueDialog(IDialogService.DialogType.White, null, String.Format(manager.GetString("ERROR_DELIVERY_WRONG_PLANT_LOADING"), delivery.Number, delivery.VStel));
                return false;
            }
            return true;
        }

    }
}
