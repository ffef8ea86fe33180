/*
 * Wraps one ZMCT_S_MDM_SCREENCONFIG row that names a field and carries its Visibility and
 * Mandatory values, reading and writing them through to the row. The static properties return
 * fixed key strings held in private constants and are the only public way to read those keys. A
 * row's FieldName can be compared with them to tell which field it configures.
 */
using SapWas;

namespace Vallalor.Babel.BO
{
    public class MdmScreenConfig
    {
        /// <summary>
        /// Getters over the private constants declared below. The key text is not always the
        /// property name upper-cased: PorousMass returns "POROUSMASSA". Read the exact key through
        /// these getters rather than retyping a literal.
        /// </summary>
        public static string Barcode { get { return barcode; } }
        public static string ProductNumber { get { return productNumber; } }
        public static string ProductDescription { get { return productDescription; } }
        public static string ContainerNumb { get { return containerNumb; } }
        public static string CustomerNumber { get { return customerNumber; } }
        public static string ManufacturerId { get { return manufacturerId; } }
        public static string NextImpDate { get { return nextImpDate; } }
        public static string StampedFor { get { return stampedFor; } }
        public static string MaxCylQty { get { return maxCylQty; } }

        /// <summary>
        /// Second group of the same kind; each getter returns its constant unchanged, and there are
        /// no setters.
        /// </summary>
        public static string ActualTare { get { return actualTare; } }
        public static string CertifNumber { get { return certifNumber; } }
        public static string CleanDate { get { return cleanDate; } }
        public static string CompleteTare { get { return completeTare; } }
        public static string ManufBatch { get { return manufBatch; } }
        public static string ManufCylNumber { get { return manufCylNumber; } }
        public static string ManufDate { get { return manufDate; } }
        public static string OriginCode { get { return originCode; } }
        public static string TestPressure { get { return testPressure; } }
        public static string TextOnCyl { get { return textOnCyl; } }
        public static string WaterCapa { get { return waterCapa; } }
        public static string Weight { get { return weight; } }
        public static string WorkingPressure { get { return workingPressure; } }
        public static string Valvesernumber { get { return valvesernumber; } }
        public static string PorousMass { get { return porousMass; } }

        /// <summary>
        /// The wrapped row. Both constructors assign it, so the instance properties always have a
        /// row to read.
        /// </summary>
        private ZMCT_S_MDM_SCREENCONFIG screenConfig;
        private const string actualTare = "ACTUALTARE";
        private const string certifNumber = "CERTIFNUMBER";
        private const string cleanDate = "CLEANDATE";
        private const string completeTare = "COMPLETETARE";
        private const string containerNumb = "CONTAINERNUMB";
        private const string manufBatch = "MANUFBATCH";
        private const string manufCylNumber = "MANUFCYLNUMBER";
        private const string manufDate = "MANUFDATE";
        private const string originCode = "ORIGINCODE";
        private const string testPressure = "TESTPRESSURE";
        private const string textOnCyl = "TEXTONCYL";
        private const string waterCapa = "WATERCAPA";
        private const string weight = "WEIGHT";
        private const string workingPressure = "WORKINGPRESSURE";
        private const string valvesernumber = "VALVESERNUMBER";
        private const string porousMass = "POROUSMASSA";
        private const string barcode = "BARCODE";
        private const string productNumber = "PRODUCTNUMBER";
        private const string productDescription = "PRODUCTDESCRIPTION";
        private const string customerNumber = "CUSTOMERNUMBER";
        private const string manufacturerId = "MANUFACTURERID";
        private const string nextImpDate = "NEXTIMPDATE";
        private const string stampedFor = "STAMPEDFOR";
        private const string maxCylQty = "MAXCYLQTY";
        
        /// <summary>
        /// Starts from a new, unfilled row.
        /// </summary>
        public MdmScreenConfig()
        {
            screenConfig = new ZMCT_S_MDM_SCREENCONFIG();
        }

        /// <summary>
        /// Keeps the given row as it is; the properties then read and write that row.
        /// </summary>
        public MdmScreenConfig(ZMCT_S_MDM_SCREENCONFIG screenConfig)
        {
            this.screenConfig = screenConfig;
        }

        /// <summary>
        /// FieldName, Visibility and Mandatory pass straight through to the row with no checks,
        /// conversion or interpretation in this class.
        /// </summary>
        public string FieldName
        {
            get { return screenConfig.FIELDNAME; }
            set { screenConfig.FIELDNAME = value; }
        }

        public string Visibility
        {
            get { return screenConfig.VISIBILITY; }
            set { screenConfig.VISIBILITY = value; }
        }

        public string Mandatory
        {
            get { return screenConfig.MANDATORY; }
            set { screenConfig.MANDATORY = value; }
        }

    }
}
