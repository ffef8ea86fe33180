/*
 * Books untracked material, which is counted only by quantity, onto the matching items of one
 * delivery, for the item type fixed at construction. UntrackedNeeded and
 * AllowsUntrackedAsExtraLoad let the caller decide whether a scan is expected or acceptable as
 * extra load. AddUntrackedAsExtraload and AddUntracked then spread a positive quantity over
 * matching items or take a negative quantity back from them. Both may first call
 * CheckAvailability, which asks the session service when online and compares against picked
 * quantities when offline. AddUntracked changes the quantity of the passed untracked object and
 * may remove items from the delivery.
 */
using System.Collections.Generic;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using PellaLix.Session.Service;
using PellaLix.Session;

namespace Vallalor.Babel.Workflow.Helper
{
    /// <summary>
    /// Helper-Klasse fuer die Behandlung von Untracked-Material für Abholscheine.
    /// </summary>
    public class DeliveringUntrackedHelper : AUntrackedHelper
    {
        /// <summary>
        /// Abholschein
        /// </summary>
        private Delivery delivery;
        
        /// <summary>
        /// Untracked
        /// </summary>
        private IUntracked untracked;

        /// <summary>
        /// DeliveryItemType
        /// </summary>
        private DeliveryItemType deliveryItemType;

        /// <summary>
        /// Konstruktor. Setzt DeliveryItemType, Abholschein und Untracked.
        /// </summary>
		/// <param name="delivery">Abholschein</param>
        /// <param name="untracked">Untracked</param>
        public DeliveringUntrackedHelper(DeliveryItemType deliveryItemType, Delivery delivery, IUntracked untracked,
            ISession session, IBabelResourceManager manager, IDialogService dialog, IBabelSessionService sessionService) : base(session, sessionService, manager, dialog)
        {
            // The three fields are never reassigned, so every check and booking uses the delivery,
            // untracked object and item type given here.
            this.delivery = delivery;
            this.untracked = untracked;
            this.deliveryItemType = deliveryItemType;
        }

        /// <summary>
        /// Gibt den Abhol- oder Lieferschein zurück.
        /// </summary>
        /// <value>
        /// Schein
        /// </value>
        public override IDeliverable Deliverable
        {
            get { return delivery; }
        }

        /// <summary>
        /// Untracked.
        /// </summary>
        /// <value>The untracked.</value>
        public override IUntracked Untracked
        {
            get { return untracked; }
        }

        /// <summary>
        /// Prueft, ob Untracked wirklich benoetigt wird. Dies ist dann der Fall, wenn noch
        /// Positionen zur Bestellanforderung damit verbucht werden müssen und die
        /// komplette Menge noch nicht im Abholschein behandelt wurde.
        /// </summary>
        /// <returns>wenn ja <value>true</value> sonst <value>false</value></returns>
        public override bool UntrackedNeeded()
        {
            // A zero or negative quantity takes material back, so it counts as needed without
            // looking at the items.
            if (untracked.Quantity <= 0)
            {
                return true;
            }

            decimal neededTracked = decimal.Zero;

            // Sums the open quantity of untracked items of the same material that fit the item
            // type. If none match, the sum stays zero and any positive quantity is reported as not
            // needed.
            foreach (DeliveryItem item in delivery.Items)
            {
                if (item.IsFittingItemType(deliveryItemType)
                    && item.MatNr.Equals(untracked.ProductNumber) && !item.IsTracked)
                {
                    neededTracked += item.NeededQty;
                }
            }

            // Example: items needing 3 and 2 give 5, so a scan of 4 is needed and a scan of 6 is
            // not.
            if (neededTracked >= untracked.Quantity)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Prueft, ob die Untracked als Zusatzbeladung gemacht werden darf.
        /// </summary>
        /// <returns>wenn ja <value>true</value> sonst <value>false</value></returns>
        public override bool AllowsUntrackedAsExtraLoad()
        {
            // A configurable product that is full is refused before any other rule, even on a new
            // delivery.
            if (untracked.Product.IsConfigurable && untracked.Product.IsFull)
            {
                return false;
            }

            // On a new delivery only a full product on a return is refused, and the later rules
            // are skipped.
            if (delivery.IsNew)
            {
                return !(deliveryItemType.Equals(DeliveryItemType.AnyReturn) && untracked.Product.IsFull);
            }

            // Delivery and service item types also need the delivery itself to allow extra load.
            if (deliveryItemType.Equals(DeliveryItemType.AnyDeliver) || deliveryItemType.Equals(DeliveryItemType.Service))
            { 
                if (!delivery.AllowsExtraLoad)
                { 
                    return false;
                }
            }

            if (delivery.IsComponent || delivery.IsReturnsPO)
            {
                // On component and returns deliveries only pallets, ice bins or empty products are
                // accepted.
                if (!untracked.Product.IsPallet && !untracked.Product.IsIceBin && !untracked.Product.IsEmpty)
                { 
                    return false;
                }
            }

            if (delivery.IsStock || delivery.IsStockCC)
            {
                // Stock item types on stock deliveries are refused while offline.
                if (deliveryItemType.Equals(DeliveryItemType.Stock) && !session.BabelIsOnline)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Fuegt eine Untracked als Zusatzbeladung in das Abholschein ein. Falls die Zusatzbeladung
        /// bereits in der Beladungspositionen zu fnden ist, wird die Default-Prozedur durchgefuehrt.
        /// </summary>
        public override void AddUntrackedAsExtraload()
        {
            // Availability is checked here unless the product is an offline service or the item
            // type is a return or a claim.
            if (!untracked.Product.IsServiceOffline && !deliveryItemType.Equals(DeliveryItemType.AnyReturn) && !deliveryItemType.Equals(DeliveryItemType.Claim))
            { 
                CheckAvailability();
            }

            AddUntracked();
        }

        /// <summary>
        /// Fuegt Untracked als Belade- und Zusatzbeladungsposition in den Abholschein.
        /// </summary>
        public override void AddUntracked()
        {
            List<DeliveryItem> tempDeliveryItems = new List<DeliveryItem>();
            List<DeliveryItem> jobDone = new List<DeliveryItem>();

            IComparer<DeliveryItem> comparer = null;
            IUntracked tempUntracked = null;

            bool hasUntrackedQuantity = untracked.Quantity > 0;
            bool isServiceOffline = untracked.Product.IsServiceOffline;
            bool isConfigurable = untracked.Product.IsConfigurable;
            bool isClaimOrAnyReturn = deliveryItemType == DeliveryItemType.AnyReturn || deliveryItemType == DeliveryItemType.Claim;
            // Automatic delivery applies when the user parameter is active, the product has batch
            // or split valuation, or the session is offline. Only then, and only for a positive
            // quantity of a product that is neither offline service nor configurable and is not a
            // return or claim, is availability checked before booking.
            bool autoDelivery = session.User.ParameterActive("DELIVERY_AUTO_DELIV_UNTRACKED") || untracked.Product.IsBatchOrSplitValuation || !session.BabelIsOnline;

            if (hasUntrackedQuantity && !isServiceOffline && !isConfigurable && !isClaimOrAnyReturn && autoDelivery)
            { 
                CheckAvailability();
            }

            // Collects the untracked items of the same material that fit the item type; these are
            // the only items the quantity is spread over.
            foreach (DeliveryItem item in delivery.Items)
            {
                if (item.IsFittingItemType(deliveryItemType)
                    && item.MatNr.Equals(untracked.ProductNumber) && !item.IsTracked)
                {
                    tempDeliveryItems.Add(item);
                }
            }

            if (untracked.Quantity > 0)
            {
                // A positive quantity with no matching item gets a new item, created with the
                // status from GetStatus4ExtraLoad, and nothing else is booked.
                if (tempDeliveryItems.Count == 0)
                {
                    DeliveryItemCreator itemCreator = new DeliveryItemCreator(delivery, deliveryItemType);
                    itemCreator.CreateDeliveryItem(untracked, GetStatus4ExtraLoad());

                    return;
                }
                else
                { 
                    // Positive quantities use ExtraloadLastDeliveryComparer and zero or negative
                    // ones use ExtraloadFirstDeliveryComparer, so the sort decides which items are
                    // filled or emptied first.
                    comparer = new ExtraloadLastDeliveryComparer();
                }
            }
            else
            {
                comparer = new ExtraloadFirstDeliveryComparer();
            }

            tempDeliveryItems.Sort(comparer);

            for (int i = 0; i < tempDeliveryItems.Count; i++)
            {
                DeliveryItem item = tempDeliveryItems[i];

                if (untracked.Quantity > 0)
                {
                    // The last item in sort order takes whatever is left, even beyond its needed
                    // quantity, so no quantity is lost.
                    if (i == tempDeliveryItems.Count - 1)
                    {
                        item.AddDeliveredUntracked(untracked);
                        break;
                    }
                    else
                    {
                        // A remainder that fits into the item's need, or any remainder on an
                        // extra-load item, is booked whole and ends the loop.
                        if (untracked.Quantity <= item.NeededQty)
                        {
                            item.AddDeliveredUntracked(untracked);
                            break;
                        }
                        else
                        {
                            if (item.IsExtraLoad)
                            {
                                item.AddDeliveredUntracked(untracked);
                                break;
                            }

                            // Otherwise the item gets a clone holding exactly its need, and the
                            // remainder shrinks; items with no open need are passed over. Example:
                            // 10 over items needing 4, 3 and 5 books 4, then 3, and the last item
                            // takes the remaining 3.
                            if (item.NeededQty > 0)
                            {
                                // The caller's untracked object is changed here, so after the call
                                // its Quantity holds only the last booked share.
                                tempUntracked = (IUntracked)untracked.Clone();
                                tempUntracked.Quantity = item.NeededQty;
                                untracked.Quantity -= item.NeededQty;
                                item.AddDeliveredUntracked(tempUntracked);
                            }
                        }
                    }
                }
                else
                {
                    // For a negative quantity, each item gives back what it already holds of this
                    // untracked material.
                    decimal deliveredUntracked = item.DeliveredUntrackedQty(untracked);

                    if (i == tempDeliveryItems.Count - 1)
                    {
                        // The last item takes the rest of the return; an extra-load item left with
                        // nothing delivered is queued for removal.
                        item.AddDeliveredUntracked(untracked);

                        if (item.IsExtraLoad && item.QuantityDelivered == 0)
                        {
                            jobDone.Add(item);
                        }

                        break;
                    }

                    // When the item holds no more than what is still to be returned, all of it is
                    // taken back as a negative clone, and the remainder moves toward zero.
                    // Example: -5 against an item holding 2 books -2 and leaves -3.
                    if (deliveredUntracked <= -untracked.Quantity)
                    {
                        tempUntracked = (IUntracked)untracked.Clone();
                        tempUntracked.Quantity = -(deliveredUntracked);
                        untracked.Quantity += deliveredUntracked;
                        item.AddDeliveredUntracked(tempUntracked);

                        if (item.IsExtraLoad)
                        {
                            jobDone.Add(item);
                        }
                    }
                    else
                    {
                        if (deliveredUntracked == untracked.Quantity)
                        {
                            item.AddDeliveredUntracked(untracked);

                            if (item.IsExtraLoad)
                            {
                                jobDone.Add(item);
                            }

                            break;
                        } 
                        else
                        {
                            // An item holding more than the remainder takes the whole remainder,
                            // for example -3 against 5 held, and the loop stops.
                            item.AddDeliveredUntracked(untracked);
                            break;
                        }
                    }
                }
            }

            // Queued extra-load items are removed from the delivery only after the loop has booked
            // every share.
            foreach (DeliveryItem item in jobDone)
            {
                delivery.Items.Remove(item);
            }
        }

        /// <summary>
        /// Zeigt den Bestätigungsdialog an, in dem gefragt wird, ob die Untracked nicht benoetigt werden.
        /// </summary>
        /// <returns>wenn ja <value>true</value> sonst <value>false</value></returns>
        public override bool ShowNotNeededDialog()
        {
            // New deliveries and returns skip the dialog and are treated as confirmed.
            if (delivery.IsNew || deliveryItemType.Equals(DeliveryItemType.AnyReturn))
            {
                return true;
            }

            return base.ShowNotNeededDialog();
        }

        /// <summary>
        /// Gibt den passenden Lagerstatus fuer die Zusatzbeladung zurück.
        /// </summary>
        /// <returns>The status4 extra load.</returns>
        private string GetStatus4ExtraLoad()
        {
            // Returns and empty products get status "01" and any other product gets "02". The same
            // status also selects the storage location in CheckAvailability.
            if (deliveryItemType == DeliveryItemType.AnyReturn)
            {
                return "01";
            }
            else
            {
                if (!untracked.Product.IsEmpty)
                {
                    return "02";
                }
                else
                { 
                    return "01";
                }
            }
        }

        /// <summary>
        /// Checks the availability.
        /// </summary>
        /// <exception cref='InsufficientStockException'></exception>
        private void CheckAvailability()
        {
            // Checks the total the delivery would hold after this booking, meaning what is already
            // delivered plus the new quantity. Offline, it throws InsufficientStockException when
            // that total cannot be covered.
            decimal deliveredUntrackedQty = delivery.DeliveredUntrackedQty(untracked);
            decimal unconfirmedPickedUntrackedQty = 0;
            bool throwException = false;

            string unit;

            if (session.BabelIsOnline)
            {
                // Online, the session service judges the total in the delivery's unit for this
                // product, at the storage location chosen for the item type and status.
                unit = delivery.GetItemUnit(untracked.Product);
                sessionService.CheckAvailability(untracked, deliveredUntrackedQty + untracked.Quantity, unit, delivery.GetUntrackedItemStLoc(untracked, deliveryItemType, GetStatus4ExtraLoad()));
            }
            else
            { 
                decimal pickedUntrackedQty = delivery.PickedUntrackedQty(untracked);
                // Offline, stock comes from picked quantities: what was picked but not yet
                // delivered is what this delivery can still use, and it never goes below zero.
                // Example: picked 10 and delivered 4 gives 6.
                decimal offlineDelivered = pickedUntrackedQty > deliveredUntrackedQty ? pickedUntrackedQty - deliveredUntrackedQty : 0;

                // Only a total above the picked quantity needs more stock; with 4 delivered and a
                // scan of 8, the total of 12 exceeds 10.
                if (deliveredUntrackedQty + untracked.Quantity > pickedUntrackedQty)
                {
                    // If the scanned offline ticket's shipment is this delivery's shipment and the
                    // delivery is not a stock delivery, undelivered picks on that shipment may
                    // cover the gap; in the example, 2 more are needed beyond the 6. In any other
                    // case the check fails at once.
                    if (session.ScannedOfflineTicket.Shipment != null && delivery.ShipmentNumber.Equals(session.ScannedOfflineTicket.Shipment.Number) && !delivery.IsStock && !delivery.IsStockCC)
                    {
                        unconfirmedPickedUntrackedQty = session.ScannedOfflineTicket.Shipment.UndeliveredPickedUntrackedQty(untracked);

                        if (unconfirmedPickedUntrackedQty < untracked.Quantity - offlineDelivered)
                        {
                            throwException = true;
                        }
                    }
                    else
                    {
                        throwException = true;
                    }

                    if (throwException)
                    { 
                        // The exception reports what was available, the unused picks plus the
                        // shipment picks (zero if the shipment was not consulted), against the
                        // requested quantity.
                        throw new InsufficientStockException(untracked.Product, offlineDelivered 
                            + unconfirmedPickedUntrackedQty, untracked.Quantity, untracked.BatchNumber, manager);
                    }
                }
            }
        }
    }
}
