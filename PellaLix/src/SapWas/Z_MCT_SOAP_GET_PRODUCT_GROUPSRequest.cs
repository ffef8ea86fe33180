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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_PRODUCT_GROUPS", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_PRODUCT_GROUPSRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_COMPANY_CODE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_PRODUCT_GROUP[] PT_PRODUCT_GROUP;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_PRODUCT_GROUPSRequest()
        {
        }

        public Z_MCT_SOAP_GET_PRODUCT_GROUPSRequest(string PI_COMPANY_CODE, string PI_SESSIONID, ZMCT_S_PRODUCT_GROUP[] PT_PRODUCT_GROUP, BAPIRET2[] PT_RETURN)
        {
            this.PI_COMPANY_CODE = PI_COMPANY_CODE;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_PRODUCT_GROUP = PT_PRODUCT_GROUP;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
