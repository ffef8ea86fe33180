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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_COMPLETE_LIMS", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_COMPLETE_LIMSRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_LIMS_PREPDATA[] PT_LIMS_PREPDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_COMPLETE_LIMSRequest()
        {
        }

        public Z_MCT_SOAP_COMPLETE_LIMSRequest(string PI_SESSIONID, ZMCT_S_LIMS_PREPDATA[] PT_LIMS_PREPDATA, BAPIRET2[] PT_RETURN)
        {
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_LIMS_PREPDATA = PT_LIMS_PREPDATA;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
