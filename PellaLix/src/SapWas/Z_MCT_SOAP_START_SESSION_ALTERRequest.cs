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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_START_SESSION_ALTER", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_START_SESSION_ALTERRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_DEVICE_ID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_UPDATE_COMPONENT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_PASSWORD;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_RESTART_FLAG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        public string PI_USERID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        public string PI_BABEL_USER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        public string PI_VERSION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 7)]
        public string PI_PLANT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 8)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_SOAP_USER_AUTH[] PT_SOAP_USER_AUTH;

        [MessageBodyMemberAttribute(Namespace = "", Order = 9)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 10)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_USER_ALTERNATIVE[] PT_USER_ALTERNATIVE;

        public Z_MCT_SOAP_START_SESSION_ALTERRequest()
        {
        }

        public Z_MCT_SOAP_START_SESSION_ALTERRequest(string PI_DEVICE_ID, string PI_UPDATE_COMPONENT, string PI_PASSWORD, string PI_RESTART_FLAG, string PI_USERID, string PI_BABEL_USER, string PI_VERSION, string PI_PLANT, ZMCT_S_SOAP_USER_AUTH[] PT_SOAP_USER_AUTH, BAPIRET2[] PT_RETURN, ZMCT_S_USER_ALTERNATIVE[] PT_USER_ALTERNATIVE)
        {
            this.PI_DEVICE_ID = PI_DEVICE_ID;
            this.PI_UPDATE_COMPONENT = PI_UPDATE_COMPONENT;
            this.PI_PASSWORD = PI_PASSWORD;
            this.PI_RESTART_FLAG = PI_RESTART_FLAG;
            this.PI_USERID = PI_USERID;
            this.PI_BABEL_USER = PI_BABEL_USER;
            this.PI_VERSION = PI_VERSION;
            this.PI_PLANT = PI_PLANT;
            this.PT_SOAP_USER_AUTH = PT_SOAP_USER_AUTH;
            this.PT_RETURN = PT_RETURN;
            this.PT_USER_ALTERNATIVE = PT_USER_ALTERNATIVE;
        }
    }

}
