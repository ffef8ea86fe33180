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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_SEARCH_CONTAINERS", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_SEARCH_CONTAINERSRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_CONTAINERNUMB;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_TYPE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_MANUFCYLNUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_SEARCH_RESULT[] PT_SEARCH_RESULT;

        public Z_MCT_SOAP_SEARCH_CONTAINERSRequest()
        {
        }

        public Z_MCT_SOAP_SEARCH_CONTAINERSRequest(string PI_CONTAINERNUMB, string PI_TYPE, string PI_MANUFCYLNUMBER, string PI_SESSIONID, BAPIRET2[] PT_RETURN, ZMCT_S_SEARCH_RESULT[] PT_SEARCH_RESULT)
        {
            this.PI_CONTAINERNUMB = PI_CONTAINERNUMB;
            this.PI_TYPE = PI_TYPE;
            this.PI_MANUFCYLNUMBER = PI_MANUFCYLNUMBER;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_RETURN = PT_RETURN;
            this.PT_SEARCH_RESULT = PT_SEARCH_RESULT;
        }
    }

}
