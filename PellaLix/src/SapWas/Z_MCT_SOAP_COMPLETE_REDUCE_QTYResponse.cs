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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_COMPLETE_REDUCE_QTYResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_COMPLETE_REDUCE_QTYResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PE_GM_NUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_GM_ITEM_SOAP[] PT_GM_ITEM_SOAP;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_COMPLETE_REDUCE_QTYResponse()
        {
        }

        public Z_MCT_SOAP_COMPLETE_REDUCE_QTYResponse(string PE_GM_NUMBER, ZMCT_S_GM_ITEM_SOAP[] PT_GM_ITEM_SOAP, BAPIRET2[] PT_RETURN)
        {
            this.PE_GM_NUMBER = PE_GM_NUMBER;
            this.PT_GM_ITEM_SOAP = PT_GM_ITEM_SOAP;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
