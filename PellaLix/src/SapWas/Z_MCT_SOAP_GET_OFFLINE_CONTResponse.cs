using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;

namespace SapWas
{

    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_OFFLINE_CONTResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_OFFLINE_CONTResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_OFFLINE_CONTAINER[] PT_OFFLINE_CONTAINER;

        public Z_MCT_SOAP_GET_OFFLINE_CONTResponse()
        {
        }

        public Z_MCT_SOAP_GET_OFFLINE_CONTResponse(ZMCT_S_OFFLINE_CONTAINER[] PT_OFFLINE_CONTAINER)
        {
            this.PT_OFFLINE_CONTAINER = PT_OFFLINE_CONTAINER;
        }
    }

}
