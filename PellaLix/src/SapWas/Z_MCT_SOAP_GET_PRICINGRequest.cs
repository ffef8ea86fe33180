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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_PRICING", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_PRICINGRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public ZMCT_S_DELIVERY PI_DELIVERY;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM[] PT_DELIVERYITEM;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM_CONTAINER[] PT_DELIVERYITEM_CONTAINER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM_MASSPROD[] PT_DELIVERYITEM_MASSPROD;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_PRICINGRequest()
        {
        }

        public Z_MCT_SOAP_GET_PRICINGRequest(ZMCT_S_DELIVERY PI_DELIVERY, string PI_SESSIONID, ZMCT_S_DELIVERYITEM[] PT_DELIVERYITEM, ZMCT_S_DELIVERYITEM_CONTAINER[] PT_DELIVERYITEM_CONTAINER, ZMCT_S_DELIVERYITEM_MASSPROD[] PT_DELIVERYITEM_MASSPROD, BAPIRET2[] PT_RETURN)
        {
            this.PI_DELIVERY = PI_DELIVERY;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_DELIVERYITEM = PT_DELIVERYITEM;
            this.PT_DELIVERYITEM_CONTAINER = PT_DELIVERYITEM_CONTAINER;
            this.PT_DELIVERYITEM_MASSPROD = PT_DELIVERYITEM_MASSPROD;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
