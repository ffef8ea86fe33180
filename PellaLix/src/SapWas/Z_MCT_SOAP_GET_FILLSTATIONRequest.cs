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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_FILLSTATION", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_FILLSTATIONRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_FILL_STATION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_NO_DELETED;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_NO_LOCK;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DESCRIPTION[] PT_DESCRIPTION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_FILLSTATIONDATA[] PT_FILLSTATIONDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_MATNR[] PT_MATNR;

        [MessageBodyMemberAttribute(Namespace = "", Order = 7)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 8)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_UNAME[] PT_UNAME;

        public Z_MCT_SOAP_GET_FILLSTATIONRequest()
        {
        }

        public Z_MCT_SOAP_GET_FILLSTATIONRequest(string PI_FILL_STATION, string PI_NO_DELETED, string PI_NO_LOCK, string PI_SESSIONID, ZMCT_S_DESCRIPTION[] PT_DESCRIPTION, ZMCT_S_FILLSTATIONDATA[] PT_FILLSTATIONDATA, ZMCT_S_MATNR[] PT_MATNR, BAPIRET2[] PT_RETURN, ZMCT_S_UNAME[] PT_UNAME)
        {
            this.PI_FILL_STATION = PI_FILL_STATION;
            this.PI_NO_DELETED = PI_NO_DELETED;
            this.PI_NO_LOCK = PI_NO_LOCK;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_DESCRIPTION = PT_DESCRIPTION;
            this.PT_FILLSTATIONDATA = PT_FILLSTATIONDATA;
            this.PT_MATNR = PT_MATNR;
            this.PT_RETURN = PT_RETURN;
            this.PT_UNAME = PT_UNAME;
        }
    }

}
