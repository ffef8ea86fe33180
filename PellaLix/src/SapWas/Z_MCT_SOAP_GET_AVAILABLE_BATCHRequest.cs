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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_AVAILABLE_BATCH", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_AVAILABLE_BATCHRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_MATERIAL;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_MAT_BATCH[] PT_MAT_BATCH;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_AVAILABLE_BATCHRequest()
        {
        }

        public Z_MCT_SOAP_GET_AVAILABLE_BATCHRequest(string PI_MATERIAL, string PI_SESSIONID, ZMCT_S_MAT_BATCH[] PT_MAT_BATCH, BAPIRET2[] PT_RETURN)
        {
            this.PI_MATERIAL = PI_MATERIAL;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_MAT_BATCH = PT_MAT_BATCH;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
