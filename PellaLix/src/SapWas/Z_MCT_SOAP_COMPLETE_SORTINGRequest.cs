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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_COMPLETE_SORTING", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_COMPLETE_SORTINGRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_HEADER_TEXT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_GOODS_MOVEMENT_NUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_POSTING_DATE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_GM_ITEM_SOAP[] PT_GM_ITEM_SOAP;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_GM_ITEM_CONTAINER[] PT_GM_ITEM_CONTAINER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_MISSING_MVT[] PT_MISSING_MVT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 7)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_COMPLETE_SORTINGRequest()
        {
        }

        public Z_MCT_SOAP_COMPLETE_SORTINGRequest(string PI_HEADER_TEXT, string PI_GOODS_MOVEMENT_NUMBER, string PI_POSTING_DATE, string PI_SESSIONID, ZMCT_S_GM_ITEM_SOAP[] PT_GM_ITEM_SOAP, ZMCT_S_GM_ITEM_CONTAINER[] PT_GM_ITEM_CONTAINER, ZMCT_MISSING_MVT[] PT_MISSING_MVT, BAPIRET2[] PT_RETURN)
        {
            this.PI_HEADER_TEXT = PI_HEADER_TEXT;
            this.PI_GOODS_MOVEMENT_NUMBER = PI_GOODS_MOVEMENT_NUMBER;
            this.PI_POSTING_DATE = PI_POSTING_DATE;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_GM_ITEM_SOAP = PT_GM_ITEM_SOAP;
            this.PT_GM_ITEM_CONTAINER = PT_GM_ITEM_CONTAINER;
            this.PT_MISSING_MVT = PT_MISSING_MVT;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
