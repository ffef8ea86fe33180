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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_INVENTORYResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_INVENTORYResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public int PE_ITEM_COUNT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PE_FISCAL_YEAR;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PE_INVENTORY_NUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PE_STORAGE_LOCATION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_INVENTORYITEM[] PT_INVENTORYITEM;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_INVENTORYResponse()
        {
        }

        public Z_MCT_SOAP_GET_INVENTORYResponse(int PE_ITEM_COUNT, string PE_FISCAL_YEAR, string PE_INVENTORY_NUMBER, string PE_STORAGE_LOCATION, ZMCT_S_INVENTORYITEM[] PT_INVENTORYITEM, BAPIRET2[] PT_RETURN)
        {
            this.PE_ITEM_COUNT = PE_ITEM_COUNT;
            this.PE_FISCAL_YEAR = PE_FISCAL_YEAR;
            this.PE_INVENTORY_NUMBER = PE_INVENTORY_NUMBER;
            this.PE_STORAGE_LOCATION = PE_STORAGE_LOCATION;
            this.PT_INVENTORYITEM = PT_INVENTORYITEM;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
