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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_CYL_BY_MAN_DATAResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_CYL_BY_MAN_DATAResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CHECKRESULT[] PT_CHECKRESULT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_CONTAINDATA[] PT_CONTAINDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_CYLINDDATA[] PT_CYLINDDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_CYL_BY_MAN_DATAResponse()
        {
        }

        public Z_MCT_SOAP_GET_CYL_BY_MAN_DATAResponse(ZMCT_S_CHECKRESULT[] PT_CHECKRESULT, ZMCT_CONTAINDATA[] PT_CONTAINDATA, ZMCT_CYLINDDATA[] PT_CYLINDDATA, BAPIRET2[] PT_RETURN)
        {
            this.PT_CHECKRESULT = PT_CHECKRESULT;
            this.PT_CONTAINDATA = PT_CONTAINDATA;
            this.PT_CYLINDDATA = PT_CYLINDDATA;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
