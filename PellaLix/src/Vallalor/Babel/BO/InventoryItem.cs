/*
 * Wraps one ZMCT_S_INVENTORYITEM record as a counted inventory line. Correct picks go to the base
 * class's picked list or, for ice bins of the same material, into QuantityActual as an amount.
 * Picks made with an error go to a separate incorrect-container list and into QuantityActualError.
 * Every pick or removal flips four flags between a normal state (show, modified) and an error
 * state (showErrors, errorsModified). The Displayed properties feed the UI from the record and
 * from the Product resolved for MatNr.
 */
using System;
using System.Collections.Generic;
using Autofac;
using BabelGlobalUtil;
using Vallalor.Babel.Util;
using StringUtil = Vallalor.Babel.Util.StringUtil;
using SapWas;

namespace Vallalor.Babel.BO
{
    public class InventoryItem : AItem, IItem, IProductItem
    {
        /// <summary>
        /// Backing record for most properties. The parameterless constructor creates an empty one;
        /// the other keeps the passed record.
        /// </summary>
        private ZMCT_S_INVENTORYITEM inventoryItemData;
        private bool show;
        private bool showErrors;
        private bool modified;
        private bool errorsModified;
        /// <summary>
        /// Containers picked while an error was reported, each with that error, kept apart from the
        /// correct picks held by the base class.
        /// </summary>
        private List<IncorrectContainer> incorrectContainer = new List<IncorrectContainer>();
        /// <summary>
        /// Holds either a sum of ice bin amounts or a count of incorrect containers, depending on
        /// which branch last wrote it.
        /// </summary>
        private decimal quantityActualError = decimal.Zero;
        /// <summary>
        /// Resolved from the material number in the data constructor and again whenever MatNr is
        /// set. After the parameterless constructor it stays null until MatNr is assigned, and
        /// Displayed properties that read it directly need it set.
        /// </summary>
        private Product product;
        
        public InventoryItem(ZMCT_S_INVENTORYITEM inventoryItemData)
        {
            this.inventoryItemData = inventoryItemData;
            // The material is looked up through the inherited sessionService at construction time.
            this.product = this.sessionService.GetProduct(inventoryItemData.MATERIAL);
        }

        public InventoryItem()
        {
            this.inventoryItemData = new ZMCT_S_INVENTORYITEM();
        }

        public ZMCT_S_INVENTORYITEM ItemData
        {
            get
            {
                return this.inventoryItemData;
            }
        }

        public string Status
        {
            get
            {
                return this.inventoryItemData.CONTAINERSTATUS;
            }
        }

        /// <summary>
        /// True only for container status "02", the same value DisplayedStatus shows as FULL.
        /// </summary>
        public bool NeedsFull
        {
            get
            {
                return "02".Equals(this.inventoryItemData.CONTAINERSTATUS);
            }
        }
        
        public virtual bool Show
        {
            get
            {
                return show;
            }
        }

        public virtual bool ShowErrors
        {
            get
            {
                return showErrors;
            }
        }

        public bool IsModified
        {
            get
            {
                return modified;
            }
            set
            {
                modified = value;
            }
        }

        public bool IsErrorsModified
        {
            get
            {
                return errorsModified;
            }
            set
            {
                errorsModified = value;
            }
        }

        public virtual int PickedIncorrectContainerCount
        {
            get
            {
                return incorrectContainer.Count;
            }
        }

        public decimal QuantityActual
        {
            get
            {
                return inventoryItemData.QUANTITY;
            }
            set
            {
                inventoryItemData.QUANTITY = value;
            }
        }

        public decimal QuantityActualError
        {
            get
            {
                return quantityActualError;
            }
            set
            {
                quantityActualError = value;
            }
        }

        public virtual string ItemNumber
        {
            get
            {
                return inventoryItemData.ITEM;
            }
            set
            {
                inventoryItemData.ITEM = value;
            }
        }

        public virtual string MatNr
        {
            get
            {
                return inventoryItemData.MATERIAL;
            }
            set
            {
                inventoryItemData.MATERIAL = value;
                product = sessionService.GetProduct(value);
            }
        }

        public virtual string Batch
        {
            get
            {
                return inventoryItemData.BATCH;
            }
            set
            {
                inventoryItemData.BATCH = value;
            }
        }

        public virtual string PhysInventory
        {
            get
            {
                return inventoryItemData.PHYSINVENTORY;
            }
            set
            {
                inventoryItemData.PHYSINVENTORY = value;
            }
        }

        public string SalesOrderItem
        {
            get
            {
                return inventoryItemData.S_ORD_ITEM;
            }
            set
            {
                inventoryItemData.S_ORD_ITEM = value;
            }
        }

        public string SalesOrder
        {
            get
            {
                return inventoryItemData.SALES_ORD;
            }
            set
            {
                inventoryItemData.SALES_ORD = value;
            }
        }

        public string SpecialStockIndicator
        {
            get
            {
                return inventoryItemData.SPEC_STOCK;
            }
            set
            {
                inventoryItemData.SPEC_STOCK = value;
            }
        }

        public string StockType
        {
            get
            {
                return inventoryItemData.STOCK_TYPE;
            }
            set
            {
                inventoryItemData.STOCK_TYPE = value;
            }
        }

        public string ZeroCount
        {
            get
            {
                return inventoryItemData.ZERO_COUNT;
            }
            set
            {
                inventoryItemData.ZERO_COUNT = value;
            }
        }

        public void AddPickedContainer(IContainer container, InventoryError error)
        {
            // Correct pick. An IceBin holding this item's material adds its ActualAmount to
            // QuantityActual without entering the picked list. Any other container is added to the
            // picked list, and QuantityActual becomes that list's count. Example: MatNr M and a
            // bin with ContentMatNr M holding 12.5 add 12.5.
            if (error.NoError)
            {
                if (container is IceBin && MatNr.Equals(((IceBin)container).ContentMatNr))
                {
                    QuantityActual += ((IceBin)container).ActualAmount;
                }
                else
                {
                    this.AddPickedContainer(container);
                    QuantityActual = PickedContainer.Count;
                }
                // Switches to the normal state and clears both error flags.
                show = true;
                modified = true;  
                showErrors = false;
                errorsModified = false;
            }
            else
            {
                // Error pick. A type "04" container with this material adds its amount to
                // QuantityActualError, and the cast requires such a container to be an IceBin. Any
                // other container is stored with its error, and QuantityActualError becomes the
                // incorrect-container count, e.g. 1 after the first such pick.
                if ("04".Equals(container.ContainerType) && MatNr.Equals(((IceBin)container).ContentMatNr))
                {
                    QuantityActualError += ((IceBin)container).ActualAmount;
                }
                else
                {
                    incorrectContainer.Add(new IncorrectContainer(container, error));
                    QuantityActualError = incorrectContainer.Count;
                }
                show = false;
                modified = false;
                showErrors = true;
                errorsModified = true;
            }
        }

        /// <summary>
        /// Removes the container from the correct picks and recounts QuantityActual. It then drops
        /// the first incorrect entry with the same barcode and undoes that entry's contribution to
        /// QuantityActualError.
        /// </summary>
        public override void RemovePickedContainer(IContainer container)
        {
            base.RemovePickedContainer(container);
            QuantityActual = PickedContainerCount;
            foreach (IncorrectContainer ic in incorrectContainer)
            {
                if (ic.Container.Barcode.Equals(container.Barcode))
                {
                    // The break after this Remove is required, because continuing a foreach over a
                    // modified List throws InvalidOperationException.
                    incorrectContainer.Remove(ic);
                    if ("04".Equals(container.ContainerType) && MatNr.Equals(((IceBin)container).ContentMatNr))
                    {
                        QuantityActualError -= ((IceBin)container).ActualAmount;
                    }
                    else
                    {
                        QuantityActualError = incorrectContainer.Count;
                    }
                    show = false;
                    modified = false;
                    showErrors = true;
                    errorsModified = true;
                    break;
                }
            }
            // The normal-state flags are set only while showErrors is still false, that is, when
            // no incorrect entry matched and the item was not already in error state.
            if (!showErrors)
            {
                show = true;
                modified = true;
            }
        }

        /// <summary>
        /// Incorrect picks are checked first by barcode, so a container picked with an error also
        /// counts as already picked.
        /// </summary>
        public override bool ContainerIsAlreadyPicked(IContainer container)
        {
            foreach (IncorrectContainer ic in incorrectContainer)
            {
                if (container.Barcode.Equals(ic.Container.Barcode))
                {
                    return true;
                }
            }
            return base.ContainerIsAlreadyPicked(container);
        }
        
        /// <summary>
        /// index runs from 0 to PickedIncorrectContainerCount - 1; outside that range the List
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public IContainer GetIncorrectContainer(int index)
        {
            return incorrectContainer[index].Container;
        }

        public byte GetIncorrectContainerError(int index)
        {
            return incorrectContainer[index].Error.ErrorCode;
        }

        /// <summary>
        /// Resets only the correct side; the incorrect containers and QuantityActualError are kept.
        /// </summary>
        public override void ClearPickedItems()
        {
            base.ClearPickedItems();
            this.QuantityActual = decimal.Zero;
        }

        /// <summary>
        /// Adds a signed amount and clamps at zero, e.g. QuantityActual 3 with amount -5 ends at 0.
        /// It then switches to the normal display state.
        /// </summary>
        internal void AddMassproductQuantity(decimal amount)
        {
            this.QuantityActual += amount;
            if(this.QuantityActual < decimal.Zero)
            {
                this.QuantityActual = decimal.Zero;
            }
            this.show = true;
            this.modified = true;
            this.showErrors = false;
            this.errorsModified = false;
        }

        public virtual DisplayType DisplayType
        {
            get { return DisplayType.Inventory; }
        }

        public virtual string DisplayedDescription
        {
            get
            {
                // Any failure while reading the description, including a null product, returns an
                // empty string.
                try
                {
                    return this.product.GetProductDescription().Description;
                }
                catch { }
                return string.Empty;
            }
        }

        public virtual string DisplayedMaterialNumber
        {
            get { return this.MatNr; }
        }

        public virtual decimal DisplayedQuantityActual
        {
            get
            {
                // Sums the correct and error quantities. A whole-number result goes through
                // decimal.Truncate, which drops trailing zeros, so 5.00 is shown as 5 while 2.50
                // stays 2.50.
                decimal val = this.QuantityActual + this.QuantityActualError;
                if(val != decimal.Truncate(val))
                {
                    return val;
                }
                else
                {
                    return decimal.Truncate(val);
                }
            }
        }

        public virtual decimal DisplayedQuantityOrdered
        {
            get { return decimal.Zero; }
        }

        public virtual string DisplayedSalesUnit
        {
            get { return this.product.GetUnitDescription(); }
        }

        public string DisplayedStatus
        {
            get 
            {
                // Only status "02" shows the FULL resource text; every other status shows EMPTY.
                if(Status.Equals("02"))
                    return manager.GetString("FULL");
                return manager.GetString("EMPTY");
            }
        }

        public string DisplayedVolume
        {
            get { return this.product.Volum.ToString(); }
        }

        public string DisplayedVolumeUnit
        {
            get { return this.product.VolEh; }
        }

        public virtual bool IsCustomerOwned
        {
            get { return this.product.IsCustomerOwned; }
        }
        
        public bool IsContainerProduct
        {
            get { return this.product.IsContainerProduct; }
        }

        public virtual bool IsError
        {
            // Mirrors ShowErrors, so it is true after the last pick or removal left the item in
            // error state.
            get { return this.ShowErrors; }
        }

        public bool Modified
        {
            get
            {
                // Reports modified if either flag is set; assigning writes the same value to both.
                return this.IsModified || this.IsErrorsModified;
            }
            set
            {
                this.IsErrorsModified = value;
                this.IsModified = value;
            }
        }

        public bool DetailsDisplayed { get; set; }

        public string DisplayedItemType
        {
            get { return string.Empty; }
        }

        public string DisplayedStockType
        {
            get { return this.StockType; }
        }

        public string DisplayedStorageLocation
        {
            get { return string.Empty; }
        }

        public string DisplayedContainerType
        {
            get { return this.product.ContainerType; }
        }

        public string DisplayedSalesOrder
        {
            get { return StringUtil.CutLeadingZeros(this.SalesOrder); }
        }

        public string DisplayedSalesOrderItem
        {
            get { return StringUtil.CutLeadingZeros(this.SalesOrderItem); }
        }

        public string DisplayedItemNumber
        {
            get { return this.ItemNumber; }
        }
    }

    /// <summary>
    /// Pairs a container picked with an error and the InventoryError it was reported with;
    /// InventoryItem keeps these to count and list incorrect picks.
    /// </summary>
    class IncorrectContainer
    {
        private IContainer container;
        private InventoryError error;

        public IncorrectContainer(IContainer container, InventoryError error)
        {
            this.container = container;
            this.error = error;
        }

        public IContainer Container
        {
            get { return this.container; }
        }

        public InventoryError Error
        {
            get { return this.error; }
        }
    }
}
