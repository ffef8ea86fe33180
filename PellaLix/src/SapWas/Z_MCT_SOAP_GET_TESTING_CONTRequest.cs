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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_TESTING_CONT", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_TESTING_CONTRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_TESTING_CONT_DATA[] PT_TESTING_CONT_DATA;

        public Z_MCT_SOAP_GET_TESTING_CONTRequest()
        {
        }

        public Z_MCT_SOAP_GET_TESTING_CONTRequest(string PI_SESSIONID, BAPIRET2[] PT_RETURN, ZMCT_S_TESTING_CONT_DATA[] PT_TESTING_CONT_DATA)
        {
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_RETURN = PT_RETURN;
            this.PT_TESTING_CONT_DATA = PT_TESTING_CONT_DATA;
        }
    }

}
