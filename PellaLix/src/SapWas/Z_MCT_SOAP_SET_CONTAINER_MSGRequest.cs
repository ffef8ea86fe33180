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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_SET_CONTAINER_MSG", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_SET_CONTAINER_MSGRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_CONTAINERID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_DELETE_FLAG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_EXPIRY_DATE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_MESSAGE_NUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        public string PI_MESSAGE_TEXT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        public string PI_MESSAGE_TYPE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 7)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_SET_CONTAINER_MSGRequest()
        {
        }

        public Z_MCT_SOAP_SET_CONTAINER_MSGRequest(string PI_CONTAINERID, string PI_DELETE_FLAG, string PI_EXPIRY_DATE, string PI_MESSAGE_NUMBER, string PI_MESSAGE_TEXT, string PI_MESSAGE_TYPE, string PI_SESSIONID, BAPIRET2[] PT_RETURN)
        {
            this.PI_CONTAINERID = PI_CONTAINERID;
            this.PI_DELETE_FLAG = PI_DELETE_FLAG;
            this.PI_EXPIRY_DATE = PI_EXPIRY_DATE;
            this.PI_MESSAGE_NUMBER = PI_MESSAGE_NUMBER;
            this.PI_MESSAGE_TEXT = PI_MESSAGE_TEXT;
            this.PI_MESSAGE_TYPE = PI_MESSAGE_TYPE;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
