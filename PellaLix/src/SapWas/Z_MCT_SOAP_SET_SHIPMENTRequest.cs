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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_SET_SHIPMENT", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_SET_SHIPMENTRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_ACTION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_END_PLANT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_UPDATE_R3_FLAG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CONCONTENT_BC[] PT_CONCONTENT_BC;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_CONTAINER_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERY[] PT_DELIVERY;

        [MessageBodyMemberAttribute(Namespace = "", Order = 7)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM[] PT_DELIVERYITEM;

        [MessageBodyMemberAttribute(Namespace = "", Order = 8)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM_CONTAINER[] PT_DELIVERYITEM_CONTAINER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 9)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM_MASSPROD[] PT_DELIVERYITEM_MASSPROD;

        [MessageBodyMemberAttribute(Namespace = "", Order = 10)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_DELIVERY_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 11)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_SHIPMENT[] PT_SHIPMENT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 12)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_SHIPMENT_CONTAINER[] PT_SHIPMENT_CONTAINER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 13)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_MATNR_MASSPROD_QUAN[] PT_MATNR_MASSPROD_QUAN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 14)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_SHIPMENT_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 15)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM_CONTAINER[] PT_UNDELIVERED_ITEM_CONTAINER;

        public Z_MCT_SOAP_SET_SHIPMENTRequest()
        {
        }

        public Z_MCT_SOAP_SET_SHIPMENTRequest(string PI_ACTION, string PI_END_PLANT, string PI_SESSIONID, string PI_UPDATE_R3_FLAG, ZMCT_S_CONCONTENT_BC[] PT_CONCONTENT_BC, BAPIRET2[] PT_CONTAINER_RETURN, ZMCT_S_DELIVERY[] PT_DELIVERY, ZMCT_S_DELIVERYITEM[] PT_DELIVERYITEM, ZMCT_S_DELIVERYITEM_CONTAINER[] PT_DELIVERYITEM_CONTAINER, ZMCT_S_DELIVERYITEM_MASSPROD[] PT_DELIVERYITEM_MASSPROD, BAPIRET2[] PT_DELIVERY_RETURN, ZMCT_S_SHIPMENT[] PT_SHIPMENT, ZMCT_S_SHIPMENT_CONTAINER[] PT_SHIPMENT_CONTAINER, ZMCT_S_MATNR_MASSPROD_QUAN[] PT_MATNR_MASSPROD_QUAN, BAPIRET2[] PT_SHIPMENT_RETURN, ZMCT_S_DELIVERYITEM_CONTAINER[] PT_UNDELIVERED_ITEM_CONTAINER)
        {
            this.PI_ACTION = PI_ACTION;
            this.PI_END_PLANT = PI_END_PLANT;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PI_UPDATE_R3_FLAG = PI_UPDATE_R3_FLAG;
            this.PT_CONCONTENT_BC = PT_CONCONTENT_BC;
            this.PT_CONTAINER_RETURN = PT_CONTAINER_RETURN;
            this.PT_DELIVERY = PT_DELIVERY;
            this.PT_DELIVERYITEM = PT_DELIVERYITEM;
            this.PT_DELIVERYITEM_CONTAINER = PT_DELIVERYITEM_CONTAINER;
            this.PT_DELIVERYITEM_MASSPROD = PT_DELIVERYITEM_MASSPROD;
            this.PT_DELIVERY_RETURN = PT_DELIVERY_RETURN;
            this.PT_SHIPMENT = PT_SHIPMENT;
            this.PT_SHIPMENT_CONTAINER = PT_SHIPMENT_CONTAINER;
            this.PT_MATNR_MASSPROD_QUAN = PT_MATNR_MASSPROD_QUAN;
            this.PT_SHIPMENT_RETURN = PT_SHIPMENT_RETURN;
            this.PT_UNDELIVERED_ITEM_CONTAINER = PT_UNDELIVERED_ITEM_CONTAINER;
        }
    }

}
