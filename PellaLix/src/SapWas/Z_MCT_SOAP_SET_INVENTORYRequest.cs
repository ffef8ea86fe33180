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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_SET_INVENTORY", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_SET_INVENTORYRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_COUNT_DATE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_DOCUMENT_DATE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_FISCAL_YEAR;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_INVENTORY_NUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        public string PI_STORAGE_LOCATION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        public string PI_STOCK_TYPE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 7)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_INVENTORYITEM[] PT_INVENTORYITEM;

        [MessageBodyMemberAttribute(Namespace = "", Order = 8)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_INVENTORYITEM_CONTAINER[] PT_INVENTORYITEM_CONTAINER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 9)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_SET_INVENTORYRequest()
        {
        }

        public Z_MCT_SOAP_SET_INVENTORYRequest(string PI_COUNT_DATE, string PI_DOCUMENT_DATE, string PI_FISCAL_YEAR, string PI_INVENTORY_NUMBER, string PI_STORAGE_LOCATION, string PI_SESSIONID, string PI_STOCK_TYPE, ZMCT_S_INVENTORYITEM[] PT_INVENTORYITEM, ZMCT_S_INVENTORYITEM_CONTAINER[] PT_INVENTORYITEM_CONTAINER, BAPIRET2[] PT_RETURN)
        {
            this.PI_COUNT_DATE = PI_COUNT_DATE;
            this.PI_DOCUMENT_DATE = PI_DOCUMENT_DATE;
            this.PI_FISCAL_YEAR = PI_FISCAL_YEAR;
            this.PI_INVENTORY_NUMBER = PI_INVENTORY_NUMBER;
            this.PI_STORAGE_LOCATION = PI_STORAGE_LOCATION;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PI_STOCK_TYPE = PI_STOCK_TYPE;
            this.PT_INVENTORYITEM = PT_INVENTORYITEM;
            this.PT_INVENTORYITEM_CONTAINER = PT_INVENTORYITEM_CONTAINER;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
