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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_PRODUCTS", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_PRODUCTSRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_COMPANY_CODE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_DATA_FLAG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_DATE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_MATNR_FULL_EMPTY[] PT_MATNR_FULL_EMPTY;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_LANGUAGES[] PT_LANGUAGES;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_MATNR[] PT_MATNR;

        [MessageBodyMemberAttribute(Namespace = "", Order = 7)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_PRODUCT[] PT_PRODUCT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 8)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_PRODUCTDESCRIPTION[] PT_PRODUCTDESCRIPTION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 9)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_PRODUCTSRequest()
        {
        }

        public Z_MCT_SOAP_GET_PRODUCTSRequest(string PI_COMPANY_CODE, string PI_DATA_FLAG, string PI_DATE, string PI_SESSIONID, ZMCT_S_MATNR_FULL_EMPTY[] PT_MATNR_FULL_EMPTY, ZMCT_S_LANGUAGES[] PT_LANGUAGES, ZMCT_S_MATNR[] PT_MATNR, ZMCT_S_PRODUCT[] PT_PRODUCT, ZMCT_S_PRODUCTDESCRIPTION[] PT_PRODUCTDESCRIPTION, BAPIRET2[] PT_RETURN)
        {
            this.PI_COMPANY_CODE = PI_COMPANY_CODE;
            this.PI_DATA_FLAG = PI_DATA_FLAG;
            this.PI_DATE = PI_DATE;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_MATNR_FULL_EMPTY = PT_MATNR_FULL_EMPTY;
            this.PT_LANGUAGES = PT_LANGUAGES;
            this.PT_MATNR = PT_MATNR;
            this.PT_PRODUCT = PT_PRODUCT;
            this.PT_PRODUCTDESCRIPTION = PT_PRODUCTDESCRIPTION;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
