/*
 * Picking helper for untracked (bulk) quantities on a Shipment or a Delivery. UntrackedNeeded
 * compares the scanned quantity with what is still open. AddUntrackedAsExtraload checks stock
 * availability for the total picked quantity and then calls AddUntracked. On a Delivery,
 * AddUntracked spreads a positive quantity over the matching untracked items in
 * ExtraloadLastPickingComparer order. A negative quantity, meaning an unpacking, is taken back
 * from the items in ExtraloadFirstPickingComparer order. While splitting, it lowers the quantity
 * of the held untracked object.
 */
using System;
using System.Collections.Generic;
using Autofac;
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace Vallalor.Babel.Workflow.Helper.Picking
{
    public class UntrackedPickingHelper : AUntrackedHelper
    {

        IDeliverable deliverable;
        IUntracked untracked;
        String status;

        public UntrackedPickingHelper(IDeliverable deliverable, IUntracked untracked, string status,
            ISession session, IBabelSessionService sessionService, IBabelResourceManager manager, IDialogService dialog)
            : base(session, sessionService, manager, dialog)
        {
            this.deliverable = deliverable;
            this.untracked = untracked;
            this.status = status;
        }

        public override IDeliverable Deliverable
        {
            get { return this.deliverable; }
        }
        public override IUntracked Untracked
        {
            get
            {
                return this.untracked;
            }
        }

        public override bool UntrackedNeeded()
        {
            // A negative quantity reverses earlier picking and is always accepted.
            if (this.untracked.Quantity < 0m)
            {
                return true;
            }
            decimal needed = 0m;
            if (deliverable is Shipment)
            {
                // For a shipment, the open quantity is the sum over deliveries not yet picked,
                // minus what the shipment has already picked of the same product.
                foreach (Delivery delivery in ((Shipment)deliverable).Deliveries)
                {
                    if (!delivery.IsPicked)
                    {
                        needed += delivery.NeededUntrackedPickingQty(this.untracked);
                    }
                }
                // Remove already picked deliveries
                foreach (IUntracked u in ((Shipment)deliverable).PickedUntracked)
                {
                    if (u.ProductNumber.Equals(untracked.ProductNumber))
                    {
                        // Example: deliveries need 10 and 4 are already picked, so needed is 6;
                        // scanning 6 returns true and scanning 7 returns false.
                        needed -= u.Quantity;
                    }
                }
            }
            else if (deliverable is Delivery)
            {
                // Any other deliverable type leaves needed at 0, so only a zero quantity passes.
                needed = ((Delivery)deliverable).NeededUntrackedPickingQty(this.untracked);
            }
            if (needed >= this.untracked.Quantity)
            {
                return true;
            }
            return false;
        }


        public override bool AllowsUntrackedAsExtraLoad()
        {
            // The ExtraLoad transaction is required for every deliverable type.
            if (!session.User.Credentials.IsValidTransaction(Vallalor.Babel.Transaction.Transactions.ExtraLoad))
            {
                return false;
            }
            if (deliverable is Delivery)
            {
                if (!((Delivery)deliverable).AllowsExtraLoad)
                {
                    return false;
                }
                // Component and returns-PO deliveries take extra load only for pallet, IceBin or
                // empty products.
                if (((Delivery)deliverable).IsComponent || ((Delivery)deliverable).IsReturnsPO)
                {
                    if (!(untracked.Product.IsPallet || untracked.Product.IsIceBin || untracked.Product.IsEmpty))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public override void AddUntrackedAsExtraload()
        {
            decimal quantityAlreadyPicked = 0m;
            // For a shipment the product's sales unit and location "0001" are used; a delivery
            // supplies its own unit and outbound storage location.
            String currentUnit = this.untracked.Product.SalesUnit;
            String stLoc = "0001";
            if (deliverable is Shipment)
            {
                quantityAlreadyPicked = ((Shipment)deliverable).PickedUntrackedQty(this.untracked);
            }
            else if (deliverable is Delivery)
            {
                quantityAlreadyPicked = ((Delivery)deliverable).PickedUntrackedQty(this.untracked);
                currentUnit = ((Delivery)deliverable).GetItemUnit(this.untracked.Product);
                stLoc = ((Delivery)deliverable).GetUntrackedItemStLoc(this.untracked, DeliveryItemType.Outbound, this.status);
            }
            // Availability is checked for the already picked quantity plus the new one before the
            // quantity is booked.
            sessionService.CheckAvailability(this.untracked, quantityAlreadyPicked + this.untracked.Quantity, currentUnit, stLoc);
            this.AddUntracked();
        }

        public override void AddUntracked()
        {
            Product p = untracked.Product;
            IUntracked partQuantity = null;
            List<DeliveryItem> trackedCandidates = new List<DeliveryItem>();
            List<DeliveryItem> lastWasExtraload = new List<DeliveryItem>();

            // An untracked entry without a product is ignored.
            if (p == null)
            {
                return;
            }

            if (deliverable is Shipment)
            {
                ((Shipment)deliverable).AddPickedUntracked(this.untracked);
            }
            else if (deliverable is Delivery)
            {
                IComparer<DeliveryItem> comp = null;
                if (this.untracked.Quantity > 0m)
                {
                    comp = new ExtraloadLastPickingComparer();
                    foreach (DeliveryItem item in ((Delivery)deliverable).Items)
                    {
                        // Candidates are untracked, non-return items carrying the same material
                        // number.
                        if (!item.IsTracked && !item.IsAnyReturn && item.MatNr.Equals(this.untracked.ProductNumber))
                        {
                            trackedCandidates.Add(item);
                        }
                    }
                    if (trackedCandidates.Count == 0)
                    {
                        // With no matching item, a new outbound item is created for the quantity
                        // and status, and no distribution is needed.
                        DeliveryItemCreator dic = new DeliveryItemCreator((Delivery)deliverable, DeliveryItemType.Outbound);
                        dic.CreateDeliveryItem(this.untracked, this.status);
                        return;
                    }
                }
                else
                {
                    comp = new ExtraloadFirstPickingComparer();
                    foreach (DeliveryItem item in ((Delivery)deliverable).Items)
                    {
                        if (!item.IsTracked && !item.IsAnyReturn && item.MatNr.Equals(this.untracked.ProductNumber))
                        {
                            // For unpacking, an item qualifies once for each untracked entry on it
                            // that shares the batch number.
                            foreach (IUntracked u in item.Untracked)
                            {
                                if (u.BatchNumber.Equals(this.untracked.BatchNumber))
                                {
                                    trackedCandidates.Add(item);
                                }
                            }
                        }
                    }
                }
                trackedCandidates.Sort(comp);
                for (int index = 0; index < trackedCandidates.Count; index++)
                {
                    DeliveryItem delivItem = trackedCandidates[index];
                    if (this.untracked.Quantity > 0m)
                    {
                        // The last candidate takes whatever remains, even beyond its open
                        // quantity.
                        if (index == trackedCandidates.Count - 1)
                        {
                            delivItem.AddPickedUntracked(this.untracked);
                            break;
                        }
                        else
                        {
                            // Earlier candidates take everything if it fits their open quantity or
                            // if they are extra-load items.
                            decimal diff = delivItem.NeededUntrackedPickingQty;
                            if (this.untracked.Quantity <= diff)
                            {
                                delivItem.AddPickedUntracked(this.untracked);
                                break;
                            }
                            else if (delivItem.IsExtraLoad)
                            {
                                delivItem.AddPickedUntracked(this.untracked);
                                break;
                            }
                            else
                            {
                                if (diff > 0m)
                                {
                                    // Otherwise the item is filled up to its open quantity with a
                                    // clone and the rest moves on. Example: 10 scanned, first item
                                    // needs 4, gets 4, and the next candidate sees 6.
                                    partQuantity = (IUntracked)this.untracked.Clone();
                                    partQuantity.Quantity = diff;
                                    this.untracked.Quantity -= diff;
                                    delivItem.AddPickedUntracked(partQuantity);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Negative quantity, unpacking
                        decimal diff = delivItem.PickedUntrackedQty(this.untracked);
                        // The last candidate absorbs the remaining negative quantity; an
                        // extra-load item left at zero actual is marked for removal.
                        if (index == trackedCandidates.Count - 1)
                        {
                            // Last element
                            delivItem.AddPickedUntracked(this.untracked);
                            if (delivItem.QuantityActual == 0m && delivItem.IsExtraLoad)
                            {
                                lastWasExtraload.Add(delivItem);
                            }
                            break;
                        }
                        else if (diff <= -this.untracked.Quantity)
                        {
                            partQuantity = (IUntracked)this.untracked.Clone();
                            partQuantity.Quantity = -diff;
                            this.untracked.Quantity += diff;
                            delivItem.AddPickedUntracked(partQuantity);
                            // An extra-load item reversed in full is marked for removal.
                            if (delivItem.IsExtraLoad)
                            {
                                lastWasExtraload.Add(delivItem);
                            }
                            continue;
                        }
                        else
                        {
                            if (diff == this.untracked.Quantity)
                            {
                                delivItem.AddPickedUntracked(this.untracked);
                                if (delivItem.IsExtraLoad)
                                {
                                    lastWasExtraload.Add(delivItem);
                                }
                                break;
                            }
                            else
                            {
                                // The item held more than remains, so the rest is taken from it
                                // and distribution stops.
                                delivItem.AddPickedUntracked(this.untracked);
                                break;
                            }
                        }

                    }
                }
                // Extra-load items emptied by unpacking are removed from the delivery after
                // distribution.
                foreach (DeliveryItem delivItem in lastWasExtraload)
                {
                    ((Delivery)deliverable).Items.Remove(delivItem);
                }
            }
        }
    }
}
