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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_HARDWARE", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_HARDWARERequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_COMPANY_CODE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_LANGUAGES[] PT_LANGUAGES;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_MATNR[] PT_MATNR;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_PRODUCT[] PT_PRODUCT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_PRODUCTDESCRIPTION[] PT_PRODUCTDESCRIPTION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_HARDWARERequest()
        {
        }

        public Z_MCT_SOAP_GET_HARDWARERequest(string PI_COMPANY_CODE, string PI_SESSIONID, ZMCT_S_LANGUAGES[] PT_LANGUAGES, ZMCT_S_MATNR[] PT_MATNR, ZMCT_S_PRODUCT[] PT_PRODUCT, ZMCT_S_PRODUCTDESCRIPTION[] PT_PRODUCTDESCRIPTION, BAPIRET2[] PT_RETURN)
        {
            this.PI_COMPANY_CODE = PI_COMPANY_CODE;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_LANGUAGES = PT_LANGUAGES;
            this.PT_MATNR = PT_MATNR;
            this.PT_PRODUCT = PT_PRODUCT;
            this.PT_PRODUCTDESCRIPTION = PT_PRODUCTDESCRIPTION;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
