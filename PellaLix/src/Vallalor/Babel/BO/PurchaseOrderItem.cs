/*
 * One purchase order line, backed by an SAP item record and tied to its parent order. Picked
 * containers are held by the AItem base and untracked stock by a list of entries. QuantityActual
 * follows both: container changes reset it to the container count, and untracked changes add or
 * subtract. Picking a container also informs the parent, which registers lines still lacking an
 * expiry date and mirrors the container into its stock correction movement. The remaining members
 * format the line for lists and choice dialogs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Vallalor.Babel.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.BO
{
    public class PurchaseOrderItem : AItem, IItem, IProductItem, IMultipleChoiceItem
    {
        private SapWas.ZMCT_S_PO_ITEM poItemData;
        private PurchaseOrder parent;
        private Product product;
        private List<IUntracked> untracked = new List<IUntracked>();

        public PurchaseOrderItem(SapWas.ZMCT_S_PO_ITEM poItemData, PurchaseOrder parent)
        {
            this.poItemData = poItemData;
            this.parent = parent;
        }

        /// <summary>
        /// Fills most string fields with empty strings, so display text, Equals checks and
        /// NeedsVendorEvaluation work on a fresh item. ContainerStatus and Werks stay unset.
        /// </summary>
        public PurchaseOrderItem(PurchaseOrder parent)
        {
            this.parent = parent;
            poItemData = new SapWas.ZMCT_S_PO_ITEM();
            Charge = String.Empty;
            MatNr = String.Empty;
            ItemNumber = String.Empty;
            PoNumber = String.Empty;
            QuantityActual = 0;
            QuantityOrdered = 0;
            Unit = String.Empty;
            ShortTextDescription = String.Empty;
            UpdateFlag = String.Empty;
            ExpireDate = String.Empty;
            SalesOrder = String.Empty;
            SalesOrderItem = String.Empty;
            Stocktype = String.Empty;
            LagerOrt = String.Empty;
            VendorEvaluation = String.Empty;
            ShippingInstruction = String.Empty;
        }

        public virtual String Charge
        {
            get { return poItemData.CHARG; }
            set { poItemData.CHARG = value; }
        }

        public String ContainerStatus
        {
            get { return poItemData.CONTAINERSTATUS; }
            set { poItemData.CONTAINERSTATUS = value; }
        }

        public String LagerOrt
        {
            get { return poItemData.LGORT; }
            set { poItemData.LGORT = value; }
        }

        public String Stocktype
        {
            get { return poItemData.STOCKTYPE; }
            set { poItemData.STOCKTYPE = value; }
        }

        public virtual String MatNr
        {
            get { return poItemData.MATNR; }
            set { poItemData.MATNR = value; }
        }

        public virtual String ItemNumber
        {
            get { return poItemData.PO_ITEM; }
            set { poItemData.PO_ITEM = value; }
        }

        public String PoNumber
        {
            get { return poItemData.PO_NUMBER; }
            set { poItemData.PO_NUMBER = value; }
        }

        public virtual Decimal QuantityActual
        {
            get { return poItemData.QUANTITY_ACTUAL; }
            set { poItemData.QUANTITY_ACTUAL = value; }
        }

        public virtual Decimal QuantityOrdered
        {
            get { return poItemData.QUANTITY_ORDERED; }
            set { poItemData.QUANTITY_ORDERED = value; }
        }

        public virtual String Unit
        {
            get { return poItemData.UNIT; }
            set { poItemData.UNIT = value; }
        }

        public String ShortTextDescription
        {
            get { return poItemData.SHORT_TEXT; }
            set { poItemData.SHORT_TEXT = value; }
        }

        public String UpdateFlag
        {
            get { return poItemData.UPDATEFLAG; }
            set { poItemData.UPDATEFLAG = value; }
        }

        public String Werks
        {
            get { return poItemData.WERKS; }
        }

        public virtual String ExpireDate
        {
            get { return poItemData.EXPIREDATE; }
            set { poItemData.EXPIREDATE = value; }
        }

        public virtual Product Product
        {
            get { return product; }
            set { product = value; }
        }

        /// <summary>
        /// Falls back to the material number when there is no product or the product has no
        /// description.
        /// </summary>
        public String ProductDescription
        {
            get
            {
                ProductDescription productDesc = null;
                if (product != null)
                {
                    productDesc = product.GetProductDescription();
                    if (productDesc != null)
                    {
                        return productDesc.Description;
                    }
                }
                return MatNr;
            }
        }

        public String SalesOrder
        {
            get { return poItemData.SALES_ORD; }
            set { poItemData.SALES_ORD = value; }
        }

        public String SalesOrderItem
        {
            get { return poItemData.S_ORD_ITEM; }
            set { poItemData.S_ORD_ITEM = value; }
        }

        public List<IUntracked> Untracked
        {
            get { return untracked; }
        }

        #region IMutipleChoiceItem-Mitglieder

        /// <summary>
        /// For item "10", sales order "123" item "1", material "M1" and description "Gas", this
        /// gives "10 (123:1) - M1, Gas". Without a sales order, the bracketed part is left out.
        /// </summary>
        public String MultipleChoiceText
        {
            get
            {
                String display = ItemNumber;

                if (!this.SalesOrder.Equals(String.Empty))
                {
                    display = display + " (" + SalesOrder + ":" + SalesOrderItem + ")";
                }
                display = display + " - " + MatNr + ", " + ProductDescription;
                return display;
            }
        }

        /// <summary>
        /// Puts the same parts on separate lines: "10 - M1", then "123:1" if a sales order is set,
        /// then the description.
        /// </summary>
        public String MultipleChoiceTextLineSeparated
        {
            get
            {
                String display = ItemNumber + " - " + MatNr;

                if (!this.SalesOrder.Equals(String.Empty))
                {
                    display = display + "\n" + SalesOrder + ":" + SalesOrderItem;
                }
                display = display + "\n" + ProductDescription;
                return display;
            }
        }

        #endregion

        /// <summary>
        /// True while a shipping instruction is present and no vendor evaluation has been recorded.
        /// The order's GetNextItemRequiringVendorEvaluation relies on this.
        /// </summary>
        public virtual Boolean NeedsVendorEvaluation
        {
            get
            {
                return !poItemData.EVERS.Equals(String.Empty) &&
                    poItemData.EVERE.Equals(String.Empty);
            }
        }

        public String VendorEvaluation
        {
            get { return poItemData.EVERE; }
            set { poItemData.EVERE = value; }
        }

        public String ShippingInstruction
        {
            get { return poItemData.EVERS; }
            set { poItemData.EVERS = value; }
        }

        public override void RemovePickedContainer(IContainer container)
        {
            // QuantityActual is recomputed from the remaining container count rather than
            // decremented, which overwrites any quantity added through untracked entries. The
            // parent then drops the container from its stock correction items.
            base.RemovePickedContainer(container);
            QuantityActual = PickedContainerCount;
            parent.RemoveContainerFromStockCorrectionMvt(container);
        }

        public override void ClearPickedItems()
        {
            // Only the base list is cleared. QuantityActual and the untracked entries are left as
            // they are.
            base.ClearPickedItems();
        }

        /// <summary>
        /// Removes all items that have no batch number yet. This is called
        /// whenever an expire date is picked if the items batch handling of
        /// the respective product is set to HSDAT.
        /// </summary>
        public virtual void RemoveIncompleteUntracked()
        {
            // Requires product to be set. Entries are collected first and removed afterwards,
            // because removing from the list inside its own foreach would throw.
            if (product.IsBatchManaged)
            {
                List<IUntracked> toRemove = new List<IUntracked>();
                foreach (IUntracked untr in untracked)
                {
                    if (untr.BatchNumber.Equals(String.Empty))
                    {
                        toRemove.Add(untr);
                        // Each removed entry's quantity is taken off QuantityActual to keep it in
                        // step with the list.
                        QuantityActual = QuantityActual - untr.Quantity;
                    }
                }
                foreach (IUntracked r in toRemove)
                {
                    untracked.Remove(r);
                }
            }
        }

        /// <summary>
        /// If the item's product is HSDAT-managed we add it to the POs list of incomplete items.
        /// Initialize batch number and expire date for batchable containers
        /// </summary>
        /// <param name="container"></param>
        public override void AddPickedContainer(IContainer container)
        {
            base.AddPickedContainer(container);
            // Recounted from the containers, as on removal.
            QuantityActual = PickedContainerCount;

            if (product != null && product.IsBatchOrSplitValuation)
            {
                // A batch-managed item with no expiry date yet is put on the parent's incomplete
                // list, at most once thanks to the Contains check. The container itself gets no
                // batch or date here.
                if (product.IsBatchManaged && ExpireDate.Equals(String.Empty))
                {
                    if (!parent.IncompleteItems.Contains(this))
                    {
                        parent.IncompleteItems.Add(this);
                    }
                }
                else
                {
                    // Otherwise, including batch-managed items that already have an expiry date, a
                    // batchable container takes the item's batch and expiry date.
                    if (container is IBatchable)
                    {
                      IBatchable cont = (IBatchable)container;
                      cont.BatchNumber = Charge;
                      cont.BestBeforeDate = ExpireDate;
                    }
                }
            }
            // Runs for every picked container. The parent decides whether the container goes into
            // the stock correction movement.
            parent.AddContainer2StockCorrectionMvt(container, this);
        }




        public virtual void AddPickedUntracked(IUntracked untrackedObj)
        {
            Boolean found = false;
            // Computed once before merging, as ordered minus already picked. For 10 ordered and 7
            // picked, this is 3.
            Decimal remainingQuanity = QuantityOrdered - QuantityActual;

            foreach (IUntracked u in untracked)
            {
                // Entries are merged by product number and batch, so the same product in two
                // batches keeps two entries.
                if (u.ProductNumber.Equals(untrackedObj.ProductNumber) && u.BatchNumber.Equals(untrackedObj.BatchNumber))
                {
                    found = true;
                    AddUntracked(untrackedObj, u, remainingQuanity);
                    break;
                }
            }

            if (!found)
            {
                // A new entry is a clone set to 0 and then filled by AddUntracked, so the caller's
                // object keeps only what did not fit. A negative quantity with no matching entry,
                // or an addition to an already complete item, is ignored.
                if (untrackedObj.Quantity > 0 && remainingQuanity > 0)
                {
                    IUntracked ut = (IUntracked)untrackedObj.Clone();
                    ut.Quantity = 0;
                    AddUntracked(untrackedObj, ut, remainingQuanity);
                    untracked.Add(ut);
                }
            }
        }
        
        /// <summary>
        /// Moves quantity from untrackedObj into existingUntracked. Additions are capped by
        /// requiredQuantity and removals by the entry's quantity. Any rest stays in untrackedObj
        /// for the caller.
        /// </summary>
        private void AddUntracked(IUntracked untrackedObj, IUntracked existingUntracked, Decimal requiredQuantity)
        {
            // Removing 6 from an entry of 4 empties the entry, lowers QuantityActual by 4 and
            // leaves -2 in untrackedObj. The emptied entry stays in the list.
            if (untrackedObj.Quantity < 0 && -untrackedObj.Quantity > existingUntracked.Quantity)
            { // removed quantity exceeds available quantity -> remove all
                untrackedObj.Quantity += existingUntracked.Quantity;
                QuantityActual = QuantityActual - existingUntracked.Quantity;
                existingUntracked.Quantity = 0;
            }
            // increase quantity greater than required
            else if (untrackedObj.Quantity > 0 && untrackedObj.Quantity > requiredQuantity)
            {
                // With 3 still required, adding 5 puts 3 on the entry, sets QuantityActual to
                // QuantityOrdered and leaves 2 in untrackedObj. On a matched item that is already
                // complete, required is 0: nothing moves, but QuantityActual is still set to
                // QuantityOrdered.
                untrackedObj.Quantity -= requiredQuantity;
                QuantityActual = QuantityOrdered;
                existingUntracked.Quantity += requiredQuantity;
            }
            // normal case
            else
            {
                // Additions that fit, and removals within the entry's quantity, are taken in full,
                // and untrackedObj is set to 0.
                existingUntracked.Quantity += untrackedObj.Quantity;
                QuantityActual = QuantityActual + untrackedObj.Quantity;
                untrackedObj.Quantity = 0;
            }
        }

        public DisplayType DisplayType
        {
            get { return DisplayType.OneColumnList;}
        }

        public virtual String DisplayedDescription
        {
            get
            {
                // Prefers sales order and item as "order:item", then the short text, then the
                // product description or material number.
                if (!String.IsNullOrEmpty(this.SalesOrder) && !String.IsNullOrEmpty(this.SalesOrderItem))
                    return this.SalesOrder + ":" + this.SalesOrderItem;
                else if(!String.IsNullOrEmpty(this.ShortTextDescription))
                    return ShortTextDescription;
                else
                    return this.ProductDescription;
            }
        }

        public virtual String DisplayedMaterialNumber
        {
            get { return MatNr; }
        }

        /// <summary>
        /// An ordered quantity of exactly this value is treated as unlimited by
        /// DisplayedQuantityOrdered.
        /// </summary>
        private static decimal unlimited = new decimal(9999999999);

        public Decimal DisplayedQuantityActual
        {
            // Decimal keeps trailing zeros, so an integral 5.000 is truncated to plain 5 for
            // display. A value such as 2.5 is shown unchanged.
            get { return (QuantityActual == Decimal.Truncate(QuantityActual)) ? Decimal.Truncate(QuantityActual) : QuantityActual; }
        }

        public Decimal DisplayedQuantityOrdered
        {
            get {
                if (QuantityOrdered.Equals(unlimited))// Unlimited Value
                {
                    // An unlimited order always shows one more than has been picked, for example 4
                    // when 3 are picked.
                    return QuantityActual + 1;
                }
                else
                {
                    return (QuantityOrdered == Decimal.Truncate(QuantityOrdered)) ? Decimal.Truncate(QuantityOrdered) : QuantityOrdered;
                }
            }
        }

        public String DisplayedSalesUnit
        {
            get { return Unit; }
        }

        public String DisplayedStatus
        {
            // Only container status "02" reads as full. Any other value, including an empty one,
            // reads as empty. The text is looked up under the keys FULL and EMPTY.
            get { return "02".Equals(ContainerStatus) ? manager.GetString("FULL") : manager.GetString("EMPTY"); }
        }

        public String DisplayedVolume
        {
            // This and the other product-based getters below need product to be set.
            get { return product.Volum.ToString(); }
        }

        public String DisplayedVolumeUnit
        {
            get { return product.VolEh; }
        }

        public Boolean IsCustomerOwned
        {
            get { return product.IsCustomerOwned; }
        }

        public Boolean IsContainerProduct
        {
            get { return product.IsContainerProduct; }
        }

        // Always false here for ScanProcess
        public Boolean IsError
        {
            get { return false; }
        }

        // Always true here for ScanProcess
        public Boolean Modified
        {
            get { return true; }
            // Assignments are ignored.
            set { }
        }

        public Boolean DetailsDisplayed { get; set; }


        #region IItem Members

        public String DisplayedItemType
        {
            get { return String.Empty; }
        }

        public String DisplayedStockType
        {
            get { return String.Empty; }
        }

        public String DisplayedStorageLocation
        {
            get { return LagerOrt; }
        }

        public string DisplayedContainerType
        {
            get { return product.ContainerType; }
        }

        public String DisplayedSalesOrder
        {
            get { return StringUtil.CutLeadingZeros(SalesOrder); }
        }

        public String DisplayedSalesOrderItem
        {
            get { return StringUtil.CutLeadingZeros(SalesOrderItem); }
        }

        public String DisplayedItemNumber
        {
            get { return ItemNumber; }
        }

        #endregion
    }
}
