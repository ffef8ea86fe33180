namespace SapWasOriginSOAP {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Z_MCT_SOAP_COMPLETE_ESIGN", WrapperNamespace="urn:sap-com:document:sap:rfc:functions", IsWrapped=true)]
    public partial class Z_MCT_SOAP_COMPLETE_ESIGNRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string PI_DELIVERY_NUMBER;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string PI_SESSIONID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] PI_SIGNATURE;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
        public BAPIRET2[] PT_RETURN;
        
        public Z_MCT_SOAP_COMPLETE_ESIGNRequest() {
        }
        
        public Z_MCT_SOAP_COMPLETE_ESIGNRequest(string PI_DELIVERY_NUMBER, string PI_SESSIONID, byte[] PI_SIGNATURE, BAPIRET2[] PT_RETURN) {
            this.PI_DELIVERY_NUMBER = PI_DELIVERY_NUMBER;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PI_SIGNATURE = PI_SIGNATURE;
            this.PT_RETURN = PT_RETURN;
        }
    }
}
