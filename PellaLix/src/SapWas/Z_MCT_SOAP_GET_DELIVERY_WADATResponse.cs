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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_DELIVERY_WADATResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_DELIVERY_WADATResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PE_WADAT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_DELIVERY_WADATResponse()
        {
        }

        public Z_MCT_SOAP_GET_DELIVERY_WADATResponse(string PE_WADAT, BAPIRET2[] PT_RETURN)
        {
            this.PE_WADAT = PE_WADAT;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
