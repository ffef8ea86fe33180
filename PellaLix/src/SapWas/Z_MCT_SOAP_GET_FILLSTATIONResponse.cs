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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_FILLSTATIONResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_FILLSTATIONResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PE_FILL_STATION_LOCKED;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DESCRIPTION[] PT_DESCRIPTION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_FILLSTATIONDATA[] PT_FILLSTATIONDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_MATNR[] PT_MATNR;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_UNAME[] PT_UNAME;

        public Z_MCT_SOAP_GET_FILLSTATIONResponse()
        {
        }

        public Z_MCT_SOAP_GET_FILLSTATIONResponse(string PE_FILL_STATION_LOCKED, ZMCT_S_DESCRIPTION[] PT_DESCRIPTION, ZMCT_S_FILLSTATIONDATA[] PT_FILLSTATIONDATA, ZMCT_S_MATNR[] PT_MATNR, BAPIRET2[] PT_RETURN, ZMCT_S_UNAME[] PT_UNAME)
        {
            this.PE_FILL_STATION_LOCKED = PE_FILL_STATION_LOCKED;
            this.PT_DESCRIPTION = PT_DESCRIPTION;
            this.PT_FILLSTATIONDATA = PT_FILLSTATIONDATA;
            this.PT_MATNR = PT_MATNR;
            this.PT_RETURN = PT_RETURN;
            this.PT_UNAME = PT_UNAME;
        }
    }

}
