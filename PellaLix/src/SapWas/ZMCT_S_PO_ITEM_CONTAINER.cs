using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_PO_ITEM_CONTAINER
    {

        private string bARCODEField;

        private string bATCHField;

        private string bESTBEFOREDATEField;

        private string mATNR_EMPTYField;

        private string mATNR_FULLField;

        private string mOVEMENTSTATUSField;

        private string pO_ITEMField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string BARCODE
        {
            get
            {
                return this.bARCODEField;
            }
            set
            {
                this.bARCODEField = value;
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
        public string BESTBEFOREDATE
        {
            get
            {
                return this.bESTBEFOREDATEField;
            }
            set
            {
                this.bESTBEFOREDATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public string MATNR_EMPTY
        {
            get
            {
                return this.mATNR_EMPTYField;
            }
            set
            {
                this.mATNR_EMPTYField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        public string MATNR_FULL
        {
            get
            {
                return this.mATNR_FULLField;
            }
            set
            {
                this.mATNR_FULLField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
        public string MOVEMENTSTATUS
        {
            get
            {
                return this.mOVEMENTSTATUSField;
            }
            set
            {
                this.mOVEMENTSTATUSField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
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
    }

}
