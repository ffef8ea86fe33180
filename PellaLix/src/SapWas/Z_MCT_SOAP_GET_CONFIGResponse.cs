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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_CONFIGResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_CONFIGResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_AUTOSERVICE[] PT_AUTOSERVICE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_COMP_IDENTIFICATION[] PT_COMP_IDENTIFICATION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_GASCODE[] PT_GASCODE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_LIST_CONFIG[] PT_LIST_CONFIG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_MANUFACODE[] PT_MANUFACODE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_MDM_SCREENCONFIG[] PT_MDM_SCREENCONFIG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_POROUS_MASS[] PT_POROUS_MASS;

        [MessageBodyMemberAttribute(Namespace = "", Order = 7)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        [MessageBodyMemberAttribute(Namespace = "", Order = 8)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_SHIPPING_INSTRUCTION[] PT_SHIPPING_INSTRUCTION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 9)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_TEST_CONFIG[] PT_TEST_CONFIG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 10)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_SOAP_BUKRS_SPEC_TEXT[] PT_SOAP_BUKRS_SPEC_TEXT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 11)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_TEXTONCYL[] PT_TEXTONCYL;

        public Z_MCT_SOAP_GET_CONFIGResponse()
        {
        }

        public Z_MCT_SOAP_GET_CONFIGResponse(ZMCT_AUTOSERVICE[] PT_AUTOSERVICE, ZMCT_S_COMP_IDENTIFICATION[] PT_COMP_IDENTIFICATION, ZMCT_GASCODE[] PT_GASCODE, ZMCT_LIST_CONFIG[] PT_LIST_CONFIG, ZMCT_MANUFACODE[] PT_MANUFACODE, ZMCT_S_MDM_SCREENCONFIG[] PT_MDM_SCREENCONFIG, ZMCT_POROUS_MASS[] PT_POROUS_MASS, BAPIRET2[] PT_RETURN, ZMCT_S_SHIPPING_INSTRUCTION[] PT_SHIPPING_INSTRUCTION, ZMCT_TEST_CONFIG[] PT_TEST_CONFIG, ZMCT_S_SOAP_BUKRS_SPEC_TEXT[] PT_SOAP_BUKRS_SPEC_TEXT, ZMCT_S_TEXTONCYL[] PT_TEXTONCYL)
        {
            this.PT_AUTOSERVICE = PT_AUTOSERVICE;
            this.PT_COMP_IDENTIFICATION = PT_COMP_IDENTIFICATION;
            this.PT_GASCODE = PT_GASCODE;
            this.PT_LIST_CONFIG = PT_LIST_CONFIG;
            this.PT_MANUFACODE = PT_MANUFACODE;
            this.PT_MDM_SCREENCONFIG = PT_MDM_SCREENCONFIG;
            this.PT_POROUS_MASS = PT_POROUS_MASS;
            this.PT_RETURN = PT_RETURN;
            this.PT_SHIPPING_INSTRUCTION = PT_SHIPPING_INSTRUCTION;
            this.PT_TEST_CONFIG = PT_TEST_CONFIG;
            this.PT_SOAP_BUKRS_SPEC_TEXT = PT_SOAP_BUKRS_SPEC_TEXT;
            this.PT_TEXTONCYL = PT_TEXTONCYL;
        }
    }

}
