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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_STLOC_DATA", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_STLOC_DATARequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_DELIVERY_TYPE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_SHIP_TO_PARTY;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_VSTEL;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_STLOC_DATA[] PT_STLOC_DATA;

        public Z_MCT_SOAP_GET_STLOC_DATARequest()
        {
        }

        public Z_MCT_SOAP_GET_STLOC_DATARequest(string PI_DELIVERY_TYPE, string PI_SHIP_TO_PARTY, string PI_VSTEL, string PI_SESSIONID, BAPIRET2[] PT_RETURN, ZMCT_S_STLOC_DATA[] PT_STLOC_DATA)
        {
            this.PI_DELIVERY_TYPE = PI_DELIVERY_TYPE;
            this.PI_SHIP_TO_PARTY = PI_SHIP_TO_PARTY;
            this.PI_VSTEL = PI_VSTEL;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_RETURN = PT_RETURN;
            this.PT_STLOC_DATA = PT_STLOC_DATA;
        }
    }

}
