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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_UNLOADINGResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_UNLOADINGResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERY[] PT_DELIVERY;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_UNLOAD_ITEM[] PT_UNLOAD_ITEM;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_UNLOAD_ITEM_CONTAINER[] PT_UNLOAD_ITEM_CONTAINER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_UNLOAD_UNTRACK[] PT_UNLOAD_UNTRACK;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_UNLOADINGResponse()
        {
        }

        public Z_MCT_SOAP_GET_UNLOADINGResponse(ZMCT_S_DELIVERY[] PT_DELIVERY, ZMCT_S_UNLOAD_ITEM[] PT_UNLOAD_ITEM, ZMCT_S_UNLOAD_ITEM_CONTAINER[] PT_UNLOAD_ITEM_CONTAINER, ZMCT_S_UNLOAD_UNTRACK[] PT_UNLOAD_UNTRACK, BAPIRET2[] PT_RETURN)
        {
            this.PT_DELIVERY = PT_DELIVERY;
            this.PT_UNLOAD_ITEM = PT_UNLOAD_ITEM;
            this.PT_UNLOAD_ITEM_CONTAINER = PT_UNLOAD_ITEM_CONTAINER;
            this.PT_UNLOAD_UNTRACK = PT_UNLOAD_UNTRACK;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
