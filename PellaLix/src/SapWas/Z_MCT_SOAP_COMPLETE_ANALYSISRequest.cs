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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_COMPLETE_ANALYSIS", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_COMPLETE_ANALYSISRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_ANALYSIS_VALUE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_UNTRACKED_FLAG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_ANALYSIS_RESULT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_ANALYSIS_PRODUCT_FLAG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        public string PI_DEW_POINT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 7)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_INSPCHAR_VALUE[] PT_INSPCHAR_VALUE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 8)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_CONTAINER_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 9)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_FILLUNTRACK[] PT_FILLUNTRACK;

        [MessageBodyMemberAttribute(Namespace = "", Order = 10)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_GM_ITEM_SOAP[] PT_GM_ITEM_SOAP;

        [MessageBodyMemberAttribute(Namespace = "", Order = 11)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_GM_ITEM_CONTAINER[] PT_GM_ITEM_CONTAINER;

        public Z_MCT_SOAP_COMPLETE_ANALYSISRequest()
        {
        }

        public Z_MCT_SOAP_COMPLETE_ANALYSISRequest(string PI_ANALYSIS_VALUE, string PI_UNTRACKED_FLAG, string PI_ANALYSIS_RESULT, string PI_ANALYSIS_PRODUCT_FLAG, string PI_SESSIONID, string PI_DEW_POINT, BAPIRET2[] PT_RETURN, ZMCT_S_INSPCHAR_VALUE[] PT_INSPCHAR_VALUE, BAPIRET2[] PT_CONTAINER_RETURN, ZMCT_FILLUNTRACK[] PT_FILLUNTRACK, ZMCT_S_GM_ITEM_SOAP[] PT_GM_ITEM_SOAP, ZMCT_S_GM_ITEM_CONTAINER[] PT_GM_ITEM_CONTAINER)
        {
            this.PI_ANALYSIS_VALUE = PI_ANALYSIS_VALUE;
            this.PI_UNTRACKED_FLAG = PI_UNTRACKED_FLAG;
            this.PI_ANALYSIS_RESULT = PI_ANALYSIS_RESULT;
            this.PI_ANALYSIS_PRODUCT_FLAG = PI_ANALYSIS_PRODUCT_FLAG;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PI_DEW_POINT = PI_DEW_POINT;
            this.PT_RETURN = PT_RETURN;
            this.PT_INSPCHAR_VALUE = PT_INSPCHAR_VALUE;
            this.PT_CONTAINER_RETURN = PT_CONTAINER_RETURN;
            this.PT_FILLUNTRACK = PT_FILLUNTRACK;
            this.PT_GM_ITEM_SOAP = PT_GM_ITEM_SOAP;
            this.PT_GM_ITEM_CONTAINER = PT_GM_ITEM_CONTAINER;
        }
    }

}
