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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_CUSTOMER_TEXTS", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_CUSTOMER_TEXTSRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_KUNAG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_KUNNR;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_SPART;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_TEXTID_DESCRIPTION[] PT_TEXTID_DESCRIPTION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_TEXTLINE[] PT_TEXTLINE;

        public Z_MCT_SOAP_GET_CUSTOMER_TEXTSRequest()
        {
        }

        public Z_MCT_SOAP_GET_CUSTOMER_TEXTSRequest(string PI_KUNAG, string PI_KUNNR, string PI_SESSIONID, string PI_SPART, ZMCT_S_TEXTID_DESCRIPTION[] PT_TEXTID_DESCRIPTION, BAPIRET2[] PT_RETURN, ZMCT_S_TEXTLINE[] PT_TEXTLINE)
        {
            this.PI_KUNAG = PI_KUNAG;
            this.PI_KUNNR = PI_KUNNR;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PI_SPART = PI_SPART;
            this.PT_TEXTID_DESCRIPTION = PT_TEXTID_DESCRIPTION;
            this.PT_RETURN = PT_RETURN;
            this.PT_TEXTLINE = PT_TEXTLINE;
        }
    }

}
