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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_SET_CONTAINER_MSGResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_SET_CONTAINER_MSGResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PE_MESSAGE_ID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_SET_CONTAINER_MSGResponse()
        {
        }

        public Z_MCT_SOAP_SET_CONTAINER_MSGResponse(string PE_MESSAGE_ID, BAPIRET2[] PT_RETURN)
        {
            this.PE_MESSAGE_ID = PE_MESSAGE_ID;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
