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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_COMPLETE_TESTING", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_COMPLETE_TESTINGRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_CERT_NUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_CONTAINERID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_NEXT_IMP_DATE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_SELL_TO_CUSTOMER_FLAG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        public string PI_ACTION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_CONTAINER_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 7)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_TESTING_RETURN;

        public Z_MCT_SOAP_COMPLETE_TESTINGRequest()
        {
        }

        public Z_MCT_SOAP_COMPLETE_TESTINGRequest(string PI_CERT_NUMBER, string PI_CONTAINERID, string PI_NEXT_IMP_DATE, string PI_SELL_TO_CUSTOMER_FLAG, string PI_SESSIONID, string PI_ACTION, BAPIRET2[] PT_CONTAINER_RETURN, BAPIRET2[] PT_TESTING_RETURN)
        {
            this.PI_CERT_NUMBER = PI_CERT_NUMBER;
            this.PI_CONTAINERID = PI_CONTAINERID;
            this.PI_NEXT_IMP_DATE = PI_NEXT_IMP_DATE;
            this.PI_SELL_TO_CUSTOMER_FLAG = PI_SELL_TO_CUSTOMER_FLAG;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PI_ACTION = PI_ACTION;
            this.PT_CONTAINER_RETURN = PT_CONTAINER_RETURN;
            this.PT_TESTING_RETURN = PT_TESTING_RETURN;
        }
    }

}
