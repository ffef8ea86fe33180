/*
 * Models one shipment: a copy of SAP shipment header fields behind typed properties, the
 * deliveries assigned to it, and the picking state gathered while loading it. Picking keeps three
 * stores in step: picked containers in the base item and in itemCollection, and untracked
 * quantities in pickedUntracked, which AddPickedUntracked also feeds into itemCollection. Delivery
 * selection runs through GetNextDelivery2Process, which prefers picked deliveries not yet in
 * processedDeliveries and falls back to GetFirstOpenP2P; AllowsStorageLocation builds on it.
 * Status flags are plain string comparisons on STATUS.
 */
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Exceptions;
using SapWas;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

namespace Vallalor.Babel.BO
{
    public class Shipment : AItem, IDeliverable
    {
        /// <summary>
        /// The max distance to be set as a value
        /// </summary>
        private static readonly decimal maxDistance = 9999999999.999m;

        /// raw data from SAP
        private ZMCT_S_SHIPMENT shipment;

        /// <summary>
        /// Set only through ActualDelivery; Items reads from it.
        /// </summary>
        private Delivery actDelivery;

        /// <summary>
        /// Plain flag exposed by PickingProcess; nothing in this class reads it.
        /// </summary>
        private bool pickingProcess = false;

        /// <summary>
        /// Held on the object only; unlike the header fields it is not written into the SAP record.
        /// </summary>
        private decimal startMileage;

        private List<Delivery> deliveries = new List<Delivery>();

        private List<IUntracked> pickedUntracked = new List<IUntracked>();

        private ItemCollection itemCollection = new ItemCollection();

        /// <summary>
        /// Filled from outside through ProcessedDeliveries; GetNextDelivery2Process skips
        /// deliveries found in it.
        /// </summary>
        private List<Delivery> processedDeliveries = new List<Delivery>();

        private string endPlant = string.Empty;

        /// <summary>
        /// Copies each header field one by one into a new record instead of keeping the one passed
        /// in, so the setters below change only this shipment's record.
        /// </summary>
        public Shipment(ZMCT_S_SHIPMENT shipment)
        {
            this.shipment = new ZMCT_S_SHIPMENT();

            this.shipment.COMPANY_CODE = shipment.COMPANY_CODE;
            this.shipment.DISTANCE = shipment.DISTANCE;
            this.shipment.DISTANCE_UNIT = shipment.DISTANCE_UNIT;
            this.shipment.DURATION = shipment.DURATION;
            this.shipment.END_DATE = shipment.END_DATE;
            this.shipment.END_TIME = shipment.END_TIME;
            this.shipment.PLANNING_POINT = shipment.PLANNING_POINT;
            this.shipment.REST_PERIOD = shipment.REST_PERIOD;
            this.shipment.SHIPMENT_NUMBER = shipment.SHIPMENT_NUMBER;
            this.shipment.START_DATE = shipment.START_DATE;
            this.shipment.START_TIME = shipment.START_TIME;
            this.shipment.STATUS = shipment.STATUS;
            this.shipment.UPDATEFLAG = shipment.UPDATEFLAG;
            this.shipment.VEHICLE = shipment.VEHICLE;
        }

        /// <summary>
        /// Starts with an empty record; the header properties read and write its fields.
        /// </summary>
        public Shipment()
        {
            this.shipment = new ZMCT_S_SHIPMENT();
        }

        public virtual bool PickingProcess
        {
            get { return pickingProcess; }
            set { pickingProcess = value; }
        }

        public virtual ItemCollection ItemCollection
        {
            get { return itemCollection; }
            set { itemCollection = value; }
        }

        public List<IUntracked> PickedUntracked
        {
            get { return pickedUntracked; }
            set { pickedUntracked = value; }
        }

        public int PickedUntrackedCount
        {
            get { return pickedUntracked.Count; }
        }

        /// <summary>
        /// Returns the raw data from the SAP server. 
        /// /!\ There it should only be used for legacy service call 
        /// and service layer!
        /// </summary>
        public ZMCT_S_SHIPMENT ShipmentData
        {
            get { return this.shipment; }
        }

        public virtual List<Delivery> Deliveries
        {
            get { return deliveries; }
        }

        /// <summary>
        /// Gets or sets the deliveries that have already been processed
        /// </summary>
        public virtual List<Delivery> ProcessedDeliveries
        {
            get { return this.processedDeliveries; }
            set { processedDeliveries = value; }
        }

        public string CompanyCode
        {
            get { return shipment.COMPANY_CODE; }
            set { shipment.COMPANY_CODE = value; }
        }

        public decimal Distance
        {
            get { return shipment.DISTANCE; }
            // Values above maxDistance are stored as maxDistance, e.g. 12345678901 becomes
            // 9999999999.999; values below it, negatives included, pass unchanged.
            set { shipment.DISTANCE = value > maxDistance ? maxDistance : value; }
        }

        public decimal StartMileage
        {
            get { return this.startMileage; }
            set { this.startMileage = value; }
        }

        public string DistanceUnit
        {
            get { return shipment.DISTANCE_UNIT; }
            set { shipment.DISTANCE_UNIT = value; }
        }

        public decimal Duration
        {
            get { return shipment.DURATION; }
            set { shipment.DURATION = value; }
        }

        public string EndDate
        {
            get { return shipment.END_DATE; }
            set { shipment.END_DATE = value; }
        }

        public string EndTime
        {
            get { return shipment.END_TIME; }
            set { shipment.END_TIME = value; }
        }

        public string PlanningPoint
        {
            get { return shipment.PLANNING_POINT; }
            set { shipment.PLANNING_POINT = value; }
        }

        public decimal RestPeriod
        {
            get { return shipment.REST_PERIOD; }
            set { shipment.REST_PERIOD = value; }
        }
        public virtual string Number
        {
            get { return shipment.SHIPMENT_NUMBER; }
            set { shipment.SHIPMENT_NUMBER = value; }
        }

        public string StartDate
        {
            get { return shipment.START_DATE; }
            set { shipment.START_DATE = value; }
        }

        public string StartTime
        {
            get { return shipment.START_TIME; }
            set { shipment.START_TIME = value; }
        }

        public string UpdateFlag
        {
            get { return shipment.UPDATEFLAG; }
            set { shipment.UPDATEFLAG = value; }
        }

        public string Vehicle
        {
            get { return shipment.VEHICLE; }
            set { shipment.VEHICLE = value; }
        }

        public string Status
        {
            get { return shipment.STATUS; }
            set { shipment.STATUS = value; }
        }

        /// <summary>
        /// Returns all delivery items related to this shipment
        /// </summary>
        public List<DeliveryItem> DeliveryItems
        {
            get
            {
                // A new list is built on each read, so adding to it changes no delivery; items
                // follow delivery order, then each delivery's own item order.
                List<DeliveryItem> deliveryItems = new List<DeliveryItem>();

                foreach (Delivery delivery in this.Deliveries)
                {
                    foreach (DeliveryItem item in delivery.Items)
                    {
                        deliveryItems.Add(item);
                    }
                }

                return deliveryItems;
            }
        }

        public virtual bool IsPicked
        {
            // True only when STATUS is exactly "01"; IsLoaded and IsUpdated test "03" and "06" the
            // same way.
            get { return shipment.STATUS.Equals("01"); }
            set
            {
                if (value)
                {
                    Status = "01";
                }
                else
                {
                    // Clearing the flag empties STATUS altogether, so a shipment that was loaded
                    // or updated also stops reporting that.
                    Status = string.Empty;
                }

            }
        }

        public virtual bool IsLoaded
        {
            get { return shipment.STATUS.Equals("03"); }
        }

        public virtual bool IsUpdated
        {
            get { return shipment.STATUS.Equals("06"); }
        }

        public Delivery ActualDelivery
        {
            set { actDelivery = value; }
        }

        /// <summary>
        /// Returns the items of the actual Delivery.
        /// </summary>
        public List<IItem> Items
        {
            get
            {
                // Null until ActualDelivery was set, so callers must check the result.
                if (actDelivery != null)
                {
                    return actDelivery.Items;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Sometimes shipments are loaded at location A and unloaded at location B.
        /// Since a shipment can only load cyliner at the plant it is located at,
        /// location B has to be set with this property imediately after loading
        /// cylinders at location A.
        /// Notice that the property e_ship_tout expects the plant location as returned
        /// from 'get_location', so a translation is neccessary.
        /// </summary>
        public string EndPlant
        {
            get { return this.endPlant; }
            set { this.endPlant = value; }
        }

        /// <summary>
        /// Removes the container from both the base picking and itemCollection, keeping the two in
        /// step.
        /// </summary>
        public override void RemovePickedContainer(IContainer container)
        {
            base.RemovePickedContainer(container);
            this.itemCollection.Remove(container);
        }

        /// <summary>
        /// Duplicates are found with Contains, which uses Delivery.Equals; adding one twice throws
        /// ArgumentException instead of being ignored.
        /// </summary>
        public void AddDelivery(Delivery delivery)
        {
            if (!deliveries.Contains(delivery))
            {
                deliveries.Add(delivery);
            }
            else
            {
                throw new ArgumentException("object is already added");
            }
        }

        /// <summary>
        /// Removing a delivery that is not in the list throws ArgumentException.
        /// </summary>
        public void RemoveDelivery(Delivery delivery)
        {
            if (deliveries.Contains(delivery))
            {
                deliveries.Remove(delivery);
            }
            else
            {
                throw new ArgumentException("object not contained");
            }
        }

        /// <summary>
        /// Merges an amount into the entry with the same product and batch; a negative Quantity
        /// takes an amount back.
        /// </summary>
        public void AddPickedUntracked(IUntracked untrackedObj)
        {
            bool found = false;

            IUntracked removedUntracked = null;
            foreach (IUntracked u in PickedUntracked)
            {
                if (u.ProductNumber.Equals(untrackedObj.ProductNumber)
                    && u.BatchNumber.Equals(untrackedObj.BatchNumber))
                {
                    found = true;
                    // A take-back is capped at what is held, and the argument's Quantity is
                    // changed to match; e.g. held 5, passed -8 becomes -5, so the entry drops to 0
                    // and is removed.
                    if (untrackedObj.Quantity < 0 && (-untrackedObj.Quantity) > u.Quantity)
                    {
                        untrackedObj.Quantity = -u.Quantity;
                    }
                    // itemCollection receives the same signed amount, with "02" for a full product
                    // and "01" otherwise.
                    this.itemCollection.Collect(u.ProductNumber, untrackedObj.Product.IsFull ? "02" : "01",
                        untrackedObj.Quantity, string.Empty, string.Empty);
                    u.Quantity += untrackedObj.Quantity;
                    if (u.Quantity == 0)
                    {
                        removedUntracked = u;
                    }
                    break;
                }
            }

            // The emptied entry is removed only after the loop has ended.
            if (removedUntracked != null)
            {
                PickedUntracked.Remove(removedUntracked);
            }

            // With no matching entry only a positive amount is added; zero or negative amounts are
            // dropped.
            if (!found && untrackedObj.Quantity > 0)
            {
                // A clone is stored, so the caller's object does not itself become the list entry.
                IUntracked newUntracked = (IUntracked)untrackedObj.Clone();

                this.itemCollection.Collect(newUntracked.ProductNumber,
                    newUntracked.Product.IsFull ? "02" : "01",
                    newUntracked.Quantity, string.Empty, string.Empty);

                PickedUntracked.Add(newUntracked);
            }
        }

        public IUntracked GetPickedUntracked(int index)
        {
            // An index at or beyond Count gives null; a negative index reaches the list indexer,
            // which throws ArgumentOutOfRangeException.
            if (PickedUntracked.Count > index)
            {
                return PickedUntracked[index];
            }
            else
            {
                return null;
            }
        }

        public Delivery GetFirstOpenP2P()
        {
            // Returns the first delivery in list order that is still initial and needs picking on
            // delivery level, or null.
            foreach (Delivery delivery in this.Deliveries)
            {
                if (delivery.IsInitial && delivery.RequiresPickingOnDeliveryLevel)
                {
                    return delivery;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the next picked delivery that has not been processed yet,
        /// otherwise the first open delivery that requires picking on delivery level
        /// </summary>
        public virtual Delivery GetNextDelivery2Process()
        {
            // Picked deliveries win over open ones, in list order.
            foreach (Delivery delivery in this.Deliveries)
            {
                if (delivery.IsPicked && !this.processedDeliveries.Contains(delivery))
                {
                    return delivery;
                }
            }

            return GetFirstOpenP2P();
        }

        
        /// <summary>
        /// Clears the picking.
        /// </summary>
        public void ClearPicking()
        {
            // Resets picked containers, collected totals and the untracked list together, the
            // three stores filled during picking.
            this.ClearPickedItems();
            this.ItemCollection.ResetCollection();
            this.PickedUntracked.Clear();
        }

        public decimal PickedUntrackedQty(IUntracked untracked)
        {
            // Matches on product and batch; 0 when nothing of that pair was picked.
            foreach (IUntracked u in PickedUntracked)
            {
                if (u.ProductNumber.Equals(untracked.ProductNumber)
                    && u.BatchNumber.Equals(untracked.BatchNumber))
                {
                    return u.Quantity;
                }
            }
            return 0;
        }

        /// <summary>
        /// Picked shipment quantity less what deliveries have received beyond their own picked
        /// amount.
        /// </summary>
        public decimal UndeliveredPickedUntrackedQty(IUntracked untracked)
        {
            decimal pickedQty = PickedUntrackedQty(untracked);
            if (pickedQty > 0)
            {
                // Example: 10 picked on the shipment; a delivery with 4 delivered and 1 picked has
                // a delta of 3, leaving 7. Stock and stock-CC deliveries are skipped, negative
                // deltas are ignored, and a total below zero returns 0.
                foreach (Delivery delivery in Deliveries)
                {
                    if (!delivery.IsStock && !delivery.IsStockCC)
                    {
                        decimal deliveryPickedQty = delivery.PickedUntrackedQty(untracked);
                        decimal actDelta = (delivery.DeliveredUntrackedQty(untracked) - deliveryPickedQty);
                        if (actDelta > 0)
                        {
                            pickedQty -= actDelta; ;
                        }
                    }
                }
            }
            if (pickedQty > 0)
            {
                return pickedQty;
            }
            return 0;
        }

        public bool AllowsStorageLocation(string storageLocation)
        {
            // When a delivery is due for processing, its answer decides alone.
            Delivery delivery = GetNextDelivery2Process();
            if (delivery != null)
            {
                return delivery.AllowsStorageLocation(storageLocation);
            }

            // Otherwise any delivery that is neither picked nor needs picking on delivery level
            // and allows the location makes the result true.
            foreach (Delivery delivery2 in Deliveries)
            {
                if (!delivery2.IsPicked && !delivery2.RequiresPickingOnDeliveryLevel
                    && delivery2.AllowsStorageLocation(storageLocation))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
