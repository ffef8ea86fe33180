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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_STLOC_DATAResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_STLOC_DATAResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_STLOC_DATA[] PT_STLOC_DATA;

        public Z_MCT_SOAP_GET_STLOC_DATAResponse()
        {
        }

        public Z_MCT_SOAP_GET_STLOC_DATAResponse(BAPIRET2[] PT_RETURN, ZMCT_S_STLOC_DATA[] PT_STLOC_DATA)
        {
            this.PT_RETURN = PT_RETURN;
            this.PT_STLOC_DATA = PT_STLOC_DATA;
        }
    }

}
