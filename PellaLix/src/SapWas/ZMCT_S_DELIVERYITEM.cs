using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_DELIVERYITEM
    {

        private string bUKRSField;

        private string cHARGField;

        private string cONTAINERSTATUSField;

        private string cONTAINERTYPEField;

        private string dELIVERY_NUMBERField;

        private string iTEM_NUMBERField;

        private string iTEM_TYPEField;

        private string kDMATField;

        private string lGORTField;

        private string mATNRField;

        private decimal qUANTITY_ACTUALField;

        private bool qUANTITY_ACTUALFieldSpecified;

        private decimal qUANTITY_ORDEREDField;

        private bool qUANTITY_ORDEREDFieldSpecified;

        private string rECEIVING_PLANTField;

        private string rECEIVING_STORLOCField;

        private string tRACKEDField;

        private string uEPOSField;

        private string uNITField;

        private string uPDATEFLAGField;

        private string vGBELField;

        private string vGBEL_ACCOUNTField;

        private string vGPOSField;

        private string vGPOS_ACCOUNTField;

        private string wERKSField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        public string DELIVERY_NUMBER
        {
            get
            {
                return this.dELIVERY_NUMBERField;
            }
            set
            {
                this.dELIVERY_NUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
        public string ITEM_NUMBER
        {
            get
            {
                return this.iTEM_NUMBERField;
            }
            set
            {
                this.iTEM_NUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
        public string ITEM_TYPE
        {
            get
            {
                return this.iTEM_TYPEField;
            }
            set
            {
                this.iTEM_TYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
        public string KDMAT
        {
            get
            {
                return this.kDMATField;
            }
            set
            {
                this.kDMATField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 9)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 10)]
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

        [XmlIgnoreAttribute()]
        public bool QUANTITY_ACTUALSpecified
        {
            get
            {
                return this.qUANTITY_ACTUALFieldSpecified;
            }
            set
            {
                this.qUANTITY_ACTUALFieldSpecified = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 11)]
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

        [XmlIgnoreAttribute()]
        public bool QUANTITY_ORDEREDSpecified
        {
            get
            {
                return this.qUANTITY_ORDEREDFieldSpecified;
            }
            set
            {
                this.qUANTITY_ORDEREDFieldSpecified = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 12)]
        public string RECEIVING_PLANT
        {
            get
            {
                return this.rECEIVING_PLANTField;
            }
            set
            {
                this.rECEIVING_PLANTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 13)]
        public string RECEIVING_STORLOC
        {
            get
            {
                return this.rECEIVING_STORLOCField;
            }
            set
            {
                this.rECEIVING_STORLOCField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 14)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 15)]
        public string UEPOS
        {
            get
            {
                return this.uEPOSField;
            }
            set
            {
                this.uEPOSField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 16)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 17)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 18)]
        public string VGBEL
        {
            get
            {
                return this.vGBELField;
            }
            set
            {
                this.vGBELField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 19)]
        public string VGBEL_ACCOUNT
        {
            get
            {
                return this.vGBEL_ACCOUNTField;
            }
            set
            {
                this.vGBEL_ACCOUNTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 20)]
        public string VGPOS
        {
            get
            {
                return this.vGPOSField;
            }
            set
            {
                this.vGPOSField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 21)]
        public string VGPOS_ACCOUNT
        {
            get
            {
                return this.vGPOS_ACCOUNTField;
            }
            set
            {
                this.vGPOS_ACCOUNTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 22)]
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
