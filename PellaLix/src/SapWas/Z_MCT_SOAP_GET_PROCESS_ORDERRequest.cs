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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_PROCESS_ORDER", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_PROCESS_ORDERRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_BOOKING_DATE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_FILL_STATION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_STORAGE_LOCATION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_MATNR;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        public string PI_PROCESS_ORDER_NUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_PROCESS_ORDER[] PT_PROCESS_ORDER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 7)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_PROCESS_ORDERRequest()
        {
        }

        public Z_MCT_SOAP_GET_PROCESS_ORDERRequest(string PI_BOOKING_DATE, string PI_FILL_STATION, string PI_STORAGE_LOCATION, string PI_MATNR, string PI_PROCESS_ORDER_NUMBER, string PI_SESSIONID, ZMCT_S_PROCESS_ORDER[] PT_PROCESS_ORDER, BAPIRET2[] PT_RETURN)
        {
            this.PI_BOOKING_DATE = PI_BOOKING_DATE;
            this.PI_FILL_STATION = PI_FILL_STATION;
            this.PI_STORAGE_LOCATION = PI_STORAGE_LOCATION;
            this.PI_MATNR = PI_MATNR;
            this.PI_PROCESS_ORDER_NUMBER = PI_PROCESS_ORDER_NUMBER;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_PROCESS_ORDER = PT_PROCESS_ORDER;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
