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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_PLANTResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_PLANTResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_PLANTDATA[] PT_PLANTDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_STORAGE_LOCATION[] PT_STORAGE_LOCATION;

        public Z_MCT_SOAP_GET_PLANTResponse()
        {
        }

        public Z_MCT_SOAP_GET_PLANTResponse(ZMCT_S_PLANTDATA[] PT_PLANTDATA, BAPIRET2[] PT_RETURN, ZMCT_S_STORAGE_LOCATION[] PT_STORAGE_LOCATION)
        {
            this.PT_PLANTDATA = PT_PLANTDATA;
            this.PT_RETURN = PT_RETURN;
            this.PT_STORAGE_LOCATION = PT_STORAGE_LOCATION;
        }
    }

}
