/*
 * Wraps one ZMCT_CYLINDDATA record as a container business object derived from AContainer. Nearly
 * every data property reads and writes a field of that record directly, and each setter sets the
 * inherited PropertyChanged flag only when the stored value actually changes. The first
 * constructor copies an existing record field by field, while the parameterless one builds a blank
 * cylinder with default units. Pallet and Bundle references are kept next to plain barcode
 * strings, and assigning either object rewrites its barcode. CloneUndoData, PerformUndo and
 * DeleteUndoData each call the base version first and then snapshot, restore or clear the pallet
 * link.
 */
using System;
using System.Linq;
using Vallalor.Babel.BO;
using Vallalor.Babel.Util;
using Vallalor.Babel.Interface;

namespace Vallalor.Babel.BO
{
    public class Cylinder : AContainer, IBatchable
    {
        /// <summary>
        /// Backing record for the data properties below. Every getter and setter goes through this
        /// instance, so the record always holds the cylinder's current values.
        /// </summary>
        SapWas.ZMCT_CYLINDDATA cylinderData;
        /// <summary>
        /// Object reference behind IsPalletized. It is stored separately from palletBarcode, and
        /// the Pallet setter keeps the two in step.
        /// </summary>
        Pallet pallet;
        /// <summary>
        /// Object reference for the bundle. The Bundle setter copies its barcode into bundleBarcode
        /// at the moment of assignment.
        /// </summary>
        Bundle bundle;
        /// <summary>
        /// Starts empty rather than null, and the PalletBarcode setter keeps it non-null by turning
        /// null into an empty string.
        /// </summary>
        private string palletBarcode = string.Empty;
        /// <summary>
        /// Starts empty rather than null, and the BundleBarcode setter keeps it non-null the same
        /// way.
        /// </summary>
        private string bundleBarcode = string.Empty;
        /// <summary>
        /// IsMappedFromExistingCylinder treats any non-empty value here as mapped. The empty
        /// default means a new object reports not mapped.
        /// </summary>
        private string mappedFromExistingCylinderBarcode = string.Empty;
        /// <summary>
        /// Barcode snapshot taken by CloneUndoData, written back by PerformUndo and reset to empty
        /// by DeleteUndoData.
        /// </summary>
        private string undoPalletBarcode;
        /// <summary>
        /// Pallet reference snapshot that PerformUndo restores. It stays null until CloneUndoData
        /// sees a non-null Pallet.
        /// </summary>
        private Pallet undoPallet;

        /// <summary>
        /// Cylinder constructor using SAP Cylinder object
        /// </summary>
        /// <param name="cylinderData">SAP Cylinder to initialize cylinderData</param>
        /// <param name="containerData">SAP container</param>
        public Cylinder(SapWas.ZMCT_CYLINDDATA cylinderData, SapWas.ZMCT_CONTAINDATA containerData)
            : base(containerData)
        {
            // Builds a fresh record and fills it field by field instead of keeping the caller's
            // instance. Later setter writes therefore land in this object's own record. The direct
            // field writes bypass the setters, so PropertyChanged is not raised and BATCHNUMBER is
            // not upper-cased here. Nulls in the source are also kept as they are. Pallet and
            // bundle barcodes stay empty, because they are not part of the record.
            this.cylinderData = new SapWas.ZMCT_CYLINDDATA();
            this.cylinderData.ACTUALTARE = cylinderData.ACTUALTARE;
            this.cylinderData.BASEPLATE = cylinderData.BASEPLATE;
            this.cylinderData.BATCHNUMBER = cylinderData.BATCHNUMBER;
            this.cylinderData.BESTBEFOREDATE = cylinderData.BESTBEFOREDATE;
            this.cylinderData.CERTIFNUMBER = cylinderData.CERTIFNUMBER;
            this.cylinderData.CERTIFTYPE = cylinderData.CERTIFTYPE;
            this.cylinderData.CLAIMLABEL = cylinderData.CLAIMLABEL;
            this.cylinderData.COLERETTE = cylinderData.COLERETTE;
            this.cylinderData.COMPLETETARE = cylinderData.COMPLETETARE;
            this.cylinderData.CONTAINERID = cylinderData.CONTAINERID;
            this.cylinderData.CYLMAT = cylinderData.CYLMAT;
            this.cylinderData.DIAMETER = cylinderData.DIAMETER;
            this.cylinderData.FRAMESUPPLIER = cylinderData.FRAMESUPPLIER;
            this.cylinderData.GEWEI = cylinderData.GEWEI;
            this.cylinderData.HEIGHT = cylinderData.HEIGHT;
            this.cylinderData.IMPSLOPE = cylinderData.IMPSLOPE;
            this.cylinderData.IMPSLOPEPOS = cylinderData.IMPSLOPEPOS;
            this.cylinderData.INITIALACETDATE = cylinderData.INITIALACETDATE;
            this.cylinderData.INITIALCERTDATE = cylinderData.INITIALCERTDATE;
            this.cylinderData.INITIALIMPDATE = cylinderData.INITIALIMPDATE;
            this.cylinderData.LASTCERTDATE = cylinderData.LASTCERTDATE;
            this.cylinderData.LASTCHECKDATE = cylinderData.LASTCHECKDATE;
            this.cylinderData.LASTIMPDATE = cylinderData.LASTIMPDATE;
            this.cylinderData.MANDT = cylinderData.MANDT;
            this.cylinderData.MANUFACTURERID = cylinderData.MANUFACTURERID;
            this.cylinderData.MANUFBATCH = cylinderData.MANUFBATCH;
            this.cylinderData.MANUFCYLNUMBER = cylinderData.MANUFCYLNUMBER;
            this.cylinderData.MANUFDATE = cylinderData.MANUFDATE;
            this.cylinderData.NEXTIMPDATE = cylinderData.NEXTIMPDATE;
            this.cylinderData.OGIVES = cylinderData.OGIVES;
            this.cylinderData.ORIGINALTARE = cylinderData.ORIGINALTARE;
            this.cylinderData.POROUSMASSA = cylinderData.POROUSMASSA;
            this.cylinderData.PRCTR = cylinderData.PRCTR;
            this.cylinderData.PREVIMPDATE = cylinderData.PREVIMPDATE;
            this.cylinderData.REGULATION = cylinderData.REGULATION;
            this.cylinderData.REMARKS = cylinderData.REMARKS;
            this.cylinderData.SALEDATE = cylinderData.SALEDATE;
            this.cylinderData.STAMPEDFOR = cylinderData.STAMPEDFOR;
            this.cylinderData.TESTINTERVAL = cylinderData.TESTINTERVAL;
            this.cylinderData.TESTLOCATIONID = cylinderData.TESTLOCATIONID;
            this.cylinderData.TESTPRESSURE = cylinderData.TESTPRESSURE;
            this.cylinderData.TEXTONCYL = cylinderData.TEXTONCYL;
            this.cylinderData.THICKNESS = cylinderData.THICKNESS;
            this.cylinderData.TOXIC = cylinderData.TOXIC;
            this.cylinderData.VALVESERNUMBER = cylinderData.VALVESERNUMBER;
            this.cylinderData.WATERCAPA = cylinderData.WATERCAPA;
            this.cylinderData.WATERCAPATH = cylinderData.WATERCAPATH;
            this.cylinderData.WATERVOLUNIT = cylinderData.WATERVOLUNIT;
            this.cylinderData.WEIGHT = cylinderData.WEIGHT;
            this.cylinderData.WORKINGPRESSURE = cylinderData.WORKINGPRESSURE;
            // The fill counter is copied as is, so a source value of -1 stays -1 here. Only the
            // parameterless constructor sets that value explicitly.
            this.cylinderData.FILLCOUNTER = cylinderData.FILLCOUNTER;
        }

        /// <summary>
        /// generic cylinder constructor
        /// </summary>
        public Cylinder()
            : base()
        {
            // Creates an empty record and then sets each value through its property. Because the
            // string setters replace both null and differing values, every string field set here
            // ends up as an empty string or the stated default, never null.
            cylinderData = new SapWas.ZMCT_CYLINDDATA();
            // The container type is set to "01" only in this constructor. The copying constructor
            // takes its container data from the base constructor instead.
            this.ContainerType = "01";
            // Decimal fields are set to zero through setters that compare by value. They raise
            // PropertyChanged only if the new record did not already hold zero.
            this.ActualTare = decimal.Zero;
            this.BasePlate = string.Empty;
            this.BatchNumber = string.Empty;
            this.BestBeforeDate = string.Empty;
            this.CertifNumber = string.Empty;
            this.CertifType = string.Empty;
            this.ClaimLabel = string.Empty;
            this.Colorette = string.Empty;
            this.CompleteTare = decimal.Zero;
            this.Cylmat = string.Empty;
            this.BundleBarcode = string.Empty;
            this.Diameter = decimal.Zero;
            this.FrameSupplier = string.Empty;
            // The weight unit defaults to "KG". Weight itself starts at zero further down.
            this.Gewei = "KG";
            this.Height = string.Empty;
            this.ImpSlope = string.Empty;
            this.ImpSlopePos = string.Empty;
            this.InitialAcetDate = string.Empty;
            this.InitialImpDate = string.Empty;
            this.LastCheckDate = string.Empty;
            this.LastImpDate = string.Empty;
            this.ManufacturerId = string.Empty;
            this.ManufBatch = string.Empty;
            this.ManufCylNr = string.Empty;
            this.ManufDate = string.Empty;
            this.Ogives = string.Empty;
            this.OriginalTare = decimal.Zero;
            this.PorousMassa = string.Empty;
            this.Prctr = string.Empty;
            this.PrevImpDate = string.Empty;
            this.Regulation = string.Empty;
            this.Remarks = string.Empty;
            this.SaleDate = string.Empty;
            this.StampedFor = string.Empty;
            this.TestInterval = string.Empty;
            this.TestLocationId = string.Empty;
            this.TestPressure = decimal.Zero;
            this.TextOnCyl = string.Empty;
            this.Thickness = decimal.Zero;
            this.Toxic = string.Empty;
            this.ValveSerNumber = string.Empty;
            this.WaterCapa = decimal.Zero;
            this.WaterCapaTh = decimal.Zero;
            // The water volume unit defaults to "L". WaterCapa and WaterCapaTh start at zero.
            this.WaterVolUnit = "L";
            this.Weight = decimal.Zero;
            this.WorkingPressure = decimal.Zero;
            // FillCounter starts at -1 rather than zero. Its setter has no change check and never
            // raises PropertyChanged.
            this.FillCounter = -1;
            // Only the barcode is set, and no Pallet object is attached. IsPalletized therefore
            // reports false for a new cylinder.
            this.PalletBarcode = string.Empty;
            this.BundleBarcode = string.Empty;
        }

        /// <summary>
        /// SAP cylinder object
        /// </summary>
        public virtual SapWas.ZMCT_CYLINDDATA CylinderData
        {
            // Exposes the backing record itself. Writing its fields directly skips the setters, so
            // those writes are neither change-flagged nor normalised.
            get
            {
                return cylinderData;
            }
        }
        /// <summary>
        /// SAP manufacturerId
        /// </summary>
        public String ManufacturerId
        {
            // Returns whatever the record holds. After the copying constructor this may be null,
            // because that constructor does not normalise values.
            get { return cylinderData.MANUFACTURERID; }
            set
            {
                // This is the change test shared by the string setters. A null value always counts
                // as a change and is stored as an empty string. Otherwise the ordinal string
                // Equals decides. For example, with "A" stored, setting "A" does nothing, setting
                // "B" stores it and flags, and setting null stores "" and flags even if "" was
                // already stored.
                if (value == null || !(value.Equals(cylinderData.MANUFACTURERID)))
                {
                    cylinderData.MANUFACTURERID = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP ManufCylNr
        /// </summary>
        public String ManufCylNr
        {
            get { return cylinderData.MANUFCYLNUMBER; }
            set
            {
                // Same null-or-different rule as ManufacturerId. The value is case-sensitive and
                // is stored without trimming.
                if (value == null || !(value.Equals(cylinderData.MANUFCYLNUMBER)))
                {
                    cylinderData.MANUFCYLNUMBER = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP remarks
        /// </summary>
        public String Remarks
        {
            get { return cylinderData.REMARKS; }
            set
            {
                // Same rule as ManufacturerId. A value differing only in case still counts as a
                // change.
                if (value == null || !(value.Equals(cylinderData.REMARKS)))
                {
                    cylinderData.REMARKS = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// SAP batchNumber
        /// </summary>
        public virtual String BatchNumber
        {
            get { return cylinderData.BATCHNUMBER; }
            set
            {
                // Upper-cases the value with the current culture before comparing, so "ab12" is
                // stored as "AB12". Setting "ab12" again while "AB12" is stored raises nothing.
                // Unlike the other string setters, this one has no null handling, and a null value
                // throws at ToUpper. SetEmpty and the parameterless constructor pass String.Empty,
                // which works.
                String tempVal = value.ToUpper();
                if (!tempVal.Equals(cylinderData.BATCHNUMBER))
                {
                    cylinderData.BATCHNUMBER = tempVal;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// SAP minimum shelf life date
        /// </summary>
        public virtual String BestBeforeDate
        {
            get { return cylinderData.BESTBEFOREDATE; }
            set
            {
                // An empty best-before date makes MinShelfLifeUnderRunDate return
                // DateTime.MaxValue. Clearing this value switches that calculation off.
                if (value == null || !(value.Equals(cylinderData.BESTBEFOREDATE)))
                {
                    cylinderData.BESTBEFOREDATE = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Readonly Property for minimum shelflife under run date
        /// </summary>
        public virtual DateTime MinShelfLifeUnderRunDate
        {
            get
            {
                // Computes only when a best-before date is present and FullProduct exists and is
                // batch managed. In every other case control falls through to DateTime.MaxValue
                // below. The emptiness check calls Equals on the stored value, so it expects a
                // non-null string.
                if (!(cylinderData.BESTBEFOREDATE.Equals(string.Empty)) && FullProduct != null && FullProduct.IsBatchManaged == true)
                {
                    try
                    {
                        // Parsing is done by StringUtil.ConvertString2DateTime. Any exception it
                        // throws is swallowed by the empty catch below.
                        DateTime tempMshlfLife = StringUtil.ConvertString2DateTime(cylinderData.BESTBEFOREDATE);
                        string tempMhkz = FullProduct.Iprkz;
                        // MhdRz is converted to double so it can feed AddDays. It is truncated to
                        // int again for the month and year cases.
                        double tempMhr = (double)FullProduct.MhdRz;

                        // Iprkz selects the unit in which MhdRz is subtracted from the best-before
                        // date. "" means days, "1" means weeks (×7), "2" means months and "3"
                        // means years. Any other code returns the best-before date unchanged. With
                        // MhdRz 10, code "1" subtracts 70 days. With MhdRz 2.7, code "2" subtracts
                        // 2 months, because the cast to int truncates.
                        switch (tempMhkz)
                        {
                            case "":
                                return tempMshlfLife.AddDays(-tempMhr);
                            case "1":
                                return tempMshlfLife.AddDays(-(tempMhr * 7));
                            case "2":
                                return tempMshlfLife.AddMonths(-(int)tempMhr);
                            case "3":
                                return tempMshlfLife.AddYears(-(int)tempMhr);
                            default:
                                return tempMshlfLife;
                        }
                    }
                    catch
                    { }
                }
                // DateTime.MaxValue is the result whenever no date can be computed. In ascending
                // order it therefore comes after every real date.
                return DateTime.MaxValue;
            }
        }


        /// <summary>
        /// SAP claimLabel
        /// </summary>
        public String ClaimLabel
        {
            get { return cylinderData.CLAIMLABEL; }
            set
            {
                // Same null-or-different rule as the other string setters.
                if (value == null || !(value.Equals(cylinderData.CLAIMLABEL)))
                {
                    cylinderData.CLAIMLABEL = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP impslope
        /// </summary>
        public String ImpSlope
        {
            get { return cylinderData.IMPSLOPE; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.IMPSLOPE)))
                {
                    cylinderData.IMPSLOPE = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP impSlopePos
        /// </summary>
        public String ImpSlopePos
        {
            get { return cylinderData.IMPSLOPEPOS; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.IMPSLOPEPOS)))
                {
                    cylinderData.IMPSLOPEPOS = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP initialImpDate
        /// </summary>
        public String InitialImpDate
        {
            get { return cylinderData.INITIALIMPDATE; }
            set
            {
                // The date strings are stored as given, with no format check. Only
                // MinShelfLifeUnderRunDate and ManufDateDT try to parse any of them.
                if (value == null || !(value.Equals(cylinderData.INITIALIMPDATE)))
                {
                    cylinderData.INITIALIMPDATE = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP lastImpDate
        /// </summary>
        public String LastImpDate
        {
            get { return cylinderData.LASTIMPDATE; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.LASTIMPDATE)))
                {
                    cylinderData.LASTIMPDATE = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP prevImpDate
        /// </summary>
        public String PrevImpDate
        {
            get { return cylinderData.PREVIMPDATE; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.PREVIMPDATE)))
                {
                    cylinderData.PREVIMPDATE = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP manufDate
        /// </summary>
        public String ManufDate
        {
            get { return cylinderData.MANUFDATE; }
            set
            {
                // ManufDateDT parses this value. Anything it cannot parse makes ManufDateDT fall
                // back to the current time.
                if (value == null || !(value.Equals(cylinderData.MANUFDATE)))
                {
                    cylinderData.MANUFDATE = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP lastCheckDate
        /// </summary>
        public String LastCheckDate
        {
            get { return cylinderData.LASTCHECKDATE; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.LASTCHECKDATE)))
                {
                    cylinderData.LASTCHECKDATE = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP nextImpDate
        /// </summary>
        public String NextImpDate
        {
            get { return cylinderData.NEXTIMPDATE; }
            set
            {
                // A value that differs from the stored one, or any null value, also triggers the
                // line below. It sets four CheckResult retest fields to 1 before the value is
                // stored. Setting the same next-test date again leaves those fields untouched.
                if (value == null || !(value.Equals(cylinderData.NEXTIMPDATE)))
                {
                    // The chained assignment gives all four fields the same value of 1 in one
                    // statement. CheckResult must not be null at this point, or the setter throws
                    // before storing the date.
                    CheckResult.Retest = CheckResult.RetestFilling = CheckResult.RetestMdm = CheckResult.RetestSto = 1;
                    cylinderData.NEXTIMPDATE = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }                
            }
        }
        /// <summary>
        ///  SAP initialAcetDate
        /// </summary>
        public String InitialAcetDate
        {
            get { return cylinderData.INITIALACETDATE; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.INITIALACETDATE)))
                {
                    cylinderData.INITIALACETDATE = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP saleDate
        /// </summary>
        public String SaleDate
        {
            get { return cylinderData.SALEDATE; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.SALEDATE)))
                {
                    cylinderData.SALEDATE = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP testInterval
        /// </summary>
        public String TestInterval
        {
            get { return cylinderData.TESTINTERVAL; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.TESTINTERVAL)))
                {
                    cylinderData.TESTINTERVAL = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }

        }
        /// <summary>
        /// SAP stampedFor
        /// </summary>
        public String StampedFor
        {
            get { return cylinderData.STAMPEDFOR; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.STAMPEDFOR)))
                {
                    cylinderData.STAMPEDFOR = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP textonCyl
        /// </summary>
        public String TextOnCyl
        {
            get { return cylinderData.TEXTONCYL; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.TEXTONCYL)))
                {
                    cylinderData.TEXTONCYL = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP certifType
        /// </summary>
        public String CertifType
        {
            get { return cylinderData.CERTIFTYPE; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.CERTIFTYPE)))
                {
                    cylinderData.CERTIFTYPE = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP certifNumber
        /// </summary>
        public String CertifNumber
        {
            get { return cylinderData.CERTIFNUMBER; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.CERTIFNUMBER)))
                {
                    cylinderData.CERTIFNUMBER = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP testPressure
        /// </summary>
        public decimal TestPressure
        {
            get { return cylinderData.TESTPRESSURE; }
            set
            {
                // decimal.Equals compares numeric value and ignores scale. With 1.0 stored,
                // setting 1.00 counts as no change, and the stored value keeps its original scale.
                if (!value.Equals(cylinderData.TESTPRESSURE))
                {
                    cylinderData.TESTPRESSURE = value;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP workingPressure
        /// </summary>
        public decimal WorkingPressure
        {
            get { return cylinderData.WORKINGPRESSURE; }
            set
            {
                if (!value.Equals(cylinderData.WORKINGPRESSURE))
                {
                    cylinderData.WORKINGPRESSURE = value;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        ///  SAP actualTare
        /// </summary>
        public decimal ActualTare
        {
            get { return cylinderData.ACTUALTARE; }
            set
            {
                // The same value comparison applies to every decimal setter, so setting zero on a
                // field that is already zero does not raise PropertyChanged.
                if (!value.Equals(cylinderData.ACTUALTARE))
                {
                    cylinderData.ACTUALTARE = value;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP originalTare
        /// </summary>
        public decimal OriginalTare
        {
            get { return cylinderData.ORIGINALTARE; }
            set
            {
                if (!value.Equals(cylinderData.ORIGINALTARE))
                {
                    cylinderData.ORIGINALTARE = value;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP completeTare
        /// </summary>
        public decimal CompleteTare
        {
            get { return cylinderData.COMPLETETARE; }
            set
            {
                if (!value.Equals(cylinderData.COMPLETETARE))
                {
                    cylinderData.COMPLETETARE = value;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP waterCapaTh
        /// </summary>
        public decimal WaterCapaTh
        {
            get { return cylinderData.WATERCAPATH; }
            set
            {
                if (!value.Equals(cylinderData.WATERCAPATH))
                {
                    cylinderData.WATERCAPATH = value;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP waterCapa
        /// </summary>
        public decimal WaterCapa
        {
            get { return cylinderData.WATERCAPA; }
            set
            {
                if (!value.Equals(cylinderData.WATERCAPA))
                {
                    cylinderData.WATERCAPA = value;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP waterVolUnit
        /// </summary>
        public String WaterVolUnit
        {
            get { return cylinderData.WATERVOLUNIT; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.WATERVOLUNIT)))
                {
                    cylinderData.WATERVOLUNIT = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP weight
        /// </summary>
        public decimal Weight
        {
            get { return cylinderData.WEIGHT; }
            set
            {
                // Weight is paired with the unit held in Gewei. The setter changes the number only
                // and never the unit.
                if (!value.Equals(cylinderData.WEIGHT))
                {
                    cylinderData.WEIGHT = value;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP gewei
        /// </summary>
        public String Gewei
        {
            get { return cylinderData.GEWEI; }
            set
            {
                // Null becomes an empty string, which replaces the "KG" default from the
                // parameterless constructor.
                if (value == null || !(value.Equals(cylinderData.GEWEI)))
                {
                    cylinderData.GEWEI = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP height
        /// </summary>
        public String Height
        {
            get { return cylinderData.HEIGHT; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.HEIGHT)))
                {
                    cylinderData.HEIGHT = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP diameter
        /// </summary>
        public decimal Diameter
        {
            get { return cylinderData.DIAMETER; }
            set
            {
                // Diameter is a decimal, while Height is held as a string. Each follows its own
                // setter pattern.
                if (!value.Equals(cylinderData.DIAMETER))
                {
                    cylinderData.DIAMETER = value;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP thickness
        /// </summary>
        public decimal Thickness
        {
            get { return cylinderData.THICKNESS; }
            set
            {
                if (!value.Equals(cylinderData.THICKNESS))
                {
                    cylinderData.THICKNESS = value;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP cylmat
        /// </summary>
        public String Cylmat
        {
            get { return cylinderData.CYLMAT; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.CYLMAT)))
                {
                    cylinderData.CYLMAT = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP basePlate
        /// </summary>
        public String BasePlate
        {
            get { return cylinderData.BASEPLATE; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.BASEPLATE)))
                {
                    cylinderData.BASEPLATE = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP ogives
        /// </summary>
        public String Ogives
        {
            get { return cylinderData.OGIVES; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.OGIVES)))
                {
                    cylinderData.OGIVES = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP colorette
        /// </summary>
        public String Colorette
        {
            get { return cylinderData.COLERETTE; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.COLERETTE)))
                {
                    cylinderData.COLERETTE = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP regulation
        /// </summary>
        public String Regulation
        {
            get { return cylinderData.REGULATION; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.REGULATION)))
                {
                    cylinderData.REGULATION = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP frameSupplier
        /// </summary>
        public String FrameSupplier
        {
            get { return cylinderData.FRAMESUPPLIER; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.FRAMESUPPLIER)))
                {
                    cylinderData.FRAMESUPPLIER = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP manufBatch
        /// </summary>
        public String ManufBatch
        {
            get { return cylinderData.MANUFBATCH; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.MANUFBATCH)))
                {
                    cylinderData.MANUFBATCH = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP porousMassa
        /// </summary>
        public String PorousMassa
        {
            get { return cylinderData.POROUSMASSA; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.POROUSMASSA)))
                {
                    cylinderData.POROUSMASSA = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP testLocationId
        /// </summary>
        public String TestLocationId
        {
            get { return cylinderData.TESTLOCATIONID; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.TESTLOCATIONID)))
                {
                    cylinderData.TESTLOCATIONID = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP prctr
        /// </summary>
        public String Prctr
        {
            get { return cylinderData.PRCTR; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.PRCTR)))
                {
                    cylinderData.PRCTR = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP valveSerNumber
        /// </summary>
        public String ValveSerNumber
        {
            get { return cylinderData.VALVESERNUMBER; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.VALVESERNUMBER)))
                {
                    cylinderData.VALVESERNUMBER = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// SAP toxic
        /// </summary>
        public String Toxic
        {
            get { return cylinderData.TOXIC; }
            set
            {
                if (value == null || !(value.Equals(cylinderData.TOXIC)))
                {
                    cylinderData.TOXIC = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// Cylinder Bundle
        /// </summary>
        public Bundle Bundle
        {
            get { return bundle; }
            set
            {
                // The reference is always assigned, even when it is the same bundle. The barcode
                // goes through the BundleBarcode setter, so PropertyChanged is raised only if the
                // barcode text differs. A null bundle clears the barcode. The barcode is read once
                // here, so later changes to the bundle's own barcode are not mirrored.
                bundle = value;
                if (bundle == null)
                    BundleBarcode = string.Empty;
                else
                    BundleBarcode = bundle.Barcode;

            }
        }
        /// <summary>
        /// Cylinder Pallet
        /// </summary>
        public virtual Pallet Pallet
        {
            get { return pallet; }
            set
            {
                // Works like the Bundle setter. Assigning null detaches the pallet, which turns
                // IsPalletized false, and clears PalletBarcode through its change-tracked setter.
                pallet = value;
                if (pallet == null)
                    PalletBarcode = string.Empty;
                else
                    PalletBarcode = pallet.Barcode;
            }
        }
        /// <summary>
        /// Barcode of the cylinder pallet
        /// Approach for sql serialisation
        /// </summary>
        public String PalletBarcode
        {
            get { return palletBarcode; }
            set
            {
                // Setting the barcode directly does not attach or detach a Pallet object. The
                // barcode and the pallet reference can therefore differ until the Pallet setter is
                // used again.
                if (value == null || !(value.Equals(palletBarcode)))
                {
                    palletBarcode = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// Returns whether the container is a bundle.
        /// </summary>
        public bool IsBundle
        {
            // Fixed answers for this type: IsBundle and IsIceBin always return false, and
            // IsCylinder always returns true.
            get { return false; }
        }
        /// <summary>
        /// Returns whether the container is a cylinder.
        /// </summary>
        public bool IsCylinder
        {
            get { return true; }
        }
        /// <summary>
        /// Returns whether the container is a iceBin.
        /// </summary>
        public bool IsIceBin
        {
            get { return false; }
        }
        /// <summary>
        /// Barcode of the cylinder bundle
        /// Approach for sql serialisation
        /// </summary>
        public String BundleBarcode
        {
            get { return bundleBarcode; }
            set
            {
                // Same null-or-different rule as PalletBarcode. The Bundle setter depends on this
                // check to avoid flagging an unchanged barcode.
                if (value == null || !(value.Equals(bundleBarcode)))
                {
                    bundleBarcode = (value != null) ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        /// <summary>
        /// Checks whether the cylinder has been mapped from an existing cylinder
        /// </summary>
        public virtual bool IsMappedFromExistingCylinder
        {
            // True for any non-empty barcode, even whitespace, since only equality with the empty
            // string is tested.
            get { return !(mappedFromExistingCylinderBarcode.Equals(string.Empty)); }
        }
        /// <summary>
        /// Gets the barcode of the existing cylinder type, from which the cylinder is mapped
        /// </summary>
        public String MappedFromExistingCylinderBarcode
        {
            get { return mappedFromExistingCylinderBarcode; }
            // A plain assignment with no null handling and no PropertyChanged flag, unlike the
            // tracked setters above.
            set { mappedFromExistingCylinderBarcode = value; }
        }
        /// <summary>
        /// Check if the cylinder is palletized
        /// </summary>
        public bool IsPalletized
        {
            // Looks only at the pallet reference, not at PalletBarcode. A cylinder that has a
            // barcode but no Pallet object reports false.
            get { return pallet != null; }
        }

        /// <summary>
        /// Getter for the cylinder manufacturing date as DateTime.
        /// Necessary for sorting cylinder lists by manufacturing date.
        /// </summary>
        public DateTime ManufDateDT
        {
            get
            {
                try
                {
                    // Parsing goes through StringUtil.ConvertString2DateTime, the same helper
                    // MinShelfLifeUnderRunDate uses.
                    return StringUtil.ConvertString2DateTime(ManufDate);
                }
                catch
                {
                    // Any parse failure returns the current time. Cylinders with unparseable dates
                    // therefore sort as if made now, and the result changes from call to call.
                    return DateTime.Now;
                }
            }
        }
        /// <summary>
        /// Fillcounter number of cylinder
        /// </summary>
        public int FillCounter
        {
            get { return cylinderData.FILLCOUNTER; }
            // Writes straight to the record without comparing or flagging, so a changed fill
            // counter alone does not set PropertyChanged.
            set { cylinderData.FILLCOUNTER = value; }
        }

        /// <summary>
        /// Sets the undo data/flag for the current state of the container.
        /// </summary>
        public override void CloneUndoData()
        {
            // The base snapshot is taken first, then the pallet link is saved.
            base.CloneUndoData();

            // palletBarcode is only null if the copying constructor's empty default was bypassed,
            // since its setter never stores null.
            if (this.palletBarcode != null)
            {
                this.undoPalletBarcode = this.palletBarcode;
            }
            // If Pallet is null, undoPallet is left as it was. That is null on a new object or
            // after DeleteUndoData.
            if (this.Pallet != null)
            {
                this.undoPallet = this.Pallet;
            }
        }

        /// <summary>
        /// Delete undo data for container.
        /// </summary>
        public override void DeleteUndoData()
        {
            // Clears the base undo state first. The barcode is reset to empty rather than null, so
            // a later PerformUndo restores an empty barcode.
            base.DeleteUndoData();
            this.undoPalletBarcode = string.Empty;
            this.undoPallet = null;
        }


        /// <summary>
        /// Perform undo container.
        /// </summary>
        public override void PerformUndo()
        {
            // The base state is restored first. Then the fields are assigned directly, bypassing
            // the Pallet and PalletBarcode setters, so this step raises no PropertyChanged of its
            // own. The bundle link is not part of the undo snapshot and stays as it is.
            base.PerformUndo();
            this.pallet = this.undoPallet;
            // Null, for example when PerformUndo runs without a prior CloneUndoData, becomes an
            // empty barcode. This keeps palletBarcode non-null.
            this.palletBarcode = (this.undoPalletBarcode != null) ? this.undoPalletBarcode : string.Empty;
        }

        /// <summary>
        /// Sets the batch, order and status properties of the cylinder to initial values.
        /// </summary>
        public void SetEmpty()
        {
            // Values go through the setters, so each one that actually changes raises
            // PropertyChanged. BatchNumber is cleared with String.Empty, which its non-null-safe
            // setter needs. AufNr, PosNr and Status are inherited members, and Status is set to
            // the fixed code "01".
            this.BatchNumber = String.Empty;
            this.BestBeforeDate = String.Empty;
            this.AufNr = String.Empty;
            this.PosNr = string.Empty;
            this.Status = "01";
        }
    }
}
