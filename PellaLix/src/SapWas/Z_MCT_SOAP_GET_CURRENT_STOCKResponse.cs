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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_CURRENT_STOCKResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_CURRENT_STOCKResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public decimal PE_AMOUNT_IN_UNIT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_CURRENT_STOCKResponse()
        {
        }

        public Z_MCT_SOAP_GET_CURRENT_STOCKResponse(decimal PE_AMOUNT_IN_UNIT, BAPIRET2[] PT_RETURN)
        {
            this.PE_AMOUNT_IN_UNIT = PE_AMOUNT_IN_UNIT;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
