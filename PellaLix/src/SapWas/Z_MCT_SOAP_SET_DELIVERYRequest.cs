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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_SET_DELIVERY", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_SET_DELIVERYRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_ACTION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_BOOKING_DATE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_FUNCTION_NAME;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_OFFLINE_FLAG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        public string PI_PRINT_FLAG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        public string PI_SAVE_FLAG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 7)]
        public string PI_SHIPMENT_NUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 8)]
        public string PI_UPDATE_R3_FLAG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 9)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CONCONTENT_BC[] PT_CONCONTENT_BC;

        [MessageBodyMemberAttribute(Namespace = "", Order = 10)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_BARCODE_OFFLINE_LOCK[] PT_BARCODE_OFFLINE_LOCK;

        [MessageBodyMemberAttribute(Namespace = "", Order = 11)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_CONTAINER_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 12)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CSERVICE_ITEM_CONTAINER[] PT_CSERVICE_ITEM_CONTAINER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 13)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERY[] PT_DELIVERY;

        [MessageBodyMemberAttribute(Namespace = "", Order = 14)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM[] PT_DELIVERYITEM;

        [MessageBodyMemberAttribute(Namespace = "", Order = 15)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM_CONTAINER[] PT_DELIVERYITEM_CONTAINER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 16)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM_MASSPROD[] PT_DELIVERYITEM_MASSPROD;

        [MessageBodyMemberAttribute(Namespace = "", Order = 17)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_DELIVERY_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 18)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_TEXTLINE[] PT_TEXTLINE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 19)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM_CONTAINER[] PT_UNDELIVERED_ITEM_CONTAINER;

        public Z_MCT_SOAP_SET_DELIVERYRequest()
        {
        }

        public Z_MCT_SOAP_SET_DELIVERYRequest(string PI_ACTION, string PI_BOOKING_DATE, string PI_FUNCTION_NAME, string PI_OFFLINE_FLAG, string PI_PRINT_FLAG, string PI_SAVE_FLAG, string PI_SESSIONID, string PI_SHIPMENT_NUMBER, string PI_UPDATE_R3_FLAG, ZMCT_S_CONCONTENT_BC[] PT_CONCONTENT_BC, ZMCT_S_BARCODE_OFFLINE_LOCK[] PT_BARCODE_OFFLINE_LOCK, BAPIRET2[] PT_CONTAINER_RETURN, ZMCT_S_CSERVICE_ITEM_CONTAINER[] PT_CSERVICE_ITEM_CONTAINER, ZMCT_S_DELIVERY[] PT_DELIVERY, ZMCT_S_DELIVERYITEM[] PT_DELIVERYITEM, ZMCT_S_DELIVERYITEM_CONTAINER[] PT_DELIVERYITEM_CONTAINER, ZMCT_S_DELIVERYITEM_MASSPROD[] PT_DELIVERYITEM_MASSPROD, BAPIRET2[] PT_DELIVERY_RETURN, ZMCT_S_TEXTLINE[] PT_TEXTLINE, ZMCT_S_DELIVERYITEM_CONTAINER[] PT_UNDELIVERED_ITEM_CONTAINER)
        {
            this.PI_ACTION = PI_ACTION;
            this.PI_BOOKING_DATE = PI_BOOKING_DATE;
            this.PI_FUNCTION_NAME = PI_FUNCTION_NAME;
            this.PI_OFFLINE_FLAG = PI_OFFLINE_FLAG;
            this.PI_PRINT_FLAG = PI_PRINT_FLAG;
            this.PI_SAVE_FLAG = PI_SAVE_FLAG;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PI_SHIPMENT_NUMBER = PI_SHIPMENT_NUMBER;
            this.PI_UPDATE_R3_FLAG = PI_UPDATE_R3_FLAG;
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
