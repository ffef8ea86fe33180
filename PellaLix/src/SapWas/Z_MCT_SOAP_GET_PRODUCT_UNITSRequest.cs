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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_PRODUCT_UNITS", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_PRODUCT_UNITSRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_PRODUCT_NUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_UNIT[] PT_UNIT;

        public Z_MCT_SOAP_GET_PRODUCT_UNITSRequest()
        {
        }

        public Z_MCT_SOAP_GET_PRODUCT_UNITSRequest(string PI_PRODUCT_NUMBER, string PI_SESSIONID, BAPIRET2[] PT_RETURN, ZMCT_S_UNIT[] PT_UNIT)
        {
            this.PI_PRODUCT_NUMBER = PI_PRODUCT_NUMBER;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_RETURN = PT_RETURN;
            this.PT_UNIT = PT_UNIT;
        }
    }

}
