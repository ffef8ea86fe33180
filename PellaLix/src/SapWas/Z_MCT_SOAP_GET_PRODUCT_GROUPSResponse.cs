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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_PRODUCT_GROUPSResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_PRODUCT_GROUPSResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_PRODUCT_GROUP[] PT_PRODUCT_GROUP;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_PRODUCT_GROUPSResponse()
        {
        }

        public Z_MCT_SOAP_GET_PRODUCT_GROUPSResponse(ZMCT_S_PRODUCT_GROUP[] PT_PRODUCT_GROUP, BAPIRET2[] PT_RETURN)
        {
            this.PT_PRODUCT_GROUP = PT_PRODUCT_GROUP;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
