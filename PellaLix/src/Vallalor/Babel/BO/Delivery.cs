/*
 * Models one delivery document: a ZMCT_S_DELIVERY record carries the header fields that are handed
 * out through DeliveryData, while plain fields hold local data such as customers, claims, totals,
 * header text, saved barcodes and undo snapshots. The DELIVERY_TYPE code and the STATUS code drive
 * a family of Is… properties. Those in turn decide the Allows… rules and which DeliveryItemType a
 * caller gets for outbound or service items. Item-level questions (picked, delivered, scanned,
 * untracked quantities, storage locations) are answered by walking the inherited Items collection
 * and treating each entry as a DeliveryItem. Undo keeps shallow list snapshots: CloneUndoData must
 * run before PerformUndo can restore them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Persistence;
using Vallalor.Babel.Printing.Layout;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using StringUtil = Vallalor.Babel.Util.StringUtil;
using SapWas;
using BabelGlobalUtil;

namespace Vallalor.Babel.BO
{
    /// <summary>
    /// Extends ADeliverable with a delivery header. The parameterless constructor sets every header
    /// string to empty, so the Equals calls in the Is… properties have a value to work on. The
    /// copying constructor takes whatever the source record holds.
    /// </summary>
    public class Delivery : ADeliverable, IPrintableContent, IUndoObject
    {
        /// <summary>
        /// Delivery type codes that the Is… properties compare against DELIVERY_TYPE. IsSdo
        /// compares with the literal "01", which equals LfArtSdo.
        /// </summary>
        public const string LfArtSdo = "01";
        public const string LfArtClaim = "02";
        public const string LfArtStock = "03";
        public const string LfArtComponent = "04";
        public const string LfArtCostcenter = "05";
        public const string LfArtCashSales = "06";
        public const string LfArtStockCC = "07";
        public const string LfArtProductionOrder = "08";
        public const string LfArtBlankVoucher = "09";
        public const string LfArtCashSalesEC = "66";
        public const string LfArtReturnEmpties = "11";
        public const string LfArtReturnsPo = "12";
        /// <summary>
        /// Not tested against DELIVERY_TYPE here. SalesDocumentType reports this code for a
        /// free-of-charge delivery whose type is LfArtSdo.
        /// </summary>
        public const string LfArtSdoFreeOfCharge = "13";
        public const string LfArtSdoWithTransport = "14";
        public const string LfArtConsignmentPickup = "15";

        /// <summary>
        /// Placeholder number for an unsaved delivery. IsNew treats a number starting with it as
        /// new, and ResetNewNumber writes it back.
        /// </summary>
        public const string NewNumber = ".";

        /// <summary>
        /// Backing record for most header properties. DeliveryData hands out this same instance
        /// after refreshing MAX_ITEM_NUMBER.
        /// </summary>
        private ZMCT_S_DELIVERY delivery;

        /// <summary>
        /// Unlike the record fields, these values live only on this object and are not part of the
        /// record returned by DeliveryData.
        /// </summary>
        private string shipmentNumber = string.Empty;
        private string offlineTicketNumber = string.Empty;

        private Customer shipToCustomer;
        private Customer soldToCustomer;
        /// <summary>
        /// Exposed as the live list by Claims. CloneUndoData snapshots its entries and PerformUndo
        /// refills it from that snapshot.
        /// </summary>
        private List<Delivery> claims = new List<Delivery>();

        /// <summary>
        /// AllowsReturns refuses returns for a claim whose parent number is non-empty.
        /// </summary>
        private string parentNumber = string.Empty;
        private string orderNumber = string.Empty;

        private bool pickingProcess = false;

        private bool open = true;

        private Costcenter costcenter;
        private ProductionOrder productionOrder;
        /// <summary>
        /// Monetary totals are only stored here; nothing in this class computes them.
        /// </summary>
        private decimal netValue = 0;
        private decimal grossValue = 0;
        private decimal taxValue = 0;
        private string pricingUnit;
        /// <summary>
        /// Returned by CreationNumber only while the delivery is new; a saved delivery reports its
        /// Number instead.
        /// </summary>
        private string creationNumber = string.Empty;
        /// <summary>
        /// Also makes IsNew true whatever the Number is, and makes SetNewNumber and ResetNewNumber
        /// leave the number untouched.
        /// </summary>
        private bool isBlankVoucher = false;

        private bool isEmptiesStock = false;
        private bool emptiesStockConfirmStatusChange = false;
        private List<CServiceItemContainer> cServiceItemContainer = new List<CServiceItemContainer>();
        /// <summary>
        /// Read by SalesDocumentType and by IsCustomerDelivery, independently of the type code.
        /// </summary>
        private bool isFreeOfCharge = false;

        private string recipientName = string.Empty;
        private string freeText = string.Empty;

        /// <summary>
        /// Kept in step with REJECTION_REASON only through the Rejection setter.
        /// </summary>
        private Rejection rejection;

        private DeliveryHeaderText headerText;

        /// <summary>
        /// Starts with an empty delivery number and is rebuilt each time the Number setter runs.
        /// </summary>
        private DeliveryStorageLocationDeterminator stLocDeterminator = new DeliveryStorageLocationDeterminator(string.Empty);

        /// <summary>
        /// Container-to-movement-type map filled by SetBarcodesSavedForOrder. Existing entries are
        /// never overwritten, only cleared as a whole.
        /// </summary>
        private Dictionary<IContainer, string> barcodesSavedForOrder = new Dictionary<IContainer, string>();

        /// <summary>
        /// Snapshots for undo: null until CloneUndoData runs and again after DeleteUndoData.
        /// </summary>
        private List<DeliveryItem> undoItems;
        private List<Delivery> undoClaims;

        /// <summary>
        /// Its hash code serves as UndoIdentifier. A separate object per delivery gives each
        /// instance a value that stays fixed for its lifetime.
        /// </summary>
        private Object undoIdentifier = new object();

        /// <summary>
        /// Copies each listed header field into a new record, so later setters on this delivery
        /// write to its own record and not to the caller's. The number goes straight into the
        /// record without using the Number setter, so stLocDeterminator keeps the empty number it
        /// was created with.
        /// </summary>
        public Delivery(ZMCT_S_DELIVERY delivery)
        {
            this.delivery = new ZMCT_S_DELIVERY();
            this.delivery.BSTDK = delivery.BSTDK;
            this.delivery.BSTKD = delivery.BSTKD;
            this.delivery.BUKRS = delivery.BUKRS;
            this.delivery.DELIVERY_DATE = delivery.DELIVERY_DATE;
            this.delivery.DELIVERY_NUMBER = delivery.DELIVERY_NUMBER;
            this.delivery.DELIVERY_TYPE = delivery.DELIVERY_TYPE;
            this.delivery.MAX_ITEM_NUMBER = delivery.MAX_ITEM_NUMBER;
            this.delivery.ORDER_REASON = delivery.ORDER_REASON;
            this.delivery.SHIPTO_PARTY = delivery.SHIPTO_PARTY;
            this.delivery.SOLDTO_PARTY = delivery.SOLDTO_PARTY;
            this.delivery.SPART = delivery.SPART;
            this.delivery.STATUS = delivery.STATUS;
            this.delivery.UPDATEFLAG = delivery.UPDATEFLAG;
            this.delivery.VKBUR = delivery.VKBUR;
            this.delivery.VKORG = delivery.VKORG;
            this.delivery.VSTEL = delivery.VSTEL;
            this.delivery.VTWEG = delivery.VTWEG;
            this.delivery.EKGRP = delivery.EKGRP;
            this.delivery.STO2STEP = delivery.STO2STEP;
            this.delivery.DEPALLET_STO = delivery.DEPALLET_STO;
            this.delivery.GM_TESTERS_STO = delivery.GM_TESTERS_STO;
            this.delivery.REJECTION_REASON = delivery.REJECTION_REASON;
            this.delivery.BEROT = delivery.BEROT;
            this.delivery.VEHICLE_ID = delivery.VEHICLE_ID;
            this.delivery.DRIVER_ID = delivery.DRIVER_ID;
            this.delivery.DRIVER_NAME = delivery.DRIVER_NAME;
            this.delivery.AUART = delivery.AUART;
        }

        /// <summary>
        /// Starts a blank delivery. The empty Number makes IsNew true and the empty STATUS makes
        /// IsInitial true.
        /// </summary>
        public Delivery()
        {
            this.delivery = new ZMCT_S_DELIVERY();
            this.delivery.BSTDK = string.Empty;
            this.delivery.BSTKD = string.Empty;
            this.delivery.BUKRS = string.Empty;
            this.delivery.DELIVERY_DATE = string.Empty;
            this.delivery.DELIVERY_NUMBER = string.Empty;
            this.delivery.DELIVERY_TYPE = string.Empty;
            this.delivery.EKGRP = string.Empty;
            this.delivery.ORDER_REASON = string.Empty;
            this.delivery.SHIPTO_PARTY = string.Empty;
            this.delivery.SOLDTO_PARTY = string.Empty;
            this.delivery.SPART = string.Empty;
            this.delivery.STATUS = string.Empty;
            this.delivery.UPDATEFLAG = string.Empty;
            this.delivery.VKBUR = string.Empty;
            this.delivery.VKORG = string.Empty;
            this.delivery.VSTEL = string.Empty;
            this.delivery.VTWEG = string.Empty;
            this.delivery.STO2STEP = string.Empty;
            this.delivery.DEPALLET_STO = string.Empty;
            this.delivery.GM_TESTERS_STO = string.Empty;
            this.delivery.REJECTION_REASON = string.Empty;
            this.delivery.BEROT = string.Empty;
            this.delivery.VEHICLE_ID = string.Empty;
            this.delivery.DRIVER_ID = string.Empty;
            this.delivery.DRIVER_NAME = string.Empty;
            this.delivery.AUART = string.Empty;
        }

        public bool PickingProcess
        {
            get { return pickingProcess; }
            set { pickingProcess = value; }
        }

        /// <summary>
        /// True as soon as one item has a positive QuantityActual; an empty Items gives false. Each
        /// entry must be a DeliveryItem, or the explicit cast throws.
        /// </summary>
        public virtual bool HasAnythingPicked
        {
            get
            {
                foreach (IItem item in Items)
                {
                    if (((DeliveryItem)item).QuantityActual > 0)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Same walk as HasAnythingPicked but on QuantityDelivered.
        /// </summary>
        public virtual bool HasAnythingDelivered
        {
            get
            {
                foreach (IItem item in Items)
                {
                    if (((DeliveryItem)item).QuantityDelivered > 0)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Counts an item as scanned when it lists any affected container or any untracked entry,
        /// whatever the quantities.
        /// </summary>
        public virtual bool HasAnythingScanned
        {
            get
            {
                foreach (DeliveryItem item in Items)
                {
                    if (item.AffectedContainers.Count > 0 || item.Untracked.Count > 0)
                        return true;
                }
                return false;
            }
        }

        public bool HasHeaderText
        {
            // Asks for the text with an empty language argument. The result is false when no
            // header text object is attached, because GetHeaderText then returns an empty string.
            get { return this.GetHeaderText(string.Empty).Equals(string.Empty) == false; }
        }

        public bool AllowsDeliver
        {
            // Return-empties, claim and consignment-pickup deliveries cannot deliver; every other
            // type can.
            get { return !IsReturnEmpties && !IsClaim && !IsConsignmentPickup; }
        }

        public bool AllowsReturns
        {
            get
            {
                // Refused for component and returns-PO types, for a claim with a parent number,
                // and for a stock delivery that is still new. For example, type "02" with
                // ParentNumber "4711" gives false, while the same claim with an empty ParentNumber
                // gives true.
                if (IsComponent || IsReturnsPO
                    || (IsClaim && ParentNumber.Equals(string.Empty) == false)
                    || (IsStock && IsNew))
                {
                    return false;
                }
                return true;
            }
        }

        public bool AllowsClaims
        {
            get
            {
                // Stock is refused only while new, so a saved stock delivery allows claims. Stock
                // CC, cash sales EC, return empties, returns PO, SDO with transport and component
                // are always refused.
                if (IsComponent || IsCashSalesEc || IsReturnEmpties || IsReturnsPO || IsSdoWithTransport || IsStockCC || (IsStock && IsNew))
                    return false;
                return true;
            }
        }

        public bool AllowsExtraServices
        {
            get
            {
                // Same pattern as AllowsClaims, but cost-center, production-order and
                // consignment-pickup deliveries are also refused.
                if (IsComponent || IsReturnsPO || IsReturnEmpties || IsCostCenter || IsProductionOrder || IsConsignmentPickup || (IsStock && IsNew))
                    return false;
                return true;
            }
        }

        public virtual bool AllowsExtraLoad
        {
            get
            {
                // A new delivery always allows extra load. After that, both attached customers
                // must agree, and a null customer is simply not asked.
                if (IsNew)
                    return true;

                // The sold-to customer is checked with its own KunNr and true, while the ship-to
                // customer is checked with this delivery's ShipToParty and false.
                if (soldToCustomer != null && !soldToCustomer.AllowsExtraload(soldToCustomer.KunNr, true))
                    return false;
                if (shipToCustomer != null && !shipToCustomer.AllowsExtraload(this.ShipToParty, false))
                    return false;
                return true;
            }
        }

        public virtual ZMCT_S_DELIVERY DeliveryData
        {
            get
            {
                // Writes the computed maximum back before handing out the live record, so callers
                // see the highest item number across the current items. Reading this property
                // therefore changes MAX_ITEM_NUMBER.
                this.delivery.MAX_ITEM_NUMBER = this.MaxItemNumber;
                return this.delivery;
            }
        }

        public string BuKrs
        {
            get { return this.delivery.BUKRS; }
            set { this.delivery.BUKRS = value; }
        }

        public virtual string DeliveryDate
        {
            get { return this.delivery.DELIVERY_DATE; }
            set { this.delivery.DELIVERY_DATE = value; }
        }

        public override string Number
        {
            get { return this.delivery.DELIVERY_NUMBER; }
            // Setting the number also rebuilds the storage location determinator for that number.
            // Any determinator assigned through StLocDeterminator is replaced.
            set
            {
                this.delivery.DELIVERY_NUMBER = value;
                stLocDeterminator = new DeliveryStorageLocationDeterminator(value);
            }
        }

        public virtual string ShipmentNumber
        {
            get { return shipmentNumber; }
            set { shipmentNumber = value; }
        }

        public virtual string OfflineTicketNumber
        {
            get { return offlineTicketNumber; }
            set { offlineTicketNumber = value; }
        }

        public string OrderReason
        {
            get { return this.delivery.ORDER_REASON; }
            set { this.delivery.ORDER_REASON = value; }
        }

        public virtual string DeliveryType
        {
            get { return this.delivery.DELIVERY_TYPE; }
            // Pushes the new type into each current item. Items added afterwards are not updated
            // by this loop.
            set
            {
                this.delivery.DELIVERY_TYPE = value;
                foreach (DeliveryItem delItem in this.Items)
                    delItem.UpdateItemType(value);
            }
        }

        public virtual string ShipToParty
        {
            get { return this.delivery.SHIPTO_PARTY; }
            set { this.delivery.SHIPTO_PARTY = value; }
        }

        public string SoldToParty
        {
            get { return this.delivery.SOLDTO_PARTY; }
            set { this.delivery.SOLDTO_PARTY = value; }
        }

        public virtual string Spart
        {
            get { return this.delivery.SPART; }
            set { this.delivery.SPART = value; }
        }

        public virtual string Status
        {
            get { return this.delivery.STATUS; }
            set { this.delivery.STATUS = value; }
        }

        public virtual string UpdateFlag
        {
            get { return this.delivery.UPDATEFLAG; }
            set { this.delivery.UPDATEFLAG = value; }
        }

        public string VkBur
        {
            get { return this.delivery.VKBUR; }
            set { this.delivery.VKBUR = value; }
        }

        public string VkOrg
        {
            get { return this.delivery.VKORG; }
            set { this.delivery.VKORG = value; }
        }

        public virtual string VStel
        {
            get { return this.delivery.VSTEL; }
            set { this.delivery.VSTEL = value; }
        }

        public string VtWeg
        {
            get { return this.delivery.VTWEG; }
            set { this.delivery.VTWEG = value; }
        }

        public string EkGrp
        {
            get { return this.delivery.EKGRP; }
            set { this.delivery.EKGRP = value; }
        }

        public string Sto2Step
        {
            get { return this.delivery.STO2STEP; }
            set { this.delivery.STO2STEP = value; }
        }

        public virtual string SapMaxItemNumber
        {
            get { return this.delivery.MAX_ITEM_NUMBER; }
            set { this.delivery.MAX_ITEM_NUMBER = value; }
        }

        public string DePalletSto
        {
            get { return this.delivery.DEPALLET_STO; }
            set { this.delivery.DEPALLET_STO = value; }
        }

        /// <summary>
        /// Write-only; the value is read back through IsGmTestersSto4All and
        /// IsGmTestersSto4Empties.
        /// </summary>
        public string GmTestersSto
        {
            set { this.delivery.GM_TESTERS_STO = value; }
        }

        public string RejectionReason
        {
            get { return this.delivery.REJECTION_REASON; }
            set { this.delivery.REJECTION_REASON = value; }
        }

        public Rejection Rejection
        {
            get { return rejection; }
            // Keeps REJECTION_REASON in step: a non-null rejection stores its description, and
            // null clears the reason. Setting RejectionReason directly does not change this
            // object.
            set
            {
                rejection = value;
                this.delivery.REJECTION_REASON = rejection != null ? rejection.GetDescription() : string.Empty;
            }
        }

        public string RecipientName
        {
            get { return recipientName; }
            set { recipientName = value; }
        }

        public string FreeText
        {
            get { return freeText; }
            set { freeText = value; }
        }

        public override string MaxItemNumber
        {
            get
            {
                // Takes the larger of the record's MAX_ITEM_NUMBER and every item number that
                // parses as an int. Unparsable values are skipped silently. For example, record
                // "20" with items "10", "30" and "abc" gives "30". With no parsable values at all,
                // the result is "0".
                int maxItemNumberSap = 0;
                int item = 0;
                try
                {
                    maxItemNumberSap = int.Parse(this.delivery.MAX_ITEM_NUMBER);
                }
                catch { }
                foreach (DeliveryItem delItem in Items)
                {
                    try
                    {
                        item = int.Parse(delItem.ItemNumber);
                        if (item > maxItemNumberSap)
                            maxItemNumberSap = item;
                    }
                    catch { }
                }
                // The int round trip drops leading zeros, so a record value "000020" with no
                // higher item comes back as "20".
                return maxItemNumberSap.ToString();
            }
        }

        public string OrderNumber
        {
            get { return this.orderNumber; }
            set { this.orderNumber = value; }
        }

        public Customer SoldToCustomer
        {
            get { return this.soldToCustomer; }
            set { this.soldToCustomer = value; }
        }

        public virtual Customer ShipToCustomer
        {
            get { return shipToCustomer; }
            set { shipToCustomer = value; }
        }

        public virtual CustomerContact ShipToCustomerContact
        {
            // Looks for a ship-to contact by the "WE" role first, then "AG", both keyed by
            // ShipToParty. The result is null when no ship-to customer is attached or neither role
            // matches.
            get
            {
                CustomerContact contact = null;
                if (this.ShipToCustomer != null)
                {
                    contact = this.ShipToCustomer.GetContact("WE", this.ShipToParty);
                    if (contact == null)
                        contact = this.ShipToCustomer.GetContact("AG", this.ShipToParty);
                }
                return contact;
            }
        }

        public virtual DeliveryHeaderText HeaderText
        {
            get { return headerText; }
            set { headerText = value; }
        }

        public DeliveryStorageLocationDeterminator StLocDeterminator
        {
            get { return stLocDeterminator; }
            set { stLocDeterminator = value; }
        }

        public List<DeliveryHeaderTextLine> AllHeaderTextLines
        {
            // Returns a fresh empty list when no header text is attached, so callers can enumerate
            // without a null check. Adding to that list has no lasting effect.
            get
            {
                if (headerText != null)
                    return headerText.AllLines;
                return new List<DeliveryHeaderTextLine>();
            }
        }

        public virtual Dictionary<IContainer, string> BarcodesSavedForOrder
        {
            // Hands out the live dictionary, so callers see and can change the same entries that
            // SetBarcodesSavedForOrder fills.
            get
            {
                return barcodesSavedForOrder;
            }
        }

        public virtual bool IsCustomerDelivery
        {
            // Blank vouchers and free-of-charge deliveries count through their flags, whatever
            // their type code.
            get
            {
                return IsBlankVoucher || IsCashSales || IsCashSalesEc || IsClaim || IsReturnEmpties || IsSdo || IsSdoWithTransport || IsFreeOfCharge;
            }
        }

        public virtual bool IsSdo
        {
            get { return this.delivery.DELIVERY_TYPE.Equals("01"); }
        }

        public virtual bool IsSdoWithTransport
        {
            get { return this.delivery.DELIVERY_TYPE.Equals(LfArtSdoWithTransport); }
        }

        public virtual bool IsStock
        {
            get { return this.delivery.DELIVERY_TYPE.Equals(LfArtStock); }
        }

        public virtual bool IsStockCC
        {
            get { return this.delivery.DELIVERY_TYPE.Equals(LfArtStockCC); }
        }

        public virtual bool IsReplenishment
        {
            get
            {
                return IsStock || IsStockCC;
            }
        }

        public virtual bool IsNew
        {
            // Three routes make a delivery new: a number starting with NewNumber, an empty number,
            // or the blank voucher flag. So both SetNewNumber (empty) and ResetNewNumber (".")
            // leave the delivery new.
            get { return Number.StartsWith(NewNumber) || Number.Equals(string.Empty) || IsBlankVoucher; }
        }

        public virtual bool IsComponent
        {
            get { return this.delivery.DELIVERY_TYPE.Equals(LfArtComponent); }
        }

        public virtual bool IsClaim
        {
            get { return this.delivery.DELIVERY_TYPE.Equals(LfArtClaim); }
        }

        public bool IsReturnEmpties
        {
            get { return this.delivery.DELIVERY_TYPE.Equals(LfArtReturnEmpties); }
        }

        public virtual bool IsReturnsPO
        {
            get { return this.delivery.DELIVERY_TYPE.Equals(LfArtReturnsPo); }
        }

        public virtual bool IsCashSales
        {
            get { return this.delivery.DELIVERY_TYPE.Equals(LfArtCashSales); }
        }

        public virtual bool IsCashSalesEc
        {
            get { return this.delivery.DELIVERY_TYPE.Equals(LfArtCashSalesEC); }
        }

        public bool IsConsignmentPickup
        {
            get { return this.delivery.DELIVERY_TYPE.Equals(LfArtConsignmentPickup); }
        }

        public virtual bool IsCostCenter
        {
            get { return this.delivery.DELIVERY_TYPE.Equals(LfArtCostcenter); }
        }

        public bool IsProductionOrder
        {
            get { return this.delivery.DELIVERY_TYPE.Equals(LfArtProductionOrder); }
        }

        public virtual bool IsGmDelivery
        {
            get { return IsCostCenter || IsProductionOrder; }
        }

        public virtual bool IsBlankVoucher
        {
            get { return isBlankVoucher; }
            set { isBlankVoucher = value; }
        }

        public virtual bool IsOpen
        {
            get { return this.open; }
            set { this.open = value; }
        }

        /// <summary>
        /// STATUS "01" means picked. Setting false clears STATUS entirely, so a delivery with
        /// STATUS "03" set to IsPicked = false becomes initial, not loaded.
        /// </summary>
        public override bool IsPicked
        {
            get { return this.delivery.STATUS.Equals("01"); }
            set { Status = value ? "01" : string.Empty; }
        }

        /// <summary>
        /// Same pattern with STATUS "02"; setting false also blanks any other status.
        /// </summary>
        public virtual bool IsPicked4Shipment
        {
            get { return this.delivery.STATUS.Equals("02"); }
            set { this.Status = value ? "02" : string.Empty; }
        }

        public virtual bool IsInitial
        {
            // Only an empty STATUS counts. A status such as "06" is neither initial nor picked.
            get { return this.delivery.STATUS.Equals(string.Empty); }
        }

        public override bool IsUpdated
        {
            // Goes through DeliveryData rather than the field, so this check also rewrites
            // MAX_ITEM_NUMBER as a side effect.
            get { return this.DeliveryData.STATUS.Equals("06"); }
        }

        public override bool IsLoaded
        {
            get { return this.delivery.STATUS.Equals("03"); }
        }

        public bool IsSto2Step
        {
            // Any non-empty flag value counts, not just a particular letter.
            get { return !this.delivery.STO2STEP.Equals(string.Empty); }
        }

        public bool IsStoDepalletised
        {
            get { return !this.delivery.DEPALLET_STO.Equals(string.Empty); }
        }

        public virtual bool IsGmTestersSto4All
        {
            // "A" and "X" are the only two values tested; any other value makes both properties
            // false.
            get { return this.delivery.GM_TESTERS_STO.Equals("A"); }
        }

        public bool IsGmTestersSto4Empties
        {
            get { return this.delivery.GM_TESTERS_STO.Equals("X"); }
        }

        public virtual List<Delivery> Claims
        {
            get { return claims; }
        }

        public virtual Costcenter Costcenter
        {
            get { return costcenter; }
            set { costcenter = value; }
        }

        public virtual ProductionOrder ProductionOrder
        {
            get { return productionOrder; }
            set { productionOrder = value; }
        }

        public virtual string ParentNumber
        {
            get { return parentNumber; }
            set { parentNumber = value; }
        }

        public bool HasConfigurable
        {
            get
            {
                // Each item must have a non-null Product, because its IsConfigurable flag is read
                // without a check.
                foreach (DeliveryItem item in Items)
                {
                    if (item.Product.IsConfigurable)
                        return true;
                }
                return false;
            }
        }

        public virtual bool HasInboundContainers
        {
            get
            {
                // True only for return or claim items that already have a positive delivered
                // quantity; outbound items never count here.
                foreach (DeliveryItem item in Items)
                {
                    if (item.IsAnyReturn || item.IsClaim)
                    {
                        if (item.QuantityDelivered > 0)
                            return true;
                    }
                }
                return false;
            }
        }

        public bool HasDeliveredServices
        {
            get
            {
                foreach (DeliveryItem item in Items)
                {
                    // Needs an item that is both a service and delivered in a positive quantity.
                    if (item.IsService && item.QuantityDelivered > 0)
                        return true;
                }
                return false;
            }
        }

        public decimal TaxValue
        {
            get { return taxValue; }
            set { taxValue = value; }
        }

        public decimal GrossValue
        {
            get { return grossValue; }
            set { grossValue = value; }
        }

        public decimal NetValue
        {
            get { return netValue; }
            set { netValue = value; }
        }

        public virtual string PricingUnit
        {
            get { return pricingUnit; }
            set { pricingUnit = value; }
        }

        public virtual string CustomerOrderNumber
        {
            get { return this.delivery.BSTKD; }
            set { this.delivery.BSTKD = value; }
        }

        public string CustomerOrderDate
        {
            get { return this.delivery.BSTDK; }
            set { this.delivery.BSTDK = value; }
        }

        public virtual string CreationNumber
        {
            get
            {
                // A saved delivery reports its real Number. Only a new one falls back to the
                // stored creation number.
                if (!this.IsNew)
                    return this.Number;
                return creationNumber;
            }
            set { creationNumber = value; }
        }

        public virtual bool IsEmptiesStock
        {
            get { return isEmptiesStock; }
            set { this.isEmptiesStock = value; }
        }

        public virtual bool EmptiesStockConfirmStatusChange
        {
            get { return emptiesStockConfirmStatusChange; }
            set { this.emptiesStockConfirmStatusChange = value; }
        }

        public virtual List<CServiceItemContainer> CServiceItemContainer
        {
            get { return cServiceItemContainer; }
            set { cServiceItemContainer = value; }
        }

        public bool IsFreeOfCharge
        {
            get { return this.isFreeOfCharge; }
            set { this.isFreeOfCharge = value; }
        }

        /// <summary>
        /// "Normal" deliveries can also contain configurables. Then a picking is also useful, otherwise
        /// problems occur when e.g. the same configurable product occurs in the same delivery, e.g. over the scale. The
        /// latter can also have different configurations.
        /// </summary>
        public bool RequiresPickingOnDeliveryLevel
        {
            // Stock and stock CC always need picking. Any other type needs it only when some
            // item's product is configurable.
            get { return IsStock || IsStockCC || HasConfigurable; }
        }

        public virtual SalesDocumentType SalesDocumentType
        {
            get
            {
                // A free-of-charge flag only changes the result for type LfArtSdo, which becomes
                // LfArtSdoFreeOfCharge. Every other type, flagged or not, passes its own code
                // through.
                if (isFreeOfCharge && DeliveryType.Equals(LfArtSdo))
                    return new SalesDocumentType(LfArtSdoFreeOfCharge);
                else
                    return new SalesDocumentType(DeliveryType);
            }
        }

        public string TransportVehicleId
        {
            get { return this.delivery.VEHICLE_ID; }
            set { this.delivery.VEHICLE_ID = value; }
        }

        public string TransportDriverId
        {
            get { return this.delivery.DRIVER_ID; }
            set { this.delivery.DRIVER_ID = value; }
        }

        public string TransportDriverName
        {
            get { return this.delivery.DRIVER_NAME; }
            set { this.delivery.DRIVER_NAME = value; }
        }

        public string OrderType
        {
            get { return this.delivery.AUART; }
            set { this.delivery.AUART = value; }
        }

        public bool HasEuroCylinder
        {
            get
            {
                foreach (DeliveryItem item in Items)
                {
                    // Like HasConfigurable, this reads item.Product without a null check.
                    if (item.Product.IsEuroCylinderProduct)
                        return true;
                }
                return false;
            }
        }

        public virtual bool IsNumber(string number)
        {
            // Both sides go through the same FillLeadingZeros call with length 10, so numbers that
            // differ only in the zeros that call adds compare equal; for example, "4711" against a
            // stored "0000004711".
            number = StringUtil.FillLeadingZeros(number, 10);
            string delNumber = StringUtil.FillLeadingZeros(this.Number, 10);
            return number.Equals(delNumber);
        }

        public virtual void SetPicked()
        {
            // Same status that the IsPicked setter writes for true.
            this.Status = "01";
        }

        public void SetLoaded()
        {
            // Sets the status that IsLoaded checks for.
            this.Status = "03";
        }

        public virtual void ClearPicking()
        {
            // Clears picked data on every item, then drops items with no ordered quantity. Removal
            // waits for the second loop so Items is not changed while it is being enumerated.
            List<DeliveryItem> forDelete = new List<DeliveryItem>();
            foreach (DeliveryItem delItem in Items)
            {
                delItem.ClearPickedItems();
                if (delItem.QuantityOrdered == 0)
                    forDelete.Add(delItem);
            }
            foreach (DeliveryItem delItem in forDelete)
            {
                Items.Remove(delItem);
            }
        }

        public void MovePicked2Delivered()
        {
            // Overwrites the delivered state instead of adding to it.
            foreach (DeliveryItem item in Items)
            {
                // For container products, each picked container becomes a delivered container and
                // the picked list is emptied. For other products, the actual quantity and each
                // untracked quantity become the delivered quantities.
                if (item.Product.IsContainerProduct)
                {
                    foreach (IContainer cont in item.PickedContainer)
                        item.AddDeliveredContainer(cont);

                    item.PickedContainer.Clear();
                }
                else
                {
                    item.QuantityDelivered = item.QuantityActual;

                    foreach (IUntracked ut in item.Untracked)
                        ut.QuantityDelivered = ut.Quantity;
                }

            }
        }

        /// <summary>
        /// Handles only Outbound, AnyDeliver, AnyReturn, Service and Claim. Any other type, such as
        /// Component or Stock, returns an empty list.
        /// </summary>
        public List<DeliveryItem> GetDeliveryItems(DeliveryItemType deliveryItemType)
        {
            List<DeliveryItem> deliveryItems = new List<DeliveryItem>();
            foreach (DeliveryItem item in Items)
            {
                if (DeliveryItemType.Outbound == deliveryItemType && item.IsOutbound)
                    deliveryItems.Add(item);
                else if (DeliveryItemType.AnyDeliver == deliveryItemType && item.IsAnyDeliver)
                    deliveryItems.Add(item);
                else if (DeliveryItemType.AnyReturn == deliveryItemType && item.IsAnyReturn)
                    deliveryItems.Add(item);
                else if (DeliveryItemType.Service == deliveryItemType && item.IsService)
                    deliveryItems.Add(item);
                else if (DeliveryItemType.Claim == deliveryItemType && item.IsClaim)
                    deliveryItems.Add(item);
            }
            return deliveryItems;
        }

        /// <summary>
        /// Adds the item-level delivered quantity of the untracked product over outbound items with
        /// the same material number; return items are not counted.
        /// </summary>
        public virtual decimal DeliveredUntrackedQty(IUntracked ut)
        {
            decimal qty = 0;
            foreach (DeliveryItem item in Items)
            {
                if (item.MatNr.Equals(ut.ProductNumber) && item.IsOutbound)
                {
                    qty += item.DeliveredUntrackedQty(ut);
                }
            }
            return qty;
        }

        /// <summary>
        /// Unlike DeliveredUntrackedQty, this sums over every item with the matching material,
        /// outbound or not.
        /// </summary>
        public decimal PickedUntrackedQty(IUntracked ut)
        {
            decimal qty = 0;
            foreach (DeliveryItem item in Items)
            {
                if (item.MatNr.Equals(ut.ProductNumber))
                {
                    qty += item.PickedUntrackedQty(ut);
                }
            }
            return qty;
        }

        /// <summary>
        /// Counts only untracked outbound items of the matching material. For example, two such
        /// items needing 3 and 2 give 5.
        /// </summary>
        public decimal NeededUntrackedPickingQty(IUntracked ut)
        {
            decimal qty = 0;
            foreach (DeliveryItem item in Items)
            {
                if (!item.IsTracked && item.MatNr.Equals(ut.ProductNumber) && item.IsOutbound)
                {
                    qty += item.NeededUntrackedPickingQty;
                }
            }
            return qty;
        }

        /// <summary>
        /// Collects customer-owned containers from every item's AffectedContainers. A container
        /// listed under two items appears twice.
        /// </summary>
        public virtual List<IContainer> GetCustomerContainers()
        {
            List<IContainer> conts = new List<IContainer>();
            foreach (DeliveryItem deliveryItem in Items)
            {
                foreach (IContainer cont in deliveryItem.AffectedContainers)
                {
                    if (cont.IsCustomerOwned)
                        conts.Add(cont);
                }
            }
            return conts;
        }

        /// <summary>
        /// Sums delivered quantities of the items of the given type that pass
        /// IsRelevantForAutoService.
        /// </summary>
        public decimal DeliveredQuantity(AvailableDataForQuantity availableData, Product product, string containerType, string containerStatus, DeliveryItemType deliveryItemType)
        {
            decimal result = 0;
            bool productFound = false;
            foreach (DeliveryItem deliveryItem in GetDeliveryItems(deliveryItemType))
            {
                if (deliveryItem.IsRelevantForAutoService(availableData, product, containerType, containerStatus))
                {
                    result += deliveryItem.QuantityDelivered;
                    productFound = true;
                }
            }
            // Throws when no item matched, so a product that is present with zero delivered
            // (result 0) is told apart from a product that is absent.
            if (!productFound)
                throw new ProductNotFoundException(string.Empty,string.Empty);
            return result;
        }

        /// <summary>
        /// Takes the unit of the first item with the product's material number and falls back to
        /// the product's sales unit when no item matches.
        /// </summary>
        public string GetItemUnit(Product product)
        {
            foreach (DeliveryItem item in this.Items)
            {
                if (item.MatNr.Equals(product.ProductNumber))
                    return item.Unit;
            }
            return product.SalesUnit;
        }

        /// <summary>
        /// Prefers the storage location of the first untracked item of a fitting type and material.
        /// Only when none exists does it ask a DeliveryItemCreator for this delivery and type to
        /// determine one from the untracked entry and status.
        /// </summary>
        public string GetUntrackedItemStLoc(IUntracked untracked ,  DeliveryItemType deliveryItemType , string status)
        {
            foreach (DeliveryItem item in Items)
            {
                if (item.IsFittingItemType(deliveryItemType)  && item.MatNr.Equals(untracked.ProductNumber) && !item.IsTracked)
                    return item.LgOrt;
            } 
            
            DeliveryItemCreator creator = new DeliveryItemCreator(this , deliveryItemType);
            return creator.GetStorageLocation(untracked , status);
        }

        /// <summary>
        /// Both overloads return an empty string when no header text object is attached.
        /// </summary>
        public virtual string GetHeaderText(string language)
        {
            if (headerText != null)
                return headerText.GetText(language);
            return string.Empty;
        }

        /// <summary>
        /// Fetches the text of one id in an editable form, as opposed to the combined text of the
        /// single-argument overload.
        /// </summary>
        public virtual string GetHeaderText(string id, string language)
        {
            if (headerText != null)
                return headerText.GetTextForEdition(id, language);
            return string.Empty;
        }

        public virtual void SetHeaderText(string id, string language, string text)
        {
            // Does nothing when the id or text is empty or no header text object exists. Clearing
            // a text through this method is therefore not possible.
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(text) || headerText == null)
                return;

            // The id's lines are reset before appending, so repeated calls replace the text rather
            // than extending it.
            headerText.InitLinesForNewId(id);
            // it is a multi line text - we have to create multi lines!!
            string[] tempText = text.Split('\n');
            for (int i = 0; i < tempText.Length; i++)
            {
                headerText.AppendText(id, language, tempText[i], string.Empty, i + 1);
            }
        }

        public virtual void SetNewNumber()
        {
            // Blanks the number on the header and every item while keeping the delivery new.
            // ResetNewNumber turns it back into NewNumber. Both go through the Number setter and
            // so rebuild the storage location determinator.
            if (IsNew && !IsBlankVoucher)
            {
                Number = string.Empty;
                foreach (DeliveryItem deliveryItementry in Items)
                    deliveryItementry.DeliveryNumber = string.Empty;
            }
        }

        public virtual void ResetNewNumber()
        {
            // Reverse of SetNewNumber. It applies only to new, non-blank-voucher deliveries, so a
            // saved number is never overwritten.
            if (IsNew && !IsBlankVoucher)
            {
                Number = NewNumber;
                foreach (DeliveryItem deliveryItem in Items)
                    deliveryItem.DeliveryNumber = Delivery.NewNumber;
            }
        }
        public virtual decimal GetCompleteWeight()
        {
            decimal weight = 0;
            foreach (DeliveryItem item in this.Items)
            {
                weight += item.DisplayedWeight;
            }
            // A whole total drops its decimal places: items of 12.500 and 2.500 give 15.000, which
            // is returned as 15. A total of 15.250 is returned unchanged.
            if(weight == decimal.Truncate(weight))
                return decimal.Truncate(weight);
            return weight;
        }

        public string DetermineStorageLocation(Product product, string itemType)
        {
            // Passes ShipToParty to the determinator built for the current Number.
            return stLocDeterminator.DetermineStorageLocation(product, itemType, ShipToParty);
        }

        public virtual bool AllowsStorageLocation(string storageLocation)
        {
            // Default datatrans is always allowed
            if (storageLocation.Equals("0001"))
                return true;
            // For components 0002 is allowed.
            if (storageLocation.Equals("0002") && this.IsComponent)
                return true;
            // not allowed for consignments
            if ("0011".Equals(storageLocation))
                return false;

            // first test the items
            foreach (DeliveryItem item in this.Items)
            {
                // Any location already used by one of this delivery's items is accepted. This
                // check comes after the "0011" rule, so an item on "0011" does not make it
                // allowed.
                if (item.LgOrt.Equals(storageLocation))
                    return true;
            }

            // we have to take the different storage location steps of the product into account.
            // Possible storage location selection is just allowed for products which are contained in
            // the data items.
            DeliveryStorageLocationDeterminator determ = this.StLocDeterminator;
            // Otherwise, the location must appear among the determinator's items for this delivery
            // number; anything else is refused.
            foreach (DeliveryStorageLocationDeterminatorItem determItem in determ.Items)
            {
                if (determItem.StorageLocation.Equals(storageLocation))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns nothing: the customer calls carry the check. The sold-to customer is asked with
        /// its own KunNr and the ship-to customer with ShipToParty, and each is skipped when null.
        /// </summary>
        public void AllowsContainerDelivery(IContainer container)
        {
            if (soldToCustomer != null)
                soldToCustomer.AllowsContainerDelivery(container, soldToCustomer.KunNr);
            if (shipToCustomer != null)
                shipToCustomer.AllowsContainerDelivery(container, this.ShipToParty);
        }

        public virtual bool RequiresClaimLabel(User user)
        {
            // All four must hold: claims allowed, not a stock delivery, the user's credentials
            // accept the claim label transaction, and the CLAIMLABEL_USED parameter is active.
            return this.AllowsClaims && !this.IsStock
                && user.Credentials.IsValidTransaction(Transactions.ClaimLabel)
                && user.ParameterActive("CLAIMLABEL_USED");
        }

        /// <summary>
        /// Takes the incoming barcodes and checks which barcodes are responsible for the
        /// movementType of each container, which is needed in a special circumstance.
        /// </summary>
        public void SetBarcodesSavedForOrder(Dictionary<string, IContainer> containers, ZMCT_S_CONT_IDENTIFICATION[] barcodes)
        {
            foreach (IContainer item in containers.Values)
            {
                // The condition reduces to "not a cylinder, or a cylinder without a pallet", so
                // palletised cylinders never get an entry.
                if (!(item is Cylinder) || (item is Cylinder && (item as Cylinder).Pallet == null))
                {
                    foreach (ZMCT_S_CONT_IDENTIFICATION barcode in barcodes)
                    {
                        // Stops at the first barcode match. A container already in the map keeps
                        // its earlier movement type, so call ClearBarcodesSavedForOrder first to
                        // take fresh values.
                        if (barcode.BARCODE.Equals(item.Barcode) && !barcodesSavedForOrder.ContainsKey(item))
                        {
                            barcodesSavedForOrder.Add(item, barcode.MOVEMENTTYPE);
                            break;
                        }
                    }
                }
            }
        }

        public void ClearBarcodesSavedForOrder()
        {
            barcodesSavedForOrder.Clear();
        }

        public virtual DeliveryItemType GetOutboundDeliveryItemType()
        {
            // Component maps to Component, returns PO to DeliverReturnsPo, and stock or stock CC
            // to Stock. Every other type uses AnyDeliver.
            switch (this.DeliveryType)
            {
                case Delivery.LfArtComponent:
                    return DeliveryItemType.Component;
                case Delivery.LfArtReturnsPo:
                    return DeliveryItemType.DeliverReturnsPo;
                case Delivery.LfArtStock:
                    return DeliveryItemType.Stock;
                case Delivery.LfArtStockCC:
                    return DeliveryItemType.Stock;
                default:
                    return DeliveryItemType.AnyDeliver;
            }
        }

        public virtual DeliveryItemType GetServiceItemType()
        {
            // Like the outbound mapping, but returns PO falls through to Service and only
            // component and stock types get their own item type.
            switch (this.DeliveryType)
            {
                case Delivery.LfArtComponent:
                    return DeliveryItemType.Component;
                case Delivery.LfArtStock:
                    return DeliveryItemType.Stock;
                case Delivery.LfArtStockCC:
                    return DeliveryItemType.Stock;
                default:
                    return DeliveryItemType.Service;
            }
        }

        /// <summary>
        /// Returns a just (shallow) copied list of DeliveryItems that fit to the given type and are part of this object.
        /// </summary>
        public virtual List<DeliveryItem> GetItemsByDeliveryItemType(DeliveryItemType type, bool babelIsOnline)
        {
            // Service items are chosen by product flags in GetServiceItems. Every other type goes
            // through each item's IsFittingItemType with the same online flag.
            if (type == DeliveryItemType.Service)
            {
                return GetServiceItems(babelIsOnline).Select(i => i as DeliveryItem).ToList();
            }
            return Items.Select(i => i as DeliveryItem).Where(i => i.IsFittingItemType(type, babelIsOnline)).ToList();
        }

        /// <summary>
        /// Returns true if all the given items are completly delivered.
        /// </summary>
        public virtual bool IsItemsCompletelyDelivered(List<DeliveryItem> items)
        {
            // A null list counts as not delivered. An empty list counts as delivered, because no
            // item fails the check.
            if (items == null)
                return false;

            foreach (var item in items)
            {
                // Compares displayed quantities. An actual quantity above the ordered one still
                // counts as complete, e.g. ordered 5 with actual 6.
                if (item.DisplayedQuantityOrdered > item.DisplayedQuantityActual)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the service items of this delivery. Offline services are always contained, online services
        /// only if the given boolean says that babel is online.
        /// </summary>
        public virtual List<IProductItem> GetServiceItems(bool babelOnline)
        {
            List<IProductItem> result = new List<IProductItem>();
            foreach (DeliveryItem item in Items)
            {
                Product product = item.Product;
                // Items without a product are skipped instead of failing.
                if (product == null)
                    continue;
                if (babelOnline && product.IsServiceOnline)
                    result.Add(item);
                if (product.IsServiceOffline)
                    result.Add(item);
            }
            return result;
        }

        public virtual void Add2UndoTransaction()
        {
            // The persistence connection is resolved from the DI container on each call. The
            // delivery is registered under its Number only while an undo transaction is running;
            // otherwise the call does nothing.
            IPersistenceConnection connection = DIRegistration.Container.Resolve<IPersistenceConnection>();
            if (connection.UndoTransactionRunning)
            {
                connection.AddUndoObject(this, this.Number);
            }
        }
        public void CloneUndoData()
        {
            // Copies references into new lists. Adding or removing items and claims can be undone,
            // but changes made to an existing item's own fields cannot.
            undoItems = new List<DeliveryItem>();
            foreach (DeliveryItem d in this.Items)
                undoItems.Add(d);
            undoClaims = new List<Delivery>();
            foreach (Delivery d in this.Claims)
                undoClaims.Add(d);
        }

        public void DeleteUndoData()
        {
            // After this, PerformUndo has no snapshot and needs a new CloneUndoData first.
            undoItems = null;
            undoClaims = null;
        }

        public void PerformUndo()
        {
            // Requires CloneUndoData to have run since the last DeleteUndoData. Otherwise the null
            // snapshot makes the foreach throw after Items has already been cleared.
            this.Items.Clear();
            foreach (DeliveryItem d in undoItems)
            {
                this.Items.Add(d);
            }
            this.Claims.Clear();
            foreach (Delivery d in undoClaims)
                this.Claims.Add(d);
        }

        public int UndoIdentifier
        {
            // Stable for this instance's lifetime because the underlying object is never replaced.
            get { return undoIdentifier.GetHashCode(); }
        }
    }
}
