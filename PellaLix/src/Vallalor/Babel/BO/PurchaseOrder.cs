/*
 * A purchase order built from an SAP header, whose items and picking state come from the
 * ADeliverable base. Besides exposing header fields, it keeps the list of items still waiting for
 * an expiry date, which its items fill as containers are picked. It also owns a subcontractor
 * stock correction movement that its items add containers to and remove them from. Whether that
 * movement is used is read once from the TOLLMA_GM_VENDOR_STOCK user parameter in the header
 * constructor.
 */
using System;
using System.Collections.Generic;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.BO
{
    public class PurchaseOrder : ADeliverable
    {
        private SapWas.ZMCT_S_PO_HEADER header;
        private List<PurchaseOrderItem> incompleteItems = new List<PurchaseOrderItem>();
        private String date;
        private bool picked;
        private String refDocNo;
        private PurchaseOrderItem selectedItem;
        /// <summary>
        /// One correction movement exists per order and is created up front, so StockCorrectionMvt
        /// is never null.
        /// </summary>
        private SubcontractorStockCorrectionMovement stockCorrection = new SubcontractorStockCorrectionMovement();
        private Boolean bookVendorStockCorrMov;


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="header"></param>
        public PurchaseOrder(SapWas.ZMCT_S_PO_HEADER header)
        {
            this.header = header;
            this.bookVendorStockCorrMov = session.User.ParameterActive("TOLLMA_GM_VENDOR_STOCK");
        }

        /// <summary>
        /// Leaves header null and the vendor-stock flag false. Header-backed properties then throw
        /// NullReferenceException, and no stock correction is booked.
        /// </summary>
        public PurchaseOrder()
        { }

        public virtual String RefDocNo
        {
            get
            {
                return refDocNo;
            }
            set
            {
                refDocNo = value;
            }
        }

        public virtual String Date
        {
            get
            {
                return date;
            }
            set
            {
                date = value;
            }
        }

        public List<PurchaseOrderItem> IncompleteItems
        {
            get { return incompleteItems; }
            set { incompleteItems = value; }
        }

        public String CompanyCode
        {
            get { return header.COMP_CODE; }
        }

        public String CreateDate
        {
            get { return header.CREAT_DATE; }
        }

        public String CreatedBy
        {
            get { return header.CREATED_BY; }
        }

        public override String Number
        {
            get { return header.PO_NUMBER; }
            set { header.PO_NUMBER = value; }
        }

        public override Boolean IsPicked
        {
            get { return picked; }
            set { picked = value; }
        }

        public virtual String Vendor
        {
            get { return header.VENDOR; }
        }

        public String VendorName
        {
            get { return header.VENDORNAME; }
        }

        public String ValidationStart
        {
            get { return header.VPER_START; }
        }

        public String ValidationEnd
        {
            get { return header.VPER_END; }
        }

        /// <summary>
        /// Parses each item number as an integer and keeps the largest, skipping non-numeric
        /// numbers. Items "00010", "00020" and "X" give "20", with the leading zeros gone. No items
        /// give "0".
        /// </summary>
        public override String MaxItemNumber
        {
            get
            {
                int highest = 0;
                int cur = 0;
                foreach (PurchaseOrderItem item in Items)
                {
                    try
                    {
                        cur = Int32.Parse(item.ItemNumber);
                        if (cur > highest)
                        {
                            highest = cur;
                        }
                    }
                    catch
                    {
                    }
                }
                return highest.ToString();
            }
        }

        /// <summary>
        /// Only the exact flag "X" counts as cross-company.
        /// </summary>
        public virtual Boolean IsCrossCompany
        {
            get { return header.CROSSCOMPANY.Equals("X"); }
        }

        public virtual PurchaseOrderItem SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; }
        }

        public virtual SubcontractorStockCorrectionMovement StockCorrectionMvt
        {
            get { return stockCorrection; }
        }

        public Boolean HasConfigurablePos()
        {
            foreach (PurchaseOrderItem item in Items)
            {
                if (item.Product.IsConfigurable) return true;
            }
            return false;
        }

        /// <summary>
        /// Stops at the first unpalletised cylinder among the picked containers of cylinder-type
        /// items. GetCylinders2Palletise applies the same test but collects all of them.
        /// </summary>
        public Boolean HasCylinders2Palletise()
        {
            foreach (PurchaseOrderItem item in Items)
            {
                if (item.Product.TypeOfContainer.Equals(ContainerType.Cylinder))
                {
                    foreach (IContainer cont in item.PickedContainer)
                    {
                        if (cont is Cylinder && (cont as Cylinder).Pallet == null)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public List<Cylinder> GetCylinders2Palletise()
        {
            List<Cylinder> res = new List<Cylinder>();
            foreach (PurchaseOrderItem item in Items)
            {
                foreach (IContainer cont in item.PickedContainer)
                {
                    if(item.Product.TypeOfContainer.Equals(ContainerType.Cylinder)
                        && cont is Cylinder && (cont as Cylinder).Pallet == null)
                    {
                        res.Add(cont as Cylinder);
                    }
                }
            }
            return res;
        }


        public void AddContainer2StockCorrectionMvt(IContainer container, PurchaseOrderItem item)
        {
            // Books a container only while the parameter is on and the container is locked for
            // shipment to this order's vendor. Other containers are silently left out.
            if (bookVendorStockCorrMov)
            {
                if (container.LockNumber.Equals(Vendor) && container.LockType.Equals(StatusPicked4Shipment))
                {
                    stockCorrection.Add(container, item);
                }
            }
        }

        public void RemoveContainerFromStockCorrectionMvt(IContainer container)
        {
            // Removes the container from every correction item that holds it, without the vendor
            // check used when adding.
            if (bookVendorStockCorrMov)
            {
                foreach (GMItem gmi in stockCorrection.Items)
                {
                    if (gmi.ContainerIsAlreadyPicked(container))
                    {
                        gmi.RemovePickedContainer(container);
                    }
                }
            }
        }


        /// <summary>
        /// Returns the unit of the first item whose product equals the given one, or an empty
        /// string if none matches.
        /// </summary>
        public String GetProductUnit(Product product)
        {    
            foreach (PurchaseOrderItem item in Items)
            {
                if (item.Product.Equals(product)) return item.Unit;
            }
            return String.Empty;
        }

        /// <summary>
        /// Items with nothing picked are skipped even if they need an evaluation. Null means no
        /// item is left to evaluate.
        /// </summary>
        public virtual PurchaseOrderItem GetNextItemRequiringVendorEvaluation()
        {
            foreach (PurchaseOrderItem item in Items)
            {
                if (item.QuantityActual > 0 && item.NeedsVendorEvaluation)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
