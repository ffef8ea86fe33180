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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_COMPLETE_ANALYSISResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_COMPLETE_ANALYSISResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_INSPCHAR_VALUE[] PT_INSPCHAR_VALUE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_CONTAINER_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_FILLUNTRACK[] PT_FILLUNTRACK;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_GM_ITEM_SOAP[] PT_GM_ITEM_SOAP;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_GM_ITEM_CONTAINER[] PT_GM_ITEM_CONTAINER;

        public Z_MCT_SOAP_COMPLETE_ANALYSISResponse()
        {
        }

        public Z_MCT_SOAP_COMPLETE_ANALYSISResponse(BAPIRET2[] PT_RETURN, ZMCT_S_INSPCHAR_VALUE[] PT_INSPCHAR_VALUE, BAPIRET2[] PT_CONTAINER_RETURN, ZMCT_FILLUNTRACK[] PT_FILLUNTRACK, ZMCT_S_GM_ITEM_SOAP[] PT_GM_ITEM_SOAP, ZMCT_S_GM_ITEM_CONTAINER[] PT_GM_ITEM_CONTAINER)
        {
            this.PT_RETURN = PT_RETURN;
            this.PT_INSPCHAR_VALUE = PT_INSPCHAR_VALUE;
            this.PT_CONTAINER_RETURN = PT_CONTAINER_RETURN;
            this.PT_FILLUNTRACK = PT_FILLUNTRACK;
            this.PT_GM_ITEM_SOAP = PT_GM_ITEM_SOAP;
            this.PT_GM_ITEM_CONTAINER = PT_GM_ITEM_CONTAINER;
        }
    }

}
