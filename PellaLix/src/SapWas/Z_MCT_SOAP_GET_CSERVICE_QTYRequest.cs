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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_CSERVICE_QTY", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_CSERVICE_QTYRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_BY_PLANT_FLAG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CONT_IDENTIFICATION[] PT_CONT_IDENTIFICATION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CSERVICE_ITEM_CONTAINER[] PT_CSERVICE_ITEM_CONTAINER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_MATNR_MASSPROD_QUAN[] PT_MATNR_MASSPROD_QUAN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_CSERVICE_QTYRequest()
        {
        }

        public Z_MCT_SOAP_GET_CSERVICE_QTYRequest(string PI_BY_PLANT_FLAG, string PI_SESSIONID, ZMCT_S_CONT_IDENTIFICATION[] PT_CONT_IDENTIFICATION, ZMCT_S_CSERVICE_ITEM_CONTAINER[] PT_CSERVICE_ITEM_CONTAINER, ZMCT_S_MATNR_MASSPROD_QUAN[] PT_MATNR_MASSPROD_QUAN, BAPIRET2[] PT_RETURN)
        {
            this.PI_BY_PLANT_FLAG = PI_BY_PLANT_FLAG;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_CONT_IDENTIFICATION = PT_CONT_IDENTIFICATION;
            this.PT_CSERVICE_ITEM_CONTAINER = PT_CSERVICE_ITEM_CONTAINER;
            this.PT_MATNR_MASSPROD_QUAN = PT_MATNR_MASSPROD_QUAN;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
