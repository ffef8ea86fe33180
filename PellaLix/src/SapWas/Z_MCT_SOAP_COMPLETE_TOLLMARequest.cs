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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_COMPLETE_TOLLMA", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_COMPLETE_TOLLMARequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_DATE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_PURCHASE_ORDER_NUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_REF_DOC_NO;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CONCONTENT_BC[] PT_CONCONTENT_BC;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_CONTAINER_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_ICEBINDATA[] PT_ICEBINDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 7)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_PO_ITEM[] PT_PO_ITEM;

        [MessageBodyMemberAttribute(Namespace = "", Order = 8)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_PO_ITEM_CONTAINER[] PT_PO_ITEM_CONTAINER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 9)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_PO_ITEM_MASSPROD_QUAN[] PT_PO_ITEM_MASSPROD_QUAN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 10)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_COMPLETE_TOLLMARequest()
        {
        }

        public Z_MCT_SOAP_COMPLETE_TOLLMARequest(string PI_DATE, string PI_PURCHASE_ORDER_NUMBER, string PI_REF_DOC_NO, string PI_SESSIONID, ZMCT_S_CONCONTENT_BC[] PT_CONCONTENT_BC, BAPIRET2[] PT_CONTAINER_RETURN, ZMCT_ICEBINDATA[] PT_ICEBINDATA, ZMCT_S_PO_ITEM[] PT_PO_ITEM, ZMCT_S_PO_ITEM_CONTAINER[] PT_PO_ITEM_CONTAINER, ZMCT_S_PO_ITEM_MASSPROD_QUAN[] PT_PO_ITEM_MASSPROD_QUAN, BAPIRET2[] PT_RETURN)
        {
            this.PI_DATE = PI_DATE;
            this.PI_PURCHASE_ORDER_NUMBER = PI_PURCHASE_ORDER_NUMBER;
            this.PI_REF_DOC_NO = PI_REF_DOC_NO;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_CONCONTENT_BC = PT_CONCONTENT_BC;
            this.PT_CONTAINER_RETURN = PT_CONTAINER_RETURN;
            this.PT_ICEBINDATA = PT_ICEBINDATA;
            this.PT_PO_ITEM = PT_PO_ITEM;
            this.PT_PO_ITEM_CONTAINER = PT_PO_ITEM_CONTAINER;
            this.PT_PO_ITEM_MASSPROD_QUAN = PT_PO_ITEM_MASSPROD_QUAN;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
