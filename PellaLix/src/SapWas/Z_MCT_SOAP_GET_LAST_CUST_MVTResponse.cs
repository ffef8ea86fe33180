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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_LAST_CUST_MVTResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_LAST_CUST_MVTResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public ZMCT_MOVEMENT PE_MOVEMENT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_LAST_CUST_MVTResponse()
        {
        }

        public Z_MCT_SOAP_GET_LAST_CUST_MVTResponse(ZMCT_MOVEMENT PE_MOVEMENT, BAPIRET2[] PT_RETURN)
        {
            this.PE_MOVEMENT = PE_MOVEMENT;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
