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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_SET_TESTING_DATEResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_SET_TESTING_DATEResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CONT_IDENTIFICATION[] PT_CONT_IDENTIFICATION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_SET_TESTING_DATEResponse()
        {
        }

        public Z_MCT_SOAP_SET_TESTING_DATEResponse(ZMCT_S_CONT_IDENTIFICATION[] PT_CONT_IDENTIFICATION, BAPIRET2[] PT_RETURN)
        {
            this.PT_CONT_IDENTIFICATION = PT_CONT_IDENTIFICATION;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
