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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_LIMS_DOCUMENT", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_LIMS_DOCUMENTRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_ORDER_NUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_SALES_ITEM;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_SALES_ORDER_NUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_PROCESS_ORDER[] PT_PROCESS_ORDER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_LIMS_DOCUMENTRequest()
        {
        }

        public Z_MCT_SOAP_GET_LIMS_DOCUMENTRequest(string PI_ORDER_NUMBER, string PI_SALES_ITEM, string PI_SALES_ORDER_NUMBER, string PI_SESSIONID, ZMCT_S_PROCESS_ORDER[] PT_PROCESS_ORDER, BAPIRET2[] PT_RETURN)
        {
            this.PI_ORDER_NUMBER = PI_ORDER_NUMBER;
            this.PI_SALES_ITEM = PI_SALES_ITEM;
            this.PI_SALES_ORDER_NUMBER = PI_SALES_ORDER_NUMBER;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_PROCESS_ORDER = PT_PROCESS_ORDER;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
