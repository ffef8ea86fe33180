/*
 * Represents one line of a delivery as a wrapper around a ZMCT_S_DELIVERYITEM record. It exposes
 * the record's fields as properties and sorts the line into families such as delivery, return,
 * claim, stock, component and service by comparing ITEM_TYPE with fixed codes. Picking and
 * delivery are counted apart: picked containers go through the base class and set QuantityActual,
 * while delivered containers and untracked goods live in local lists and move QuantityDelivered.
 * Changes to these quantities register the item with a running undo transaction. CloneUndoData
 * snapshots the two lists and both quantities, and PerformUndo restores them. A static mapping
 * turns a requested DeliveryItemType plus delivery type, status and flags into an ITEM_TYPE code.
 */
using Autofac;
using BabelGlobalUtil;
using Vallalor.Babel.Config;
using Vallalor.Babel.Persistence;
using System;
using System.Collections.Generic;
using System.Globalization;
using SapWas;
using System.Linq;
using Vallalor.Babel.Util;
using StringUtil = Vallalor.Babel.Util.StringUtil;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Transaction;

namespace Vallalor.Babel.BO
{
    /// <summary>
    /// Overrides the picked-container hooks of AItem so QuantityActual always equals
    /// PickedContainerCount after each add or remove. Implements IUndoObject so its delivered
    /// containers, untracked entries and both quantities can be rolled back together.
    /// </summary>
    public class DeliveryItem: AItem, IItem, IProductItem, IUndoObject
    {
        #region Instance Variables
        /// <summary>
        /// Captured once in each constructor from ILanguages.ActualCultureInfo. ProductDescription
        /// reads its two-letter language name later, so this instance keeps the culture it was
        /// built with.
        /// </summary>
        private CultureInfo cultureInfo;
        /// <summary>
        /// Backing record for almost every property. Getters and setters read and write its fields
        /// directly, so DeliveryItemData reflects every edit made through the properties.
        /// </summary>
        private ZMCT_S_DELIVERYITEM deliveryItem;
        /// <summary>
        /// Containers delivered against this item. AddDeliveredContainer rejects duplicates by
        /// List.Contains, and each accepted container raises QuantityDelivered by one.
        /// </summary>
        private List<IContainer> deliveredContainer = new List<IContainer>();
        /// <summary>
        /// Untracked goods keyed by product number plus batch number. Each entry carries a picked
        /// Quantity and a separate QuantityDelivered, which the picked and delivered add methods
        /// adjust independently.
        /// </summary>
        private List<IUntracked> untracked = new List<IUntracked>();
        /// <summary>
        /// Cached product master. The Product getter fills it lazily from ContainerType when it is
        /// still null. Several members read this field directly and therefore see null until
        /// Product has been set or read once.
        /// </summary>
        private Product product = null;

        /// <summary>
        /// Delivered quantity kept only in memory, not in the record. AddDeliveredContainer,
        /// RemoveDeliveredContainer and AddDeliveredUntracked change it through the
        /// QuantityDelivered setter.
        /// </summary>
        private decimal quantityDelivered = 0;
        #endregion
        #region Constructors
        /// <summary>
        /// Copies the listed fields one by one into a fresh record instead of keeping the argument,
        /// so later property setters change only this item's own record.
        /// </summary>
        public DeliveryItem(ZMCT_S_DELIVERYITEM deliveryItem)
        {
            // Requires DIRegistration.Container to be built before any DeliveryItem is created,
            // because both constructors resolve ILanguages from it.
            ILanguages languages = DIRegistration.Container.Resolve<ILanguages>();
            cultureInfo = languages.ActualCultureInfo;
            
            this.deliveryItem = new ZMCT_S_DELIVERYITEM();
            this.deliveryItem.BUKRS = deliveryItem.BUKRS;
            this.deliveryItem.CHARG = deliveryItem.CHARG;
            this.deliveryItem.CONTAINERSTATUS = deliveryItem.CONTAINERSTATUS;
            this.deliveryItem.DELIVERY_NUMBER = deliveryItem.DELIVERY_NUMBER;
            this.deliveryItem.ITEM_NUMBER = deliveryItem.ITEM_NUMBER;
            this.deliveryItem.ITEM_TYPE = deliveryItem.ITEM_TYPE;
            this.deliveryItem.LGORT = deliveryItem.LGORT;
            this.deliveryItem.MATNR = deliveryItem.MATNR;                                  
            this.deliveryItem.QUANTITY_ACTUAL = deliveryItem.QUANTITY_ACTUAL;
            this.deliveryItem.QUANTITY_ORDERED = deliveryItem.QUANTITY_ORDERED;
            this.deliveryItem.RECEIVING_PLANT = deliveryItem.RECEIVING_PLANT;
            this.deliveryItem.RECEIVING_STORLOC = deliveryItem.RECEIVING_STORLOC;
            this.deliveryItem.TRACKED = deliveryItem.TRACKED;
            this.deliveryItem.UEPOS = deliveryItem.UEPOS;
            this.deliveryItem.UNIT = deliveryItem.UNIT;
            this.deliveryItem.UPDATEFLAG = deliveryItem.UPDATEFLAG;
            this.deliveryItem.VGBEL = deliveryItem.VGBEL;
            this.deliveryItem.VGBEL_ACCOUNT = deliveryItem.VGBEL_ACCOUNT;
            this.deliveryItem.VGPOS = deliveryItem.VGPOS;
            this.deliveryItem.VGPOS_ACCOUNT = deliveryItem.VGPOS_ACCOUNT;
            this.deliveryItem.WERKS = deliveryItem.WERKS;
            this.deliveryItem.CONTAINERTYPE = deliveryItem.CONTAINERTYPE;
            this.deliveryItem.KDMAT = deliveryItem.KDMAT;
        }

        /// <summary>
        /// Sets every string field of the new record to empty, so ItemType.Equals,
        /// UpdateFlag.Equals, Status.Equals and the Product getter's ContainerType check run on an
        /// empty item without a null receiver. The quantity fields are not touched here.
        /// </summary>
        public DeliveryItem()
        {
            ILanguages languages = DIRegistration.Container.Resolve<ILanguages>();
            cultureInfo = languages.ActualCultureInfo;

            deliveryItem = new ZMCT_S_DELIVERYITEM();
            deliveryItem.BUKRS = string.Empty;
            deliveryItem.CHARG = string.Empty;
            deliveryItem.CONTAINERSTATUS = string.Empty;
            deliveryItem.DELIVERY_NUMBER = string.Empty;
            deliveryItem.ITEM_NUMBER = string.Empty;
            deliveryItem.ITEM_TYPE = string.Empty;
            deliveryItem.LGORT = string.Empty;
            deliveryItem.MATNR = string.Empty;
            deliveryItem.RECEIVING_PLANT = string.Empty;
            deliveryItem.RECEIVING_STORLOC = string.Empty;
            deliveryItem.TRACKED = string.Empty;
            deliveryItem.UEPOS = string.Empty;
            deliveryItem.UNIT = string.Empty;
            deliveryItem.UPDATEFLAG = string.Empty;
            deliveryItem.VGBEL = string.Empty;
            deliveryItem.VGPOS = string.Empty;
            deliveryItem.WERKS = string.Empty;
            deliveryItem.CONTAINERTYPE = string.Empty;
            deliveryItem.VGBEL_ACCOUNT = string.Empty;
            deliveryItem.VGPOS_ACCOUNT = string.Empty;
            deliveryItem.KDMAT = string.Empty;
        }

        #endregion
        #region properties
        
        /// <summary>
        /// Joins the delivery number and item number with '#'. For example, delivery 80001234 with
        /// item 000010 gives "80001234#000010". It is the undo key in Add2UndoTransaction, it is
        /// stamped onto delivered containers and new untracked entries, and it forms the tail of
        /// GetIdentifier.
        /// </summary>
        public virtual string Oid
        {
            get
            {
                return DeliveryNumber + '#' + ItemNumber;
            }            
        }

        public virtual ZMCT_S_DELIVERYITEM DeliveryItemData
        {
            get
            {
                return deliveryItem;
            }
        }

        public string BuKrs
        {
            get
            {
                return deliveryItem.BUKRS;
            }
            set
            {
                deliveryItem.BUKRS = value;
            }
            
        }

        public virtual string Charge
        {
            get
            {
                return deliveryItem.CHARG;
            }
            set
            {
                deliveryItem.CHARG = value;
            }
            
        }

        public virtual string DeliveryNumber
        {
            get
            {
                return deliveryItem.DELIVERY_NUMBER;
            }
            set
            {
                deliveryItem.DELIVERY_NUMBER = value;
            }           
        }

        public virtual string ItemNumber
        {
            get
            {
                return deliveryItem.ITEM_NUMBER;
            }
            set
            {
                deliveryItem.ITEM_NUMBER = value;
            }           
        }
        #region ItemTypes
        /// <summary>
        /// Identify the item, if <c> NOT ANY OTHER BOOLEANS ARE TRUE </c> its an OUTBOUND ITEM (claim)
        /// </summary>
        public string ItemType
        {
            get
            {
                return deliveryItem.ITEM_TYPE;
            }
            // ItemType has no cached classification: every Is… property compares this code on each
            // call, so setting it reclassifies the item at once. The setter does not register an
            // undo entry.
            set
            {
                deliveryItem.ITEM_TYPE = value;
            }
        }

        /// <summary>
        /// Item type codes compared with ITEM_TYPE by the Is… properties and returned by
        /// MapItemType2String. Only the public ones are reachable from other classes.
        /// </summary>
        public const string claim = "REN";
        /// <summary>
        /// An DeliveryItemType claim not chargable
        /// </summary>
        private const string claimNonChargeable = "RENN";
        private const string claimNonChargeableIt = "ZITR"; //DD.11.2017: IT without Product NonChargeablePos
        private const string claimExchange = "ZZRE";
        public const string claimConfigurable = "YREC";
        private const string claimConfigurableFree = "ZRKC";
        public const string claimConfigurableText = "REX"; // ServiceItem
        public const string claimConsignmentPickup = "KAN";
        /// <summary>
        /// The Itemtype which indicate an item which is delivered, identify the item as an outbound item
        /// </summary>
        private const string deliver = "TAN";
        private const string deliverCash = "BVN"; //DeliveryItemType deliver cash
        private const string deliverCashExchange = "ZZBV";
        private const string deliverCashNonChargeable = "BVNN"; //DeliveryItemType deliver cash not chargable
        private const string deliverCashNonChargeableIt = "ZITB"; //DD.11.2017: IT without Product Manual push from DoW
        private const string deliverConfigurable = "TAC"; //DeliveryItemType deliver configurable
        private const string deliverConfigurableExport = "ZXAC";
        private const string deliverExchange = "ZZTA";
        private const string deliverExport = "ZTAN";
        public const string deliverPackage = "TAL";
        private const string deliverPackageChargeable = "ZTAL";
        private const string deliverPackageExchange = "ZZTL";
        private const string deliverNonChargeable = "KLN";
        private const string deliverNonChargeablePos = "TANN";
        private const string deliverNonChargeablePosIt = "ZITT"; //DD.11.2017: IT without Product Manual push from DoW
        private const string deliverNonChargeableConf = "ZZTC";
        private const string deliverNonChargeableExport = "ZTNN";
        private const string deliverNonChargeablePosHu = "ZZKL";
        private const string deliverConsignmentFillUp = "KBN";
        private const string deliverReturnsPurchaseOrder = "RLN";
        private const string deliverReturnToVendor = "RLLN";
        /// <summary>
        /// Holds the same code as deliverPackageExchange, so the two tests in IsAnyDeliver and
        /// IsOutbound match the same item.
        /// </summary>
        private const string deliverZztl = "ZZTL";
        /// <summary>
        /// Itemtype for return items, items which will be return from customer others are outbound
        /// </summary>
        /// 
        public const string returns = "LAN"; //DeliveryItemType retun is returns
        private const string returnsDeposit = "ZDEP";
        private const string returnsExchange = "ZZLA";
        private const string component = "LBN"; //DeliveryItemType component
        public const string stock = "NLN"; //DeliveryItemType Stock is stock
        private const string stockCC = "NLC";
        private const string service = "TAD"; //DeliveryItemType service item
        private const string serviceCashSales = "ZTAD";
        public const string serviceFreeOfCharge = "KLX";
        public const string stockReturn = "ZNLR";
        private const string individualPO = "TAB";

        #endregion

        #region LGORT
        public virtual string LgOrt
        {
            get
            {
                return deliveryItem.LGORT;
            }
            set
            {
                deliveryItem.LGORT = value;
            }
        }
        #endregion
        #region MATNR
        public virtual string MatNr
        {
            get
            {
                return deliveryItem.MATNR;
            }
            set
            {
                deliveryItem.MATNR = value;
            }
        }

        /// <summary>
        /// Identifer for the ProductMaster
        /// </summary>
        public string ProductOid
        {
            get
            {
                // Joins company code and material number with '#'; for example BuKrs "1000" and
                // MatNr "4711" give "1000#4711".
                return BuKrs + "#" + MatNr;
            }
        }

        #endregion

        #region QUANTITY_ACTUAL
        public virtual decimal QuantityActual
        {
            get
            {                
                return deliveryItem.QUANTITY_ACTUAL;
            }
            set
            {
                // Registers the item with a running undo transaction before the value changes.
                // This is the only path by which picking changes, including AddPickedContainer,
                // AddPickedUntracked and ClearPickedItems, reach the undo machinery.
                Add2UndoTransaction();
                deliveryItem.QUANTITY_ACTUAL = value;
            }
            
        }
        #endregion
        #region QUANTITY_ORDERED
        public virtual decimal QuantityOrdered
        {
            get
            {
                return deliveryItem.QUANTITY_ORDERED;
            }
            set
            {
                // Unlike QuantityActual and QuantityDelivered, this setter registers no undo
                // entry, and CloneUndoData does not capture the ordered quantity either.
                deliveryItem.QUANTITY_ORDERED = value;
            }            
        }
        #endregion
        #region QuantitiyDelivered
        public virtual decimal QuantityDelivered
        {
            get
            {
                return quantityDelivered;
            }
            set
            {
                // Every change goes through here, so any method that adjusts the delivered count
                // also registers the item for undo.
                Add2UndoTransaction();
                quantityDelivered = value;
            }            
        }

        /// <summary>
        /// Returns the plain delivered quantity for item types that are neither returns nor claims.
        /// For return and claim items it instead counts the delivered containers whose barcode
        /// sessionService.GetOfflineContainer resolves to an object. For example, three delivered
        /// containers of which two are found give 2, whatever QuantityDelivered holds.
        /// </summary>
        public decimal QuantityKnownDelivered
        {
            get
            {
                if (IsAnyReturn || IsClaim)
                {
                    decimal knownQuantityDelivered = 0;
                    foreach (IContainer container in deliveredContainer)
                    {
                        if (sessionService.GetOfflineContainer(container.Barcode) != null)
                            knownQuantityDelivered += 1;
                    }
                    return knownQuantityDelivered;
                }
                else
                    return quantityDelivered;
            }
        }
        #endregion
        #region UEPOS
        public string UePos
        {
            get
            {
                return deliveryItem.UEPOS;
            }
            set
            {
                deliveryItem.UEPOS = value;
            }            
        }
        #endregion
        #region UNIT
        public virtual string Unit
        {
            get
            {
                return deliveryItem.UNIT;
            }
            set
            {
                deliveryItem.UNIT = value;
            }
        }
        #endregion
        #region UPDATEFLAG
        /// <summary>
        /// IsExtraLoad compares this flag with "I"; the empty value set by the default constructor
        /// gives false.
        /// </summary>
        public string UpdateFlag
        {
            get
            {
                return deliveryItem.UPDATEFLAG;
            }
            set
            {
                deliveryItem.UPDATEFLAG = value;
            }  
        }
        #endregion
        #region VGBEL
        public string VgBel
        {
            get
            {
                return deliveryItem.VGBEL;
            }

            set
            {
                deliveryItem.VGBEL = value;
            }
        }
        #endregion
        #region VGPOS
        public string VgPos
        {
            get
            {
                return deliveryItem.VGPOS;
            }
            set
            {
                deliveryItem.VGPOS = value;
            }
        }
        #endregion
        #region WERKS
        public string Werks
        {
            get
            {
                return deliveryItem.WERKS;
            }
            set
            {
                deliveryItem.WERKS = value;
            }
        }
        #endregion
        #region RECEIVING_PLANT
        public string ReceivingPlant
        {
            get
            {
                return deliveryItem.RECEIVING_PLANT;
            }
            set
            {
                deliveryItem.RECEIVING_PLANT = value;
            }
        }
        #endregion
        #region RECEIVING_STORLOC
        public string ReceivingStorLoc
        {
            get
            {
                return deliveryItem.RECEIVING_STORLOC;
            }
            set
            {
                deliveryItem.RECEIVING_STORLOC = value;
            }
        }
        #endregion
        #region CONTAINER_STATUS
        public string Status
        {
            get
            {
                return deliveryItem.CONTAINERSTATUS;
            }
            set
            {
                deliveryItem.CONTAINERSTATUS = value;
            }
        }
        #endregion
        #region TRACKED
        /// <summary>
        /// IsTracked is true only for "01". The Product setter writes "02" for ice bin content,
        /// which turns IsTracked false.
        /// </summary>
        public string Tracked
        {
            get
            {
                return deliveryItem.TRACKED;
            }
            set
            {
                deliveryItem.TRACKED = value;
            }
        }
        #endregion
        #region VGBEL_ACCOUNT
        public string VgBelAcc
        {
            get
            {
                return deliveryItem.VGBEL_ACCOUNT;
            }
            set
            {
                deliveryItem.VGBEL_ACCOUNT = value;
            }
        }
        #endregion
        #region VGPOS_ACCOUNT
        public string VgPosAcc
        {
            get
            {
                return deliveryItem.VGPOS_ACCOUNT;
            }
            set
            {
                deliveryItem.VGPOS_ACCOUNT = value;
            }
        }
        #endregion
        #region KDMAT
        public string KdMat
        {
            get
            {
                return deliveryItem.KDMAT;
            }
            set
            {
                deliveryItem.KDMAT = value;
            }
        }
        #endregion
        #region ProductMaster
        /// <summary>
        /// ProductMaster masterdata
        /// </summary>
        public virtual Product Product
        {
            // Lazy resolution runs only while no product is cached and ContainerType is non-empty.
            // The placeholder comes from Product.GetUnknownProduct for that container type, and on
            // success MatNr is overwritten with its product number. With an empty ContainerType
            // and nothing set, the result is null.
            get
            {
                if (product == null && !this.ContainerType.Equals(string.Empty))
                {
                    product = Product.GetUnknownProduct(session, sessionService, manager, this.ContainerType);
                    
                    if (product != null)
                        MatNr = product.ProductNumber;
                }
                return this.product;
            }
            set
            {
                // Unlike the lazy getter, this setter leaves MatNr alone. For an unknown product
                // it copies the product's container type into the record. For ice bin content it
                // sets Tracked so IsTracked turns false. Assigning null clears the cache, so the
                // next read may resolve a placeholder again.
                this.product = value;
                if (product != null)
                {
                    if (product.IsUnknownProduct)
                        deliveryItem.CONTAINERTYPE = product.ContainerTypeUnknownProduct;
                    if (product.IsIceBinContent)
                        Tracked = "02";
                }
            }
        }

        public string ProductDescription
        {
            get
            {
                // Reads the cached field, not the Product property, so no lazy resolution happens
                // here. It asks for the description in the captured culture's language and falls
                // back to the product number when none exists.
                ProductDescription productDescription = product.GetProductDescription(cultureInfo.TwoLetterISOLanguageName);
                if (productDescription != null)
                    return productDescription.Description;
                else
                    return product.ProductNumber;
            }
        }
        #endregion
        public virtual List<IContainer> DeliveredContainer
        {
            get
            {
                // Returns the live list, so callers can change it without the undo registration or
                // quantity updates done by AddDeliveredContainer and RemoveDeliveredContainer.
                return deliveredContainer;
            }
        }
        /// <summary>
        /// Returns a list of all containers, which are affecting the DeliveryItem (Deliveredcontainer + Pickedcontainer)
        /// </summary>
        public virtual List<IContainer> AffectedContainers
        {
            get
            {
                // Builds a new list on each call: picked containers first, then delivered ones not
                // already present by Equals. For example, picked A and B with delivered B and C
                // give A, B, C.
                List<IContainer> affectedContainer = new List<IContainer>();
                affectedContainer.AddRange(PickedContainer);
                foreach (IContainer container in DeliveredContainer)
                {
                    if (!affectedContainer.Contains(container))
                        affectedContainer.Add(container);
                }
                return affectedContainer;
            }
        }

        public virtual List<IUntracked> Untracked
        {
            get
            {
                // Returns the live list that AddPickedUntracked, AddDeliveredUntracked and
                // ClearPickedItems change in place.
                return untracked;
            }
        }

        public bool IsReturn
        {
            get
            {
                return ItemType.Equals(returns);
            }
        }

        public bool IsClaim
        {
            get
            {
                // Recognizes eight claim codes, including the configurable, text and consignment
                // pickup variants. IsAnyReturn does not cover any of these, so a claim item is
                // never also a return.
                return (ItemType.Equals(claim) || ItemType.Equals(claimNonChargeable) || ItemType.Equals(claimNonChargeableIt) ||
                        ItemType.Equals(claimExchange) || ItemType.Equals(claimConfigurableText) || ItemType.Equals(claimConfigurable) ||
                        ItemType.Equals(claimConfigurableFree) || ItemType.Equals(claimConsignmentPickup));
            }
        }

        public bool IsDeliver
        {
            get
            {
                return ItemType.Equals(deliver);
            }
        }

        public bool IsDeliverCash
        {
            get
            {
                return ItemType.Equals(deliverCash);
            }
        }

        public bool IsDeliverReturnsPo
        {
            get
            {
                // Both codes also count in IsAnyDeliver and IsOutbound, so a returns purchase
                // order item fits all three filters.
                return (ItemType.Equals(deliverReturnsPurchaseOrder) || ItemType.Equals(deliverReturnToVendor));
            }
        }

        public virtual bool IsAnyDeliver
        {
            get
            {
                // Covers the whole delivery family: plain, cash, exchange, configurable, export,
                // package, non-chargeable, consignment fill-up, returns purchase order and
                // individual PO. Stock and component codes are excluded.
                return (ItemType.Equals(deliver) ||
                    ItemType.Equals(deliverCash) ||
                    ItemType.Equals(deliverCashExchange) ||
                    ItemType.Equals(deliverCashNonChargeable) ||
                    ItemType.Equals(deliverCashNonChargeableIt) ||
                    ItemType.Equals(deliverConfigurable) ||
                    ItemType.Equals(deliverConfigurableExport) ||
                    ItemType.Equals(deliverExchange) ||
                    ItemType.Equals(deliverExport) ||
                    ItemType.Equals(deliverPackage) ||
                    ItemType.Equals(deliverPackageChargeable) ||
                    ItemType.Equals(deliverZztl) ||
                    ItemType.Equals(deliverNonChargeable) ||
                    ItemType.Equals(deliverNonChargeablePos) ||
                    ItemType.Equals(deliverNonChargeablePosIt) ||
                    ItemType.Equals(deliverNonChargeablePosHu) ||
                    ItemType.Equals(deliverNonChargeableConf) ||
                    ItemType.Equals(deliverNonChargeableExport) ||
                    ItemType.Equals(deliverConsignmentFillUp) ||
                    ItemType.Equals(deliverReturnsPurchaseOrder) ||
                    ItemType.Equals(deliverReturnToVendor) ||
                    ItemType.Equals(deliverPackageExchange) ||
                    ItemType.Equals(individualPO)
                    );
            }
        }

        public virtual bool IsOutbound
        {
            get
            {
                // Holds exactly the codes of IsAnyDeliver plus stock, stockCC and component.
                // Claim, return and service codes fall outside both sets.
                return (ItemType.Equals(deliver) ||
                    ItemType.Equals(deliverConfigurable) ||
                    ItemType.Equals(deliverConfigurableExport) ||
                    ItemType.Equals(deliverExchange) ||
                    ItemType.Equals(deliverExport) ||
                    ItemType.Equals(deliverPackage) ||
                    ItemType.Equals(deliverPackageChargeable) ||
                    ItemType.Equals(deliverZztl) ||
                    ItemType.Equals(deliverNonChargeable) ||
                    ItemType.Equals(deliverNonChargeablePos) ||
                    ItemType.Equals(deliverNonChargeablePosIt) ||
                    ItemType.Equals(deliverNonChargeablePosHu) ||
                    ItemType.Equals(deliverNonChargeableConf) ||
                    ItemType.Equals(deliverNonChargeableExport) ||
                    ItemType.Equals(deliverReturnsPurchaseOrder) ||
                    ItemType.Equals(deliverReturnToVendor) ||
                    ItemType.Equals(deliverCash) ||
                    ItemType.Equals(deliverCashExchange) ||
                    ItemType.Equals(deliverCashNonChargeable) ||
                    ItemType.Equals(deliverCashNonChargeableIt) ||
                    ItemType.Equals(deliverPackageExchange) ||
                    ItemType.Equals(stock) ||
                    ItemType.Equals(stockCC) ||
                    ItemType.Equals(component) ||
                    ItemType.Equals(deliverConsignmentFillUp) ||
                    ItemType.Equals(individualPO)
                    );
            }
        }

        public bool IsAnyReturn
        {
            get
            {
                // Covers plain returns, stock returns, deposit returns and exchange returns.
                // IsReturn matches only the plain returns code.
                return ItemType.Equals(returns) || ItemType.Equals(stockReturn) || ItemType.Equals(returnsDeposit) || ItemType.Equals(returnsExchange);
            }
        }

        public bool IsStock
        {
            get
            {
                return ItemType.Equals(stock) || ItemType.Equals(stockCC);
            }
        }

        public bool IsComponent
        {
            get
            {
                return ItemType.Equals(component);
            }
        }

        public virtual bool IsService
        {
            get
            {
                // Decided by the cached product's service flags, not by ItemType, so it stays
                // false until Product has been assigned or read. IsServiceItem, by contrast,
                // checks only the service code and ignores the cash-sales and free-of-charge
                // service codes.
                return (product != null && ( product.IsServiceOffline || product.IsServiceOnline));
            }
        }

        public bool IsServiceItem
        {
            get
            {
                return ItemType.Equals(service);
            }
        }

        public bool IsForCustomerOwnedContainers
        {
            get
            {
                // Reads the cached field and gives false when no product is loaded.
                // IsCustomerOwned further down goes through the lazy Product property instead.
                return product != null ? product.IsCustomerOwned: false;
            }
        }

        public bool IsExtraLoad
        {
            get
            {
                return this.UpdateFlag.Equals("I");
            }
        }

        public virtual bool IsTracked
        {
            get
            {
                return deliveryItem.TRACKED.Equals("01");
            }
        }

        /// <summary>
        /// Compares through the lazy Product property according to how much scan data is available.
        /// With only a status, the product decides via IsRelevantStatusForAutoService. With type
        /// and status, both must match. An unlisted enum value gives false.
        /// </summary>
        public bool IsRelevantForAutoService(AvailableDataForQuantity availableData, Product product, string containerType, string containerStatus)
        {
            switch (availableData)
            {
                case AvailableDataForQuantity.Product : 
                    return this.Product.Equals(product);                
                case AvailableDataForQuantity.ContainerTypeOnly:
                    return this.Product.ContainerType.Equals(containerType);                
                case AvailableDataForQuantity.ContainerStatusOnly:
                    return this.Product.IsRelevantStatusForAutoService(containerStatus);
                case AvailableDataForQuantity.ContainerTypeAndStatus:
                    return this.Product.ContainerType.Equals(containerType) && this.Product.IsRelevantStatusForAutoService(containerStatus);
                default :
                    return false;
            }
        }

        public virtual decimal NeededQty
        {
            get
            {
                // Has no lower bound: ordered 10 with 4 delivered gives 6, and 12 delivered gives
                // -2.
                return QuantityOrdered - QuantityDelivered;
            }
        }

        public decimal NeededUntrackedPickingQty
        {
            get
            {
                // Subtracts the picked Quantity of every untracked entry from the ordered quantity
                // and ignores delivered amounts. For example, ordered 10 with entries holding 3
                // and 2 gives 5.
                decimal untrackedQty = QuantityOrdered;
                foreach (IUntracked ut in Untracked)
                {
                    untrackedQty -= ut.Quantity;
                }
                return untrackedQty;
            }
        }

        #region ContainerType
        public string ContainerType
        {
            get
            {
                return deliveryItem.CONTAINERTYPE;
            }
            set
            {
                deliveryItem.CONTAINERTYPE = value;
            }
        }
        #endregion
        #endregion
        #region Methods
        
        public override void AddPickedContainer(IContainer container)
        {
            base.AddPickedContainer(container);
            // Overwrites QuantityActual with the container count after the base class has updated
            // its list, so the value counts containers rather than adding to earlier untracked
            // picks.
            QuantityActual = PickedContainerCount;
        }

        public override void RemovePickedContainer(IContainer container)
        {
            base.RemovePickedContainer(container);
            // Same recount after removal. Because of this, picked quantity from untracked entries
            // does not survive a container change.
            QuantityActual = PickedContainerCount;
        }
        /// <summary>
        /// Adds an untracked to the Untracked list
        /// </summary>        
        public virtual void AddDeliveredUntracked(IUntracked untrackedObj)
        {
            // Registers before any change, even when the call ends up changing nothing.
            Add2UndoTransaction();
            bool found = false;
            foreach (IUntracked ut in untracked)
            {
                // Matches on both product number and batch number. Only the first matching entry
                // is changed, because the loop breaks.
                if (ut.ProductNumber.Equals(untrackedObj.ProductNumber) && ut.BatchNumber.Equals(untrackedObj.BatchNumber))
                {
                    found = true;
                    // Limits a negative amount so delivered stock cannot go below zero. For
                    // example, an entry with 5 delivered and an incoming -8 is clamped to -5,
                    // which leaves 0 on the entry and lowers the item's QuantityDelivered by 5.
                    // The clamp writes back into the caller's object.
                    if (untrackedObj.Quantity < 0 && ((-untrackedObj.Quantity) > ut.QuantityDelivered))
                    {
                        untrackedObj.Quantity = - ut.QuantityDelivered;
                    }
                    // Registers the entry itself before its delivered quantity changes, since the
                    // item's CloneUndoData keeps entry references without copying their values.
                    ut.Add2UndoTransaction();
                    ut.QuantityDelivered = ut.QuantityDelivered + untrackedObj.Quantity;
                    this.QuantityDelivered = this.QuantityDelivered + untrackedObj.Quantity;
                    break;
                }
            }

            // A new entry is added only for a positive amount. A zero or negative amount without a
            // matching entry is ignored.
            if (!found && untrackedObj.Quantity > 0)
            {
                untrackedObj.PickingNumber = this.Oid;
                untrackedObj.Add2UndoTransaction();
                // Moves the whole amount into QuantityDelivered and zeros the picked Quantity. The
                // caller's object itself is stored and marked with this item's Oid, unlike
                // AddPickedUntracked, which stores a clone.
                untrackedObj.QuantityDelivered = untrackedObj.Quantity;
                untrackedObj.Quantity = 0;
                Untracked.Add(untrackedObj);
                untrackedObj.PickingNumber = this.Oid;
                this.QuantityDelivered = this.QuantityDelivered + untrackedObj.QuantityDelivered;
            }            
        }

        public void AddPickedUntracked(IUntracked untrackedObj)
        {
            // Works on a clone, so the caller's object is never stored or changed. The stored
            // entry stays independent of later edits to it.
            IUntracked utCopy = (IUntracked)untrackedObj.Clone();
             
            IUntracked consumedUT = null;
            bool found = false;
            foreach (IUntracked ut in Untracked)
            {
                if (ut.ProductNumber.Equals(utCopy.ProductNumber) && ut.BatchNumber.Equals(utCopy.BatchNumber))
                {
                    found = true;
                    // Limits a negative amount to the entry's picked quantity. For example, picked
                    // 3 with an incoming -5 becomes -3, leaving 0.
                    if (utCopy.Quantity < 0 && ((-utCopy.Quantity) > ut.Quantity))
                    {
                        utCopy.Quantity = -ut.Quantity;
                    }
                    ut.Quantity = ut.Quantity + utCopy.Quantity;
                    // An entry is dropped only when both picked and delivered reach zero, so
                    // entries that still carry a delivered amount survive an unpick.
                    if (ut.Quantity == 0 && ut.QuantityDelivered == 0)
                        consumedUT = ut;
                    // Changing QuantityActual goes through its setter, which is where this method
                    // registers the item for undo. The entry's own Quantity change is not
                    // registered separately.
                    this.QuantityActual = this.QuantityActual + utCopy.Quantity;
                    break;
                }
            }

            // Removal waits until after the loop, because removing from Untracked inside its
            // foreach would invalidate the enumerator.
            if (consumedUT != null)
            {                
                Untracked.Remove(consumedUT);                
            }

            // Mirrors AddDeliveredUntracked: only positive amounts create an entry, and zero or
            // negative amounts without a match change nothing.
            if (!found && utCopy.Quantity > 0)
            {
                Untracked.Add(utCopy);
                this.QuantityActual = this.QuantityActual + utCopy.Quantity;
            }
            
        }

        public override void ClearPickedItems()
        {
            // Also empties the untracked list, including any delivered amounts held on its
            // entries, and resets QuantityActual to zero. QuantityDelivered and the delivered
            // containers keep their values.
            base.ClearPickedItems();
            untracked.Clear();
            this.QuantityActual = 0;
        }
        /// <summary>
        /// Adds the delivered container to the item.
        /// </summary>
        /// <param name="container">The container to add.</param>
        /// <exception cref="ContainerAlreadyDeliveredException">
        /// Thrown if the container has been already delivered to this item.
        /// </exception>
        public void AddDeliveredContainer(IContainer container)
        {
            // Detects duplicates through the container's Equals. Throwing before
            // Add2UndoTransaction leaves both the item and the undo state untouched.
            if (deliveredContainer.Contains(container))
                throw new ContainerAlreadyDeliveredException();
            else
            {
                Add2UndoTransaction();
                deliveredContainer.Add(container);
                // The prefix increment writes the property once, and the assignment writes the
                // same value again, so the net effect is plus one with two setter calls.
                this.QuantityDelivered = ++this.QuantityDelivered;
                // Stamps this item's Oid on the container so it points back to the delivery item
                // it was delivered against.
                container.DeliveryNumber = Oid;
            }
        }
        /// <summary>
        /// Remove a container
        /// </summary>
        public void RemoveDeliveredContainer(IContainer container)
        {
            // Resolves the stored instance equal to the argument, so the object held in the list
            // is the one whose DeliveryNumber gets cleared. If the container is not in the list,
            // the argument comes back: nothing is removed, yet its DeliveryNumber is cleared and
            // QuantityDelivered still drops by one. Check ContainerIsAlreadyDelivered first.
            IContainer containerInstance = GetDeliveredInstance(container);

            Add2UndoTransaction();
            deliveredContainer.Remove(containerInstance);
            containerInstance.DeliveryNumber = string.Empty;
            this.QuantityDelivered = --this.QuantityDelivered;
        }

        public IContainer GetDeliveredContainer(int index)
        {
            // Returns null for any out-of-range index, including the -1 that IndexOf gives when no
            // container matches.
            if ((deliveredContainer.Count > index) && (index > -1))
                return deliveredContainer[index];
            else
                return null;
        }

        public int DeliveredContainerCount
        {
            get
            {
                return deliveredContainer.Count;
            }
        }

        public IContainer GetDeliveredInstance(IContainer container)
        {
            // Maps an equal but different object, such as a freshly scanned container, to the
            // instance already stored. Without a match it returns the argument itself.
            IContainer containerInstance = GetDeliveredContainer(deliveredContainer.IndexOf(container));
            return containerInstance == null ? container : containerInstance;
        }

        public bool ContainerIsAlreadyDelivered(IContainer container)
        {
            return deliveredContainer.Contains(container);
        }

        public virtual bool IsFittingItemType(DeliveryItemType deliveryItemType)
        {
            // Each requested kind maps to one Is… property. Service is judged by the product's
            // service flags rather than by ItemType, and an unlisted kind gives false.
            switch (deliveryItemType)
            {
                case DeliveryItemType.Outbound:
                    return (IsOutbound);
                case DeliveryItemType.AnyDeliver:
                    return (IsAnyDeliver);
                case DeliveryItemType.Component:
                    return (IsComponent);
                case DeliveryItemType.DeliverReturnsPo:
                    return (IsDeliverReturnsPo);
                case DeliveryItemType.AnyReturn:
                    return (IsAnyReturn);
                case DeliveryItemType.Return:
                    return (IsReturn);
                case DeliveryItemType.Stock:
                    return (IsStock);
                case DeliveryItemType.Claim:
                    return (IsClaim);
                case DeliveryItemType.Service:
                    return (IsService);
                default:
                    return false;
            }
        }

        public virtual bool IsFittingItemType(DeliveryItemType deliveryItemType, bool babelIsOnline)
        {
            // Adds two conditions to the plain type check. Items whose lazily loaded Product is a
            // service are excluded. When online, items with zero ordered and zero delivered are
            // also excluded; for example, 0 and 0 gives false online but can pass offline.
            return (IsFittingItemType(deliveryItemType)
                && !(Product.IsServiceOffline || Product.IsServiceOnline) 
                && !(QuantityOrdered == decimal.Zero && QuantityDelivered == decimal.Zero && babelIsOnline));
        }

        /// <summary>
        /// Aggregate kinds map to an empty string because no single code stands for them. Called
        /// from the public overload's default branch, this is reached only by kinds that overload
        /// does not switch on, such as Component, DeliverReturnsPo and Return.
        /// </summary>
        private static string MapItemType2String(DeliveryItemType deliveryItemType)
        {
            switch (deliveryItemType)
            {
                case DeliveryItemType.Outbound:
                    return string.Empty;
                case DeliveryItemType.AnyDeliver:
                    return string.Empty;
                case DeliveryItemType.AnyReturn:
                    return string.Empty;
                case DeliveryItemType.Component:
                    return component;
                case DeliveryItemType.DeliverReturnsPo:
                    return deliverReturnsPurchaseOrder;
                case DeliveryItemType.Return:
                    return returns;
                case DeliveryItemType.Stock:
                    return stock;
                case DeliveryItemType.Claim:
                    return claim;
                case DeliveryItemType.Service:
                    return service;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Chooses a code from the requested kind, then the delivery type, status, flags and order
        /// type. For example, Outbound with delivery type "01", status "02", isFreeOfCharge false
        /// and orderType "KL" gives deliverNonChargeable. A delivery type not listed under
        /// Outbound, AnyDeliver or AnyReturn gives an empty string.
        /// </summary>
        public static string MapItemType2String(DeliveryItemType deliveryItemType, string status, string deliverytype, bool isConfigurable, bool isFreeOfCharge, string orderType)
        {
            switch (deliveryItemType)
            {
                case DeliveryItemType.Outbound:
                case DeliveryItemType.AnyDeliver:
                    switch (deliverytype)
                    {
                        case "02": {
                            // Under the outbound kinds this delivery type yields return or claim
                            // codes: status "01" gives returns, otherwise isConfigurable picks
                            // claimConfigurable over claim.
                            if (status.Equals("01"))
                                return returns;
                            else
                            {
                                if (!isConfigurable)
                                    return claim;
                                else
                                    return claimConfigurable;
                            }
                        }
                        case "04":
                            return component;
                        case "12":
                            return deliverReturnsPurchaseOrder;
                        case "14":
                        case "01":
                        case "05":
                        case "08":
                            // The free-of-charge flag wins over the order type: isFreeOfCharge
                            // true gives deliverNonChargeablePos whatever orderType holds. Any
                            // status other than "02" gives deliverPackage.
                            if (status.Equals("02"))
                            {
                                if (!isFreeOfCharge)
                                {
                                    if (!orderType.Equals("KL"))
                                        return deliver;
                                    else
                                        return deliverNonChargeable;
                                }
                                else
                                    return deliverNonChargeablePos;
                            }
                            else
                            {
                                return deliverPackage;
                            }
                        case "06":
                            // Only the status matters here; isFreeOfCharge and orderType are
                            // ignored.
                            if (status.Equals("02"))
                                return deliverCash;
                            else
                                return deliverPackage;
                        case "03":
                            return stock;
                        case "07":
                            return stockCC;
                        default:
                            return string.Empty;
                    }
                case DeliveryItemType.AnyReturn:
                    // Most delivery types give plain returns, "03" and "07" give stockReturn, and
                    // any other type gives an empty string.
                    switch (deliverytype)
                    {
                        case "01":
                        case "11":
                        case "14":
                        case "06":
                        case "02":
                        case "05":
                        case "08":
                            return returns;
                        case "03":
                        case "07":
                            return stockReturn;
                        default:
                            return string.Empty;
                    }
                case DeliveryItemType.Claim:
                    // Status "01" gives returns before any flag is checked. Delivery type "15"
                    // changes the result only for non-configurable items, for example
                    // non-configurable with "15" gives claimConsignmentPickup.
                    if (status.Equals("01"))
                        return returns;
                    else
                    {
                        if (!isConfigurable)
                        {
                            if (deliverytype.Equals("15"))
                                return claimConsignmentPickup;
                            else
                                return claim;
                        }
                        else
                            return claimConfigurable;
                    }
                case DeliveryItemType.Service:
                    switch (deliverytype)
                    { 
                        case "02":
                            return claimConfigurableText;
                        case "06":
                        case "66":
                            return serviceCashSales;
                        default:
                            // For delivery types other than "02", "06" and "66", the order type
                            // decides: "KL" gives serviceFreeOfCharge, anything else gives
                            // service.
                            if (!orderType.Equals("KL"))
                                return service;
                             else
                                return serviceFreeOfCharge;
                    }
                 case DeliveryItemType.Stock:
                    // Every delivery type except "07" gives stock, so the explicit "03" case
                    // returns the same code as the default.
                    switch (deliverytype)
                    { 
                        case "03":
                            return stock;
                        case "07":
                            return stockCC;
                        default:
                             return stock;
                    }
                default:
                    return MapItemType2String(deliveryItemType);
            }
        }

        public decimal DeliveredUntrackedQty(IUntracked ut)
        {
            decimal ret = 0;
            // Matches on batch number only, not product number, and stops at the first hit. The
            // result is that entry's delivered quantity, or 0 when no entry has the batch.
            foreach (IUntracked deliveredUt in Untracked)
            {
                if (deliveredUt.BatchNumber.Equals(ut.BatchNumber))
                {
                    ret = ret + deliveredUt.QuantityDelivered;
                    break;
                }
            }
            return ret;
        }

        public decimal PickedUntrackedQty(IUntracked ut)
        {
            decimal ret = 0;
            // Same batch-only first-match lookup, but returns the picked Quantity instead.
            foreach (IUntracked deliveredUt in Untracked)
            {
                if (deliveredUt.BatchNumber.Equals(ut.BatchNumber))
                {
                    ret = ret + deliveredUt.Quantity;
                    break;
                }
            }
            return ret;
        }

        internal void UpdateItemType(string value)
        {
            // Toggles between cash and non-cash variants: "01" turns deliverCash into deliver,
            // "06" turns deliver into deliverCash. Otherwise a product flagged as service gets the
            // matching service code. Any other value, or a type that fits neither case, leaves
            // ItemType unchanged, and no undo entry is registered.
            switch (value)
            {
                case "01" :
                    if (IsDeliverCash)
                        ItemType = deliver;
                    else if (IsService)
                        ItemType = service;
                    break;
                case "06" :
                    if (IsDeliver)
                        ItemType = deliverCash;
                    else if (IsService)
                        ItemType = serviceCashSales;
                    break;
            }
        }
        #endregion

        #region IItem implementation

        public override object GetIdentifier()
        {
            // Prefixes Oid with the runtime type's full name, for example
            // "Vallalor.Babel.BO.DeliveryItem#80001234#000010". A subclass instance therefore gets
            // a different identifier than a base instance with the same Oid.
            return (GetType().ToString() + '#' + Oid);
        }

        #endregion
        #region IProductItem implementation

        public DisplayType DisplayType
        {
            get 
            {
                return DisplayType.List;
            }
        }
        
        public string DisplayedDescription
        {
            get 
            {
                // Goes through the lazy Product property and asks for a description without a
                // language argument, unlike ProductDescription. It falls back to the product
                // number, or to MatNr when no product resolves.
                if (Product != null)
                {
                    ProductDescription productDescription = Product.GetProductDescription();
                    return productDescription != null ? productDescription.Description : Product.ProductNumber;
                }
                else
                    return MatNr;
            }
        }
        
        public string DisplayedMaterialNumber
        {
            get 
            {
                return MatNr;
            }
        }

        public string DisplayedItemNumber
        {
            get
            {
                return ItemNumber;
            }
        }

        public decimal DisplayedQuantityActual
        {
            get 
            {
                // Delivery transactions, online or offline, show the delivered quantity. All other
                // transactions show the picked quantity.
                switch (this.session.Transaction.Transaction)
                {
                    case Transactions.OnlineDelivery:
                    case Transactions.OnlineDeliveryReturn:
                    case Transactions.OnlineDeliveryClaim:
                    case Transactions.OfflineDelivery:
                    case Transactions.OfflineDeliveryReturn:
                    case Transactions.OfflineDeliveryClaim:
                        // For whole values, Truncate drops the stored decimal places while
                        // fractional values pass unchanged. For example, 5.000 becomes 5 and 2.5
                        // stays 2.5.
                        return QuantityDelivered != decimal.Truncate(QuantityDelivered) ? QuantityDelivered : decimal.Truncate(QuantityDelivered);                        
                    default:
                        return QuantityActual != decimal.Truncate(QuantityActual) ? QuantityActual : decimal.Truncate(QuantityActual);                                            
                }
            }
        }

        public decimal DisplayedQuantityOrdered
        {
            get
            {
                // Same trimming for the ordered quantity: 10.000 becomes 10.
                return QuantityOrdered != decimal.Truncate(QuantityOrdered) ? QuantityOrdered : decimal.Truncate(QuantityOrdered);
            }
        }

        public string DisplayedSalesUnit
        {
            get
            {
                // Prefers the product's unit description and falls back to the record's UNIT when
                // no product resolves.
                return Product != null ? Product.GetUnitDescription() : Unit;
            }
        }

        public string DisplayedStatus
        {
            get 
            {
                if (Product != null)
                {
                    // With a product, its IsFull flag decides. Without one, the record's status is
                    // compared with "02". Either way the text comes from manager.GetString with
                    // the key FULL or EMPTY.
                    return this.Product.IsFull ? manager.GetString("FULL") : manager.GetString("EMPTY");
                }
                else
                    return Status.Equals("02") ? manager.GetString("FULL") : manager.GetString("EMPTY");
            }
        }

        public string DisplayedVolume
        {
            get 
            {
                return Product.Volum.ToString(); 
            }
        }

        public string DisplayedVolumeUnit
        {
            get 
            {
                return Product.VolEh;
            }
        }

        public bool IsCustomerOwned
        {
            get 
            {
                return Product.IsCustomerOwned;
            }
        }

        public bool IsContainerProduct
        {
            get 
            {
                return Product.IsContainerProduct;
            }
        }

        public bool IsError
        {
            get
            {
                // Fixed values for the interface: no error state is ever reported, and Modified
                // below always reads true while its setter discards the value.
                return false;
            }
        }

        public bool Modified
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        /// <summary>
        /// View-only flag that lives outside the record and is not covered by undo.
        /// </summary>
        public bool DetailsDisplayed { get; set; }

        public decimal DisplayedWeight
        {
            get
            {
                // Multiplies the shown quantity by the cached product's BrGew, so the result
                // depends on the transaction just like DisplayedQuantityActual. For example, 4
                // times 12.5 gives 50.
                return (DisplayedQuantityActual * product.BrGew);
            }
        }

        public string DisplayedItemType
        {
            get
            {
                return ItemType;
            }
        }

        public string DisplayedStockType
        {
            get
            {
                return string.Empty;
            }
        }

        public string DisplayedStorageLocation
        {
            get
            {
                return LgOrt;
            }
        }

        public string DisplayedContainerType
        {
            get
            {
                // Takes the container type from the cached product, not from the record's
                // CONTAINERTYPE field.
                return product.ContainerType;
            }
        }

        public string DisplayedSalesOrder
        {
            get
            {
                // Stock items show the account document fields VgBelAcc and VgPosAcc instead of
                // VgBel and VgPos. Either value passes through StringUtil.CutLeadingZeros.
                return StringUtil.CutLeadingZeros(IsStock ? VgBelAcc : VgBel);
            }
        }

        public string DisplayedSalesOrderItem
        {
            get
            {
                return StringUtil.CutLeadingZeros(IsStock ? VgPosAcc : VgPos);
            }

        }
        #endregion

        #region IUndoObject implementation

        public void Add2UndoTransaction()
        {
            // Resolves the persistence connection on every call. Registration happens only while
            // an undo transaction is running and is keyed by Oid, so outside a transaction this
            // does nothing.
            IPersistenceConnection persistence = DIRegistration.Container.Resolve<IPersistenceConnection>();
            if (persistence.UndoTransactionRunning)
                persistence.AddUndoObject(this, Oid);
        }

        public void CloneUndoData()
        {
            // Copies the lists into new ones that share the same container and untracked objects.
            // Entry quantities are therefore not captured here; AddDeliveredUntracked registers
            // entries separately for that.
            undoContainer = new List<IContainer>();
            foreach (IContainer container in deliveredContainer)
            {
                undoContainer.Add(container);
            }

            undoUntracked = new List<IUntracked>();
            foreach (IUntracked ut in this.untracked)
            {
                undoUntracked.Add(ut);
            }

            // Captures only these two quantities. QuantityOrdered, ItemType and the other record
            // fields are not part of the snapshot.
            undoQuantityActual = this.QuantityActual;
            undoQuantityDelivered = this.QuantityDelivered;
        }

        public void DeleteUndoData()
        {
            // Discards the snapshot. PerformUndo reads the undo lists, so it must run after
            // CloneUndoData and before this method.
            undoContainer = null;
            undoUntracked = null;
            undoQuantityActual = 0;
            undoQuantityDelivered = 0;
        }

        public void PerformUndo()
        {
            // Refills the existing lists instead of replacing them, so references already handed
            // out by DeliveredContainer and Untracked show the restored contents.
            deliveredContainer.Clear();
            foreach (IContainer container in undoContainer)
            {
                deliveredContainer.Add(container);
            }

            untracked.Clear();
            foreach (IUntracked ut in undoUntracked)
            {
                untracked.Add(ut);
            }

            // Restores through the setters, which call Add2UndoTransaction again and register the
            // item anew if an undo transaction is still running.
            this.QuantityActual = undoQuantityActual;
            this.QuantityDelivered = undoQuantityDelivered;
        }

        public int UndoIdentifier
        {
            get
            {
                // Hash code of a private per-instance object. It stays stable for the item's
                // lifetime, but hash codes are not guaranteed unique across instances.
                return undoIdentifier.GetHashCode();
            }
        }

        /// <summary>
        /// Created once per instance and used only as the source of UndoIdentifier.
        /// </summary>
        private object undoIdentifier = new object();
        /// <summary>
        /// Snapshot fields written by CloneUndoData, read by PerformUndo and cleared by
        /// DeleteUndoData.
        /// </summary>
        private List<IContainer> undoContainer;
        private List<IUntracked> undoUntracked;
        private decimal undoQuantityActual;
        private decimal undoQuantityDelivered;
        #endregion
    }
}
