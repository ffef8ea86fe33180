namespace SapWas {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:sap-com:document:sap:rfc:functions", ConfigurationName="SapWas.RfcPortType")]
    public interface RfcPortType {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_ASSIGN_SERVICES", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_ASSIGN_SERVICESResponse> Z_MCT_SOAP_ASSIGN_SERVICESAsync(SapWas.Z_MCT_SOAP_ASSIGN_SERVICESRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_BREAK_PALLET", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_BREAK_PALLETResponse> Z_MCT_SOAP_BREAK_PALLETAsync(SapWas.Z_MCT_SOAP_BREAK_PALLETRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_CHECK_DELIVERY", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_CHECK_DELIVERYResponse> Z_MCT_SOAP_CHECK_DELIVERYAsync(SapWas.Z_MCT_SOAP_CHECK_DELIVERYRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_CHECK_FILL_PROCESS", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_CHECK_FILL_PROCESSResponse> Z_MCT_SOAP_CHECK_FILL_PROCESSAsync(SapWas.Z_MCT_SOAP_CHECK_FILL_PROCESSRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_CHECK_SERVERTIMEOUT", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_CHECK_SERVERTIMEOUTResponse> Z_MCT_SOAP_CHECK_SERVERTIMEOUTAsync(SapWas.Z_MCT_SOAP_CHECK_SERVERTIMEOUTRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_CHECK_SHIPMENT", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_CHECK_SHIPMENTResponse> Z_MCT_SOAP_CHECK_SHIPMENTAsync(SapWas.Z_MCT_SOAP_CHECK_SHIPMENTRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_CHECK_SORT_PROCESS", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_CHECK_SORT_PROCESSResponse> Z_MCT_SOAP_CHECK_SORT_PROCESSAsync(SapWas.Z_MCT_SOAP_CHECK_SORT_PROCESSRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_CHECK_TOLLM_PROCESS", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_CHECK_TOLLM_PROCESSResponse> Z_MCT_SOAP_CHECK_TOLLM_PROCESSAsync(SapWas.Z_MCT_SOAP_CHECK_TOLLM_PROCESSRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_COMPLETE_ANALYSIS", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_COMPLETE_ANALYSISResponse> Z_MCT_SOAP_COMPLETE_ANALYSISAsync(SapWas.Z_MCT_SOAP_COMPLETE_ANALYSISRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_COMPLETE_BATCHLABEL", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_COMPLETE_BATCHLABELResponse> Z_MCT_SOAP_COMPLETE_BATCHLABELAsync(SapWas.Z_MCT_SOAP_COMPLETE_BATCHLABELRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_COMPLETE_CALIBR", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_COMPLETE_CALIBRResponse> Z_MCT_SOAP_COMPLETE_CALIBRAsync(SapWas.Z_MCT_SOAP_COMPLETE_CALIBRRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_COMPLETE_CONT_LIST", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_COMPLETE_CONT_LISTResponse> Z_MCT_SOAP_COMPLETE_CONT_LISTAsync(SapWas.Z_MCT_SOAP_COMPLETE_CONT_LISTRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_COMPLETE_ESIGN", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_COMPLETE_ESIGNResponse> Z_MCT_SOAP_COMPLETE_ESIGNAsync(SapWas.Z_MCT_SOAP_COMPLETE_ESIGNRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_COMPLETE_FILLING", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_COMPLETE_FILLINGResponse> Z_MCT_SOAP_COMPLETE_FILLINGAsync(SapWas.Z_MCT_SOAP_COMPLETE_FILLINGRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_COMPLETE_LIMS", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_COMPLETE_LIMSResponse> Z_MCT_SOAP_COMPLETE_LIMSAsync(SapWas.Z_MCT_SOAP_COMPLETE_LIMSRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_COMPLETE_PRINT_TAG", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_COMPLETE_PRINT_TAGResponse> Z_MCT_SOAP_COMPLETE_PRINT_TAGAsync(SapWas.Z_MCT_SOAP_COMPLETE_PRINT_TAGRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_COMPLETE_REDUCE_QTY", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_COMPLETE_REDUCE_QTYResponse> Z_MCT_SOAP_COMPLETE_REDUCE_QTYAsync(SapWas.Z_MCT_SOAP_COMPLETE_REDUCE_QTYRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_COMPLETE_SORTING", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_COMPLETE_SORTINGResponse> Z_MCT_SOAP_COMPLETE_SORTINGAsync(SapWas.Z_MCT_SOAP_COMPLETE_SORTINGRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_COMPLETE_TESTING", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_COMPLETE_TESTINGResponse> Z_MCT_SOAP_COMPLETE_TESTINGAsync(SapWas.Z_MCT_SOAP_COMPLETE_TESTINGRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_COMPLETE_TOLLMA", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_COMPLETE_TOLLMAResponse> Z_MCT_SOAP_COMPLETE_TOLLMAAsync(SapWas.Z_MCT_SOAP_COMPLETE_TOLLMARequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_COMPLETE_UNLOADING", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_COMPLETE_UNLOADINGResponse> Z_MCT_SOAP_COMPLETE_UNLOADINGAsync(SapWas.Z_MCT_SOAP_COMPLETE_UNLOADINGRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_CORRECT_CONTAINERS", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_CORRECT_CONTAINERSResponse> Z_MCT_SOAP_CORRECT_CONTAINERSAsync(SapWas.Z_MCT_SOAP_CORRECT_CONTAINERSRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_END_SESSION", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_END_SESSIONResponse> Z_MCT_SOAP_END_SESSIONAsync(SapWas.Z_MCT_SOAP_END_SESSIONRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_ANALYSIS_VALUES", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_ANALYSIS_VALUESResponse> Z_MCT_SOAP_GET_ANALYSIS_VALUESAsync(SapWas.Z_MCT_SOAP_GET_ANALYSIS_VALUESRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_AUTO_BATCH", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_AUTO_BATCHResponse> Z_MCT_SOAP_GET_AUTO_BATCHAsync(SapWas.Z_MCT_SOAP_GET_AUTO_BATCHRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_AVAILABLE_BATCH", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_AVAILABLE_BATCHResponse> Z_MCT_SOAP_GET_AVAILABLE_BATCHAsync(SapWas.Z_MCT_SOAP_GET_AVAILABLE_BATCHRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_BATCH_CONTAINER", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_BATCH_CONTAINERResponse> Z_MCT_SOAP_GET_BATCH_CONTAINERAsync(SapWas.Z_MCT_SOAP_GET_BATCH_CONTAINERRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_BATCH_UNTRACKED", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_BATCH_UNTRACKEDResponse> Z_MCT_SOAP_GET_BATCH_UNTRACKEDAsync(SapWas.Z_MCT_SOAP_GET_BATCH_UNTRACKEDRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_BLANKO_CONT", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_BLANKO_CONTResponse> Z_MCT_SOAP_GET_BLANKO_CONTAsync(SapWas.Z_MCT_SOAP_GET_BLANKO_CONTRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_CC_STORLOC", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_CC_STORLOCResponse> Z_MCT_SOAP_GET_CC_STORLOCAsync(SapWas.Z_MCT_SOAP_GET_CC_STORLOCRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_CONFIG", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_CONFIGResponse> Z_MCT_SOAP_GET_CONFIGAsync(SapWas.Z_MCT_SOAP_GET_CONFIGRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_CONTAINERS", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_CONTAINERSResponse> Z_MCT_SOAP_GET_CONTAINERSAsync(SapWas.Z_MCT_SOAP_GET_CONTAINERSRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_CONTAINER_MSG", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_CONTAINER_MSGResponse> Z_MCT_SOAP_GET_CONTAINER_MSGAsync(SapWas.Z_MCT_SOAP_GET_CONTAINER_MSGRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_CONT_BY_NUMB", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_CONT_BY_NUMBResponse> Z_MCT_SOAP_GET_CONT_BY_NUMBAsync(SapWas.Z_MCT_SOAP_GET_CONT_BY_NUMBRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_COSTCENTER", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_COSTCENTERResponse> Z_MCT_SOAP_GET_COSTCENTERAsync(SapWas.Z_MCT_SOAP_GET_COSTCENTERRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_CSERVICE_QTY", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_CSERVICE_QTYResponse> Z_MCT_SOAP_GET_CSERVICE_QTYAsync(SapWas.Z_MCT_SOAP_GET_CSERVICE_QTYRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_CURRENT_STOCK", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_CURRENT_STOCKResponse> Z_MCT_SOAP_GET_CURRENT_STOCKAsync(SapWas.Z_MCT_SOAP_GET_CURRENT_STOCKRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_CUSTOMER", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_CUSTOMERResponse> Z_MCT_SOAP_GET_CUSTOMERAsync(SapWas.Z_MCT_SOAP_GET_CUSTOMERRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_CUSTOMER_TEXTS", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_CUSTOMER_TEXTSResponse> Z_MCT_SOAP_GET_CUSTOMER_TEXTSAsync(SapWas.Z_MCT_SOAP_GET_CUSTOMER_TEXTSRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_CYL_BY_MAN_DATA", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_CYL_BY_MAN_DATAResponse> Z_MCT_SOAP_GET_CYL_BY_MAN_DATAAsync(SapWas.Z_MCT_SOAP_GET_CYL_BY_MAN_DATARequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_DELIVERIES2PICK", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_DELIVERIES2PICKResponse> Z_MCT_SOAP_GET_DELIVERIES2PICKAsync(SapWas.Z_MCT_SOAP_GET_DELIVERIES2PICKRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_DELIVERY", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_DELIVERYResponse> Z_MCT_SOAP_GET_DELIVERYAsync(SapWas.Z_MCT_SOAP_GET_DELIVERYRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_DELIVERY_WADAT", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_DELIVERY_WADATResponse> Z_MCT_SOAP_GET_DELIVERY_WADATAsync(SapWas.Z_MCT_SOAP_GET_DELIVERY_WADATRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_FILLSTATION", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_FILLSTATIONResponse> Z_MCT_SOAP_GET_FILLSTATIONAsync(SapWas.Z_MCT_SOAP_GET_FILLSTATIONRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_HARDWARE", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_HARDWAREResponse> Z_MCT_SOAP_GET_HARDWAREAsync(SapWas.Z_MCT_SOAP_GET_HARDWARERequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_INVENTORY", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_INVENTORYResponse> Z_MCT_SOAP_GET_INVENTORYAsync(SapWas.Z_MCT_SOAP_GET_INVENTORYRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_LAST_CUST_MVT", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_LAST_CUST_MVTResponse> Z_MCT_SOAP_GET_LAST_CUST_MVTAsync(SapWas.Z_MCT_SOAP_GET_LAST_CUST_MVTRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_LIMS_DOCUMENT", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_LIMS_DOCUMENTResponse> Z_MCT_SOAP_GET_LIMS_DOCUMENTAsync(SapWas.Z_MCT_SOAP_GET_LIMS_DOCUMENTRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_MDM", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_MDMResponse> Z_MCT_SOAP_GET_MDMAsync(SapWas.Z_MCT_SOAP_GET_MDMRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_MOVEMENTS", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_MOVEMENTSResponse> Z_MCT_SOAP_GET_MOVEMENTSAsync(SapWas.Z_MCT_SOAP_GET_MOVEMENTSRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_MOVEMENT_TYPE", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_MOVEMENT_TYPEResponse> Z_MCT_SOAP_GET_MOVEMENT_TYPEAsync(SapWas.Z_MCT_SOAP_GET_MOVEMENT_TYPERequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_OFFLINE_CONT", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_OFFLINE_CONTResponse> Z_MCT_SOAP_GET_OFFLINE_CONTAsync(SapWas.Z_MCT_SOAP_GET_OFFLINE_CONTRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_OFFLINE_CONT_AL", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_OFFLINE_CONT_ALResponse> Z_MCT_SOAP_GET_OFFLINE_CONT_ALAsync(SapWas.Z_MCT_SOAP_GET_OFFLINE_CONT_ALRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_ORDER_REASONS", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_ORDER_REASONSResponse> Z_MCT_SOAP_GET_ORDER_REASONSAsync(SapWas.Z_MCT_SOAP_GET_ORDER_REASONSRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_PARAMETERS", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_PARAMETERSResponse> Z_MCT_SOAP_GET_PARAMETERSAsync(SapWas.Z_MCT_SOAP_GET_PARAMETERSRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_PLANT", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_PLANTResponse> Z_MCT_SOAP_GET_PLANTAsync(SapWas.Z_MCT_SOAP_GET_PLANTRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_PRICING", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_PRICINGResponse> Z_MCT_SOAP_GET_PRICINGAsync(SapWas.Z_MCT_SOAP_GET_PRICINGRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_PROCESS_ORDER", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_PROCESS_ORDERResponse> Z_MCT_SOAP_GET_PROCESS_ORDERAsync(SapWas.Z_MCT_SOAP_GET_PROCESS_ORDERRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_PRODUCTS", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_PRODUCTSResponse> Z_MCT_SOAP_GET_PRODUCTSAsync(SapWas.Z_MCT_SOAP_GET_PRODUCTSRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_PRODUCT_GROUPS", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_PRODUCT_GROUPSResponse> Z_MCT_SOAP_GET_PRODUCT_GROUPSAsync(SapWas.Z_MCT_SOAP_GET_PRODUCT_GROUPSRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_PRODUCT_UNITS", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_PRODUCT_UNITSResponse> Z_MCT_SOAP_GET_PRODUCT_UNITSAsync(SapWas.Z_MCT_SOAP_GET_PRODUCT_UNITSRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_PURCHASE_ORDER", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_PURCHASE_ORDERResponse> Z_MCT_SOAP_GET_PURCHASE_ORDERAsync(SapWas.Z_MCT_SOAP_GET_PURCHASE_ORDERRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_RETURN_EXT", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_RETURN_EXTResponse> Z_MCT_SOAP_GET_RETURN_EXTAsync(SapWas.Z_MCT_SOAP_GET_RETURN_EXTRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_SHIPMENT", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_SHIPMENTResponse> Z_MCT_SOAP_GET_SHIPMENTAsync(SapWas.Z_MCT_SOAP_GET_SHIPMENTRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_STLOC_DATA", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_STLOC_DATAResponse> Z_MCT_SOAP_GET_STLOC_DATAAsync(SapWas.Z_MCT_SOAP_GET_STLOC_DATARequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_TESTING_CONT", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_TESTING_CONTResponse> Z_MCT_SOAP_GET_TESTING_CONTAsync(SapWas.Z_MCT_SOAP_GET_TESTING_CONTRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_TEXT", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_TEXTResponse> Z_MCT_SOAP_GET_TEXTAsync(SapWas.Z_MCT_SOAP_GET_TEXTRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_TIMESTAMP", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_TIMESTAMPResponse> Z_MCT_SOAP_GET_TIMESTAMPAsync(SapWas.Z_MCT_SOAP_GET_TIMESTAMPRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_UNLOADING", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_UNLOADINGResponse> Z_MCT_SOAP_GET_UNLOADINGAsync(SapWas.Z_MCT_SOAP_GET_UNLOADINGRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_UNLOAD_DOC", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_UNLOAD_DOCResponse> Z_MCT_SOAP_GET_UNLOAD_DOCAsync(SapWas.Z_MCT_SOAP_GET_UNLOAD_DOCRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_USER", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_USERResponse> Z_MCT_SOAP_GET_USERAsync(SapWas.Z_MCT_SOAP_GET_USERRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_GET_VENDOR", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_GET_VENDORResponse> Z_MCT_SOAP_GET_VENDORAsync(SapWas.Z_MCT_SOAP_GET_VENDORRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_LOCK4PICKING", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_LOCK4PICKINGResponse> Z_MCT_SOAP_LOCK4PICKINGAsync(SapWas.Z_MCT_SOAP_LOCK4PICKINGRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_LOGIN_INSTALLER", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_LOGIN_INSTALLERResponse> Z_MCT_SOAP_LOGIN_INSTALLERAsync(SapWas.Z_MCT_SOAP_LOGIN_INSTALLERRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_MAP_CONTAINER", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_MAP_CONTAINERResponse> Z_MCT_SOAP_MAP_CONTAINERAsync(SapWas.Z_MCT_SOAP_MAP_CONTAINERRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_MAP_HISTORY", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_MAP_HISTORYResponse> Z_MCT_SOAP_MAP_HISTORYAsync(SapWas.Z_MCT_SOAP_MAP_HISTORYRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_SEARCH_CONTAINERS", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_SEARCH_CONTAINERSResponse> Z_MCT_SOAP_SEARCH_CONTAINERSAsync(SapWas.Z_MCT_SOAP_SEARCH_CONTAINERSRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_SEARCH_CUSTOMER", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_SEARCH_CUSTOMERResponse> Z_MCT_SOAP_SEARCH_CUSTOMERAsync(SapWas.Z_MCT_SOAP_SEARCH_CUSTOMERRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_SET_CONTAINERS", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_SET_CONTAINERSResponse> Z_MCT_SOAP_SET_CONTAINERSAsync(SapWas.Z_MCT_SOAP_SET_CONTAINERSRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_SET_CONTAINER_MSG", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_SET_CONTAINER_MSGResponse> Z_MCT_SOAP_SET_CONTAINER_MSGAsync(SapWas.Z_MCT_SOAP_SET_CONTAINER_MSGRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_SET_CSERVICE_HIST", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_SET_CSERVICE_HISTResponse> Z_MCT_SOAP_SET_CSERVICE_HISTAsync(SapWas.Z_MCT_SOAP_SET_CSERVICE_HISTRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_SET_DELIVERY", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_SET_DELIVERYResponse> Z_MCT_SOAP_SET_DELIVERYAsync(SapWas.Z_MCT_SOAP_SET_DELIVERYRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_SET_FILL_COUNTER", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_SET_FILL_COUNTERResponse> Z_MCT_SOAP_SET_FILL_COUNTERAsync(SapWas.Z_MCT_SOAP_SET_FILL_COUNTERRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_SET_INVENTORY", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_SET_INVENTORYResponse> Z_MCT_SOAP_SET_INVENTORYAsync(SapWas.Z_MCT_SOAP_SET_INVENTORYRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_SET_RFID_TAG", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_SET_RFID_TAGResponse> Z_MCT_SOAP_SET_RFID_TAGAsync(SapWas.Z_MCT_SOAP_SET_RFID_TAGRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_SET_SHIPMENT", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_SET_SHIPMENTResponse> Z_MCT_SOAP_SET_SHIPMENTAsync(SapWas.Z_MCT_SOAP_SET_SHIPMENTRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_SET_TESTING_DATE", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_SET_TESTING_DATEResponse> Z_MCT_SOAP_SET_TESTING_DATEAsync(SapWas.Z_MCT_SOAP_SET_TESTING_DATERequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_SET_USER", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_SET_USERResponse> Z_MCT_SOAP_SET_USERAsync(SapWas.Z_MCT_SOAP_SET_USERRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_START_SESSION", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_START_SESSIONResponse> Z_MCT_SOAP_START_SESSIONAsync(SapWas.Z_MCT_SOAP_START_SESSIONRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_START_SESSION_ALTER", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_START_SESSION_ALTERResponse> Z_MCT_SOAP_START_SESSION_ALTERAsync(SapWas.Z_MCT_SOAP_START_SESSION_ALTERRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_UNLOCK_ALL", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_UNLOCK_ALLResponse> Z_MCT_SOAP_UNLOCK_ALLAsync(SapWas.Z_MCT_SOAP_UNLOCK_ALLRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_UNLOCK_CONTAINERS", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_UNLOCK_CONTAINERSResponse> Z_MCT_SOAP_UNLOCK_CONTAINERSAsync(SapWas.Z_MCT_SOAP_UNLOCK_CONTAINERSRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sap.com/Z_MCT_SOAP_UPLOAD_VENDOR_DATA", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SapWas.Z_MCT_SOAP_UPLOAD_VENDOR_DATAResponse> Z_MCT_SOAP_UPLOAD_VENDOR_DATAAsync(SapWas.Z_MCT_SOAP_UPLOAD_VENDOR_DATARequest request);
    }
}
