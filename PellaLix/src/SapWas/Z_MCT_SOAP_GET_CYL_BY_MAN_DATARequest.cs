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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_CYL_BY_MAN_DATA", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_CYL_BY_MAN_DATARequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_MANUFACTURERID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_MANUFCYLNUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_MANUFDATE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CHECKRESULT[] PT_CHECKRESULT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_CONTAINDATA[] PT_CONTAINDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_CYLINDDATA[] PT_CYLINDDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 7)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_CYL_BY_MAN_DATARequest()
        {
        }

        public Z_MCT_SOAP_GET_CYL_BY_MAN_DATARequest(string PI_MANUFACTURERID, string PI_MANUFCYLNUMBER, string PI_MANUFDATE, string PI_SESSIONID, ZMCT_S_CHECKRESULT[] PT_CHECKRESULT, ZMCT_CONTAINDATA[] PT_CONTAINDATA, ZMCT_CYLINDDATA[] PT_CYLINDDATA, BAPIRET2[] PT_RETURN)
        {
            this.PI_MANUFACTURERID = PI_MANUFACTURERID;
            this.PI_MANUFCYLNUMBER = PI_MANUFCYLNUMBER;
            this.PI_MANUFDATE = PI_MANUFDATE;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_CHECKRESULT = PT_CHECKRESULT;
            this.PT_CONTAINDATA = PT_CONTAINDATA;
            this.PT_CYLINDDATA = PT_CYLINDDATA;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
