/*
 * Books a container into a delivery document that the sorting area holds under the position's
 * status. GetDelivery first tries the external return's delivery, taken from the area or loaded
 * through the session service. It then tries any area delivery matching ship-to party, booking
 * date, stock type and division. When none fits, ProcessContainer builds a new delivery and, for
 * claims and consignment pickups, blocks on a dialog for the order reason. The container then goes
 * into the matching item or a newly created one, and for claims an ice bin's mass content is
 * booked too. RemoveContainer reverses this, including a negated quantity for the ice-bin content.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using PellaLix;
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil.Util;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Config;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Process;
using Vallalor.Babel.Workflow.Helper.Delivering;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace Vallalor.Babel.Workflow.Helper.SortingArea
{
    public class SortingAreaDeliverHelper : ASortingAreaHelper
    {
        private IDialogService dialog;
        private ILanguages languages;
        private CultureInfo cultureInfo;
        private IBabelSessionService sessionService;

        public SortingAreaDeliverHelper(ContainerListPosition container, Process.SortingArea sortingArea, ExternalReturn externalReturn, ILanguages languages, IDialogService dialog, ISession session, IBabelResourceManager manager, ILoggingService logging, IBabelSessionService sessionService)
            : base(container, sortingArea, externalReturn, session, manager, logging)
        {
            this.type = ContainerListPositionType.Delivery;
            this.dialog = dialog;
            this.languages = languages;
            // The culture is captured once here and later selects the language used to filter
            // order reasons.
            this.cultureInfo = languages.ActualCultureInfo;
            this.sessionService = sessionService;
        }
        
        public override void ProcessContainer()
        {
            DeliveryItem deliveryItem = null;
            Delivery delivery = this.GetDelivery();

            if (delivery == null)
            {
                delivery = new Delivery();
                // The number joins a dot, the lock number, the booking date and the stock type, so
                // lock "A1", date "D" and stock type "5" give ".A1D5".
                delivery.Number = "." + this.container.LockNumber + BookingDate + this.container.StockType;

                // Empties positions get "11" when the user parameter ALLOW_RETURN_EMPTIES is
                // active, else "01". Other positions get "15" for stock type "5", else "02".
                delivery.DeliveryType = this.clp.Status == SelectionItemType.Empties ? (this.session.User.ParameterActive("ALLOW_RETURN_EMPTIES") ? "11" : "01") : (this.container.StockType.Equals("5") ? "15" : "02");
                // With DELIVER_ON_SPART_LEVEL active, the division comes from the empty or full
                // product according to the status; otherwise it is "99". GetDelivery applies the
                // same parameter when matching.
                delivery.Spart = this.session.User.ParameterActive("DELIVER_ON_SPART_LEVEL") ? (this.clp.Status == SelectionItemType.Empties ? this.container.EmptyProduct.Spart : this.container.FullProduct.Spart) : "99";
                delivery.VStel = this.session.Plant.Werks;
                delivery.VtWeg = this.session.User.VtWeg;
                delivery.VkOrg = this.session.User.VkOrg;
                delivery.VkBur = this.session.User.VkBur;
                delivery.BuKrs = this.session.User.CompanyCode;
                delivery.UpdateFlag = "I";
                delivery.DeliveryDate = BookingDate;
                delivery.ShipToParty = this.container.LockNumber;

                //CLAIM
                if (delivery.IsClaim || delivery.IsConsignmentPickup)
                {
                    List<IMultipleChoiceItem> orderReasons = new List<IMultipleChoiceItem>();

                    // Only reasons whose language key equals the connector code for the current
                    // culture's two-letter language, ignoring case, are offered.
                    foreach (OrderReason reason in this.session.OrderReasons)
                        if (reason.Spras.Equals(this.languages.GetSapConnector(this.cultureInfo.TwoLetterISOLanguageName), StringComparison.OrdinalIgnoreCase))
                            orderReasons.Add(reason);

                    string[] choices = BabelGlobalUtil.StringUtil.GetMultipleChoiceTexts(orderReasons);
                    IMultipleChoiceItem selectedItem = null;

                    // The button at index i stores orderReasons[i] in selectedItem; each closure
                    // captures its own index, so each button picks its own reason.
                    var dialogFunctions = choices.Select<string, System.Func<Task>>((string buttonText, int index) =>
                    {
                        return async () =>
                        {
                            selectedItem = orderReasons[index];
                            await Task.CompletedTask;
                        };
                    }).ToArray();

                    // GetResult blocks until the dialog task finishes, so selectedItem is read
                    // only after the user's choice.
                    this.dialog.QueueDialog(IDialogService.DialogType.MultipleChoice, null,
                        this.manager.GetString("ORDER_REASON"),
                        choices, dialogFunctions, false).GetAwaiter().GetResult();

                    // Without a selection, ActionAbortedException is thrown before AddDeliverable,
                    // so the unfinished delivery never reaches the sorting area.
                    if (selectedItem != null)
                        delivery.OrderReason = (selectedItem as OrderReason).Augru;
                    else
                        throw new ActionAbortedException();
                }

                sortingArea.AddDeliverable(delivery, this.clp.Status);
            }

           
            deliveryItem = this.GetDeliveryItem(delivery);

            // No item exists for the container's material yet, so the creator builds one of Claim
            // or Normal kind on the delivery, passing "02" or "01" to match.
            if (deliveryItem == null)
            {
                DeliveryItemCreator creator = new BO.Util.DeliveryItemCreator(delivery, (delivery.IsClaim || delivery.IsConsignmentPickup ? DeliveryItemType.Claim : DeliveryItemType.Normal));
                creator.CreateDeliveryItem(this.container, (delivery.IsClaim || delivery.IsConsignmentPickup ? "02" : "01"));

                if (sortingArea.Status == this.clp.Status)
                    sortingArea.AddedContainer.Add(this.clp);
            }
            else
            {
                try
                {
                    // A container already in the item raises ContainerAlreadyDeliveredException,
                    // which is rethrown as ContainerAlreadyProcessedException, the same exception
                    // the online-delivery helper throws.
                    deliveryItem.AddDeliveredContainer(this.container);

                    if (sortingArea.Status == this.clp.Status)
                        sortingArea.AddedContainer.Add(this.clp);
                }
                catch (ContainerAlreadyDeliveredException e)
                {
                    throw new ContainerAlreadyProcessedException();
                }
            }

            // For claims and consignment pickups, an ice bin's mass content is booked too. It goes
            // into an item found by product number, is created as a Claim item when absent, or is
            // otherwise added as untracked quantity.
            if (delivery.IsClaim || delivery.IsConsignmentPickup)
            {
                if (this.container is IceBin)
                {
                    MassProduct massProduct = ((this.container as IceBin).Content as MassProduct);

                    deliveryItem = this.GetDeliveryItem(delivery, massProduct);

                    if (deliveryItem == null)
                    {
                        DeliveryItemCreator creator = new BO.Util.DeliveryItemCreator(delivery, BO.DeliveryItemType.Claim);
                        creator.CreateDeliveryItem(massProduct, "02");
                    }
                    else
                        deliveryItem.AddDeliveredUntracked(massProduct);
                }
            }
        }

        /// <summary>
        /// Removes the container from every item holding it and sums the delivered containers left.
        /// At zero, the delivery is removed from the area and nothing more is done.
        /// </summary>
        public override void RemoveContainer()
        {
            Delivery delivery = this.GetDelivery();

            if (delivery != null)
            {
                int deliveredContainerCount = 0;
                foreach (DeliveryItem item in delivery.Items)
                {
                    if (item.ContainerIsAlreadyDelivered(this.container))
                    {
                        item.RemoveDeliveredContainer(this.container);

                        if (sortingArea.Status == this.clp.Status)
                            sortingArea.RemovedContainer.Add(this.clp);
                    }

                    deliveredContainerCount += item.DeliveredContainerCount;
                }

                if (deliveredContainerCount == 0)
                {
                    sortingArea.RemoveDeliverable(delivery, this.clp.Status);
                    return;
                }

                // Otherwise, a claim's ice-bin content is taken back by booking a clone with
                // negated quantity through the Claim untracked helper, so a quantity of 5 is
                // offset by adding -5.
                if (delivery.IsClaim || delivery.IsConsignmentPickup)
                {
                    if (this.container is IceBin)
                    {
                        MassProduct massProduct = (MassProduct)(this.container as IceBin).Content.Clone();
                        massProduct.Quantity = -massProduct.Quantity;

                        IUntrackedHelper helper = DeliveringHelperFactory.GetInstance(DeliveryItemType.Claim, delivery, massProduct);
                        helper.AddUntracked();
                    }
                }
            }
        }

        public override bool IsAlreadyProcessed()
        {
            DeliveryItem item = null;
            Delivery delivery = this.GetDelivery();

            if (delivery == null)
                return false;

            item = this.GetDeliveryItem(delivery);

            return (item != null && item.ContainerIsAlreadyDelivered(this.container));
        }

        /// <summary>
        /// Returns the delivery this container belongs to, or null when ProcessContainer must
        /// create one.
        /// </summary>
        protected Delivery GetDelivery()
        {
            List<IDeliverable> deliverables = sortingArea.GetDeliverables(this.clp.Status);

            if (externalReturn != null)
            {
                // For external returns of type "11" or "02", the delivery is looked up by the
                // return's delivery number, first among the area's deliverables.
                if (externalReturn.DeliveryType.Equals("11") || externalReturn.DeliveryType.Equals("02"))
                {
                    if (deliverables != null)
                    {
                        foreach (IDeliverable item in deliverables)
                        {
                            if (item is Delivery)
                            {
                                Delivery d = item as Delivery;

                                if (d.Number.Equals(externalReturn.DeliveryNumber))
                                    return d;
                            }
                        }
                    }

                    // If the delivery is not in the area, it is fetched through the session
                    // service. Only when IsInitial is true is it marked "U", given the return's
                    // delivery date and registered in the area, so later containers find it above;
                    // otherwise the general match below runs.
                    Delivery delivery = this.sessionService.GetDelivery(externalReturn.DeliveryNumber, string.Empty, true);
                    
                    if (delivery != null && delivery.IsInitial)
                    {
                        delivery.UpdateFlag = "U";
                        delivery.DeliveryDate = externalReturn.DeliveryDate;
                        
                        sortingArea.AddDeliverable(delivery, this.clp.Status);
                        return delivery;
                    }
                }
            }

            if (deliverables != null)
            {
                foreach (IDeliverable item in deliverables)
                {
                    if (item is Delivery)
                    {
                        Delivery delivery = item as Delivery;

                        // A delivery matches only when all four conditions hold.
                        bool shipToPartyBool = delivery.ShipToParty == this.container.LockNumber;
                        bool deliveryDateBool = delivery.DeliveryDate == BookingDate;
                        bool isConsignmentPickup = delivery.IsConsignmentPickup;
                        // Consignment-pickup deliveries accept only stock type "5" containers;
                        // other deliveries accept any stock type.
                        bool consignmentPickupBool = !isConsignmentPickup || container.StockType == "5";
                        // With the division parameter off, any delivery passes. With it on, SDO
                        // and return-empties deliveries compare against the empty product's
                        // division, and claim or consignment deliveries compare against the full
                        // product's; && binds before ||.
                        bool spartBool = 
                            !this.session.User.ParameterActive("DELIVER_ON_SPART_LEVEL")
                            || (delivery.IsSdo || delivery.IsReturnEmpties) && delivery.Spart == this.container.EmptyProduct.Spart
                            || (delivery.IsClaim || isConsignmentPickup) && delivery.Spart == this.container.FullProduct.Spart;

                        if (shipToPartyBool && deliveryDateBool && consignmentPickupBool && spartBool)
                            return delivery;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first item that is a claim for the full material or a return for the empty
        /// material.
        /// </summary>
        protected DeliveryItem GetDeliveryItem(Delivery delivery)
        {
            foreach (DeliveryItem item in delivery.Items)
            {
                if (item.IsClaim && item.MatNr.Equals(this.container.MatNrFull))
                    return item;
                if (item.IsReturn && item.MatNr.Equals(this.container.MatNrEmpty))
                    return item;
            }

            return null;
        }

        /// <summary>
        /// Matches on the mass product's number alone, regardless of item kind.
        /// </summary>
        protected DeliveryItem GetDeliveryItem(Delivery delivery, MassProduct massproduct)
        {
            foreach (DeliveryItem item in delivery.Items)
            {
                if (item.MatNr.Equals(massproduct.ProductNumber))
                    return item;
            }

            return null;
        }
    }
}
