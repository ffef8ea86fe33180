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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_BATCH_UNTRACKED", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_BATCH_UNTRACKEDRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_MATNR;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_FILLUNTRACK[] PT_FILLUNTRACK;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_BATCH_UNTRACKEDRequest()
        {
        }

        public Z_MCT_SOAP_GET_BATCH_UNTRACKEDRequest(string PI_MATNR, string PI_SESSIONID, ZMCT_FILLUNTRACK[] PT_FILLUNTRACK, BAPIRET2[] PT_RETURN)
        {
            this.PI_MATNR = PI_MATNR;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_FILLUNTRACK = PT_FILLUNTRACK;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
