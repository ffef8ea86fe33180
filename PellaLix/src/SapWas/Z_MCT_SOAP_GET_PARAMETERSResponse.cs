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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_PARAMETERSResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_PARAMETERSResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_PARAMETER_CLIENT[] PT_PARAMETER_CLIENT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_PARAM_IDENTIFICATION[] PT_PARAM_IDENTIFICATION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_PARAMETERSResponse()
        {
        }

        public Z_MCT_SOAP_GET_PARAMETERSResponse(ZMCT_S_PARAMETER_CLIENT[] PT_PARAMETER_CLIENT, ZMCT_S_PARAM_IDENTIFICATION[] PT_PARAM_IDENTIFICATION, BAPIRET2[] PT_RETURN)
        {
            this.PT_PARAMETER_CLIENT = PT_PARAMETER_CLIENT;
            this.PT_PARAM_IDENTIFICATION = PT_PARAM_IDENTIFICATION;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
