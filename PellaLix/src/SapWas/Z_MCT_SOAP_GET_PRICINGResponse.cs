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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_PRICINGResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_PRICINGResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PE_KUNNR;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public decimal PE_GROSS_VALUE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public decimal PE_NET_VALUE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public decimal PE_TAX_VALUE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM[] PT_DELIVERYITEM;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM_CONTAINER[] PT_DELIVERYITEM_CONTAINER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM_MASSPROD[] PT_DELIVERYITEM_MASSPROD;

        [MessageBodyMemberAttribute(Namespace = "", Order = 7)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_PRICINGResponse()
        {
        }

        public Z_MCT_SOAP_GET_PRICINGResponse(string PE_KUNNR, decimal PE_GROSS_VALUE, decimal PE_NET_VALUE, decimal PE_TAX_VALUE, ZMCT_S_DELIVERYITEM[] PT_DELIVERYITEM, ZMCT_S_DELIVERYITEM_CONTAINER[] PT_DELIVERYITEM_CONTAINER, ZMCT_S_DELIVERYITEM_MASSPROD[] PT_DELIVERYITEM_MASSPROD, BAPIRET2[] PT_RETURN)
        {
            this.PE_KUNNR = PE_KUNNR;
            this.PE_GROSS_VALUE = PE_GROSS_VALUE;
            this.PE_NET_VALUE = PE_NET_VALUE;
            this.PE_TAX_VALUE = PE_TAX_VALUE;
            this.PT_DELIVERYITEM = PT_DELIVERYITEM;
            this.PT_DELIVERYITEM_CONTAINER = PT_DELIVERYITEM_CONTAINER;
            this.PT_DELIVERYITEM_MASSPROD = PT_DELIVERYITEM_MASSPROD;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
