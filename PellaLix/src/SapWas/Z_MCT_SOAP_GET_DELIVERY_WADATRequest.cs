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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_DELIVERY_WADAT", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_DELIVERY_WADATRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_DELIVERY_NUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_DELIVERY_WADATRequest()
        {
        }

        public Z_MCT_SOAP_GET_DELIVERY_WADATRequest(string PI_DELIVERY_NUMBER, string PI_SESSIONID, BAPIRET2[] PT_RETURN)
        {
            this.PI_DELIVERY_NUMBER = PI_DELIVERY_NUMBER;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
