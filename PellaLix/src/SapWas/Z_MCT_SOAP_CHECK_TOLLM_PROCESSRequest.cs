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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_CHECK_TOLLM_PROCESS", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_CHECK_TOLLM_PROCESSRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_CONTAINERID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_MATNR;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_SESSIONID;

        public Z_MCT_SOAP_CHECK_TOLLM_PROCESSRequest()
        {
        }

        public Z_MCT_SOAP_CHECK_TOLLM_PROCESSRequest(string PI_CONTAINERID, string PI_MATNR, string PI_SESSIONID)
        {
            this.PI_CONTAINERID = PI_CONTAINERID;
            this.PI_MATNR = PI_MATNR;
            this.PI_SESSIONID = PI_SESSIONID;
        }
    }

}
