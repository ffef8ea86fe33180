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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_CC_STORLOC", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_CC_STORLOCRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_KUNNR;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_MATNR;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_RECEIVING_PLANT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        public string PI_SENDING_PLANT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_CC_STORLOCRequest()
        {
        }

        public Z_MCT_SOAP_GET_CC_STORLOCRequest(string PI_KUNNR, string PI_MATNR, string PI_SESSIONID, string PI_RECEIVING_PLANT, string PI_SENDING_PLANT, BAPIRET2[] PT_RETURN)
        {
            this.PI_KUNNR = PI_KUNNR;
            this.PI_MATNR = PI_MATNR;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PI_RECEIVING_PLANT = PI_RECEIVING_PLANT;
            this.PI_SENDING_PLANT = PI_SENDING_PLANT;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
