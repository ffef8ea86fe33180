namespace SapWasOriginSOAP {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Z_MCT_SOAP_COMPLETE_UPLOAD_IMG", WrapperNamespace="urn:sap-com:document:sap:rfc:functions", IsWrapped=true)]
    public partial class Z_MCT_SOAP_COMPLETE_UPLOAD_IMGRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string PI_DELIVERY_NUMBER;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] PI_IMAGE;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string PI_SESSIONID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
        public BAPIRET2[] PT_RETURN;
        
        public Z_MCT_SOAP_COMPLETE_UPLOAD_IMGRequest() {
        }
        
        public Z_MCT_SOAP_COMPLETE_UPLOAD_IMGRequest(string PI_DELIVERY_NUMBER, byte[] PI_IMAGE, string PI_SESSIONID, BAPIRET2[] PT_RETURN) {
            this.PI_DELIVERY_NUMBER = PI_DELIVERY_NUMBER;
            this.PI_IMAGE = PI_IMAGE;
            this.PI_SESSIONID = PI_SESSIONID;
            this.PT_RETURN = PT_RETURN;
        }
    }
}
