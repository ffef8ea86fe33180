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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_ANALYSIS_VALUESResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_ANALYSIS_VALUESResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PE_ANALYSIS_CERTIFICATE_NUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PE_IS_CONTROL_ANALYSIS;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PE_PARENT_BARCODE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PE_QM_ACTIVE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_INSPCHAR_VALUE[] PT_INSPCHAR_VALUE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_ANALYSIS_VALUESResponse()
        {
        }

        public Z_MCT_SOAP_GET_ANALYSIS_VALUESResponse(string PE_ANALYSIS_CERTIFICATE_NUMBER, string PE_IS_CONTROL_ANALYSIS, string PE_PARENT_BARCODE, string PE_QM_ACTIVE, ZMCT_S_INSPCHAR_VALUE[] PT_INSPCHAR_VALUE, BAPIRET2[] PT_RETURN)
        {
            this.PE_ANALYSIS_CERTIFICATE_NUMBER = PE_ANALYSIS_CERTIFICATE_NUMBER;
            this.PE_IS_CONTROL_ANALYSIS = PE_IS_CONTROL_ANALYSIS;
            this.PE_PARENT_BARCODE = PE_PARENT_BARCODE;
            this.PE_QM_ACTIVE = PE_QM_ACTIVE;
            this.PT_INSPCHAR_VALUE = PT_INSPCHAR_VALUE;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
