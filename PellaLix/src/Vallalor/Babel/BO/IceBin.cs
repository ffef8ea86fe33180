/*
 * Models an ice bin container. Most of its state lives in one ZMCT_ICEBINDATA record, and each
 * setter writes that record and sets the inherited PropertyChanged flag only when the value
 * differs. Content is a MassProduct built on demand from ContentProduct, BatchNumber and
 * ActualAmount. Setting Content or ContentProduct pushes the product number down into
 * ContentMatNr, so the record and the objects agree. MinShelfLifeUnderRunDate derives a date from
 * the stored best-before date and the full product's offset, and SetEmpty clears content, product
 * and amounts together.
 */
using System;
using Autofac;
using BabelGlobalUtil;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Util;
using StringUtil = Vallalor.Babel.Util.StringUtil;
using SapWas;

namespace Vallalor.Babel.BO
{
    public class IceBin : AContainer, IBatchable
    {
        /// <summary>
        /// Backing record for nearly every property. Both constructors put a fresh instance here,
        /// so it is set after construction.
        /// </summary>
        private ZMCT_ICEBINDATA iceBinData;
        /// <summary>
        /// Assigned through ContentProduct, which ignores null, so only SetEmpty clears it.
        /// </summary>
        private Product contentProduct;
        /// <summary>
        /// Lazily built cache behind Content; null means it has not been built yet or was cleared
        /// by SetEmpty.
        /// </summary>
        private MassProduct content;
        /// <summary>
        /// Plain flags with no logic in this class; SetEmpty resets contentMapped but leaves
        /// containerMapped as it is.
        /// </summary>
        private bool containerMapped;
        private bool contentMapped;

        /// <summary>
        /// Copies each field into a new record so the bin does not hold the caller's instance.
        /// Unlike the parameterless constructor, this one does not set ContainerType and leaves
        /// that to the base constructor.
        /// </summary>
        public IceBin(ZMCT_ICEBINDATA iceBinData, ZMCT_CONTAINDATA containerData) : base(containerData)
        {
            this.iceBinData = new ZMCT_ICEBINDATA();
            this.iceBinData.ACTUALAMOUNT = iceBinData.ACTUALAMOUNT;
            this.iceBinData.AMOUNTUNIT = iceBinData.AMOUNTUNIT;
            this.iceBinData.BATCHNUMBER = iceBinData.BATCHNUMBER;
            this.iceBinData.BESTBEFOREDATE = iceBinData.BESTBEFOREDATE;
            this.iceBinData.CLEANDATE = iceBinData.CLEANDATE;
            this.iceBinData.CONTAINERID = iceBinData.CONTAINERID;
            this.iceBinData.CONTENTMATNR = iceBinData.CONTENTMATNR;
            this.iceBinData.FILLDATE = iceBinData.FILLDATE;
            this.iceBinData.MANDT = iceBinData.MANDT;
            this.iceBinData.CLAIMLABEL = iceBinData.CLAIMLABEL;
            this.iceBinData.NEXTIMPDATE = iceBinData.NEXTIMPDATE;
            this.iceBinData.FILLCOUNTER = iceBinData.FILLCOUNTER;
        }

        /// <summary>
        /// Starts an empty bin. ContainerType "04" is the value InventoryItem tests before casting
        /// a container to IceBin. The strings start empty so setters and MinShelfLifeUnderRunDate
        /// can call Equals on them, and FillCounter starts at -1.
        /// </summary>
        public IceBin()
        {
            this.iceBinData = new ZMCT_ICEBINDATA();
            this.ContainerType = "04";
            iceBinData.ACTUALAMOUNT = decimal.Zero;
            iceBinData.AMOUNTUNIT = string.Empty;
            iceBinData.BATCHNUMBER = string.Empty;
            iceBinData.CLEANDATE = string.Empty;
            iceBinData.CONTAINERID = string.Empty;
            iceBinData.CONTENTMATNR = string.Empty;
            iceBinData.FILLDATE = string.Empty;
            iceBinData.MANDT = string.Empty;
            iceBinData.BESTBEFOREDATE = string.Empty;
            iceBinData.CLAIMLABEL = string.Empty;
            iceBinData.NEXTIMPDATE = string.Empty;
            iceBinData.FILLCOUNTER = -1;
        }

        public bool ContainerMapped
        {
            get { return containerMapped; }
            set { containerMapped = value; }
        }

        public bool ContentMapped
        {
            get { return contentMapped; }
            set { contentMapped = value; }
        }

        public ZMCT_ICEBINDATA IceBinData
        {
            get { return this.iceBinData; }
        }

        public string FillDate
        {
            get { return iceBinData.FILLDATE; }
            // Same pattern as the other string setters: null is stored as string.Empty. A null
            // value always counts as a change, so assigning null sets PropertyChanged even when
            // the field is already empty.
            set
            {
                if (value == null || !value.Equals(iceBinData.FILLDATE))
                {
                    this.iceBinData.FILLDATE = value != null ? value : string.Empty;
                    this.PropertyChanged = true;
                }
            }
        }

        public string ContentMatNr
        {
            get
            {
                return iceBinData.CONTENTMATNR;
            }
            set
            {
                if (value == null || !value.Equals(iceBinData.CONTENTMATNR))
                {
                    this.iceBinData.CONTENTMATNR = value != null ? value : string.Empty;
                    this.PropertyChanged = true;
                }
            }
        }

        public virtual Product ContentProduct
        {
            get { return contentProduct; }
            // Null is ignored, so this cannot clear the product. When the new product number
            // differs from CONTENTMATNR, it is written through ContentMatNr, which also flags
            // PropertyChanged.
            set
            {
                if(value != null)
                {
                    this.contentProduct = value;
                    if (!this.contentProduct.ProductNumber.Equals(iceBinData.CONTENTMATNR))
                    {
                        this.ContentMatNr = this.contentProduct.ProductNumber;
                    }
                }
            }
        }

        public virtual MassProduct Content
        {
            // Returns null whenever the inherited IsEmpty reports an empty bin, even if a cached
            // content exists. Otherwise it builds the MassProduct once and keeps it. Later changes
            // to ActualAmount or BatchNumber do not reach the cached object until SetEmpty clears
            // it or the setter replaces it.
            get
            {
                if (IsEmpty)
                {
                    return null;
                }
                else
                {
                    if (this.content == null)
                    {
                        this.content = new MassProduct(this.ContentProduct, this.BatchNumber);
                        this.content.Quantity = this.ActualAmount;
                        this.content.BatchNumber = this.BatchNumber;
                    }
                    return this.content;
                }
            }
            set
            {
                // Null is ignored. A content whose Product differs also replaces ContentProduct
                // and, through that setter, ContentMatNr.
                if(value != null)
                {
                    this.content = value;
                    if (!this.content.Product.Equals(this.contentProduct))
                    {
                        this.ContentProduct = this.content.Product;
                    }
                }
            }
        }

        public virtual string ContentMatNrOid
        {
            get
            {
                // Joins CompanyCode and ContentMatNr, e.g. company code 1000 and material ABC give
                // "1000#ABC"; the empty setter discards any assignment.
                return this.CompanyCode + "#" + this.ContentMatNr;
            }
            set { }
        }

        public virtual decimal ActualAmount
        {

            get
            {
                return iceBinData.ACTUALAMOUNT;
            }
            set
            {
                // Decimal Equals compares numerically, so 5.0 and 5.00 count as equal and do not
                // flag a change.
                if (!value.Equals(iceBinData.ACTUALAMOUNT))
                {
                    iceBinData.ACTUALAMOUNT = value;
                    this.PropertyChanged = true;
                }
            }
        }

        public virtual string AmountUnit
        {
            get
            {
                return iceBinData.AMOUNTUNIT;
            }
            set
            {
                if (value == null || !value.Equals(iceBinData.AMOUNTUNIT))
                {
                    this.iceBinData.AMOUNTUNIT = value != null ? value : string.Empty;
                    this.PropertyChanged = true;
                }
            }
        }

        public string CleanDate
        {
            get
            {
                return iceBinData.CLEANDATE;
            }
            set
            {
                if (value == null || !value.Equals(iceBinData.CLEANDATE))
                {
                    this.iceBinData.CLEANDATE = value != null ? value : string.Empty;
                    this.PropertyChanged = true;
                }
            }
        }

        public virtual string BatchNumber
        {
            get
            {
                return iceBinData.BATCHNUMBER;
            }
            set
            {
                // The value is upper-cased before the comparison, so "ab1" and "AB1" are the same
                // batch. A null value throws here because ToUpper runs before any check.
                string tmp = value.ToUpper();
                if (!tmp.Equals(iceBinData.BATCHNUMBER))
                {
                    this.iceBinData.BATCHNUMBER = tmp;
                    this.PropertyChanged = true;
                }
            }
        }

        public string BestBeforeDate
        {
            get
            {
                return iceBinData.BESTBEFOREDATE;
            }
            set
            {
                if (value == null || !value.Equals(iceBinData.BESTBEFOREDATE))
                {
                    this.iceBinData.BESTBEFOREDATE = value != null ? value : string.Empty;
                    this.PropertyChanged = true;
                }
            }
        }

        public virtual DateTime MinShelfLifeUnderRunDate
        {
            get
            {
                // Only batch-managed full products with a non-empty best-before date get a
                // computed date. Every other case, and any exception while parsing or computing,
                // falls through to DateTime.MaxValue.
                if(!this.iceBinData.BESTBEFOREDATE.Equals(string.Empty) && this.FullProduct != null && this.FullProduct.IsBatchManaged )
                {
                    try
                    {
                        DateTime date = StringUtil.ConvertString2DateTime(this.iceBinData.BESTBEFOREDATE);
                        // MhdRz is the offset and Iprkz selects its unit; e.g. MhdRz 3 with Iprkz
                        // "1" moves the date back 21 days. Months and years cast the offset to
                        // int, dropping any fraction, and an unknown unit returns the best-before
                        // date unchanged.
                        double offSetValue = (double)this.FullProduct.MhdRz;
                        switch (this.FullProduct.Iprkz)
                        {
                            case "": // "" means in Days
                                return date.AddDays(-offSetValue);
                            case "1": // 1 means Weeks
                                return date.AddDays(-(offSetValue * 7));
                            case "2": // 2 means Months
                                return date.AddMonths((int)-offSetValue);
                            case "3": // 3 means Years
                                return date.AddYears((int)-offSetValue);
                            default:
                                return date;
                        }
                    }
                    catch { }
                }
                return DateTime.MaxValue;
            }
        }

        /// <summary>
        /// IsBundle, IsCylinder and IsIceBin are fixed answers: false, false and true.
        /// </summary>
        public bool IsBundle
        {
            get
            {
                return false;
            }
        }

        public bool IsCylinder
        {
            get
            {
                return false;
            }
        }

        public bool IsIceBin
        {
            get
            {
                return true;
            }
        }

        public string ClaimLabel
        {
            get { return this.iceBinData.CLAIMLABEL; }
            set
            {
                if (value == null || !value.Equals(iceBinData.CLAIMLABEL))
                {
                    this.iceBinData.CLAIMLABEL = value != null ? value : string.Empty;
                    this.PropertyChanged = true;
                }
            }
        }

        public string NextImpDate
        {
            get { return this.iceBinData.NEXTIMPDATE; }
            set
            {
                // A changed value sets Retest, RetestFilling, RetestMdm and RetestSto on the
                // inherited CheckResult to 1 before the new value is stored.
                if (value == null || !value.Equals(iceBinData.NEXTIMPDATE))
                {
                    this.CheckResult.Retest = this.CheckResult.RetestFilling = this.CheckResult.RetestMdm = this.CheckResult.RetestSto = 1;
                    this.iceBinData.NEXTIMPDATE = value != null ? value : string.Empty;
                    this.PropertyChanged = true;
                }
            }
        }

        public bool IsPrefilled
        {
            get
            {
                try
                {
                    // Reads the content field rather than Content, because Content returns null
                    // for an empty bin. True means an empty bin that already has a cached content
                    // with positive quantity; any exception yields false.
                    return this.IsEmpty && this.content != null && this.content.Quantity > 0;
                }
                catch
                {
                    return false;
                }
            }
        }

        public int FillCounter
        {
            get { return this.iceBinData.FILLCOUNTER; }
            // Unlike the other setters, this writes straight through and does not set
            // PropertyChanged.
            set { this.iceBinData.FILLCOUNTER = value; }
        }

        public void SetEmpty()
        {
            // Content and product fields are nulled directly because their setters ignore null.
            // The remaining values go through their setters, so PropertyChanged is raised for each
            // one that actually changes.
            this.content = null;
            this.contentProduct = null;
            this.ContentMatNr = string.Empty;
            this.contentMapped = false;

            this.IsFull = false;
            this.BatchNumber = string.Empty;
            this.BestBeforeDate = string.Empty;
            this.ActualAmount = decimal.Zero;
            this.AmountUnit = string.Empty;
        }
    }
}
