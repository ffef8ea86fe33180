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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_AUTO_BATCH", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_AUTO_BATCHRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_BOOKING_DATE;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_FILL_STATION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_FILL_BATCH;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_PRODUCT_CATEGORY;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        public string PI_BATCH_FLAG;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        public string PI_PRODUCT_SEGMENT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 7)]
        public string PI_PLANT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 8)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_AUTO_BATCHRequest()
        {
        }

        public Z_MCT_SOAP_GET_AUTO_BATCHRequest(string PI_BOOKING_DATE, string PI_FILL_STATION, string PI_FILL_BATCH, string PI_PRODUCT_CATEGORY, string PI_BATCH_FLAG, string PI_PRODUCT_SEGMENT, string PI_SESSIONID, string PI_PLANT, BAPIRET2[] PT_RETURN)
        {
            this.PI_BOOKING_DATE = PI_BOOKING_DATE;
            this.PI_FILL_STATION = PI_FILL_STATION;
            this.PI_FILL_BATCH = PI_FILL_BATCH;
            this.PI_PRODUCT_CATEGORY = PI_PRODUCT_CATEGORY;
            this.PI_BATCH_FLAG = PI_BATCH_FLAG;
            this.PI_PRODUCT_SEGMENT = PI_PRODUCT_SEGMENT;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PI_PLANT = PI_PLANT;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
