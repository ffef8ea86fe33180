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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_PRODUCTSResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_PRODUCTSResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_MATNR_FULL_EMPTY[] PT_MATNR_FULL_EMPTY;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_LANGUAGES[] PT_LANGUAGES;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_MATNR[] PT_MATNR;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_PRODUCT[] PT_PRODUCT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_PRODUCTDESCRIPTION[] PT_PRODUCTDESCRIPTION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_PRODUCTSResponse()
        {
        }

        public Z_MCT_SOAP_GET_PRODUCTSResponse(ZMCT_S_MATNR_FULL_EMPTY[] PT_MATNR_FULL_EMPTY, ZMCT_S_LANGUAGES[] PT_LANGUAGES, ZMCT_S_MATNR[] PT_MATNR, ZMCT_S_PRODUCT[] PT_PRODUCT, ZMCT_S_PRODUCTDESCRIPTION[] PT_PRODUCTDESCRIPTION, BAPIRET2[] PT_RETURN)
        {
            this.PT_MATNR_FULL_EMPTY = PT_MATNR_FULL_EMPTY;
            this.PT_LANGUAGES = PT_LANGUAGES;
            this.PT_MATNR = PT_MATNR;
            this.PT_PRODUCT = PT_PRODUCT;
            this.PT_PRODUCTDESCRIPTION = PT_PRODUCTDESCRIPTION;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
