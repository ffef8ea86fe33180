using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_INVENTORYITEM
    {

        private string bATCHField;

        private string cONTAINERSTATUSField;

        private string iTEMField;

        private string mATERIALField;

        private string pHYSINVENTORYField;

        private decimal qUANTITYField;

        private string s_ORD_ITEMField;

        private string sALES_ORDField;

        private string sPEC_STOCKField;

        private string sTOCK_TYPEField;

        private string zERO_COUNTField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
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
        public string ITEM
        {
            get
            {
                return this.iTEMField;
            }
            set
            {
                this.iTEMField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public string MATERIAL
        {
            get
            {
                return this.mATERIALField;
            }
            set
            {
                this.mATERIALField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        public string PHYSINVENTORY
        {
            get
            {
                return this.pHYSINVENTORYField;
            }
            set
            {
                this.pHYSINVENTORYField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
        public string SPEC_STOCK
        {
            get
            {
                return this.sPEC_STOCKField;
            }
            set
            {
                this.sPEC_STOCKField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 9)]
        public string STOCK_TYPE
        {
            get
            {
                return this.sTOCK_TYPEField;
            }
            set
            {
                this.sTOCK_TYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 10)]
        public string ZERO_COUNT
        {
            get
            {
                return this.zERO_COUNTField;
            }
            set
            {
                this.zERO_COUNTField = value;
            }
        }
    }

}
