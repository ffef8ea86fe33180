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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_OFFLINE_CONT", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_OFFLINE_CONTRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_BARCODE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_PLANT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_OFFLINE_CONTAINER[] PT_OFFLINE_CONTAINER;

        public Z_MCT_SOAP_GET_OFFLINE_CONTRequest()
        {
        }

        public Z_MCT_SOAP_GET_OFFLINE_CONTRequest(string PI_BARCODE, string PI_PLANT, ZMCT_S_OFFLINE_CONTAINER[] PT_OFFLINE_CONTAINER)
        {
            this.PI_BARCODE = PI_BARCODE;
            this.PI_PLANT = PI_PLANT;
            this.PT_OFFLINE_CONTAINER = PT_OFFLINE_CONTAINER;
        }
    }

}
