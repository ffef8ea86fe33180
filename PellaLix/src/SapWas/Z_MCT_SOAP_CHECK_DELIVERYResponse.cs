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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_CHECK_DELIVERYResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_CHECK_DELIVERYResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PE_RESULT;

        public Z_MCT_SOAP_CHECK_DELIVERYResponse()
        {
        }

        public Z_MCT_SOAP_CHECK_DELIVERYResponse(string PE_RESULT)
        {
            this.PE_RESULT = PE_RESULT;
        }
    }

}
