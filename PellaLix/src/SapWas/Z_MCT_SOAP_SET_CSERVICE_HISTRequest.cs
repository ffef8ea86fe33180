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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_SET_CSERVICE_HIST", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_SET_CSERVICE_HISTRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_BY_PLANT_FLAG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_CLEARING_DOC;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_CLEARING_DOCTYPE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CONT_IDENTIFICATION[] PT_CONT_IDENTIFICATION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_SET_CSERVICE_HISTRequest()
        {
        }

        public Z_MCT_SOAP_SET_CSERVICE_HISTRequest(string PI_BY_PLANT_FLAG, string PI_CLEARING_DOC, string PI_CLEARING_DOCTYPE, string PI_SESSIONID, ZMCT_S_CONT_IDENTIFICATION[] PT_CONT_IDENTIFICATION, BAPIRET2[] PT_RETURN)
        {
            this.PI_BY_PLANT_FLAG = PI_BY_PLANT_FLAG;
            this.PI_CLEARING_DOC = PI_CLEARING_DOC;
            this.PI_CLEARING_DOCTYPE = PI_CLEARING_DOCTYPE;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_CONT_IDENTIFICATION = PT_CONT_IDENTIFICATION;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
