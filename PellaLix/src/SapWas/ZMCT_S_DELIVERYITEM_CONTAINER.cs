using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_DELIVERYITEM_CONTAINER
    {

        private string bARCODEField;

        private string bATCHField;

        private string cLAIMLABELField;

        private string dELIVERY_NUMBERField;

        private string iTEM_NUMBERField;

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
        public string CLAIMLABEL
        {
            get
            {
                return this.cLAIMLABELField;
            }
            set
            {
                this.cLAIMLABELField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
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
    }

}
