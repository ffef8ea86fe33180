namespace SapWasOriginSOAP {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Z_MCT_SOAP_COMPLETE_UPLOAD_IMGResponse", WrapperNamespace="urn:sap-com:document:sap:rfc:functions", IsWrapped=true)]
    public partial class Z_MCT_SOAP_COMPLETE_UPLOAD_IMGResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
        public BAPIRET2[] PT_RETURN;
        
        public Z_MCT_SOAP_COMPLETE_UPLOAD_IMGResponse() {
        }
        
        public Z_MCT_SOAP_COMPLETE_UPLOAD_IMGResponse(BAPIRET2[] PT_RETURN) {
            this.PT_RETURN = PT_RETURN;
        }
    }
}
