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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_PURCHASE_ORDERResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_PURCHASE_ORDERResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public ZMCT_S_PO_HEADER PE_PO_HEADER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_PO_ITEM[] PT_PO_ITEM;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_PURCHASE_ORDERResponse()
        {
        }

        public Z_MCT_SOAP_GET_PURCHASE_ORDERResponse(ZMCT_S_PO_HEADER PE_PO_HEADER, ZMCT_S_PO_ITEM[] PT_PO_ITEM, BAPIRET2[] PT_RETURN)
        {
            this.PE_PO_HEADER = PE_PO_HEADER;
            this.PT_PO_ITEM = PT_PO_ITEM;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
