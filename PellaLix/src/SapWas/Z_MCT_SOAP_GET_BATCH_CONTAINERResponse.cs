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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_BATCH_CONTAINERResponse", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_BATCH_CONTAINERResponse
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PE_CUSTOMER_BATCH_NR;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PE_DATE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PE_FILLING_STATION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PE_MATNR;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        public string PE_PACKAGING_RELEASE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        public string PE_QM;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        public string PE_USER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 7)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_CONT_IDENTIFICATION[] PT_CONT_IDENTIFICATION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 8)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_BATCH_CONTAINERResponse()
        {
        }

        public Z_MCT_SOAP_GET_BATCH_CONTAINERResponse(string PE_CUSTOMER_BATCH_NR, string PE_DATE, string PE_FILLING_STATION, string PE_MATNR, string PE_PACKAGING_RELEASE, string PE_QM, string PE_USER, ZMCT_S_CONT_IDENTIFICATION[] PT_CONT_IDENTIFICATION, BAPIRET2[] PT_RETURN)
        {
            this.PE_CUSTOMER_BATCH_NR = PE_CUSTOMER_BATCH_NR;
            this.PE_DATE = PE_DATE;
            this.PE_FILLING_STATION = PE_FILLING_STATION;
            this.PE_MATNR = PE_MATNR;
            this.PE_PACKAGING_RELEASE = PE_PACKAGING_RELEASE;
            this.PE_QM = PE_QM;
            this.PE_USER = PE_USER;
            this.PT_CONT_IDENTIFICATION = PT_CONT_IDENTIFICATION;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
