using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_PO_ITEM
    {

        private string cHARGField;

        private string cONTAINERSTATUSField;

        private string eVEREField;

        private string eVERSField;

        private string eXPIREDATEField;

        private string lGORTField;

        private string mATNRField;

        private string pO_ITEMField;

        private string pO_NUMBERField;

        private decimal qUANTITY_ACTUALField;

        private decimal qUANTITY_ORDEREDField;

        private string s_ORD_ITEMField;

        private string sALES_ORDField;

        private string sHORT_TEXTField;

        private string sTOCKTYPEField;

        private string uNITField;

        private string uPDATEFLAGField;

        private string wERKSField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string CHARG
        {
            get
            {
                return this.cHARGField;
            }
            set
            {
                this.cHARGField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string CONTAINERSTATUS
        {
            get
            {
                return this.cONTAINERSTATUSField;
            }
            set
            {
                this.cONTAINERSTATUSField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        public string EVERE
        {
            get
            {
                return this.eVEREField;
            }
            set
            {
                this.eVEREField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public string EVERS
        {
            get
            {
                return this.eVERSField;
            }
            set
            {
                this.eVERSField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        public string EXPIREDATE
        {
            get
            {
                return this.eXPIREDATEField;
            }
            set
            {
                this.eXPIREDATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
        public string LGORT
        {
            get
            {
                return this.lGORTField;
            }
            set
            {
                this.lGORTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
        public string MATNR
        {
            get
            {
                return this.mATNRField;
            }
            set
            {
                this.mATNRField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
        public string PO_ITEM
        {
            get
            {
                return this.pO_ITEMField;
            }
            set
            {
                this.pO_ITEMField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
        public string PO_NUMBER
        {
            get
            {
                return this.pO_NUMBERField;
            }
            set
            {
                this.pO_NUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 9)]
        public decimal QUANTITY_ACTUAL
        {
            get
            {
                return this.qUANTITY_ACTUALField;
            }
            set
            {
                this.qUANTITY_ACTUALField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 10)]
        public decimal QUANTITY_ORDERED
        {
            get
            {
                return this.qUANTITY_ORDEREDField;
            }
            set
            {
                this.qUANTITY_ORDEREDField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 11)]
        public string S_ORD_ITEM
        {
            get
            {
                return this.s_ORD_ITEMField;
            }
            set
            {
                this.s_ORD_ITEMField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 12)]
        public string SALES_ORD
        {
            get
            {
                return this.sALES_ORDField;
            }
            set
            {
                this.sALES_ORDField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 13)]
        public string SHORT_TEXT
        {
            get
            {
                return this.sHORT_TEXTField;
            }
            set
            {
                this.sHORT_TEXTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 14)]
        public string STOCKTYPE
        {
            get
            {
                return this.sTOCKTYPEField;
            }
            set
            {
                this.sTOCKTYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 15)]
        public string UNIT
        {
            get
            {
                return this.uNITField;
            }
            set
            {
                this.uNITField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 16)]
        public string UPDATEFLAG
        {
            get
            {
                return this.uPDATEFLAGField;
            }
            set
            {
                this.uPDATEFLAGField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 17)]
        public string WERKS
        {
            get
            {
                return this.wERKSField;
            }
            set
            {
                this.wERKSField = value;
            }
        }
    }

}
