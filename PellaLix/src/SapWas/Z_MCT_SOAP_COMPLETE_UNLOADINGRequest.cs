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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_COMPLETE_UNLOADING", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_COMPLETE_UNLOADINGRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_UNLOAD_DOC[] PT_UNLOAD_DOC;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_UNLOAD_ITEM[] PT_UNLOAD_ITEM;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_UNLOAD_ITEM_CONTAINER[] PT_UNLOAD_ITEM_CONTAINER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_UNLOAD_UNTRACK[] PT_UNLOAD_UNTRACK;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_COMPLETE_UNLOADINGRequest()
        {
        }

        public Z_MCT_SOAP_COMPLETE_UNLOADINGRequest(string PI_SESSIONID, ZMCT_UNLOAD_DOC[] PT_UNLOAD_DOC, ZMCT_S_UNLOAD_ITEM[] PT_UNLOAD_ITEM, ZMCT_S_UNLOAD_ITEM_CONTAINER[] PT_UNLOAD_ITEM_CONTAINER, ZMCT_S_UNLOAD_UNTRACK[] PT_UNLOAD_UNTRACK, BAPIRET2[] PT_RETURN)
        {
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_UNLOAD_DOC = PT_UNLOAD_DOC;
            this.PT_UNLOAD_ITEM = PT_UNLOAD_ITEM;
            this.PT_UNLOAD_ITEM_CONTAINER = PT_UNLOAD_ITEM_CONTAINER;
            this.PT_UNLOAD_UNTRACK = PT_UNLOAD_UNTRACK;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
