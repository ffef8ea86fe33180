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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_SEARCH_CUSTOMER", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_SEARCH_CUSTOMERRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_SEARCH_TERM;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_PARTNER_FUNCTION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CUSTOMER_CONTACT[] PT_CUSTOMER_CONTACT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_SEARCH_CUSTOMERRequest()
        {
        }

        public Z_MCT_SOAP_SEARCH_CUSTOMERRequest(string PI_SEARCH_TERM, string PI_PARTNER_FUNCTION, string PI_SESSIONID, ZMCT_S_CUSTOMER_CONTACT[] PT_CUSTOMER_CONTACT, BAPIRET2[] PT_RETURN)
        {
            this.PI_SEARCH_TERM = PI_SEARCH_TERM;
            this.PI_PARTNER_FUNCTION = PI_PARTNER_FUNCTION;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_CUSTOMER_CONTACT = PT_CUSTOMER_CONTACT;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
