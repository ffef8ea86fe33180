/*
 * Abstract base for delivery helpers on the deliver side, adding container rules on top of
 * ADeliveringHelper. The customer check first requires the delivery to accept container delivery,
 * and a container picked for another delivery counts as not for this one. CheckContainerState
 * compares the container's full/empty state with the material numbers on the delivery items. When
 * they disagree it asks the user through queued dialogs, and may flip and save the state through
 * the session service. CheckExtraLoadStorageLocation gathers every extra-load container whose
 * computed storage location differs and throws them together. ProcessPallet may switch the session
 * to place-only pallet mode before delegating to the base.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace Vallalor.Babel.Workflow.Helper.Delivering
{
    /// <summary>
    /// Subclasses must supply IsForTransaction; everything else here refines or reuses the
    /// ADeliveringHelper behaviour.
    /// </summary>
    public abstract class ADeliveringDeliverHelper : ADeliveringHelper
    {
        public ADeliveringDeliverHelper(Delivery delivery, IContainer container, DeliveryItemType deliveryItemType,
            IDialogService dialog, ILoggingService logging, ISession session, IBabelSessionService sessionService, IBabelResourceManager manager)
            : base(delivery, container, deliveryItemType, logging, session, sessionService, dialog, manager)
        {
        }

        public override bool IsCorrectCustomer()
        {
            // A delivery that does not accept the affected containers fails here, before the base
            // customer rules are consulted.
            if (!AllowsContainerDelivery(AffectedContainers, this.Delivery))
            {
                return false;
            }
            return base.IsCorrectCustomer();
        }

        public override bool IsForDelivery()
        {
            // A container already picked for a different delivery is rejected for this one.
            return !ContainerPicked4OtherDelivery();
        }

        public abstract override Task<bool> IsForTransaction();

        protected async Task<bool> CheckContainerState(DeliveryItemType itemType)
        {
            // For a pallet the state check runs on each cylinder, stopping at the first failure; a
            // pallet whose Cylinder list is null passes.
            if (this.Pallet != null)
            {
                if (this.Pallet.Cylinder == null)
                {
                    return true;
                }
                // ToArray takes a snapshot, so the loop runs over a fixed array while each awaited
                // check runs.
                foreach (Cylinder c in this.Pallet.Cylinder.ToArray())
                {
                    if (!await CheckContainerState(itemType, c))
                    {
                        return false;
                    }
                }
                return true;
            }
            // Anything that is not a pallet is checked as a single container.
            return await CheckContainerState(itemType, this.Container);
        }

        protected async Task<bool> CheckContainerState(DeliveryItemType itemType, IContainer c)
        {
            // When the empty and full material numbers are equal, the state cannot mismatch any
            // item, so the check passes.
            if (c.MatNrEmpty.Equals(c.MatNrFull))
            {
                return true;
            }

            bool existsOpposite = false;
            bool existsMatNrContainer = false;

            // existsOpposite is set when an item wants the container in the other state, and
            // existsMatNrContainer is set when an item wants it as it is. For example, for a full
            // container opposite is the empty material.
            String opposite = c.IsFull ? c.MatNrEmpty : c.MatNrFull;
            String matNrContainer = c.IsFull ? c.MatNrFull : c.MatNrEmpty;

            // The deliverable is cast to Delivery, so this check assumes the helper was built for
            // a Delivery.
            Delivery delivery = (Delivery)this.Deliverable;

            //handle empties stock delivery
            if (delivery.IsEmptiesStock)
            {
                // On an empties-stock delivery only empty containers belong, so an empty one
                // passes and a full one must be switched to empty.
                if (c.IsEmpty)
                {
                    return true;
                }

                // Without permission to change container state the user gets a warning naming the
                // full and empty states plus the barcode, and the check fails.
                if (!session.User.IsAllowedToChangeContainerState(true))
                {
                    await dialog.QueueDialog(IDialogService.DialogType.Warning, null, String.Format(manager.GetString("ERROR_WRONG_CONTAINER_STATE"), manager.GetString("FULL"), manager.GetString("EMPTY")) + c.Barcode);
                    return false;
                }
                string message = String.Format(manager.GetString("QUESTION_WRONG_CONTAINERSTATE"), c.Barcode, manager.GetString("FULL"), manager.GetString("EMPTY"));
                bool result = false;
                // With confirmation required, Yes flips and saves the container and No yields
                // false; otherwise the flip happens without asking.
                if (delivery.EmptiesStockConfirmStatusChange)
                {
                    await dialog.QueueDialog(IDialogService.DialogType.Question, IDialogService.DialogButtons.YesNo, null, message,
                        new Func<Task>[] { async () => {result = await UpdateContainer(c, result); },
                        async () => { result = await Task.FromResult(false); }});
                }
                else
                {
                    result = await UpdateContainer(c, result);
                }
                return result;
            }


            // Only items fitting the requested item type count; each match sets the flag for the
            // material it carries.
            if (delivery.Items.Count > 0)
            {
                foreach (DeliveryItem delivItem in delivery.Items)
                {
                    if (!delivItem.IsFittingItemType(itemType))
                    {
                        continue;
                    }
                    if (delivItem.MatNr.Equals(opposite))
                    {
                        existsOpposite = true;
                    }
                    if (delivItem.MatNr.Equals(matNrContainer))
                    {
                        existsMatNrContainer = true;
                    }
                }
            }

            // No item names either material: with ASK_BEFORE_DELIVER_EMPTY active and container
            // type not "03", an empty container may still be treated as needing a state change.
            if (!existsOpposite && !existsMatNrContainer 
                && this.session.User.ParameterActive("ASK_BEFORE_DELIVER_EMPTY") 
                && !c.ContainerType.Equals("03"))
            {
                // This applies only if the delivery is new, or the user holds the ExtraLoad
                // transaction and the delivery allows extra load.
                if (delivery.IsNew || (this.session.User.Credentials.IsValidTransaction(Transactions.ExtraLoad) 
                    && delivery.AllowsExtraLoad))
                {
                    // Only AnyDeliver and Stock item types, and only empty containers, get
                    // existsOpposite forced on here.
                    if (itemType.Equals(DeliveryItemType.AnyDeliver) || itemType.Equals(DeliveryItemType.Stock))
                    {
                        if (c.IsEmpty)
                        {
                            existsOpposite = true;
                        }
                    }
                }
            }
            // Example: full container with MatNrFull "F" and MatNrEmpty "E", items listing only
            // "E" give existsOpposite true and existsMatNrContainer false, so the user is asked.
            if (existsOpposite && !existsMatNrContainer)
            {

                // The container refuses a state change, so the user can only choose to deliver it
                // in its current state.
                if (!c.AllowsContainerStateChange())
                {
                    string messageString = String.Format(manager.GetString("ERROR_WRONG_CONTAINER_STATE"), c.IsEmpty ? manager.GetString("EMPTY") : manager.GetString("FULL"),
                                                c.IsEmpty ? manager.GetString("FULL") : manager.GetString("EMPTY")) + "\n\n" + manager.GetString("QUESTION_STILL_DELIVER_CONTAINER");
                    bool resultDialog = false;
                    // Yes delivers as is, subject to the empties permission; No returns false, as
                    // does any path where no callback sets resultDialog.
                    await dialog.QueueDialog(IDialogService.DialogType.Question, IDialogService.DialogButtons.YesNo, c.Barcode, messageString,
                        new Func<Task>[] { async () => {
                            resultDialog = CheckIfCanDeliverEmpties(c);await Task.CompletedTask; },
                        async () => { resultDialog = false; await Task.CompletedTask; }});

                    return resultDialog;
                }


                string message = String.Format(manager.GetString("QUESTION_WRONG_CONTAINERSTATE"), c.Barcode, c.IsEmpty ? manager.GetString("EMPTY") : manager.GetString("FULL"),
                    c.IsEmpty ? manager.GetString("FULL") : manager.GetString("EMPTY"));
                bool dialogResult = false;
                // Yes flips IsFull and saves the container, No keeps the state subject to the
                // empties check, and Cancel fails the check.
                await dialog.QueueDialog(IDialogService.DialogType.Question_Cancel, IDialogService.DialogButtons.YesNoCancel, null, message, 
                    new Func<Task>[]{
                    async () => {
                    c.IsFull = !c.IsFull;
                    dialogResult = sessionService.UpdateContainer(c, true);await Task.CompletedTask; },
                    async () => {
                        dialogResult = CheckIfCanDeliverEmpties(c);await Task.CompletedTask; },
                    async () => { dialogResult = false; await Task.CompletedTask; }});
                return dialogResult;
            }
            // Reached when no item asks for the opposite state, or some item already wants the
            // current one.
            return true;
        }

        /// <summary>
        /// Flips the container state, clears batch number and best-before date on batchable
        /// containers, and returns the result of saving the container through the session service.
        /// </summary>
        private async Task<bool> UpdateContainer(IContainer c, bool result)
        {
            c.IsFull = !c.IsFull;
            IBatchable batchable = c as IBatchable;
            if (batchable != null)
            {
                batchable.BatchNumber = String.Empty;
                batchable.BestBeforeDate = String.Empty;
            }
            result = await Task.FromResult(sessionService.UpdateContainer(c, true));
            return result;
        }


        /// <summary>
        /// Full containers and non-customer deliveries always pass; an empty container on a
        /// customer delivery needs the DeliverEmpties transaction, otherwise a warning is queued
        /// and false returned.
        /// </summary>
        private bool CheckIfCanDeliverEmpties(IContainer container)
        {
            if (!this.Delivery.IsCustomerDelivery || !container.IsEmpty)
            {
                return true;
            }
            if (session.User.Credentials.IsValidTransaction(Transactions.DeliverEmpties))
            {
                return true;
            }
            this.dialog.QueueDialog(IDialogService.DialogType.Warning, null, manager.GetString("DIALOG_DELIVER_EMPTY_NOT_ALLOWED"));
            return false;
        }

        protected void CheckExtraLoadStorageLocation()
        {
            WrongStorageLocationException containerExtraLoadWrongStLoc = null;
            // Only extra-load containers without a matching extra-load item are checked, because
            // those are the ones that would get a new item.
            foreach (IContainer c in this.containerItemMapping.ExtraLoad)
            {
                if (this.GetFirstItem4Extraload(c) == null)
                {

                    DeliveryItemCreator itemCreate = new DeliveryItemCreator(base.Delivery, base.DeliveryItemType);
                    // Asks a DeliveryItemCreator which storage location a new extra-load item for
                    // this container and status would receive.
                    String stLoc = itemCreate.GetStorageLocation(c, GetStatus4ExtraLoadItem(c, DeliveryItemType));
                    if (!stLoc.Equals(c.StorageLoc))
                    {

                        if (containerExtraLoadWrongStLoc == null)
                        {
                            // The first mismatch creates the exception and later ones are added to
                            // it, so one exception lists all misplaced containers.
                            containerExtraLoadWrongStLoc = new WrongStorageLocationException(c, stLoc, this.manager);
                        }
                        else
                        {
                            containerExtraLoadWrongStLoc.AddContainer(c, stLoc);
                        }
                    }
                }
            }
            // Thrown only after the loop so every mismatch is reported at once.
            if (containerExtraLoadWrongStLoc != null)
            {
                throw containerExtraLoadWrongStLoc;
            }
        }

        public override void ShowNotForTransactionDialog()
        {
            this.ShowNotForDeliverDialog();
        }

        /// <summary>
        /// Execute Pallet processing.
        /// In case no dialog should be shown,
        /// PalletProcessingMode is set to PlaceOnlyPalletMode.
        /// </summary>
        public override Task<IWorkflowController> ProcessPallet(IContainerAction action)
        {
            // Place-only mode is set either for a pallet without cylinders on an SDO, cash-sales,
            // cash-sales EC or SDO-with-transport delivery, or when DELIVER_PALLET_NO_DIALOG is
            // active and the container is not yet delivered.
            if ((Container is Pallet && Deliverable is Delivery &&
                (((Pallet)Container).Cylinder == null || ((Pallet)Container).Cylinder.Count == 0)
                && (((Delivery)Deliverable).IsSdo || ((Delivery)Deliverable).IsCashSales || ((Delivery)Deliverable).IsCashSalesEc || ((Delivery)Deliverable).IsSdoWithTransport))
                || (Container != null && Deliverable != null
                && session.User.ParameterActive("DELIVER_PALLET_NO_DIALOG") && !ContainerIsAlreadyDelivered()))
            {
                session.PalletProcessingMode = PalletDialogResult.PlaceOnlyPalletMode;
            }
            return base.ProcessPallet(action);
        }
    }

}
