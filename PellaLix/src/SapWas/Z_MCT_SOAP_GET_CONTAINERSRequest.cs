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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_CONTAINERS", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_CONTAINERSRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_AGGREGATION_FLAG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_BUNDLE_FLAG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_LAST_MVT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_BUNDLEDATA[] PT_BUNDLEDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CHECKRESULT[] PT_CHECKRESULT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CONCONTENT_BC[] PT_CONCONTENT_BC;

        [MessageBodyMemberAttribute(Namespace = "", Order = 7)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_CONTAINDATA[] PT_CONTAINDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 8)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CONT_IDENTIFICATION[] PT_CONT_IDENTIFICATION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 9)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_CYLINDDATA[] PT_CYLINDDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 10)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_ICEBINDATA[] PT_ICEBINDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 11)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CONT_MSG_SOAP[] PT_CONT_MSG_SOAP;

        [MessageBodyMemberAttribute(Namespace = "", Order = 12)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_MOVEMENT[] PT_MOVEMENT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 13)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_PALLETDATA[] PT_PALLETDATA;

        [MessageBodyMemberAttribute(Namespace = "", Order = 14)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_CONTAINERSRequest()
        {
        }

        public Z_MCT_SOAP_GET_CONTAINERSRequest(string PI_AGGREGATION_FLAG, string PI_BUNDLE_FLAG, string PI_LAST_MVT, string PI_SESSIONID, ZMCT_BUNDLEDATA[] PT_BUNDLEDATA, ZMCT_S_CHECKRESULT[] PT_CHECKRESULT, ZMCT_S_CONCONTENT_BC[] PT_CONCONTENT_BC, ZMCT_CONTAINDATA[] PT_CONTAINDATA, ZMCT_S_CONT_IDENTIFICATION[] PT_CONT_IDENTIFICATION, ZMCT_CYLINDDATA[] PT_CYLINDDATA, ZMCT_ICEBINDATA[] PT_ICEBINDATA, ZMCT_S_CONT_MSG_SOAP[] PT_CONT_MSG_SOAP, ZMCT_MOVEMENT[] PT_MOVEMENT, ZMCT_PALLETDATA[] PT_PALLETDATA, BAPIRET2[] PT_RETURN)
        {
            this.PI_AGGREGATION_FLAG = PI_AGGREGATION_FLAG;
            this.PI_BUNDLE_FLAG = PI_BUNDLE_FLAG;
            this.PI_LAST_MVT = PI_LAST_MVT;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_BUNDLEDATA = PT_BUNDLEDATA;
            this.PT_CHECKRESULT = PT_CHECKRESULT;
            this.PT_CONCONTENT_BC = PT_CONCONTENT_BC;
            this.PT_CONTAINDATA = PT_CONTAINDATA;
            this.PT_CONT_IDENTIFICATION = PT_CONT_IDENTIFICATION;
            this.PT_CYLINDDATA = PT_CYLINDDATA;
            this.PT_ICEBINDATA = PT_ICEBINDATA;
            this.PT_CONT_MSG_SOAP = PT_CONT_MSG_SOAP;
            this.PT_MOVEMENT = PT_MOVEMENT;
            this.PT_PALLETDATA = PT_PALLETDATA;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
