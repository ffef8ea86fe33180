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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_SET_DELIVERYResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_SET_DELIVERYResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CONCONTENT_BC[] PT_CONCONTENT_BC;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_BARCODE_OFFLINE_LOCK[] PT_BARCODE_OFFLINE_LOCK;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_CONTAINER_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CSERVICE_ITEM_CONTAINER[] PT_CSERVICE_ITEM_CONTAINER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERY[] PT_DELIVERY;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM[] PT_DELIVERYITEM;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM_CONTAINER[] PT_DELIVERYITEM_CONTAINER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 7)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM_MASSPROD[] PT_DELIVERYITEM_MASSPROD;

        [MessageBodyMemberAttribute(Namespace = "", Order = 8)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_DELIVERY_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 9)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_TEXTLINE[] PT_TEXTLINE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 10)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM_CONTAINER[] PT_UNDELIVERED_ITEM_CONTAINER;

        public Z_MCT_SOAP_SET_DELIVERYResponse()
        {
        }

        public Z_MCT_SOAP_SET_DELIVERYResponse(ZMCT_S_CONCONTENT_BC[] PT_CONCONTENT_BC, ZMCT_S_BARCODE_OFFLINE_LOCK[] PT_BARCODE_OFFLINE_LOCK, BAPIRET2[] PT_CONTAINER_RETURN, ZMCT_S_CSERVICE_ITEM_CONTAINER[] PT_CSERVICE_ITEM_CONTAINER, ZMCT_S_DELIVERY[] PT_DELIVERY, ZMCT_S_DELIVERYITEM[] PT_DELIVERYITEM, ZMCT_S_DELIVERYITEM_CONTAINER[] PT_DELIVERYITEM_CONTAINER, ZMCT_S_DELIVERYITEM_MASSPROD[] PT_DELIVERYITEM_MASSPROD, BAPIRET2[] PT_DELIVERY_RETURN, ZMCT_S_TEXTLINE[] PT_TEXTLINE, ZMCT_S_DELIVERYITEM_CONTAINER[] PT_UNDELIVERED_ITEM_CONTAINER)
        {
            this.PT_CONCONTENT_BC = PT_CONCONTENT_BC;
            this.PT_BARCODE_OFFLINE_LOCK = PT_BARCODE_OFFLINE_LOCK;
            this.PT_CONTAINER_RETURN = PT_CONTAINER_RETURN;
            this.PT_CSERVICE_ITEM_CONTAINER = PT_CSERVICE_ITEM_CONTAINER;
            this.PT_DELIVERY = PT_DELIVERY;
            this.PT_DELIVERYITEM = PT_DELIVERYITEM;
            this.PT_DELIVERYITEM_CONTAINER = PT_DELIVERYITEM_CONTAINER;
            this.PT_DELIVERYITEM_MASSPROD = PT_DELIVERYITEM_MASSPROD;
            this.PT_DELIVERY_RETURN = PT_DELIVERY_RETURN;
            this.PT_TEXTLINE = PT_TEXTLINE;
            this.PT_UNDELIVERED_ITEM_CONTAINER = PT_UNDELIVERED_ITEM_CONTAINER;
        }
    }

}
