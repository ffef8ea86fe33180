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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_SET_USER", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_SET_USERRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_PASSWORD;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_USERID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_SET_USERRequest()
        {
        }

        public Z_MCT_SOAP_SET_USERRequest(string PI_PASSWORD, string PI_SESSIONID, string PI_USERID, BAPIRET2[] PT_RETURN)
        {
            this.PI_PASSWORD = PI_PASSWORD;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PI_USERID = PI_USERID;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
