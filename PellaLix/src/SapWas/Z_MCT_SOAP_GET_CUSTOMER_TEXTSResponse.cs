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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_CUSTOMER_TEXTSResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_CUSTOMER_TEXTSResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_TEXTID_DESCRIPTION[] PT_TEXTID_DESCRIPTION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_TEXTLINE[] PT_TEXTLINE;

        public Z_MCT_SOAP_GET_CUSTOMER_TEXTSResponse()
        {
        }

        public Z_MCT_SOAP_GET_CUSTOMER_TEXTSResponse(ZMCT_S_TEXTID_DESCRIPTION[] PT_TEXTID_DESCRIPTION, BAPIRET2[] PT_RETURN, ZMCT_S_TEXTLINE[] PT_TEXTLINE)
        {
            this.PT_TEXTID_DESCRIPTION = PT_TEXTID_DESCRIPTION;
            this.PT_RETURN = PT_RETURN;
            this.PT_TEXTLINE = PT_TEXTLINE;
        }
    }

}
