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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_CUSTOMER", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_CUSTOMERRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_CUSTOMER_NUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_LFART;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_SPART;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CUSTOMERDATA[] PT_CUSTOMERDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CUSTOMER_CONTACT[] PT_CUSTOMER_CONTACT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CUSTOMER_KDMAT[] PT_CUSTOMER_KDMAT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 7)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_CUSTOMERRequest()
        {
        }

        public Z_MCT_SOAP_GET_CUSTOMERRequest(string PI_CUSTOMER_NUMBER, string PI_LFART, string PI_SESSIONID, string PI_SPART, ZMCT_S_CUSTOMERDATA[] PT_CUSTOMERDATA, ZMCT_S_CUSTOMER_CONTACT[] PT_CUSTOMER_CONTACT, ZMCT_S_CUSTOMER_KDMAT[] PT_CUSTOMER_KDMAT, BAPIRET2[] PT_RETURN)
        {
            this.PI_CUSTOMER_NUMBER = PI_CUSTOMER_NUMBER;
            this.PI_LFART = PI_LFART;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PI_SPART = PI_SPART;
            this.PT_CUSTOMERDATA = PT_CUSTOMERDATA;
            this.PT_CUSTOMER_CONTACT = PT_CUSTOMER_CONTACT;
            this.PT_CUSTOMER_KDMAT = PT_CUSTOMER_KDMAT;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
