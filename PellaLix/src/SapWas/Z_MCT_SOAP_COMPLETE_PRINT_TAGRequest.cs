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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_COMPLETE_PRINT_TAG", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_COMPLETE_PRINT_TAGRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_DELIVERY_NUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_BARCODE[] PT_BARCODE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_COMPLETE_PRINT_TAGRequest()
        {
        }

        public Z_MCT_SOAP_COMPLETE_PRINT_TAGRequest(string PI_DELIVERY_NUMBER, string PI_SESSIONID, ZMCT_S_BARCODE[] PT_BARCODE, BAPIRET2[] PT_RETURN)
        {
            this.PI_DELIVERY_NUMBER = PI_DELIVERY_NUMBER;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_BARCODE = PT_BARCODE;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
