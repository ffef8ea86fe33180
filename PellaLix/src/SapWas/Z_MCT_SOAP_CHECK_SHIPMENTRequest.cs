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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_CHECK_SHIPMENT", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_CHECK_SHIPMENTRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_ACTIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_SHIPMENT_NUMBER;

        public Z_MCT_SOAP_CHECK_SHIPMENTRequest()
        {
        }

        public Z_MCT_SOAP_CHECK_SHIPMENTRequest(string PI_ACTIONID, string PI_SESSIONID, string PI_SHIPMENT_NUMBER)
        {
            this.PI_ACTIONID = PI_ACTIONID;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PI_SHIPMENT_NUMBER = PI_SHIPMENT_NUMBER;
        }
    }

}
