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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_COMPLETE_CONT_LISTResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_COMPLETE_CONT_LISTResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PE_CONTAINER_LIST_ID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CONT_IDENTIFICATION[] PT_CONT_IDENTIFICATION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_COMPLETE_CONT_LISTResponse()
        {
        }

        public Z_MCT_SOAP_COMPLETE_CONT_LISTResponse(string PE_CONTAINER_LIST_ID, ZMCT_S_CONT_IDENTIFICATION[] PT_CONT_IDENTIFICATION, BAPIRET2[] PT_RETURN)
        {
            this.PE_CONTAINER_LIST_ID = PE_CONTAINER_LIST_ID;
            this.PT_CONT_IDENTIFICATION = PT_CONT_IDENTIFICATION;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
