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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_PROCESS_ORDERResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_PROCESS_ORDERResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PE_BEST_BEFORE_DATE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_PROCESS_ORDER[] PT_PROCESS_ORDER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_PROCESS_ORDERResponse()
        {
        }

        public Z_MCT_SOAP_GET_PROCESS_ORDERResponse(string PE_BEST_BEFORE_DATE, ZMCT_S_PROCESS_ORDER[] PT_PROCESS_ORDER, BAPIRET2[] PT_RETURN)
        {
            this.PE_BEST_BEFORE_DATE = PE_BEST_BEFORE_DATE;
            this.PT_PROCESS_ORDER = PT_PROCESS_ORDER;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
