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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_MOVEMENTS", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_MOVEMENTSRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_CONTAINERID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_MOVEMENT_NUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_MOVEMENT[] PT_MOVEMENT;

        public Z_MCT_SOAP_GET_MOVEMENTSRequest()
        {
        }

        public Z_MCT_SOAP_GET_MOVEMENTSRequest(string PI_CONTAINERID, string PI_MOVEMENT_NUMBER, ZMCT_MOVEMENT[] PT_MOVEMENT)
        {
            this.PI_CONTAINERID = PI_CONTAINERID;
            this.PI_MOVEMENT_NUMBER = PI_MOVEMENT_NUMBER;
            this.PT_MOVEMENT = PT_MOVEMENT;
        }
    }

}
