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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_PLANT", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_PLANTRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_PLANT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_READ_STORAGE_LOCATIONS;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_PLANTDATA[] PT_PLANTDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_STORAGE_LOCATION[] PT_STORAGE_LOCATION;

        public Z_MCT_SOAP_GET_PLANTRequest()
        {
        }

        public Z_MCT_SOAP_GET_PLANTRequest(string PI_PLANT, string PI_READ_STORAGE_LOCATIONS, string PI_SESSIONID, ZMCT_S_PLANTDATA[] PT_PLANTDATA, BAPIRET2[] PT_RETURN, ZMCT_S_STORAGE_LOCATION[] PT_STORAGE_LOCATION)
        {
            this.PI_PLANT = PI_PLANT;
            this.PI_READ_STORAGE_LOCATIONS = PI_READ_STORAGE_LOCATIONS;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_PLANTDATA = PT_PLANTDATA;
            this.PT_RETURN = PT_RETURN;
            this.PT_STORAGE_LOCATION = PT_STORAGE_LOCATION;
        }
    }

}
