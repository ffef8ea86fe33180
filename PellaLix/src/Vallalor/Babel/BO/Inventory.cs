/*
 * Holds an inventory identified by number and fiscal year, with its storage location, stock type,
 * container status, items and picking state. The config byte from the constructor is handed to
 * every InventoryError made by GetCofiguredError and decides which error kinds those errors
 * record. ContainerIsAlreadyPicked asks every item whether a container was already picked,
 * correctly or with an error.
 */
using System;
using System.Collections.Generic;

namespace Vallalor.Babel.BO
{
    public class Inventory : IDeliverable
    {
        private string inventoryNumber;
        /// <summary>
        /// Null until Items is assigned; ContainerIsAlreadyPicked needs it set.
        /// </summary>
        private List<IItem> inventoryItems;
        private string storageLocation;
        private string stockType;
        private string status;
        private string fiscalYear;
        private InventoryItem currentItem;
        private InventoryItem iceBinContentItem;
        private bool picked;
        private byte config;
        /// <summary>
        /// Stored independently of config; GetCofiguredError does not read or change it.
        /// </summary>
        private InventoryError error;

        public Inventory(string inventoryNumber, string storageLocation, string stockType, string status, string fiscalYear, int config)
        {
            this.fiscalYear = fiscalYear;
            this.storageLocation = storageLocation;
            this.stockType = stockType;
            this.status = status;
            this.inventoryNumber = inventoryNumber;
            // Convert.ToByte throws OverflowException for values outside 0 to 255, so the mask
            // must fit one byte.
            this.config = Convert.ToByte(config);
        }

        public virtual string Number
        {
            get { return this.inventoryNumber; }
            set { this.inventoryNumber = value; }
        }

        public virtual bool IsPicked
        {
            get { return this.picked; }
            set { this.picked = value; }
        }

        /// <summary>
        /// IsLoaded and IsUpdated are constant false and have no backing field.
        /// </summary>
        public virtual bool IsLoaded {
           get { return false; }
        }

        public bool IsUpdated
        {
            get { return false; }
        }

        public virtual InventoryError Error
        {
            get { return this.error; }
            set { this.error = value; }
        }

        public virtual List<IItem> Items
        {
            get {  return this.inventoryItems; }
            set { this.inventoryItems = value; }
        }

        public string StorageLocation
        {
            get { return this.storageLocation; }
            set { this.storageLocation = value; }
        }

        public string StockType
        {
            get { return this.stockType; }
            set { this.stockType = value; }
        }

        public string ContainerStatus
        {
            get { return this.status; }
            set { this.status = value; }
        }

        public string FiscalYear
        {
            get { return this.fiscalYear; }
            set { this.fiscalYear = value; }
        }

        public InventoryItem CurrentItem
        {
            get { return this.currentItem; }
            set { this.currentItem = value; }
        }

        public InventoryItem IceBinContentItem
        {
            get { return this.iceBinContentItem; }
            set { this.iceBinContentItem = value; }
        }

        public virtual bool ContainerIsAlreadyPicked(IContainer container)
        {
            // foreach casts each IItem to InventoryItem, so any other IItem implementation in the
            // list throws InvalidCastException. The loop stops at the first item that reports the
            // container.
            foreach (InventoryItem ii in this.inventoryItems)
            {
                if (ii.ContainerIsAlreadyPicked(container))
                {
                    return true;
                }
            }
            return false;
        }

        public InventoryError GetCofiguredError()
        {
            // Each call returns a new error with no bits set, so errors from separate picks do not
            // share state.
            return new InventoryError(this.config);
        }
    }
}
