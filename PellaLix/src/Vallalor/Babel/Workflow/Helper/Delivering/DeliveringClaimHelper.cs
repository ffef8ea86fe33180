/*
 * Specialises the delivery checks for claims; the helper is always built with the Claim item type.
 * IsForTransaction can require the container to be locked to the delivery's ship-to or sold-to
 * party, and can ask to switch an empty container to full. For GM deliveries, the
 * already-processed check covers only the delivery's own items. Refusals for transaction and for
 * delivering both show the claim message.
 */
using System;
using System.Threading.Tasks;

using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;

using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;

namespace Vallalor.Babel.Workflow.Helper.Delivering
{
    public class DeliveringClaimHelper : ADeliveringHelper
    {
        public DeliveringClaimHelper(Delivery delivery, IContainer container, ILoggingService logging, ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager)
            : base(delivery, container, DeliveryItemType.Claim, logging, session, sessionService, dialog, manager)
        {
        }

        /// <summary>
        /// The customer check runs only with CLAIM_VALIDATE_CUSTOMER on and a non-stock delivery. A
        /// container without a lock type fails, as does one whose lock number matches neither the
        /// ship-to nor the sold-to party.
        /// </summary>
        public override async Task<bool> IsForTransaction()
        {
            if (session.User.ParameterActive("CLAIM_VALIDATE_CUSTOMER") && !Delivery.IsStock && !Delivery.IsStockCC)
            {
                if (Container.LockType.Equals(string.Empty))
                {
                    await dialog.QueueDialog(IDialogService.DialogType.EXCLAMATION, null, manager.GetString("ERROR_CONTAINER_NOT_AT_CUSTOMER"));
                    return false;
                }
                if (!Container.LockNumber.Equals(((Delivery)Deliverable).ShipToParty) && !Container.LockNumber.Equals(((Delivery)Deliverable).SoldToParty))
                {
                    await dialog.QueueDialog(IDialogService.DialogType.EXCLAMATION, null, string.Format(manager.GetString("ERROR_CONTAINER_FALSE_CUSTOMER"), Container.LockNumber));
                    return false;
                }
            }

            // Online, an empty container triggers a yes/no/cancel question whose answer comes back
            // through the TaskCompletionSource. Yes flips IsFull, here from empty to full, saves
            // the container and returns true. No shows an info dialog and returns false, and
            // cancel returns false. Offline, the empty state is accepted.
            if (session.BabelIsOnline && container.IsEmpty)
            {
                string empty = manager.GetString("EMPTY");
                string full = manager.GetString("FULL");
                string question = string.Format(manager.GetString("QUESTION_WRONG_CONTAINERSTATE"), Container.Barcode, empty, full);
                TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
                Func<Task<bool>> yesClick = () =>
                {
                    Container.IsFull = !Container.IsFull;
                    sessionService.UpdateContainer(Container);
                    tcs.SetResult(true);
                    return Task.FromResult(true);
                };
                Func<Task<bool>> noClick = async () =>
                {
                    dialog.QueueDialog(IDialogService.DialogType.INFO, null, string.Format(manager.GetString("ERROR_WRONG_CONTAINER_STATE"), empty, full));
                    tcs.SetResult(false);
                    await Task.CompletedTask;
                    return false;
                };
                Func<Task<bool>> cancelClick = () =>
                {
                    tcs.SetResult(false);
                    return Task.FromResult(false);
                };

                await dialog.QueueDialog(IDialogService.DialogType.QUESTION, IDialogService.DialogButtons.YES_NO_CANCEL, null, question, new Func<Task>[] { new Func<Task>(async () => await yesClick()), new Func<Task>(async () => await noClick()), new Func<Task>(async () => await cancelClick()) });
                return await tcs.Task;
            }
            return true;
        }

        public override bool IsForDelivery()
        {
            // True only for a container that has an empty picking number and implements
            // IBatchable.
            return Container.PickingNumber.Equals(string.Empty) && container is IBatchable;
        }

        /// <summary>
        /// For GM deliveries, only this delivery's items of every type are checked, instead of the
        /// offline ticket gathered by the base method.
        /// </summary>
        public override bool ContainerIsAlreadyProcessed()
        {
            if (Delivery.IsGmDelivery)
            { // in this case products in delivery are configurable but containers are not
                foreach (DeliveryItem item in Delivery.Items)
                {
                    if (pallet != null)
                    {
                        if (item.ContainerIsAlreadyDelivered(pallet))
                        {
                            return true;
                        }
                        foreach (Cylinder c in pallet.Cylinder)
                        {
                            if (item.ContainerIsAlreadyDelivered(c))
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        if (item.ContainerIsAlreadyDelivered(container))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            else
            {
                return base.ContainerIsAlreadyProcessed();
            }
        }

        public override void ShowNotForTransactionDialog()
        {
            ShowNotForClaimDialog();
        }

        /// <summary>
        /// Shows the claim message rather than the general not-for-deliver one.
        /// </summary>
        public override void ShowNotForDeliverDialog()
        {
            base.ShowNotForClaimDialog();
        }

    }

}
