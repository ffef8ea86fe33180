/*
 * Holds one material line's counters (ordered, actual, additional) and display attributes for
 * ItemCollection, and exposes them through IProductItem. The three constructors fill it from raw
 * values, a container or a delivery item. ItemCollection raises Ordered when delivery items are
 * added, moves Actual up and down as containers are added, collected or removed, and uses
 * Container with Additional for tentative assignment. ResetAssignment clears that assignment
 * again.
 */
using System.Collections.Generic;
using BabelGlobalInterface;
using Vallalor.Babel;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.BO.Util
{
    public class QuantityCacheItem : ABoUtil, IProductItem
    {
        private string matNr;
        private decimal ordered;
        private decimal actual;
        private string description;
        private string salesUnit;
        private string volume;
        private string volumeUnit;
        private bool isCustomerOwned;
        /// <summary>
        /// ItemCollection.ResetAssignment sets this back to 0 together with clearing Container.
        /// </summary>
        private decimal additional;
        private Status status;
        private bool isContainerProduct;

        public Status Status 
        {
            get 
            {
                return status;
            }
            set 
            {
                status = value;
            }
        }

        public string MatNr 
        {
            get 
            {
                return matNr;
            }
            set 
            {
                matNr = value;
            }
        }

        public decimal Additional 
        {
            get 
            {
                return additional;
            }
            set 
            {
                additional = value;
            }
        }

        /// <summary>
        /// Containers tentatively assigned by ItemCollection.Assign, which counts one more as
        /// assigned only while Ordered &gt; Actual + Container.Count. With Ordered 5 and Actual 3,
        /// the first two containers pass (5&gt;3, 5&gt;4) and the third fails (5&gt;5).
        /// </summary>
        private List<IContainer> additionalContainer = new List<IContainer>();

        /// <summary>
        /// Cleared by both ResetAssignment and ResetCollection. Replacing the list via the setter
        /// drops any pending assignment.
        /// </summary>
        public List<IContainer> Container 
        {
            get 
            {
                return additionalContainer;
            }
            set 
            {
                additionalContainer = value;
            }
        }

        private string stockType = string.Empty;

        private string storageLocation = string.Empty;

        private string containerType = string.Empty;

        /// <summary>
        /// The quantity argument sets Ordered, not Actual. ItemCollection passes 0m here and
        /// increases Actual afterwards.
        /// </summary>
        public QuantityCacheItem(string matNr, string status, decimal quantity, string description, string salesUnit, string volume, string volumeUnit, bool isCustomerOwned, string stockType, string storageLocation, string containerType, bool isContainerProduct) 
        {
            this.ordered = quantity;
            this.matNr = matNr;
            this.status = new Status(status);
            this.description = description;
            this.salesUnit = salesUnit;
            this.volume = volume;
            this.volumeUnit = volumeUnit;
            this.isCustomerOwned = isCustomerOwned;
            this.stockType = stockType;
            this.storageLocation = storageLocation;
            this.containerType = containerType;
            this.isContainerProduct = isContainerProduct;
        }

        /// <summary>
        /// Ordered starts at 0. IsFull decides both the material number and the product whose
        /// description, units and container type are copied.
        /// </summary>
        public QuantityCacheItem(IContainer container) 
        {
            this.ordered = 0m;
            this.matNr = container.IsFull ? container.MatNrFull : container.MatNrEmpty;
            this.status = new Status(container);
            Product product = container.IsFull ? container.FullProduct : container.EmptyProduct;
            this.description = product.GetProductDescription().Description;
            this.salesUnit = product.SalesUnit;
            this.volume = product.Volum.ToString();
            this.volumeUnit = product.VolEh;
            this.isCustomerOwned = product.IsCustomerOwned;
            this.isContainerProduct = product.IsContainerProduct;
            this.stockType = container.StockType;
            this.storageLocation = container.StorageLoc;
            this.isCustomerOwned = product.IsCustomerOwned;
            this.containerType = product.ContainerType;
        }

        /// <summary>
        /// Ordered is taken from the item's QuantityOrdered. Stock type, storage location and
        /// container type come from the item's Displayed values rather than its product.
        /// </summary>
        public QuantityCacheItem(DeliveryItem item) 
        {
            this.ordered = item.QuantityOrdered;
            this.matNr = item.MatNr;
            this.status = new Status(item);
            this.description = item.Product.GetProductDescription().Description;
            this.salesUnit = item.Product.SalesUnit;
            this.volume = item.Product.Volum.ToString();
            this.volumeUnit = item.Product.VolEh;
            this.stockType = item.DisplayedStockType;
            this.storageLocation = item.DisplayedStorageLocation;
            this.isCustomerOwned = item.IsCustomerOwned;
            this.isContainerProduct = item.Product.IsContainerProduct;
            this.containerType = item.DisplayedContainerType;
        }

        public decimal Actual 
        {
            get 
            {
                return actual;
            }
            set 
            {
                actual = value;
            }
        }

        public decimal Ordered 
        {
            get 
            {
                return ordered;
            }
            set 
            {
                ordered = value;
            }
        }

        public DisplayType DisplayType
        {
            get
            {
                return DisplayType.Normal;
            }
        }

        public string DisplayedDescription 
        {
            get {
                return description;
                }
        }

        public string DisplayedMaterialNumber 
        {
            get {
                return matNr; 
                }
        }


        public decimal DisplayedQuantityActual 
        {
            get 
            {
                // Equality ignores scale, so a whole value such as 3.000 is returned as the
                // truncated 3 without fractional digits. A value such as 2.5 is returned
                // unchanged.
                return actual==decimal.Truncate(actual) ? decimal.Truncate(actual) : actual;
            }
        }

        public decimal DisplayedQuantityOrdered 
        {
            get 
            {
                return ordered == decimal.Truncate(ordered) ? decimal.Truncate(ordered) : ordered;
            }
        }

        public string DisplayedSalesUnit
        {
            get { 
                return salesUnit; 
                }
        }

        public string DisplayedStatus 
        {
            get { 
                // Looks up the "FULL" or "EMPTY" resource string through manager, chosen by the
                // Status object built in the constructor.
                return status.IsFull ? manager.GetString("FULL") : manager.GetString("EMPTY");
            }
        }

        public string DisplayedVolume 
        {
            get { 
                return volume; 
                }
        }

        public string DisplayedVolumeUnit 
        {
            get { 
                return volumeUnit; 
                }
        }

        public bool IsCustomerOwned
        {
            get
            {
                return isCustomerOwned;
            }
        }

        public bool IsContainerProduct 
        {
            get { return isContainerProduct; }
        }

        /// <summary>
        /// Several IProductItem members are fixed here: IsError is false, Modified is true and
        /// ignores sets, and item type, sales order fields and item number are constant.
        /// </summary>
        public bool IsError 
        {
            get 
            {
                return false;
            }
        }

        public bool Modified
        {
            get
            {
                return true;
            }
            set { }
        }

        public bool DetailsDisplayed
        {
            get;
            set;
        }

        public string DisplayedItemType
        {
            get { return string.Empty; }
        }

        public string DisplayedStockType
        {
            get { return stockType; }
        }

        public string DisplayedStorageLocation
        {
            get { return storageLocation; }
        }
        public string DisplayedContainerType
        {
            get { return containerType; }
        }

        public string DisplayedSalesOrder
        {
            get { return string.Empty; }
        }

        public string DisplayedSalesOrderItem
        {
            get { return string.Empty; }
        }

        public string DisplayedItemNumber
        {
            get { return "0"; }
        }
    }
}
