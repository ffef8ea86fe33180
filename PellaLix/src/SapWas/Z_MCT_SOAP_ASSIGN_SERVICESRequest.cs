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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_ASSIGN_SERVICES", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_ASSIGN_SERVICESRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_UPDATE_ENTRIES_FLAG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CONT_IDENTIFICATION[] PT_CONT_IDENTIFICATION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_MATNR[] PT_MATNR;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_ASSIGN_SERVICESRequest()
        {
        }

        public Z_MCT_SOAP_ASSIGN_SERVICESRequest(string PI_SESSIONID, string PI_UPDATE_ENTRIES_FLAG, ZMCT_S_CONT_IDENTIFICATION[] PT_CONT_IDENTIFICATION, ZMCT_S_MATNR[] PT_MATNR, BAPIRET2[] PT_RETURN)
        {
            this.PI_SESSIONID = PI_SESSIONID;
            this.PI_UPDATE_ENTRIES_FLAG = PI_UPDATE_ENTRIES_FLAG;
            this.PT_CONT_IDENTIFICATION = PT_CONT_IDENTIFICATION;
            this.PT_MATNR = PT_MATNR;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
