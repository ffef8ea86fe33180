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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_UNLOAD_DOC", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_UNLOAD_DOCRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_DOCUMENT_NUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERY[] PT_DELIVERY;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_SHIPMENT[] PT_SHIPMENT;

        public Z_MCT_SOAP_GET_UNLOAD_DOCRequest()
        {
        }

        public Z_MCT_SOAP_GET_UNLOAD_DOCRequest(string PI_DOCUMENT_NUMBER, string PI_SESSIONID, ZMCT_S_DELIVERY[] PT_DELIVERY, BAPIRET2[] PT_RETURN, ZMCT_S_SHIPMENT[] PT_SHIPMENT)
        {
            this.PI_DOCUMENT_NUMBER = PI_DOCUMENT_NUMBER;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_DELIVERY = PT_DELIVERY;
            this.PT_RETURN = PT_RETURN;
            this.PT_SHIPMENT = PT_SHIPMENT;
        }
    }

}
