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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_COSTCENTER", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_COSTCENTERRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_COSTCENTER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_COSTCENTER[] PT_COSTCENTER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_COSTCENTERRequest()
        {
        }

        public Z_MCT_SOAP_GET_COSTCENTERRequest(string PI_COSTCENTER, string PI_SESSIONID, ZMCT_S_COSTCENTER[] PT_COSTCENTER, BAPIRET2[] PT_RETURN)
        {
            this.PI_COSTCENTER = PI_COSTCENTER;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_COSTCENTER = PT_COSTCENTER;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
