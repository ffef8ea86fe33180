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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_COMPLETE_TESTINGResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_COMPLETE_TESTINGResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_CONTAINER_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_TESTING_RETURN;

        public Z_MCT_SOAP_COMPLETE_TESTINGResponse()
        {
        }

        public Z_MCT_SOAP_COMPLETE_TESTINGResponse(BAPIRET2[] PT_CONTAINER_RETURN, BAPIRET2[] PT_TESTING_RETURN)
        {
            this.PT_CONTAINER_RETURN = PT_CONTAINER_RETURN;
            this.PT_TESTING_RETURN = PT_TESTING_RETURN;
        }
    }

}
