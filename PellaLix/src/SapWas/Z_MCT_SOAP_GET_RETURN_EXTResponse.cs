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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_RETURN_EXTResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_RETURN_EXTResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_RETURN_EXT[] PT_RETURN_EXT;

        public Z_MCT_SOAP_GET_RETURN_EXTResponse()
        {
        }

        public Z_MCT_SOAP_GET_RETURN_EXTResponse(BAPIRET2[] PT_RETURN, ZMCT_RETURN_EXT[] PT_RETURN_EXT)
        {
            this.PT_RETURN = PT_RETURN;
            this.PT_RETURN_EXT = PT_RETURN_EXT;
        }
    }

}
