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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_CHECK_DELIVERY", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_CHECK_DELIVERYRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_ACTIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_DELIVERY_NUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_SESSIONID;

        public Z_MCT_SOAP_CHECK_DELIVERYRequest()
        {
        }

        public Z_MCT_SOAP_CHECK_DELIVERYRequest(string PI_ACTIONID, string PI_DELIVERY_NUMBER, string PI_SESSIONID)
        {
            this.PI_ACTIONID = PI_ACTIONID;
            this.PI_DELIVERY_NUMBER = PI_DELIVERY_NUMBER;
            this.PI_SESSIONID = PI_SESSIONID;
        }
    }

}
