using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_INSPCHAR_VALUE
    {

        private string cHAR_ATTRField;

        private string cHAR_DESCRField;

        private string cHAR_TYPEField;

        private string cONTAINERNUMBField;

        private string dEFAULT_VALUEField;

        private string iNSPOPERField;

        private string lW_PLS_LMTField;

        private string lW_TOL_LMTField;

        private string mEAN_VALUEField;

        private string mEAS_UNITField;

        private string mSTR_CHARField;

        private string oBLIGATORYField;

        private string sINGLE_RESField;

        private string uP_PLS_LMTField;

        private string uP_TOL_LMTField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string CHAR_ATTR
        {
            get
            {
                return this.cHAR_ATTRField;
            }
            set
            {
                this.cHAR_ATTRField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string CHAR_DESCR
        {
            get
            {
                return this.cHAR_DESCRField;
            }
            set
            {
                this.cHAR_DESCRField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        public string CHAR_TYPE
        {
            get
            {
                return this.cHAR_TYPEField;
            }
            set
            {
                this.cHAR_TYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public string CONTAINERNUMB
        {
            get
            {
                return this.cONTAINERNUMBField;
            }
            set
            {
                this.cONTAINERNUMBField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        public string DEFAULT_VALUE
        {
            get
            {
                return this.dEFAULT_VALUEField;
            }
            set
            {
                this.dEFAULT_VALUEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
        public string INSPOPER
        {
            get
            {
                return this.iNSPOPERField;
            }
            set
            {
                this.iNSPOPERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
        public string LW_PLS_LMT
        {
            get
            {
                return this.lW_PLS_LMTField;
            }
            set
            {
                this.lW_PLS_LMTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
        public string LW_TOL_LMT
        {
            get
            {
                return this.lW_TOL_LMTField;
            }
            set
            {
                this.lW_TOL_LMTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
        public string MEAN_VALUE
        {
            get
            {
                return this.mEAN_VALUEField;
            }
            set
            {
                this.mEAN_VALUEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 9)]
        public string MEAS_UNIT
        {
            get
            {
                return this.mEAS_UNITField;
            }
            set
            {
                this.mEAS_UNITField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 10)]
        public string MSTR_CHAR
        {
            get
            {
                return this.mSTR_CHARField;
            }
            set
            {
                this.mSTR_CHARField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 11)]
        public string OBLIGATORY
        {
            get
            {
                return this.oBLIGATORYField;
            }
            set
            {
                this.oBLIGATORYField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 12)]
        public string SINGLE_RES
        {
            get
            {
                return this.sINGLE_RESField;
            }
            set
            {
                this.sINGLE_RESField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 13)]
        public string UP_PLS_LMT
        {
            get
            {
                return this.uP_PLS_LMTField;
            }
            set
            {
                this.uP_PLS_LMTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 14)]
        public string UP_TOL_LMT
        {
            get
            {
                return this.uP_TOL_LMTField;
            }
            set
            {
                this.uP_TOL_LMTField = value;
            }
        }
    }

}
