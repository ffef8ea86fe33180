using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_GM_ITEM_CONTAINER
    {

        private string bARCODEField;

        private string iTEM_NUMBERField;

        private string mOVEMENTSTATUSField;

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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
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
    }

}
