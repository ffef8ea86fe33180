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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_TIMESTAMPResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_TIMESTAMPResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PE_TIMESTAMP;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PE_SYSTEM_TIME;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_TIMESTAMPResponse()
        {
        }

        public Z_MCT_SOAP_GET_TIMESTAMPResponse(string PE_TIMESTAMP, string PE_SYSTEM_TIME, BAPIRET2[] PT_RETURN)
        {
            this.PE_TIMESTAMP = PE_TIMESTAMP;
            this.PE_SYSTEM_TIME = PE_SYSTEM_TIME;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
