/*
 * Wraps one SAP list configuration record and exposes its fields as typed properties that read and
 * write that record directly. The record's transaction code string is mapped to a
 * ProductListTransaction. The sorting and extra-load codes are parsed to integers, with a fallback
 * of zero. The object id is kept beside the record rather than in it. String fields in a supplied
 * record must not be null, because Transaction, BoldTextBool and the parsing getters call methods
 * on them.
 */
using System;
using System.Xml.Serialization;
using Vallalor.Babel.BO;

namespace Vallalor.Babel.BO
{
    public class ProductListConfig
    {
        private SapWas.ZMCT_LIST_CONFIG listConfig;
        /// <summary>
        /// These are the transaction codes that Transaction recognises. They are compared exactly,
        /// so case and surrounding spaces must match.
        /// </summary>
        private const String picking = "PICKING";
        private const String deliveryDeliver = "DELIVERY_DELIVER";
        private const String deliveryReturn = "DELIVERY_RETURN";
        private const String deliveryClaim = "DELIVERY_CLAIM";
        private const String palletisation = "PALLETISATION";
        private const String sorting = "SORTING";
        private const String stockTaking = "STOCK_TAKING";
        private const String tollManufacturing = "TOLL_MANUFACTURING";
        private const String deliveryExtraservice = "DELIVERY_EXTRASERV";
        private const String unloading = "UNLOADING";
        private const String productSearch = "PRODUCT_SEARCH";

        public const int MaterialNumberWidth = 66;

        /// <summary>
        /// This id is not stored in the record, so the record does not carry it. It reads -1 until
        /// Oid is set.
        /// </summary>
        private long oid = -1;

        public ProductListConfig(SapWas.ZMCT_LIST_CONFIG listConfig)
        {
            this.listConfig = listConfig;
        }

        /// <summary>
        /// Every field is filled with an empty string or zero. A new config therefore reports
        /// Transaction None, BoldTextBool false and both parsed integers as 0, instead of failing
        /// on null strings.
        /// </summary>
        public ProductListConfig()
        {
            this.listConfig = new SapWas.ZMCT_LIST_CONFIG();
            listConfig.BOLD_TEXT = String.Empty;
            listConfig.COMPANYCODE = String.Empty;
            listConfig.EXTRALOAD = String.Empty;
            listConfig.ITEM_INFO = String.Empty;
            listConfig.ITEMTYPE = 0;
            listConfig.MANDT = String.Empty;
            listConfig.MATERIAL_DESC = String.Empty;
            listConfig.QUANTITY_ACTUAL = 0;
            listConfig.QUANTITY_ORDERED = 0;
            listConfig.QUANTITY_UNIT = 0;
            listConfig.SORTINGTYPE = String.Empty;
            listConfig.STATUS = 0;
            listConfig.STOCKTYPE = 0;
            listConfig.STORAGELOC = 0;
            listConfig.TCODE = String.Empty;
            listConfig.VOLUME = 0;
            listConfig.VOLUME_UNIT = 0;
        }

        /// <summary>
        /// Tests the code against each constant in turn and returns the first match. An empty or
        /// unknown code gives None. For example, TCODE "SORTING" gives Sorting, while "sorting"
        /// gives None.
        /// </summary>
        public virtual ProductListTransaction Transaction
        {
            get
            {
                if (listConfig.TCODE.Equals(picking))
                {
                    return ProductListTransaction.Picking;
                }
                if (listConfig.TCODE.Equals(deliveryDeliver))
                {
                    return ProductListTransaction.DeliveryDeliver;
                }
                if (listConfig.TCODE.Equals(deliveryClaim))
                {
                    return ProductListTransaction.DeliveryClaim;
                }
                if (listConfig.TCODE.Equals(deliveryReturn))
                {
                    return ProductListTransaction.DeliveryReturn;
                }
                if (listConfig.TCODE.Equals(deliveryExtraservice))
                {
                    return ProductListTransaction.DeliveryExtraservice;
                }
                if (listConfig.TCODE.Equals(palletisation))
                {
                    return ProductListTransaction.Palletisation;
                }
                if (listConfig.TCODE.Equals(sorting))
                {
                    return ProductListTransaction.Sorting;
                }
                if (listConfig.TCODE.Equals(stockTaking))
                {
                    return ProductListTransaction.StockTacking;
                }
                if (listConfig.TCODE.Equals(tollManufacturing))
                {
                    return ProductListTransaction.TollManufacturing;
                }
                if (listConfig.TCODE.Equals(unloading))
                {
                    return ProductListTransaction.Unloading;
                }
                if (listConfig.TCODE.Equals(productSearch))
                {
                    return ProductListTransaction.ProductSearch;
                }
                return ProductListTransaction.None;
            }
        }
         
        public long Oid
        {
            get
            {
                return this.oid;
            }
            set
            {
                this.oid = value;
            }
        }    

        public String CompanyCode
        {
            get { return listConfig.COMPANYCODE; }
            set { listConfig.COMPANYCODE = value; }
        }

        public String Mandt
        {
            get { return listConfig.MANDT; }
            // The setter is private and not called in this class, so the client value only comes
            // from the wrapped record.
            private set { listConfig.MANDT = value; }
        }
        public String MaterialDescription
        {
            get { return listConfig.MATERIAL_DESC; }
            set { listConfig.MATERIAL_DESC = value; }
        }
        /// <summary>
        /// Numeric record fields are cast to int when read, so any fractional part held in the
        /// record is dropped. The same applies to the numeric getters below.
        /// </summary>
        public virtual int QuantityActual
        {
            get  { return (int) listConfig.QUANTITY_ACTUAL; }
            set  { listConfig.QUANTITY_ACTUAL = value; }
        }
        public int QuantityOrdered
        {
            get { return (int) listConfig.QUANTITY_ORDERED; }
            set { listConfig.QUANTITY_ORDERED = value; }
        }
        public virtual int QuantityUnit
        {
            get { return (int) listConfig.QUANTITY_UNIT; }
            set { listConfig.QUANTITY_UNIT = value; }
        }
        public virtual int Volume
        {
            get { return (int) listConfig.VOLUME; }
            set { listConfig.VOLUME = value;}
        }
        public virtual int VolumeUnit
        {
            get { return (int) listConfig.VOLUME_UNIT; }
            set { listConfig.VOLUME_UNIT = value; }
        }
        public virtual int Status
        {
            get { return (int) listConfig.STATUS; }
            set { listConfig.STATUS = value; }
        }
        public virtual int StorageLocation
        {
            get { return (int) listConfig.STORAGELOC; }
            set { listConfig.STORAGELOC = value; }
        }
        public virtual int StockType
        {
            get { return (int) listConfig.STOCKTYPE; }
            set {listConfig.STOCKTYPE = value;}
        }
        public virtual int ItemType
        {
            get { return (int) listConfig.ITEMTYPE; }
            set { listConfig.ITEMTYPE = value; }
        }
        public String ItemInfo
        {
            get { return listConfig.ITEM_INFO; }
            set { listConfig.ITEM_INFO = value; }
        }
        public String TransactionCode
        {
            get { return listConfig.TCODE; }
            set { listConfig.TCODE = value; }
        }
        public String SortingType
        {
            get { return listConfig.SORTINGTYPE; }
            set { listConfig.SORTINGTYPE = value; }
        }
        public String Extraload
        {
            get { return listConfig.EXTRALOAD; }
            set { listConfig.EXTRALOAD = value; }
        }
        public String BoldText
        {
            get { return listConfig.BOLD_TEXT; }
            set { listConfig.BOLD_TEXT = value; }
        }
        /// <summary>
        /// True for any non-empty text, not only for one particular flag value. An empty string
        /// gives false.
        /// </summary>
        public bool BoldTextBool
        {
            get { return !listConfig.BOLD_TEXT.Equals(String.Empty); }
        }
        /// <summary>
        /// Int32.Parse accepts an optional sign and surrounding white space. Any failure (empty,
        /// non-numeric, too large or null) is caught and turned into 0. So " 3 " gives 3, while ""
        /// and "A" both give 0, which cannot be told apart from a real 0.
        /// </summary>
        public virtual int SortingTypeInt
        {
            get {
                try
                {
                    return Int32.Parse(listConfig.SORTINGTYPE);
                }
                catch
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Uses the same parsing and fallback rule as SortingTypeInt, applied to the extra-load
        /// code.
        /// </summary>
        public int ExtraloadTypeInt
        {
            get
            {
                try
                {
                    return Int32.Parse(listConfig.EXTRALOAD);
                }
                catch
                {
                    return 0;
                }
            }
        }
    }
}
