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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_COMPLETE_FILLING", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_COMPLETE_FILLINGRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_FILL_STATION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CONCONTENT_BC[] PT_CONCONTENT_BC;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_CONTAINER_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_FILLBATCH_ITEM[] PT_FILLBATCH_ITEM;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_FILLBATCHITEM_CONTAINER[] PT_FILLBATCHITEM_CONTAINER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_COMPLETE_FILLINGRequest()
        {
        }

        public Z_MCT_SOAP_COMPLETE_FILLINGRequest(string PI_FILL_STATION, string PI_SESSIONID, ZMCT_S_CONCONTENT_BC[] PT_CONCONTENT_BC, BAPIRET2[] PT_CONTAINER_RETURN, ZMCT_S_FILLBATCH_ITEM[] PT_FILLBATCH_ITEM, ZMCT_S_FILLBATCHITEM_CONTAINER[] PT_FILLBATCHITEM_CONTAINER, BAPIRET2[] PT_RETURN)
        {
            this.PI_FILL_STATION = PI_FILL_STATION;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_CONCONTENT_BC = PT_CONCONTENT_BC;
            this.PT_CONTAINER_RETURN = PT_CONTAINER_RETURN;
            this.PT_FILLBATCH_ITEM = PT_FILLBATCH_ITEM;
            this.PT_FILLBATCHITEM_CONTAINER = PT_FILLBATCHITEM_CONTAINER;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
