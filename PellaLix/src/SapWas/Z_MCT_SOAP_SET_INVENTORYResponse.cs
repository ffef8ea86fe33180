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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_SET_INVENTORYResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_SET_INVENTORYResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_INVENTORYITEM[] PT_INVENTORYITEM;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_INVENTORYITEM_CONTAINER[] PT_INVENTORYITEM_CONTAINER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_SET_INVENTORYResponse()
        {
        }

        public Z_MCT_SOAP_SET_INVENTORYResponse(ZMCT_S_INVENTORYITEM[] PT_INVENTORYITEM, ZMCT_S_INVENTORYITEM_CONTAINER[] PT_INVENTORYITEM_CONTAINER, BAPIRET2[] PT_RETURN)
        {
            this.PT_INVENTORYITEM = PT_INVENTORYITEM;
            this.PT_INVENTORYITEM_CONTAINER = PT_INVENTORYITEM_CONTAINER;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
