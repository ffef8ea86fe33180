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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_LOCK4PICKING", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_LOCK4PICKINGRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_SHIPMENT_NUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ZMCT_S_DELIVERY[] PT_DELIVERY;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_LOCK4PICKINGRequest()
        {
        }

        public Z_MCT_SOAP_LOCK4PICKINGRequest(string PI_SESSIONID, string PI_SHIPMENT_NUMBER, ZMCT_S_DELIVERY[] PT_DELIVERY, BAPIRET2[] PT_RETURN)
        {
            this.PI_SESSIONID = PI_SESSIONID;
            this.PI_SHIPMENT_NUMBER = PI_SHIPMENT_NUMBER;
            this.PT_DELIVERY = PT_DELIVERY;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
