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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_BATCH_UNTRACKEDResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_BATCH_UNTRACKEDResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_FILLUNTRACK[] PT_FILLUNTRACK;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_BATCH_UNTRACKEDResponse()
        {
        }

        public Z_MCT_SOAP_GET_BATCH_UNTRACKEDResponse(ZMCT_FILLUNTRACK[] PT_FILLUNTRACK, BAPIRET2[] PT_RETURN)
        {
            this.PT_FILLUNTRACK = PT_FILLUNTRACK;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
