/*
 * Wraps one backend product record and exposes its fields as read/write properties, plus derived
 * checks that compare those fields against fixed code strings for product type, tracking,
 * container type, market segment and material group. The properties read and write the wrapped
 * record directly rather than keeping their own copies. Descriptions are kept in a separate list.
 * They are looked up by language, falling back to the first entry or to a resource text.
 * Nine-character product numbers are read by position: a four-character gas code starts at the
 * second character, and the sixth character and the seventh-eighth characters drive the size
 * comparison behind the compatibility checks. Static factories produce placeholder products for
 * unrecognised containers, either fetched from the backend or built locally and flagged as
 * unknown.
 */
using Vallalor.Babel.Exceptions;
using System;
using System.Collections.Generic;
using Session = PellaLix.Session;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Persistence;
using BabelGlobalUtil;
using PellaLix.Session.Service;

namespace Vallalor.Babel.BO
{
    public class Product : APersistentObject, IMultipleChoiceItem
    {
        #region Attributes

        /// <summary>
        /// Backend record behind the properties and most checks; it is set only by the
        /// constructors.
        /// </summary>
        private SapWas.ZMCT_S_PRODUCT product;
        /// <summary>
        /// Culture read once at construction; the parameterless description and unit lookups use
        /// its two-letter ISO name.
        /// </summary>
        private System.Globalization.CultureInfo cultureInfo;
        /// <summary>
        /// Language-specific descriptions, filled by callers or by InitUnknownProduct. They are
        /// searched in list order, and the first entry is the fallback for any unmatched language.
        /// </summary>
        private List<ProductDescription> productDescriptions = new List<ProductDescription>();
        /// <summary>
        /// Set only by InitUnknownProduct when it builds a local placeholder. A product fetched
        /// from the backend keeps false even when it carries one of the placeholder numbers.
        /// </summary>
        private bool isUnknownProduct = false;

        /// <summary>
        /// Container type codes as stored in CONTAINERTYPE; ContainerTypeUnknownProduct and
        /// GetUnknownProduct translate between these and the customer-owned codes further down.
        /// </summary>
        private const string ctCylinder = "01";
        private const string ctBundle = "02";
        private const string ctPallet = "03";
        private const string ctIceBin = "04";
        private const string ctGeneric = "05";

        /// <summary>
        /// ANALYSISTYPE codes mapped to the Analysis enum by the Analysis property; any other value
        /// gives NoAnalysis.
        /// </summary>
        private const string analysisChargeBatchGroup = "04";
        private const string analysisIndividual = "03";
        private const string analysisSingleBatch = "02";
        private const string analysisChargeBatch = "01";

        /// <summary>
        /// PRODUCTTYPE codes; FERT and HALB count as full, and LEER counts as empty.
        /// </summary>
        private const string productTypeFert = "FERT";
        private const string productTypeHalb = "HALB";
        private const string productTypeLeer = "LEER";
        private const string productTypeErsa = "ERSA";

        /// <summary>
        /// Market segment codes compared against ZZ_MASEG by IsFood and IsPharma.
        /// </summary>
        private const string segmentHealthCare = "01";
        private const string segmentFood = "02";
        private const string segmentCuttingWelding = "03";
        private const string segmentNotAllocated = "04";
        private const string segmentPharma = "05";

        /// <summary>
        /// Length of a standard product number. Numbers of another length get fixed results from
        /// Pressure, ProductIsCompatible and ExchangeGasCode instead of positional parsing.
        /// </summary>
        private const int standardProductNumberLength = 9;
        /// <summary>
        /// Zero-based start of the gas code, whose length is taken from productCodeAcetylene2_6; in
        /// '123456789' the gas code is '2345'.
        /// </summary>
        private const int gasCodeDigitIndex = 1;

        /// <summary>
        /// Zero-based index where the part after the gas code begins in ExchangeGasCode.
        /// sizeDigitIndex is one-based, so CheckSize subtracts one and reads index 5.
        /// </summary>
        private const int pressureDigitIndex = 5;
        private const int sizeDigitIndex = 6;

        /// <summary>
        /// ZZ_FILL_PRESSURE codes mapped by the Pressure property.
        /// </summary>
        private const string pressure300bar = "300";
        private const string pressure200bar = "200";
        private const string pressure150bar = "150";
        private const string pressureOther = "001";
        private const string pressureDissolved = "002";
        private const string pressureNotApplicable = "003";

        /// <summary>
        /// Product numbers of the placeholder products, one own and one customer-owned per
        /// container type, chosen in GetUnknownProduct.
        /// </summary>
        private const string unknownCylinderMatnr = "219017071";
        private const string unknownCylinderCustomerMatnr = "419017071";
        private const string unknownBundleMatnr = "219017081";
        private const string unknownBundleCustomerMatnr = "419017081";
        private const string unknownIcebinMatnr = "219017111";
        private const string unknownIcebinCustomerMatnr = "419017111";
        private const string unknownPalletMatnr = "219017091";
        private const string unknownPalletCustomerMatnr = "419017091";
        private const string unknownGenericMatnr = "219011121";
        private const string unknownGenericCustomerMatnr = "419011121";

        /// <summary>
        /// Customer-owned variants of the container type codes, produced by
        /// ContainerTypeUnknownProduct and accepted by the four-argument GetUnknownProduct.
        /// </summary>
        private const string ctCylinderCustomer = "91";
        private const string ctBundleCustomer = "92";
        private const string ctPalletCustomer = "93";
        private const string ctIcebinCustomer = "94";
        private const string ctGenericCustomer = "95";

        /// <summary>
        /// Values of UnknownProductFlag. The string-flag GetUnknownProduct treats only the customer
        /// flag as customer-owned and any other string as own.
        /// </summary>
        private const string unknownProductFenvovanFlag = "01";
        private const string unknownProductCustomerFlag = "02";

        /// <summary>
        /// Gas codes for which CheckSize skips the size comparison.
        /// </summary>
        private const string productCodeAcetylene2_6 = "0152";
        private const string productCodeAcetyleneTechnical = "0153";
        private const string productCodePropaneButane = "0500";
        private const string productCodePropaneButaneEngineUse = "0502";
        private const string productCodeSerinox = "0523";
        private const string productCodeTecline = "8910";
        private const string productCodeTeclineBundle = "8911";
        private const string productCodeLabline = "8920";
        private const string productCodeHcLine = "8921";
        private const string productCodeTopline = "8930";
        private const string productCodeAccreditedMixISO17025 = "8940";
        private const string productCodeReferenceMaterialISO17034 = "8941";
        private const string productCodeTraceline = "8950";
        private const string productCodeMedline = "8960";
        private const string productCodeSpiroline = "8961";
        private const string productCodeGourmetline = "8965";
        private const string productCodeTradingMix = "8980";
        private const string productCodeCustomSpecialties = "8990";

        /// <summary>
        /// MVGR4 codes for medical devices and drugs; an empty MVGR4 counts as standard material.
        /// </summary>
        private const string mvgr4MedicalDevices = "002";
        private const string mvgr4Drugs = "001";
        #endregion

        /// <summary>
        /// Starts with a fresh backend record, as InitUnknownProduct does before filling it field
        /// by field.
        /// </summary>
        public Product()
        {
            product = new SapWas.ZMCT_S_PRODUCT();
            cultureInfo = languages.ActualCultureInfo;
        }

        /// <summary>
        /// Wraps the given backend record; descriptions start empty and are added through
        /// ProductDescriptions.
        /// </summary>
        public Product(SapWas.ZMCT_S_PRODUCT product)
        {
            this.product = product;
            cultureInfo = languages.ActualCultureInfo;
        }

        #region Product

        #region Properties

        /// <summary>
        /// Composite key of company code and product number: BuKrs '1000' with ProductNumber
        /// '123456789' gives '1000#123456789'. The setter ignores its value, so the key only
        /// changes through BuKrs or ProductNumber.
        /// </summary>
        public string Oid
        {

            set { }
            get { return BuKrs + "#" + ProductNumber; }
        }

        public string BuKrs
        {
            set { product.BUKRS = value; }
            get { return product.BUKRS; }

        }

        public virtual string ProductNumber
        {
            set { product.PRODUCTNUMBER = value; }
            get { return product.PRODUCTNUMBER; }

        }

        public virtual string ProductType
        {
            set { product.PRODUCTTYPE = value; }
            get { return product.PRODUCTTYPE; }

        }

        public virtual string SalesUnit
        {
            set { product.SALESUNIT = value; }
            get { return product.SALESUNIT; }

        }

        public virtual string Spart
        {
            set { product.SPART = value; }
            get { return product.SPART; }

        }

        /// <summary>
        /// Shelf-life amount whose unit is selected by Iprkz in GetBestBeforeDate.
        /// </summary>
        public decimal BestBefore
        {
            set { product.BESTBEFORE = value; }
            get { return product.BESTBEFORE; }

        }

        public string Tracked
        {
            set { product.TRACKED = value; }
            get { return product.TRACKED; }

        }

        public virtual string Batch
        {
            set { product.BATCH = value; }
            get { return product.BATCH; }

        }

        public string AnalysisType
        {
            set { product.ANALYSISTYPE = value; }
            get { return product.ANALYSISTYPE; }

        }

        public virtual string CustomerOwned
        {
            set { product.CUSTOMEROWNED = value; }
            get { return product.CUSTOMEROWNED; }

        }

        public virtual string Configurable
        {
            set { product.CONFIGURABLE = value; }
            get { return product.CONFIGURABLE; }

        }

        public decimal Volum
        {
            set { product.VOLUM = value; }
            get { return product.VOLUM; }

        }

        public string VolEh
        {
            set { product.VOLEH = value; }
            get { return product.VOLEH; }

        }

        public decimal MhdRz
        {
            set { product.MHDRZ = value; }
            get { return product.MHDRZ; }

        }

        public decimal BrGew
        {
            set { product.BRGEW = value; }
            get { return product.BRGEW; }

        }

        public decimal TestPressure
        {
            set {product.ZZ_PRESS = value; }
            get { return product.ZZ_PRESS; }
        }

        /// <summary>
        /// Unit selector for BestBefore in GetBestBeforeDate: empty means days, '1' weeks, '2'
        /// months, '3' years, and anything else yields no offset.
        /// </summary>
        public string Iprkz
        {
            set { product.IPRKZ = value; }
            get { return product.IPRKZ; }
        }

        public virtual string ProductGroup
        {
            set { product.ZZ_PRODU = value; }
            get { return product.ZZ_PRODU; }
        }

        public string ProductCategory
        {
            set { product.ZZ_QUALI = value; }
            get { return product.ZZ_QUALI; }
        }

        public string ProductSegment
        {
            set { product.ZZ_MASEG = value; }
            get { return product.ZZ_MASEG; }
        }

        /// <summary>
        /// Raw pressure code that the Pressure property maps to the enum.
        /// </summary>
        public string FillPressure
        {
            set { product.ZZ_FILL_PRESSURE = value; }
            get { return product.ZZ_FILL_PRESSURE; }
        }

        /// <summary>
        /// Valuation category; any non-empty value makes IsSplitValuation true.
        /// </summary>
        public virtual string ValuationCategory
        {
            set { product.BWTTY = value; }
            get { return product.BWTTY; }
        }

        public string MaterialGroup4
        {
            set { product.MVGR4 = value; }
            get { return product.MVGR4; }
        }
        #endregion

        #region Checks

        /// <summary>
        /// True only for the exact value 'X'. Any other content, including a lowercase x, counts as
        /// not customer-owned.
        /// </summary>
        public virtual bool IsCustomerOwned
        {
            get
            {
                return product.CUSTOMEROWNED.Equals("X");
            }
        }

        public virtual bool IsFert
        {
            get
            {
                return (this.ProductType.Equals(productTypeFert));
            }
        }

        /// <summary>
        /// Covers both FERT and HALB, unlike IsFert.
        /// </summary>
        public virtual bool IsFull
        {
            get
            {
                return (this.ProductType.Equals(productTypeFert) || this.ProductType.Equals(productTypeHalb));
            }
        }

        public bool IsHalb
        {
            get
            {
                return (this.ProductType.Equals(productTypeHalb));
            }
        }

        public bool IsErsa
        {
            get
            {
                return (this.ProductType.Equals(productTypeErsa));
            }
        }

        public virtual bool IsEmpty
        {
            get
            {
                return (this.ProductType.Equals(productTypeLeer));
            }
        }

        /// <summary>
        /// TRACKED code '01'. IsContainerProduct and IsIceBinContent split these products by
        /// whether a container type is set.
        /// </summary>
        public virtual bool IsTracked
        {
            get
            {
                return product.TRACKED.Equals("01");
            }
        }

        /// <summary>
        /// Tracked with a container type; the complementary case, with an empty container type, is
        /// IsIceBinContent.
        /// </summary>
        public virtual bool IsContainerProduct
        {
            get
            {
                return product.TRACKED.Equals("01") && !product.CONTAINERTYPE.Equals(string.Empty);
            }
        }

        /// <summary>
        /// Same test as IsUntracked.
        /// </summary>
        public virtual bool IsMassproduct
        {
            get
            {
                return product.TRACKED.Equals("02");
            }
        }

        public bool IsServiceOffline
        {
            get
            {
                return product.TRACKED.Equals("03");
            }
        }

        public bool IsServiceOnline
        {
            get
            {
                return product.TRACKED.Equals("04");
            }
        }


        public bool IsCylinder
        {
            get
            {
                return product.CONTAINERTYPE.Equals(ctCylinder);
            }
        }

        public virtual bool IsPallet
        {
            get
            {
                return product.CONTAINERTYPE.Equals(ctPallet);
            }
        }

        public bool IsBundle
        {
            get
            {
                return product.CONTAINERTYPE.Equals(ctBundle);
            }
        }

        public bool IsGeneric
        {
            get
            {
                return product.CONTAINERTYPE.Equals(ctGeneric);
            }
        }

        public virtual bool IsIceBin
        {
            get
            {
                return (product.CONTAINERTYPE.Equals(ctIceBin));
            }
        }

        public virtual bool IsIceBinContent
        {
            get
            {
                return product.TRACKED.Equals("01") && product.CONTAINERTYPE.Equals(String.Empty);
            }
        }

        public bool IsUntracked
        {
            get
            {
                return product.TRACKED.Equals("02");
            }
        }

        /// <summary>
        /// Raw BATCH flag. It is true for both batch-managed and split-valued products, which
        /// IsBatchManaged and IsSplitValuation tell apart.
        /// </summary>
        public virtual bool IsBatchOrSplitValuation
        {
            get
            {
                return product.BATCH.Equals("X");
            }
        }

        /// <summary>
        /// Batch flag set and no valuation category; a product with both counts as split valued
        /// instead.
        /// </summary>
        public virtual bool IsBatchManaged
        {
            get
            {
                return IsBatchOrSplitValuation && !IsSplitValuation;
            }
        }

        public virtual bool IsSplitValuation
        {
            get
            {
                return !product.BWTTY.Equals(string.Empty);
            }
        }

        public bool IsFood
        {
            get
            {
                return product.ZZ_MASEG.Equals(segmentFood);
            }
        }

        public bool IsPharma
        {
            get
            {
                return product.ZZ_MASEG.Equals(segmentPharma);
            }
        }

        /// <summary>
        /// Same length test as IsStandardProductNumberLength, read through the ProductNumber
        /// property.
        /// </summary>
        public bool Is9Digit
        {
            get
            {
                return ProductNumber.Length.Equals(standardProductNumberLength);
            }
        }

        #endregion

        #region ContainerType

        public virtual string ContainerType
        {
            set { product.CONTAINERTYPE = value; }
            get { return product.CONTAINERTYPE; }

        }

        /// <summary>
        /// Code used to request a placeholder for this container. A customer-owned product gets the
        /// customer variant: a customer-owned cylinder '01' yields '91', which the four-argument
        /// GetUnknownProduct maps back to '01' with ownership set. Own products and unlisted types
        /// return CONTAINERTYPE unchanged.
        /// </summary>
        public string ContainerTypeUnknownProduct
        {
            get
            {
                if (IsCustomerOwned)
                {
                    switch (product.CONTAINERTYPE)
                    {
                        case ctCylinder:
                            return ctCylinderCustomer;
                        case ctBundle:
                            return ctBundleCustomer;
                        case ctPallet:
                            return ctPalletCustomer;
                        case ctIceBin:
                            return ctIcebinCustomer;
                        case ctGeneric:
                            return ctGenericCustomer;
                    }
                }
                return product.CONTAINERTYPE;
            }
        }
        #endregion

        #region Descriptions

        /// <summary>
        /// The setter replaces the whole list, and the lookups below work on whichever list is
        /// current.
        /// </summary>
        public virtual List<ProductDescription> ProductDescriptions
        {
            get
            {
                return productDescriptions;
            }
            set
            {
                productDescriptions = value;
            }
        }

        #endregion

        #region Configurable
        public virtual Boolean IsConfigurable
        {
            get
            {
                return product.CONFIGURABLE.Equals("X");
            }

        }

        #endregion

        #region Analysis

        /// <summary>
        /// Maps the ANALYSISTYPE code: '03' yields IndividualAnalyses, while an empty or unlisted
        /// code yields NoAnalysis.
        /// </summary>
        public virtual Analysis Analysis
        {
            get
            {
                if (AnalysisType.Equals(analysisChargeBatch))
                    return Analysis.R3BatchAnalysis;
                if (AnalysisType.Equals(analysisIndividual))
                    return Analysis.IndividualAnalyses;
                if (AnalysisType.Equals(analysisSingleBatch))
                    return Analysis.FillingStationBatchAnalysis;
                if (AnalysisType.Equals(analysisChargeBatchGroup))
                    return Analysis.R3BatchGroupAnalysis;

                return Analysis.NoAnalysis;
            }
        }

        #endregion

        #region ContainerType
        /// <summary>
        /// Enum view of the container type. A tracked product with no container type is reported as
        /// IceBin, so ice bin content shares its container's type; anything else unmatched is None.
        /// </summary>
        public virtual ContainerType TypeOfContainer
        {
            get
            {
                switch (this.ContainerType)
                {
                    case ctCylinder:
                        return BO.ContainerType.Cylinder;
                    case ctBundle:
                        return BO.ContainerType.Bundle;
                    case ctGeneric:
                        return BO.ContainerType.Generic;
                    case ctIceBin:
                        return BO.ContainerType.IceBin;
                    case ctPallet:
                        return BO.ContainerType.Pallet;
                    default:
                        if (this.IsIceBinContent)
                            return BO.ContainerType.IceBin;
                        return BO.ContainerType.None;
                }
            }
        }

        #endregion

        #region Pressure & Size

        /// <summary>
        /// Only nine-character numbers are evaluated, and others report NotApplicable. For
        /// nine-character numbers an unlisted code, including an empty one, yields Empty rather
        /// than NotApplicable.
        /// </summary>
        public Pressure Pressure
        {
            get
            {
                if (!Is9Digit)
                    return Pressure.NotApplicable;
                switch (product.ZZ_FILL_PRESSURE)
                {
                    case pressure300bar:
                        return Pressure.Bar300;
                    case pressure200bar:
                        return Pressure.Bar200;
                    case pressure150bar:
                        return Pressure.Bar150;
                    case pressureOther:
                        return Pressure.OtherPressure;
                    case pressureDissolved:
                        return Pressure.Dissolved;
                    case pressureNotApplicable:
                        return Pressure.NotApplicable;
                    default:
                        return Pressure.Empty;
                }
            }
        }

        #endregion

        #region UnknownProduct
        public bool IsUnknownProduct
        {
            get
            {
                return isUnknownProduct;
            }
        }

        /// <summary>
        /// Empty for products not built as placeholders. For placeholders it returns the own or
        /// customer flag, which the string-flag GetUnknownProduct turns back into the ownership
        /// choice.
        /// </summary>
        public string UnknownProductFlag
        {
            get
            {
                if (!isUnknownProduct)
                    return string.Empty;
                if (!IsCustomerOwned)
                    return unknownProductFenvovanFlag;
                return unknownProductCustomerFlag;
            }
        }
        #endregion

        #region IsStandardProductLength
        public bool IsStandardProductNumberLength
        {
            get
            {
                return product.PRODUCTNUMBER.Length.Equals(standardProductNumberLength);
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Joins the number and the description for the culture captured at construction, as
        /// '123456789 - ' followed by the text, using the same fallbacks as GetProductDescription.
        /// </summary>
        public string MultipleChoiceText
        {
            get
            {
                return this.ProductNumber + " - " + GetProductDescription().Description;
            }
        }

        /// <summary>
        /// Same as MultipleChoiceText, but with a newline between the number and the description.
        /// </summary>
        public string MultipleChoiceTextLineSeparated
        {
            get
            {
                return this.ProductNumber + "\n" + GetProductDescription().Description;
            }
        }

        /// <summary>
        /// Auto service applies to a FERT product when the container status is '02', or to a LEER
        /// product with status '01' unless it is a pallet. All other combinations return false.
        /// </summary>
        public bool IsRelevantStatusForAutoService(string containerStatus)
        {
            return (IsFert && containerStatus.Equals("02"))
                    || (IsEmpty && containerStatus.Equals("01") && !ContainerType.Equals(ctPallet));
        }

        /// <summary>
        /// Matches the number against a fixed list of four product numbers.
        /// </summary>
        public bool IsEuroCylinderProduct
        {
            get
            {
                return (ProductNumber.Equals("219019181") || ProductNumber.Equals("219019241") || ProductNumber.Equals("219019601") || ProductNumber.Equals("219019991"));
            }
        }

        public virtual bool IsMedicalDevice
        {
            get
            {
                return product.MVGR4.Equals(mvgr4MedicalDevices);
            }
        }

        public bool IsDrugMaterial
        {
            get
            {
                return product.MVGR4.Equals(mvgr4Drugs);
            }
        }

        /// <summary>
        /// Only an empty MVGR4 counts. A code other than the drug or medical-device codes falls in
        /// none of the three groups.
        /// </summary>
        public bool IsStandardMaterial
        {
            get
            {
                return product.MVGR4.Equals(string.Empty);
            }
        }

        #region LanguageRelated

        /// <summary>
        /// Converts the language through languages.GetSapConnector, then compares
        /// case-insensitively by upper-casing both sides. Without a match it returns the first
        /// stored description. With none stored it returns a new description carrying the
        /// PRODUCT_DESC_MISSING resource text; that object is not added to the list and is built
        /// again on each call.
        /// </summary>
        public ProductDescription GetProductDescription(string lang)
        {
            lang = languages.GetSapConnector(lang);
            foreach (ProductDescription pd in productDescriptions)
            {
                if (pd.Language.ToUpper().Equals(lang.ToUpper()))
                {
                    return pd;
                }
            }
            if (productDescriptions.Count > 0)
                return productDescriptions[0];
            return new ProductDescription()
            {
                Language = lang,
                ProductNumber = this.ProductNumber,
                Description = manager.GetString("PRODUCT_DESC_MISSING"),
                Unit = string.Empty
            };
        }

        /// <summary>
        /// Uses the culture captured at construction, not the one current at call time.
        /// </summary>
        public virtual ProductDescription GetProductDescription()
        {
            return GetProductDescription(cultureInfo.TwoLetterISOLanguageName);
        }

        /// <summary>
        /// Compares the given code directly, without the GetSapConnector conversion used by
        /// GetProductDescription. It falls back to the first entry's unit, then to SalesUnit when
        /// no descriptions exist.
        /// </summary>
        public string GetUnitDescription(string lang)
        {
            foreach (ProductDescription pd in productDescriptions)
            {
                if (pd.Language.ToUpper().Equals(lang.ToUpper()))
                {
                    return pd.Unit;
                }
            }
            if (productDescriptions.Count > 0)
                return productDescriptions[0].Unit;
            return SalesUnit;
        }

        public virtual string GetUnitDescription()
        {
            return GetUnitDescription(cultureInfo.TwoLetterISOLanguageName);
        }
        #endregion

        #region AbstractProductGroup
        /// <summary>
        /// Prefixes the Oid with the runtime type name, as in
        /// 'Vallalor.Babel.BO.Product#1000#123456789', so a subclass yields a different identifier
        /// for the same record.
        /// </summary>
        public override object GetIdentifier()
        {
            return this.GetType().ToString() + "#" + this.Oid;
        }
        #endregion

        #region ProductCompareCheck

        /// <summary>
        /// Compares the size digit at index 5 of both numbers. If either gas code is exempt, the
        /// sizes pass. If both digits are 3 or below, the characters at indexes 6 and 7 must match;
        /// otherwise the sizes pass. For '123452789' and '987651789' the digits are 2 and 1, so
        /// '78' is compared with '78' and the result is true.
        /// </summary>
        public bool CheckSize(string newProductNumber)
        {
            try
            {
                // A non-digit at index 5, or a string too short to reach it, throws here and the
                // catch returns false.
                int checkStatusOld = Int32.Parse(newProductNumber.Substring(sizeDigitIndex - 1, 1));
                int checkStatusNew = Int32.Parse(ProductNumber.Substring(sizeDigitIndex - 1, 1));

                string gasCode1 = GetGasCode(this.ProductNumber);
                string gasCode2 = GetGasCode(newProductNumber);

                if (AvoidCompatibilitySizeCheck(gasCode1) || AvoidCompatibilitySizeCheck(gasCode2))
                    return true;

                if (checkStatusOld <= 3 && checkStatusNew <= 3)
                {
                    return newProductNumber.Substring(6, 2).Equals(this.ProductNumber.Substring(6, 2));
                }

                return true;
            }
            catch
            {
                //If Length of ProductNumber is not 9 -> always true, therefore no failure expected
                return false;
            }
        }
        /// <summary>
        /// Gas codes exempt from the size comparison in CheckSize.
        /// </summary>
        private bool AvoidCompatibilitySizeCheck(string gasCode)
        {
            return gasCode.Equals(productCodeAcetylene2_6)
                    || gasCode.Equals(productCodeAcetyleneTechnical)
                    || gasCode.Equals(productCodePropaneButane)
                    || gasCode.Equals(productCodePropaneButaneEngineUse)
                    || gasCode.Equals(productCodeSerinox)
                    || gasCode.Equals(productCodeTecline)
                    || gasCode.Equals(productCodeTeclineBundle)
                    || gasCode.Equals(productCodeLabline)
                    || gasCode.Equals(productCodeHcLine)
                    || gasCode.Equals(productCodeTopline)
                    || gasCode.Equals(productCodeAccreditedMixISO17025)
                    || gasCode.Equals(productCodeReferenceMaterialISO17034)
                    || gasCode.Equals(productCodeTraceline)
                    || gasCode.Equals(productCodeMedline)
                    || gasCode.Equals(productCodeSpiroline)
                    || gasCode.Equals(productCodeGourmetline)
                    || gasCode.Equals(productCodeTradingMix)
                    || gasCode.Equals(productCodeCustomSpecialties);
        }

        /// <summary>
        /// Numbers of a length other than nine are accepted without checks. Otherwise the sizes
        /// must pass CheckSize. Identical gas codes then pass, and differing gas codes are decided
        /// by session.GasCodeUtil.GasCodesCompatible for the given check type.
        /// </summary>
        public bool ProductIsCompatible(string newProductNumber, bool pressureCheck, CompatibilityCheck checkType)
        {
            if (!ProductNumber.Length.Equals(standardProductNumberLength) ||
                !newProductNumber.Length.Equals(standardProductNumberLength))
                return true;

            if (!CheckSize(newProductNumber))
                return false;

            string oldGasCode = GetGasCode(ProductNumber);
            string newGasCode = GetGasCode(newProductNumber);

            if (oldGasCode.Equals(newGasCode))
                return true;

            return session.GasCodeUtil.GasCodesCompatible(oldGasCode, newGasCode, checkType);
        }

        /// <summary>
        /// Turns an owner flag into ownership: only unknownProductCustomerFlag means
        /// customer-owned, so any other flag yields the own placeholder.
        /// </summary>
        public static Product GetUnknownProduct(PellaLix.Session.ISession session, IBabelSessionService sessionService, IBabelResourceManager manager, string containertype, string ownerFlag)
        {
            return GetUnknownProduct(session, sessionService, manager, containertype, ownerFlag.Equals(Product.unknownProductCustomerFlag));
        }

        /// <summary>
        /// Accepts either a plain container code or a customer variant. A customer variant is
        /// mapped back to the plain code and requests the customer-owned placeholder: '93' becomes
        /// '03' with ownership set, while '03' stays own.
        /// </summary>
        public static Product GetUnknownProduct(PellaLix.Session.ISession session, IBabelSessionService sessionService, IBabelResourceManager manager, string containertype)
        {
            string newContainertype = string.Empty;
            switch (containertype)
            {
                case ctCylinderCustomer:
                    newContainertype = Product.ctCylinder;
                    break;
                case ctBundleCustomer:
                    newContainertype = Product.ctBundle;
                    break;
                case ctPalletCustomer:
                    newContainertype = Product.ctPallet;
                    break;
                case ctIcebinCustomer:
                    newContainertype = Product.ctIceBin;
                    break;
                case ctGenericCustomer:
                    newContainertype = Product.ctGeneric;
                    break;
                default:
                    newContainertype = containertype;
                    break;
            }
            return GetUnknownProduct(session, sessionService, manager, newContainertype,
                containertype.Equals(Product.ctCylinderCustomer) ||
                containertype.Equals(Product.ctBundleCustomer) ||
                containertype.Equals(Product.ctPalletCustomer) ||
                containertype.Equals(Product.ctIcebinCustomer) ||
                containertype.Equals(Product.ctGenericCustomer));
        }

        /// <summary>
        /// Returns null when the session has no user, because the local build reads the user's
        /// company code. It also returns null for any container code outside the five plain ones.
        /// </summary>
        public static Product GetUnknownProduct(PellaLix.Session.ISession session, IBabelSessionService sessionService, IBabelResourceManager manager, string containertype, bool customerOwned)
        {
            if (session.User == null)
                return null;
            switch (containertype)
            {
                case ctCylinder:
                    if (!customerOwned)
                        return InitUnknownProduct(session, sessionService, manager, ctCylinder, "UNKNOWN_CYLINDER_DESCRIPTION",
                        Product.unknownCylinderMatnr, customerOwned);
                    return InitUnknownProduct(session, sessionService, manager, ctCylinder, "UNKNOWN_CYLINDER_CUSTOMER_DESCRIPTION",
                        Product.unknownCylinderCustomerMatnr, customerOwned);
                case ctBundle:
                    if (!customerOwned)
                        return InitUnknownProduct(session, sessionService, manager, ctBundle, "UNKNOWN_BUNDLE_DESCRIPTION",
                        Product.unknownBundleMatnr, customerOwned);
                    return InitUnknownProduct(session, sessionService, manager, ctBundle, "UNKNOWN_BUNDLE_CUSTOMER_DESCRIPTION",
                        Product.unknownBundleCustomerMatnr, customerOwned);
                case ctPallet:
                    if (!customerOwned)
                        return InitUnknownProduct(session, sessionService, manager, ctPallet, "UNKNOWN_PALLET_DESCRIPTION",
                        Product.unknownPalletMatnr, customerOwned);
                    return InitUnknownProduct(session, sessionService, manager, ctPallet, "UNKNOWN_PALLET_CUSTOMER_DESCRIPTION",
                        Product.unknownPalletCustomerMatnr, customerOwned);
                case ctIceBin:
                    if (!customerOwned)
                        return InitUnknownProduct(session, sessionService, manager, ctIceBin, "UNKNOWN_ICEBIN_DESCRIPTION",
                        Product.unknownIcebinMatnr, customerOwned);
                    return InitUnknownProduct(session, sessionService, manager, ctIceBin, "UNKNOWN_ICEBIN_CUSTOMER_DESCRIPTION",
                        Product.unknownIcebinCustomerMatnr, customerOwned);
                case ctGeneric:
                    if (!customerOwned)
                        return InitUnknownProduct(session, sessionService, manager, ctGeneric, "UNKNOWN_GENERIC_DESCRIPTION",
                        Product.unknownGenericMatnr, customerOwned);
                    return InitUnknownProduct(session, sessionService, manager, ctGeneric, "UNKNOWN_GENERIC_CUSTOMER_DESCRIPTION",
                        Product.unknownGenericCustomerMatnr, customerOwned);
            }
            return null;
        }


        /// <summary>
        /// Prefers the backend product for the placeholder number, but only if it is tracked, of
        /// type LEER and of the requested container type. Otherwise it builds a local product with
        /// those same properties and isUnknownProduct set. A backend product is returned as
        /// fetched, so its IsUnknownProduct stays false.
        /// </summary>
        private static Product InitUnknownProduct(PellaLix.Session.ISession session, IBabelSessionService sessionService, IBabelResourceManager manager, string containertype, string descriptionResource, string matnr, bool customerOwned)
        {
            Product p = sessionService.GetProduct(matnr);
            if (p == null || !p.IsTracked || !p.IsEmpty || !p.ContainerType.Equals(containertype))
            {
                p = new Product();
                p.Batch = string.Empty;
                p.BestBefore = Decimal.Zero;
                p.BuKrs = session.User.CompanyCode;
                p.Configurable = string.Empty;
                p.ContainerType = containertype;
                // Single description entry; GetProductDescription returns it for any language,
                // since it is the only entry.
                SapWas.ZMCT_S_PRODUCTDESCRIPTION description = new SapWas.ZMCT_S_PRODUCTDESCRIPTION();
                description.PRODUCTNUMBER = matnr;
                description.LANGUAGE = string.Empty;
                description.DESCRIPTION = manager.GetString(descriptionResource);
                description.UNIT = "ST";
                p.ProductDescriptions.Add(new ProductDescription(description));
                p.ProductNumber = matnr;
                p.ProductType = productTypeLeer;
                p.SalesUnit = "ST";
                // The tracked code and LEER type make the local placeholder pass the same
                // IsTracked and IsEmpty tests a backend placeholder must pass above.
                p.Tracked = "01";
                if (customerOwned)
                    p.CustomerOwned = "X";
                else
                    p.CustomerOwned = string.Empty;
                p.Spart = string.Empty;
                p.VolEh = string.Empty;
                p.Volum = Decimal.Zero;
                p.isUnknownProduct = true;
            }
            return p;
        }
        #endregion

        /// <summary>
        /// Builds the number of the same product with another gas code by replacing characters 1 to
        /// 4: '123456789' with gas code '9999' becomes '199996789'. Returns null for numbers that
        /// are not nine characters long, for a null group, or when sessionService.GetProduct
        /// returns null.
        /// </summary>
        public Product ExchangeGasCode(ProductGroup productGroup)
        {
            if (ProductNumber.Length.Equals(standardProductNumberLength) && productGroup != null)
            {
                // The group's gas code is inserted as is; a code not four characters long shifts
                // the remaining characters and changes the length of the new number.
                string productNumber = ProductNumber.Substring(0, gasCodeDigitIndex) + productGroup.GasCode
                    + ProductNumber.Substring(pressureDigitIndex, ProductNumber.Length - pressureDigitIndex);
                Product newProd = sessionService.GetProduct(productNumber);
                // The compatibility check runs only when the user parameter FILLING_USE_GASCODES
                // is active and the new product is not ice bin content. A failed check throws
                // ProductIncompatibleException carrying both products.
                if(newProd != null && !newProd.IsIceBinContent && session.User.ParameterActive("FILLING_USE_GASCODES") && !ProductIsCompatible(newProd.ProductNumber, true, CompatibilityCheck.Filling))
                    throw new ProductIncompatibleException(this, newProd);
                return newProd;
            }
            return null;
        }

        /// <summary>
        /// Adds the shelf life to the current time in the unit chosen by Iprkz: BestBefore 2 with
        /// Iprkz '1' gives now plus 14 days. Batch or split-valued products, unlisted units, and
        /// any exception such as a date outside the DateTime range all return the current time.
        /// </summary>
        public DateTime GetBestBeforeDate()
        {
            if(IsBatchOrSplitValuation || BestBefore.Equals(string.Empty))
                return DateTime.Now;
            DateTime date;
            try
            {
                switch (Iprkz)
                {
                    case "":
                        date = DateTime.Now;
                        date = date.AddDays(Decimal.ToDouble(BestBefore));
                        break;
                    case "1":
                        date = DateTime.Now.AddDays(Decimal.ToDouble(BestBefore) * 7);
                        break;
                    case "2":
                        // Decimal.ToInt32 drops the fraction, so 1.5 months adds one month.
                        date = DateTime.Now.AddMonths(Decimal.ToInt32(BestBefore));
                        break;
                    case "3":
                        date = DateTime.Now.AddYears(Decimal.ToInt32(BestBefore));
                        break;
                    default:
                        date = DateTime.Now;
                        break;
                }
            }
            catch
            {
                date = DateTime.Now;
            }
            return date;
        }

        /// <summary>
        /// Takes four characters starting at index 1. A null or too-short number makes Substring
        /// throw, and the catch returns an empty string.
        /// </summary>
        private String GetGasCode(string productNumber)
        {
            try
            {
                return productNumber.Substring(gasCodeDigitIndex, productCodeAcetylene2_6.Length);
            }
            catch
            {
                return string.Empty;
            }

        }
    }
}
