using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_UNLOAD_DOC
    {

        private string dELIVERYNUMBERField;

        private string tOURNUMBERField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string DELIVERYNUMBER
        {
            get
            {
                return this.dELIVERYNUMBERField;
            }
            set
            {
                this.dELIVERYNUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string TOURNUMBER
        {
            get
            {
                return this.tOURNUMBERField;
            }
            set
            {
                this.tOURNUMBERField = value;
            }
        }
    }

}
