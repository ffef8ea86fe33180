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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_DELIVERY", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_DELIVERYRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_DELIVERY_NUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_UNLOADING_FLAG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_LOAD_VEHICLE_FLAG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CONT_IDENTIFICATION[] PT_CONT_IDENTIFICATION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_BUNDLEDATA[] PT_BUNDLEDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CHECKRESULT[] PT_CHECKRESULT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 7)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CONCONTENT_BC[] PT_CONCONTENT_BC;

        [MessageBodyMemberAttribute(Namespace = "", Order = 8)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_CONTAINDATA[] PT_CONTAINDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 9)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_CONTAINER_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 10)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_CYLINDDATA[] PT_CYLINDDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 11)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERY[] PT_DELIVERY;

        [MessageBodyMemberAttribute(Namespace = "", Order = 12)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM[] PT_DELIVERYITEM;

        [MessageBodyMemberAttribute(Namespace = "", Order = 13)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM_CON_ID[] PT_DELIVERYITEM_CON_ID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 14)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM_MASSPROD[] PT_DELIVERYITEM_MASSPROD;

        [MessageBodyMemberAttribute(Namespace = "", Order = 15)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_DELIVERY_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 16)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_TEXTLINE[] PT_TEXTLINE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 17)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_ICEBINDATA[] PT_ICEBINDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 18)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_OFFLINE_CONTAINER[] PT_OFFLINE_CONTAINER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 19)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_PALLETDATA[] PT_PALLETDATA;

        public Z_MCT_SOAP_GET_DELIVERYRequest()
        {
        }

        public Z_MCT_SOAP_GET_DELIVERYRequest(string PI_DELIVERY_NUMBER, string PI_UNLOADING_FLAG, string PI_LOAD_VEHICLE_FLAG, string PI_SESSIONID, ZMCT_S_CONT_IDENTIFICATION[] PT_CONT_IDENTIFICATION, ZMCT_BUNDLEDATA[] PT_BUNDLEDATA, ZMCT_S_CHECKRESULT[] PT_CHECKRESULT, ZMCT_S_CONCONTENT_BC[] PT_CONCONTENT_BC, ZMCT_CONTAINDATA[] PT_CONTAINDATA, BAPIRET2[] PT_CONTAINER_RETURN, ZMCT_CYLINDDATA[] PT_CYLINDDATA, ZMCT_S_DELIVERY[] PT_DELIVERY, ZMCT_S_DELIVERYITEM[] PT_DELIVERYITEM, ZMCT_S_DELIVERYITEM_CON_ID[] PT_DELIVERYITEM_CON_ID, ZMCT_S_DELIVERYITEM_MASSPROD[] PT_DELIVERYITEM_MASSPROD, BAPIRET2[] PT_DELIVERY_RETURN, ZMCT_S_TEXTLINE[] PT_TEXTLINE, ZMCT_ICEBINDATA[] PT_ICEBINDATA, ZMCT_S_OFFLINE_CONTAINER[] PT_OFFLINE_CONTAINER, ZMCT_PALLETDATA[] PT_PALLETDATA)
        {
            this.PI_DELIVERY_NUMBER = PI_DELIVERY_NUMBER;
            this.PI_UNLOADING_FLAG = PI_UNLOADING_FLAG;
            this.PI_LOAD_VEHICLE_FLAG = PI_LOAD_VEHICLE_FLAG;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_CONT_IDENTIFICATION = PT_CONT_IDENTIFICATION;
            this.PT_BUNDLEDATA = PT_BUNDLEDATA;
            this.PT_CHECKRESULT = PT_CHECKRESULT;
            this.PT_CONCONTENT_BC = PT_CONCONTENT_BC;
            this.PT_CONTAINDATA = PT_CONTAINDATA;
            this.PT_CONTAINER_RETURN = PT_CONTAINER_RETURN;
            this.PT_CYLINDDATA = PT_CYLINDDATA;
            this.PT_DELIVERY = PT_DELIVERY;
            this.PT_DELIVERYITEM = PT_DELIVERYITEM;
            this.PT_DELIVERYITEM_CON_ID = PT_DELIVERYITEM_CON_ID;
            this.PT_DELIVERYITEM_MASSPROD = PT_DELIVERYITEM_MASSPROD;
            this.PT_DELIVERY_RETURN = PT_DELIVERY_RETURN;
            this.PT_TEXTLINE = PT_TEXTLINE;
            this.PT_ICEBINDATA = PT_ICEBINDATA;
            this.PT_OFFLINE_CONTAINER = PT_OFFLINE_CONTAINER;
            this.PT_PALLETDATA = PT_PALLETDATA;
        }
    }

}
