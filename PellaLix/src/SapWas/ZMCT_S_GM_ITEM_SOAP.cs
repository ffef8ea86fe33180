using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_GM_ITEM_SOAP
    {

        private string bATCHField;

        private string cONTAINERSTATUSField;

        private string cORRESPONDING_MATNRField;

        private string cOSTCENTERField;

        private decimal eNTRY_QNTField;

        private string eNTRY_UOMField;

        private string gL_ACCOUNTField;

        private string iTEM_NUMBERField;

        private string mATERIALField;

        private string mOVE_MATField;

        private string mOVE_PLANTField;

        private string mOVE_STLOCField;

        private string mOVE_TYPEField;

        private string oRDERIDField;

        private string pLANTField;

        private string s_ORD_ITEMField;

        private string sALES_ORDField;

        private string sPEC_STOCKField;

        private string sTCK_TYPEField;

        private string sTGE_LOCField;

        private string uPDATEFLAGField;

        private string vENDORField;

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
        public string CORRESPONDING_MATNR
        {
            get
            {
                return this.cORRESPONDING_MATNRField;
            }
            set
            {
                this.cORRESPONDING_MATNRField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public string COSTCENTER
        {
            get
            {
                return this.cOSTCENTERField;
            }
            set
            {
                this.cOSTCENTERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        public decimal ENTRY_QNT
        {
            get
            {
                return this.eNTRY_QNTField;
            }
            set
            {
                this.eNTRY_QNTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
        public string ENTRY_UOM
        {
            get
            {
                return this.eNTRY_UOMField;
            }
            set
            {
                this.eNTRY_UOMField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
        public string GL_ACCOUNT
        {
            get
            {
                return this.gL_ACCOUNTField;
            }
            set
            {
                this.gL_ACCOUNTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 9)]
        public string MOVE_MAT
        {
            get
            {
                return this.mOVE_MATField;
            }
            set
            {
                this.mOVE_MATField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 10)]
        public string MOVE_PLANT
        {
            get
            {
                return this.mOVE_PLANTField;
            }
            set
            {
                this.mOVE_PLANTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 11)]
        public string MOVE_STLOC
        {
            get
            {
                return this.mOVE_STLOCField;
            }
            set
            {
                this.mOVE_STLOCField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 12)]
        public string MOVE_TYPE
        {
            get
            {
                return this.mOVE_TYPEField;
            }
            set
            {
                this.mOVE_TYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 13)]
        public string ORDERID
        {
            get
            {
                return this.oRDERIDField;
            }
            set
            {
                this.oRDERIDField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 14)]
        public string PLANT
        {
            get
            {
                return this.pLANTField;
            }
            set
            {
                this.pLANTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 15)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 16)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 17)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 18)]
        public string STCK_TYPE
        {
            get
            {
                return this.sTCK_TYPEField;
            }
            set
            {
                this.sTCK_TYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 19)]
        public string STGE_LOC
        {
            get
            {
                return this.sTGE_LOCField;
            }
            set
            {
                this.sTGE_LOCField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 20)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 21)]
        public string VENDOR
        {
            get
            {
                return this.vENDORField;
            }
            set
            {
                this.vENDORField = value;
            }
        }
    }

}
