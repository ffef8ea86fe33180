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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_SHIPMENT", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_SHIPMENTRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_TRANSACTION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_KNOWN_CONTAINERS_FLAG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_SHIPMENT_NUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_BUNDLEDATA[] PT_BUNDLEDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CHECKRESULT[] PT_CHECKRESULT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CONCONTENT_BC[] PT_CONCONTENT_BC;

        [MessageBodyMemberAttribute(Namespace = "", Order = 7)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_CONTAINDATA[] PT_CONTAINDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 8)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_CONTAINER_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 9)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_CYLINDDATA[] PT_CYLINDDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 10)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERY[] PT_DELIVERY;

        [MessageBodyMemberAttribute(Namespace = "", Order = 11)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM[] PT_DELIVERYITEM;

        [MessageBodyMemberAttribute(Namespace = "", Order = 12)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM_CON_ID[] PT_DELIVERYITEM_CON_ID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 13)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERYITEM_MASSPROD[] PT_DELIVERYITEM_MASSPROD;

        [MessageBodyMemberAttribute(Namespace = "", Order = 14)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_DELIVERY_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 15)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_TEXTLINE[] PT_TEXTLINE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 16)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_ICEBINDATA[] PT_ICEBINDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 17)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_OFFLINE_CONTAINER[] PT_OFFLINE_CONTAINER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 18)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_PALLETDATA[] PT_PALLETDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 19)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_SHIPMENT[] PT_SHIPMENT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 20)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CONTAINERID_RFC[] PT_CONTAINERID_RFC;

        [MessageBodyMemberAttribute(Namespace = "", Order = 21)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_MATNR_MASSPROD_QUAN[] PT_MATNR_MASSPROD_QUAN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 22)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_SHIPMENT_RETURN;

        public Z_MCT_SOAP_GET_SHIPMENTRequest()
        {
        }

        public Z_MCT_SOAP_GET_SHIPMENTRequest(string PI_TRANSACTION, string PI_KNOWN_CONTAINERS_FLAG, string PI_SESSIONID, string PI_SHIPMENT_NUMBER, ZMCT_BUNDLEDATA[] PT_BUNDLEDATA, ZMCT_S_CHECKRESULT[] PT_CHECKRESULT, ZMCT_S_CONCONTENT_BC[] PT_CONCONTENT_BC, ZMCT_CONTAINDATA[] PT_CONTAINDATA, BAPIRET2[] PT_CONTAINER_RETURN, ZMCT_CYLINDDATA[] PT_CYLINDDATA, ZMCT_S_DELIVERY[] PT_DELIVERY, ZMCT_S_DELIVERYITEM[] PT_DELIVERYITEM, ZMCT_S_DELIVERYITEM_CON_ID[] PT_DELIVERYITEM_CON_ID, ZMCT_S_DELIVERYITEM_MASSPROD[] PT_DELIVERYITEM_MASSPROD, BAPIRET2[] PT_DELIVERY_RETURN, ZMCT_S_TEXTLINE[] PT_TEXTLINE, ZMCT_ICEBINDATA[] PT_ICEBINDATA, ZMCT_S_OFFLINE_CONTAINER[] PT_OFFLINE_CONTAINER, ZMCT_PALLETDATA[] PT_PALLETDATA, ZMCT_S_SHIPMENT[] PT_SHIPMENT, ZMCT_S_CONTAINERID_RFC[] PT_CONTAINERID_RFC, ZMCT_S_MATNR_MASSPROD_QUAN[] PT_MATNR_MASSPROD_QUAN, BAPIRET2[] PT_SHIPMENT_RETURN)
        {
            this.PI_TRANSACTION = PI_TRANSACTION;
            this.PI_KNOWN_CONTAINERS_FLAG = PI_KNOWN_CONTAINERS_FLAG;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PI_SHIPMENT_NUMBER = PI_SHIPMENT_NUMBER;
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
            this.PT_SHIPMENT = PT_SHIPMENT;
            this.PT_CONTAINERID_RFC = PT_CONTAINERID_RFC;
            this.PT_MATNR_MASSPROD_QUAN = PT_MATNR_MASSPROD_QUAN;
            this.PT_SHIPMENT_RETURN = PT_SHIPMENT_RETURN;
        }
    }

}
