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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_LAST_CUST_MVT", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_LAST_CUST_MVTRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_BARCODE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_CLAIM_MVT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_DELIVER_MVT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_RETURN_MVT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_LAST_CUST_MVTRequest()
        {
        }

        public Z_MCT_SOAP_GET_LAST_CUST_MVTRequest(string PI_BARCODE, string PI_CLAIM_MVT, string PI_DELIVER_MVT, string PI_RETURN_MVT, string PI_SESSIONID, BAPIRET2[] PT_RETURN)
        {
            this.PI_BARCODE = PI_BARCODE;
            this.PI_CLAIM_MVT = PI_CLAIM_MVT;
            this.PI_DELIVER_MVT = PI_DELIVER_MVT;
            this.PI_RETURN_MVT = PI_RETURN_MVT;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
