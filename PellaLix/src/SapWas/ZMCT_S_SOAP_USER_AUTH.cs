using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_SOAP_USER_AUTH
    {

        private string uSER_TRANSACTIONField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string USER_TRANSACTION
        {
            get
            {
                return this.uSER_TRANSACTIONField;
            }
            set
            {
                this.uSER_TRANSACTIONField = value;
            }
        }
    }

}
