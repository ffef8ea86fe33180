using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_PRODUCT
    {

        private string aNALYSISTYPEField;

        private string bATCHField;

        private decimal bESTBEFOREField;

        private decimal bRGEWField;

        private string bUKRSField;

        private string bWTTYField;

        private string cONFIGURABLEField;

        private string cONTAINERTYPEField;

        private string cUSTOMEROWNEDField;

        private string iPRKZField;

        private decimal mHDRZField;

        private string mVGR4Field;

        private string pRODUCTNUMBERField;

        private string pRODUCTTYPEField;

        private string sALESUNITField;

        private string sPARTField;

        private string tRACKEDField;

        private string vOLEHField;

        private decimal vOLUMField;

        private string zZ_FILL_PRESSUREField;

        private string zZ_MASEGField;

        private decimal zZ_PRESSField;

        private string zZ_PRODUField;

        private string zZ_QUALIField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string ANALYSISTYPE
        {
            get
            {
                return this.aNALYSISTYPEField;
            }
            set
            {
                this.aNALYSISTYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string BATCH
        {
            get
            {
                return this.bATCHField;
            }
            set
            {
                this.bATCHField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        public decimal BESTBEFORE
        {
            get
            {
                return this.bESTBEFOREField;
            }
            set
            {
                this.bESTBEFOREField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public decimal BRGEW
        {
            get
            {
                return this.bRGEWField;
            }
            set
            {
                this.bRGEWField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        public string BUKRS
        {
            get
            {
                return this.bUKRSField;
            }
            set
            {
                this.bUKRSField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
        public string BWTTY
        {
            get
            {
                return this.bWTTYField;
            }
            set
            {
                this.bWTTYField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
        public string CONFIGURABLE
        {
            get
            {
                return this.cONFIGURABLEField;
            }
            set
            {
                this.cONFIGURABLEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
        public string CONTAINERTYPE
        {
            get
            {
                return this.cONTAINERTYPEField;
            }
            set
            {
                this.cONTAINERTYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
        public string CUSTOMEROWNED
        {
            get
            {
                return this.cUSTOMEROWNEDField;
            }
            set
            {
                this.cUSTOMEROWNEDField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 9)]
        public string IPRKZ
        {
            get
            {
                return this.iPRKZField;
            }
            set
            {
                this.iPRKZField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 10)]
        public decimal MHDRZ
        {
            get
            {
                return this.mHDRZField;
            }
            set
            {
                this.mHDRZField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 11)]
        public string MVGR4
        {
            get
            {
                return this.mVGR4Field;
            }
            set
            {
                this.mVGR4Field = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 12)]
        public string PRODUCTNUMBER
        {
            get
            {
                return this.pRODUCTNUMBERField;
            }
            set
            {
                this.pRODUCTNUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 13)]
        public string PRODUCTTYPE
        {
            get
            {
                return this.pRODUCTTYPEField;
            }
            set
            {
                this.pRODUCTTYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 14)]
        public string SALESUNIT
        {
            get
            {
                return this.sALESUNITField;
            }
            set
            {
                this.sALESUNITField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 15)]
        public string SPART
        {
            get
            {
                return this.sPARTField;
            }
            set
            {
                this.sPARTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 16)]
        public string TRACKED
        {
            get
            {
                return this.tRACKEDField;
            }
            set
            {
                this.tRACKEDField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 17)]
        public string VOLEH
        {
            get
            {
                return this.vOLEHField;
            }
            set
            {
                this.vOLEHField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 18)]
        public decimal VOLUM
        {
            get
            {
                return this.vOLUMField;
            }
            set
            {
                this.vOLUMField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 19)]
        public string ZZ_FILL_PRESSURE
        {
            get
            {
                return this.zZ_FILL_PRESSUREField;
            }
            set
            {
                this.zZ_FILL_PRESSUREField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 20)]
        public string ZZ_MASEG
        {
            get
            {
                return this.zZ_MASEGField;
            }
            set
            {
                this.zZ_MASEGField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 21)]
        public decimal ZZ_PRESS
        {
            get
            {
                return this.zZ_PRESSField;
            }
            set
            {
                this.zZ_PRESSField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 22)]
        public string ZZ_PRODU
        {
            get
            {
                return this.zZ_PRODUField;
            }
            set
            {
                this.zZ_PRODUField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 23)]
        public string ZZ_QUALI
        {
            get
            {
                return this.zZ_QUALIField;
            }
            set
            {
                this.zZ_QUALIField = value;
            }
        }
    }

}
