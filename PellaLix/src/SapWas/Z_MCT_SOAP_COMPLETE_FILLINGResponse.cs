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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_COMPLETE_FILLINGResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_COMPLETE_FILLINGResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CONCONTENT_BC[] PT_CONCONTENT_BC;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_CONTAINER_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_FILLBATCH_ITEM[] PT_FILLBATCH_ITEM;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_FILLBATCHITEM_CONTAINER[] PT_FILLBATCHITEM_CONTAINER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_COMPLETE_FILLINGResponse()
        {
        }

        public Z_MCT_SOAP_COMPLETE_FILLINGResponse(ZMCT_S_CONCONTENT_BC[] PT_CONCONTENT_BC, BAPIRET2[] PT_CONTAINER_RETURN, ZMCT_S_FILLBATCH_ITEM[] PT_FILLBATCH_ITEM, ZMCT_S_FILLBATCHITEM_CONTAINER[] PT_FILLBATCHITEM_CONTAINER, BAPIRET2[] PT_RETURN)
        {
            this.PT_CONCONTENT_BC = PT_CONCONTENT_BC;
            this.PT_CONTAINER_RETURN = PT_CONTAINER_RETURN;
            this.PT_FILLBATCH_ITEM = PT_FILLBATCH_ITEM;
            this.PT_FILLBATCHITEM_CONTAINER = PT_FILLBATCHITEM_CONTAINER;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
