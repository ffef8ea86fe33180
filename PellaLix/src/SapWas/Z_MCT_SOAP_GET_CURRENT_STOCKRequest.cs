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
    [MessageContractAttribute(WrapperName = "Z_MCT_SOAP_GET_CURRENT_STOCK", WrapperNamespace = "urn:sap-com:document:sap:rfc:functions", IsWrapped = true)]
    public class Z_MCT_SOAP_GET_CURRENT_STOCKRequest
    {

        [MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string PI_BATCH;

        [MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string PI_STORAGE_LOCATION;

        [MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string PI_PRODUCT_NUMBER;

        [MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string PI_SESSIONID;

        [MessageBodyMemberAttribute(Namespace = "", Order = 4)]
        public string PI_UNIT;

        [MessageBodyMemberAttribute(Namespace = "", Order = 5)]
        public string PI_WERKS;

        [MessageBodyMemberAttribute(Namespace = "", Order = 6)]
        [XmlArrayItemAttribute("item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public BAPIRET2[] PT_RETURN;

        public Z_MCT_SOAP_GET_CURRENT_STOCKRequest()
        {
        }

        public Z_MCT_SOAP_GET_CURRENT_STOCKRequest(string PI_BATCH, string PI_STORAGE_LOCATION, string PI_PRODUCT_NUMBER, string PI_SESSIONID, string PI_UNIT, string PI_WERKS, BAPIRET2[] PT_RETURN)
        {
            this.PI_BATCH = PI_BATCH;
            this.PI_STORAGE_LOCATION = PI_STORAGE_LOCATION;
            this.PI_PRODUCT_NUMBER = PI_PRODUCT_NUMBER;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PI_UNIT = PI_UNIT;
            this.PI_WERKS = PI_WERKS;
            this.PT_RETURN = PT_RETURN;
        }
    }

}
