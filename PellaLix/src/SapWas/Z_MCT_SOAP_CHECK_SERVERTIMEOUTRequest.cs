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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_CHECK_SERVERTIMEOUT", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_CHECK_SERVERTIMEOUTRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public decimal PI_SECONDS_TO_WAIT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_WAIT_FOR_ERP;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_CHECK_SERVERTIMEOUTRequest()
        {
        }

        public Z_MCT_SOAP_CHECK_SERVERTIMEOUTRequest(decimal PI_SECONDS_TO_WAIT, string PI_WAIT_FOR_ERP, BAPIRET2[] PT_RETURN)
        {
            this.PI_SECONDS_TO_WAIT = PI_SECONDS_TO_WAIT;
            this.PI_WAIT_FOR_ERP = PI_WAIT_FOR_ERP;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
