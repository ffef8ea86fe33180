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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_SET_CONTAINERSResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_SET_CONTAINERSResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_BUNDLEDATA[] PT_BUNDLEDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CONCONTENT_BC[] PT_CONCONTENT_BC;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_CONTAINDATA[] PT_CONTAINDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CONT_IDENTIFICATION[] PT_CONT_IDENTIFICATION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_CYLINDDATA[] PT_CYLINDDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_ICEBINDATA[] PT_ICEBINDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_PALLETDATA[] PT_PALLETDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 7)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_SET_CONTAINERSResponse()
        {
        }

        public Z_MCT_SOAP_SET_CONTAINERSResponse(ZMCT_BUNDLEDATA[] PT_BUNDLEDATA, ZMCT_S_CONCONTENT_BC[] PT_CONCONTENT_BC, ZMCT_CONTAINDATA[] PT_CONTAINDATA, ZMCT_S_CONT_IDENTIFICATION[] PT_CONT_IDENTIFICATION, ZMCT_CYLINDDATA[] PT_CYLINDDATA, ZMCT_ICEBINDATA[] PT_ICEBINDATA, ZMCT_PALLETDATA[] PT_PALLETDATA, BAPIRET2[] PT_RETURN)
        {
            this.PT_BUNDLEDATA = PT_BUNDLEDATA;
            this.PT_CONCONTENT_BC = PT_CONCONTENT_BC;
            this.PT_CONTAINDATA = PT_CONTAINDATA;
            this.PT_CONT_IDENTIFICATION = PT_CONT_IDENTIFICATION;
            this.PT_CYLINDDATA = PT_CYLINDDATA;
            this.PT_ICEBINDATA = PT_ICEBINDATA;
            this.PT_PALLETDATA = PT_PALLETDATA;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
