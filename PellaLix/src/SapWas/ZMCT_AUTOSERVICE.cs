using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_AUTOSERVICE
    {

        private string aDD_FLAGField;

        private string cOMPANYCODEField;

        private string cONTAINERSTATUSField;

        private string cONTAINERTYPEField;

        private string dELIVERY_TYPEField;

        private string iTEM_FLAGField;

        private string iTEM_QTY_FLAGField;

        private string mATNR_CONTROLField;

        private string mATNR_SERVICEField;

        private string mOVETYPE_ACTIONField;

        private string mOVETYPE_CONTROLField;

        private string oFFLINE_FLAGField;

        private string pRESENT_FLAGField;

        private string pRIORITYField;

        private decimal qUANTITYField;

        private string uNITField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string ADD_FLAG
        {
            get
            {
                return this.aDD_FLAGField;
            }
            set
            {
                this.aDD_FLAGField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string COMPANYCODE
        {
            get
            {
                return this.cOMPANYCODEField;
            }
            set
            {
                this.cOMPANYCODEField = value;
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
        public string DELIVERY_TYPE
        {
            get
            {
                return this.dELIVERY_TYPEField;
            }
            set
            {
                this.dELIVERY_TYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
        public string ITEM_FLAG
        {
            get
            {
                return this.iTEM_FLAGField;
            }
            set
            {
                this.iTEM_FLAGField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
        public string ITEM_QTY_FLAG
        {
            get
            {
                return this.iTEM_QTY_FLAGField;
            }
            set
            {
                this.iTEM_QTY_FLAGField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
        public string MATNR_CONTROL
        {
            get
            {
                return this.mATNR_CONTROLField;
            }
            set
            {
                this.mATNR_CONTROLField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
        public string MATNR_SERVICE
        {
            get
            {
                return this.mATNR_SERVICEField;
            }
            set
            {
                this.mATNR_SERVICEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 9)]
        public string MOVETYPE_ACTION
        {
            get
            {
                return this.mOVETYPE_ACTIONField;
            }
            set
            {
                this.mOVETYPE_ACTIONField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 10)]
        public string MOVETYPE_CONTROL
        {
            get
            {
                return this.mOVETYPE_CONTROLField;
            }
            set
            {
                this.mOVETYPE_CONTROLField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 11)]
        public string OFFLINE_FLAG
        {
            get
            {
                return this.oFFLINE_FLAGField;
            }
            set
            {
                this.oFFLINE_FLAGField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 12)]
        public string PRESENT_FLAG
        {
            get
            {
                return this.pRESENT_FLAGField;
            }
            set
            {
                this.pRESENT_FLAGField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 13)]
        public string PRIORITY
        {
            get
            {
                return this.pRIORITYField;
            }
            set
            {
                this.pRIORITYField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 14)]
        public decimal QUANTITY
        {
            get
            {
                return this.qUANTITYField;
            }
            set
            {
                this.qUANTITYField = value;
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
    }

}
