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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_MOVEMENTSResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_MOVEMENTSResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_MOVEMENT[] PT_MOVEMENT;

        public Z_MCT_SOAP_GET_MOVEMENTSResponse()
        {
        }

        public Z_MCT_SOAP_GET_MOVEMENTSResponse(ZMCT_MOVEMENT[] PT_MOVEMENT)
        {
            this.PT_MOVEMENT = PT_MOVEMENT;
        }
    }

}
