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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_ANALYSIS_VALUES", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_ANALYSIS_VALUESRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_BARCODE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_BATCHNUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_MATNR;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_INSPCHAR_VALUE[] PT_INSPCHAR_VALUE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_ANALYSIS_VALUESRequest()
        {
        }

        public Z_MCT_SOAP_GET_ANALYSIS_VALUESRequest(string PI_BARCODE, string PI_BATCHNUMBER, string PI_MATNR, string PI_SESSIONID, ZMCT_S_INSPCHAR_VALUE[] PT_INSPCHAR_VALUE, BAPIRET2[] PT_RETURN)
        {
            this.PI_BARCODE = PI_BARCODE;
            this.PI_BATCHNUMBER = PI_BATCHNUMBER;
            this.PI_MATNR = PI_MATNR;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_INSPCHAR_VALUE = PT_INSPCHAR_VALUE;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
