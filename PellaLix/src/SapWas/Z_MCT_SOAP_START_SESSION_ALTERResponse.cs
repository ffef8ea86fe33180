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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_START_SESSION_ALTERResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_START_SESSION_ALTERResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PE_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_SOAP_USER_AUTH[] PT_SOAP_USER_AUTH;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_USER_ALTERNATIVE[] PT_USER_ALTERNATIVE;

        public Z_MCT_SOAP_START_SESSION_ALTERResponse()
        {
        }

        public Z_MCT_SOAP_START_SESSION_ALTERResponse(string PE_SESSIONID, ZMCT_S_SOAP_USER_AUTH[] PT_SOAP_USER_AUTH, BAPIRET2[] PT_RETURN, ZMCT_S_USER_ALTERNATIVE[] PT_USER_ALTERNATIVE)
        {
            this.PE_SESSIONID = PE_SESSIONID;
            this.PT_SOAP_USER_AUTH = PT_SOAP_USER_AUTH;
            this.PT_RETURN = PT_RETURN;
            this.PT_USER_ALTERNATIVE = PT_USER_ALTERNATIVE;
        }
    }

}
