using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_LIST_CONFIG
    {

        private string bOLD_TEXTField;

        private string cOMPANYCODEField;

        private string eXTRALOADField;

        private string iTEM_INFOField;

        private decimal iTEMTYPEField;

        private string mANDTField;

        private string mATERIAL_DESCField;

        private decimal qUANTITY_ACTUALField;

        private decimal qUANTITY_ORDEREDField;

        private decimal qUANTITY_UNITField;

        private string sORTINGTYPEField;

        private decimal sTATUSField;

        private decimal sTOCKTYPEField;

        private decimal sTORAGELOCField;

        private string tCODEField;

        private decimal vOLUMEField;

        private decimal vOLUME_UNITField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string BOLD_TEXT
        {
            get
            {
                return this.bOLD_TEXTField;
            }
            set
            {
                this.bOLD_TEXTField = value;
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
        public string EXTRALOAD
        {
            get
            {
                return this.eXTRALOADField;
            }
            set
            {
                this.eXTRALOADField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public string ITEM_INFO
        {
            get
            {
                return this.iTEM_INFOField;
            }
            set
            {
                this.iTEM_INFOField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        public decimal ITEMTYPE
        {
            get
            {
                return this.iTEMTYPEField;
            }
            set
            {
                this.iTEMTYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
        public string MANDT
        {
            get
            {
                return this.mANDTField;
            }
            set
            {
                this.mANDTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
        public string MATERIAL_DESC
        {
            get
            {
                return this.mATERIAL_DESCField;
            }
            set
            {
                this.mATERIAL_DESCField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 9)]
        public decimal QUANTITY_UNIT
        {
            get
            {
                return this.qUANTITY_UNITField;
            }
            set
            {
                this.qUANTITY_UNITField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 10)]
        public string SORTINGTYPE
        {
            get
            {
                return this.sORTINGTYPEField;
            }
            set
            {
                this.sORTINGTYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 11)]
        public decimal STATUS
        {
            get
            {
                return this.sTATUSField;
            }
            set
            {
                this.sTATUSField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 12)]
        public decimal STOCKTYPE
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 13)]
        public decimal STORAGELOC
        {
            get
            {
                return this.sTORAGELOCField;
            }
            set
            {
                this.sTORAGELOCField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 14)]
        public string TCODE
        {
            get
            {
                return this.tCODEField;
            }
            set
            {
                this.tCODEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 15)]
        public decimal VOLUME
        {
            get
            {
                return this.vOLUMEField;
            }
            set
            {
                this.vOLUMEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 16)]
        public decimal VOLUME_UNIT
        {
            get
            {
                return this.vOLUME_UNITField;
            }
            set
            {
                this.vOLUME_UNITField = value;
            }
        }
    }

}
