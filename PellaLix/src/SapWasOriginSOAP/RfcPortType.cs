namespace SapWasOriginSOAP {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:sap-com:document:sap:rfc:functions", ConfigurationName="SapWasOriginSOAP.RfcPortType")]
    public interface RfcPortType {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_COMPLETE_ESIGN", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<Z_MCT_SOAP_COMPLETE_ESIGNResponse> Z_MCT_SOAP_COMPLETE_ESIGNAsync(Z_MCT_SOAP_COMPLETE_ESIGNRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_COMPLETE_UPLOAD_IMG", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<Z_MCT_SOAP_COMPLETE_UPLOAD_IMGResponse> Z_MCT_SOAP_COMPLETE_UPLOAD_IMGAsync(Z_MCT_SOAP_COMPLETE_UPLOAD_IMGRequest request);
    }
}
