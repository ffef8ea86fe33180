/*
 * Read side of the SAP web service layer. Each method takes key values, and in most cases a
 * session id. It gets data back mainly through ref and out parameters, with some methods also
 * returning a string, number or structure. The BAPIRET2 arrays hold the standard SAP return
 * messages for the call. The ref arrays can be replaced by the implementation, so callers must
 * read their own variables after the call instead of keeping earlier array references. Many
 * parameters share a type, so the compiler cannot catch arguments passed in the wrong order.
 */
using Vallalor.Babel.Session;
using SapWas;

namespace Vallalor.Babel.SAP
{
    public interface ISapGetService
    {
        /// <summary>
        /// Returns nothing directly; client parameters, identifications and messages all come back
        /// through the three ref arrays.
        /// </summary>
        void GetParameters(string sessionId, ref ZMCT_S_PARAMETER_CLIENT[] parameter, ref ZMCT_S_PARAM_IDENTIFICATION[] idents, ref BAPIRET2[] rets);
        /// <summary>
        /// Takes twelve ref arrays in a fixed order, with the BAPIRET2 returns eighth rather than
        /// last. All twelve have different types, so a misplaced argument fails to compile.
        /// </summary>
        void GetInitConfig(string sessionId, ref ZMCT_AUTOSERVICE[] autoServices, ref ZMCT_S_COMP_IDENTIFICATION[] idents, ref ZMCT_GASCODE[] gasCodes, ref ZMCT_LIST_CONFIG[] listConfigs, ref ZMCT_MANUFACODE[] manufaCodes, ref ZMCT_S_MDM_SCREENCONFIG[] screenConfigs, ref ZMCT_POROUS_MASS[] porousMasses, ref BAPIRET2[] returns, ref ZMCT_S_SHIPPING_INSTRUCTION[] shippingInstructions, ref ZMCT_TEST_CONFIG[] testConfigs, ref ZMCT_S_SOAP_BUKRS_SPEC_TEXT[] texts, ref ZMCT_S_TEXTONCYL[] tocs);
        void GetOrderReasons(string sessionId, ref ZMCT_S_ORDER_REASON[] orderReasons, ref ZMCT_S_REJECTION[] reject, ref BAPIRET2[] returns);
        /// <summary>
        /// Gives two separate time strings: the return value and the out parameter sapwasTime.
        /// </summary>
        string GetTimeStamp(string sessionId, ref BAPIRET2[] returns, out string sapwasTime);
        /// <summary>
        /// companyCode and date are strings, so the date has to be in text form already. Products
        /// come back split over five arrays plus the messages.
        /// </summary>
        void GetProducts(string companyCode, string date, string sessionId, ref ZMCT_S_MATNR_FULL_EMPTY[] mappings, ref ZMCT_S_LANGUAGES[] languages, ref ZMCT_S_MATNR[] matNo, ref ZMCT_S_PRODUCT[] products, ref ZMCT_S_PRODUCTDESCRIPTION[] productDescriptions, ref BAPIRET2[] returns);
        void GetProductsGroups(string companyCode, string sessionId, ref ZMCT_S_PRODUCT_GROUP[] productGroups, ref BAPIRET2[] returns);
        void GetStLockData(string deliveryType, string shipToParty, string vStel, string sessionId, ref BAPIRET2[] returns, ref ZMCT_S_STLOC_DATA[] stLocData);
        /// <summary>
        /// aggregationFlag and lastMVT are plain strings. Eleven ref arrays come back, with the
        /// messages last, and a string result is returned separately.
        /// </summary>
        string GetContainers(string aggregationFlag, string lastMVT, string sessionId, ref ZMCT_BUNDLEDATA[] bundles, ref ZMCT_S_CHECKRESULT[] results, ref ZMCT_S_CONCONTENT_BC[] content, ref ZMCT_CONTAINDATA[] container, ref ZMCT_S_CONT_IDENTIFICATION[] ident, ref ZMCT_CYLINDDATA[] cylinder, ref ZMCT_ICEBINDATA[] iceBins, ref ZMCT_S_CONT_MSG_SOAP[] messages, ref ZMCT_MOVEMENT[] movements, ref ZMCT_PALLETDATA[] pallets, ref BAPIRET2[] returns);
        void GetPlant(string id, string readStorageLocations, string sessionId, ref ZMCT_S_PLANTDATA[] plants, ref BAPIRET2[] rets, ref ZMCT_S_STORAGE_LOCATION[] storeLocs);
        /// <summary>
        /// The order header is the return value, while the item lines come back through poItems.
        /// </summary>
        ZMCT_S_PO_HEADER GetPurchaseOprder(string number, string sessionId, ref ZMCT_S_PO_ITEM[] poItems, ref BAPIRET2[] rets);
        /// <summary>
        /// Returns an int and also sets three out strings in the order fiscal year, inventory,
        /// storage location. storageLocation2 is an output and is separate from the
        /// storageLocation1 input.
        /// </summary>
        int GetInventory(string status, string fiscalYear, string number, string storageLocation1, string sessionId, string stockType, ref ZMCT_S_INVENTORYITEM[] inventoryItems, ref BAPIRET2[] rets, out string fiscalYearOut, out string inventoryOut, out string storageLocation2);
        /// <summary>
        /// containerReturns, deliveryReturns and shipmentReturns are all BAPIRET2[], so swapping
        /// them compiles without warning. The four leading strings, with sessionId third and number
        /// fourth, have the same risk.
        /// </summary>
        void GetShipment(string transaction, string knownContainersFlag, string sessionId, string number, ref ZMCT_BUNDLEDATA[] bundles, ref ZMCT_S_CHECKRESULT[] results, ref ZMCT_S_CONCONTENT_BC[] contentBc, ref ZMCT_CONTAINDATA[] container, ref BAPIRET2[] containerReturns, ref ZMCT_CYLINDDATA[] cylinder, ref ZMCT_S_DELIVERY[] deliveries, ref ZMCT_S_DELIVERYITEM[] deliveryItems, ref ZMCT_S_DELIVERYITEM_CON_ID[] deliveryItemContents, ref ZMCT_S_DELIVERYITEM_MASSPROD[] deliveryItemMassProducts, ref BAPIRET2[] deliveryReturns, ref ZMCT_S_TEXTLINE[] headerTexts, ref ZMCT_ICEBINDATA[] iceBins, ref ZMCT_S_OFFLINE_CONTAINER[] offlineContainer, ref ZMCT_PALLETDATA[] pallets, ref ZMCT_S_SHIPMENT[] shipments, ref ZMCT_S_CONTAINERID_RFC[] containerIdRfc, ref ZMCT_S_MATNR_MASSPROD_QUAN[] matNrMassProductQtys, ref BAPIRET2[] shipmentReturns);
        string GetFillStation(string number, string noDeleted, string noLock, string sessionId, ref ZMCT_S_DESCRIPTION[] descriptions, ref ZMCT_S_FILLSTATIONDATA[] fillStationData, ref ZMCT_S_MATNR[] matNumbers, ref BAPIRET2[] returns, ref ZMCT_S_UNAME[] userNames);
        /// <summary>
        /// Five string filters come before sessionId. Passing them in the wrong order still
        /// compiles but fills the wrong fields.
        /// </summary>
        string GetProcessOrder(string bookingDate, string fillStation, string storageLocation, string matnr, string processOrderNumber, string sessionId, ref ZMCT_S_PROCESS_ORDER[] processOrders, ref BAPIRET2[] rets);
        void GetLimsDocument(string orderNumber, string salesItem, string salesOrderNumber, string sessionId, ref ZMCT_S_PROCESS_ORDER[] processOrders, ref BAPIRET2[] rets);
        void GetFillCounter(int counter, string sessionId, ref ZMCT_S_CONT_IDENTIFICATION[] ident, ref BAPIRET2[] rets);
        /// <summary>
        /// Besides the string result, six out strings come back in the order date, fillingStation,
        /// matNr, packagingRelease, qm, user. All are strings, so their position is the only guard.
        /// </summary>
        string GetBatchCounter(string containerId, string sessionId, ref ZMCT_S_CONT_IDENTIFICATION[] contIdentification, ref BAPIRET2[] rets, out string date, out string fillingStation, out string matNr, out string packagingRelease, out string qm, out string user);
        void GetBatchUntracked(string matnr, string sessionId, ref ZMCT_FILLUNTRACK[] fillUntrack, ref BAPIRET2[] returns);
        /// <summary>
        /// isControlAnalysis, parentBarcode and qmActive are ref, not out, so C# requires them to
        /// be assigned before the call.
        /// </summary>
        string GetAnalysisValues(string barcode, string batchnumber, string matnr, string sessionId, ref ZMCT_S_INSPCHAR_VALUE[] inspChars, ref BAPIRET2[] returns,  ref string isControlAnalysis, ref string parentBarcode, ref string qmActive);
        void GetCostcenter(string id, string sessionId, ref ZMCT_S_COSTCENTER[] costcenter, ref BAPIRET2[] returns);
        void GetHardware(string companyCode, string sessionId, ref ZMCT_S_LANGUAGES[] languages, ref ZMCT_S_MATNR[] matNr, ref ZMCT_S_PRODUCT[] products, ref ZMCT_S_PRODUCTDESCRIPTION[] descriptions, ref BAPIRET2[] returns);
        /// <summary>
        /// Takes no sessionId and no BAPIRET2 array, so no SAP return messages come back through
        /// its parameters.
        /// </summary>
        void GetMovements(string containerId, string movementNumber, ref ZMCT_MOVEMENT[] movements);
        /// <summary>
        /// Three movement strings narrow the query, and a single ZMCT_MOVEMENT is the return value
        /// rather than an array.
        /// </summary>
        ZMCT_MOVEMENT GetLastCustMvt(string barcode, string claimMvt, string deliverMvt, string returnMvt, string sessionId, ref BAPIRET2[] returns);
        void GetCylByManData(string manufacturerId, string manufcylnumber, string manufdate, string sessionId, ref ZMCT_S_CHECKRESULT[] results, ref ZMCT_CONTAINDATA[] container, ref ZMCT_CYLINDDATA[] cylinder, ref BAPIRET2[] returns);
        /// <summary>
        /// Like GetMovements, it has neither a sessionId nor a return-message array.
        /// </summary>
        void GetOfflineCount(string barcode, string plant, ref ZMCT_S_OFFLINE_CONTAINER[] containers);
        void GetTestingCount(string sessionId, ref BAPIRET2[] returns, ref ZMCT_S_TESTING_CONT_DATA[] contDataArray);
        string GetCcStorLoc(string kunnr, string matnr, string sessionId, string receivingPlant, string sendingPlant, ref BAPIRET2[] rets);
        void GetContainerMsg(string sessionId, ref ZMCT_S_CONT_MSG_SOAP[] messages, ref BAPIRET2[] rets);
        string GetAutoBatch(string bookingDate, string fillStation, string fillBatch, string productCategory, string batchFlag, string productSegment, string sessionId, string plant, ref BAPIRET2[] rets);
        void GetProductUnits(string productNumber, string sessionId, ref BAPIRET2[] rets, ref ZMCT_S_UNIT[] units);
        /// <summary>
        /// byPlantFlag is a string, not a bool, so it must be given in whatever text form the
        /// service reads.
        /// </summary>
        void GetCServiceQty(string byPlantFlag, string sessionId, ref ZMCT_S_CONT_IDENTIFICATION[] contIdent, ref ZMCT_S_CSERVICE_ITEM_CONTAINER[] cServiceItemCont, ref ZMCT_S_MATNR_MASSPROD_QUAN[] matnrQty, ref BAPIRET2[] rets);
        string GetDeliveryWadat(string number, string sessionId, ref BAPIRET2[] rets);
        void GetUnloadDoc(string number, string sessionId, ref ZMCT_S_DELIVERY[] deliveries, ref BAPIRET2[] rets, ref ZMCT_S_SHIPMENT[] shipments);
        void GetUnloading(string sessionId, string scannedOfflineTicketFlag, ref ZMCT_S_DELIVERY[] deliveries, ref ZMCT_S_UNLOAD_ITEM[] unloadItem, ref ZMCT_S_UNLOAD_ITEM_CONTAINER[] unloadItemContainer, ref ZMCT_S_UNLOAD_UNTRACK[] unloadUntrack, ref BAPIRET2[] rets);
        void GetReturnExt(string barcode, string sessionId, ref BAPIRET2[] rets, ref ZMCT_RETURN_EXT[] externalReturn);
        void GetCustomerTexts(string kunag, string kunnr, string sessionId, string spart, ref ZMCT_S_TEXTID_DESCRIPTION[] idDescription, ref BAPIRET2[] rets, ref ZMCT_S_TEXTLINE[] lines);
        void GetAvailableBatch(string material, string sessionId, ref ZMCT_S_MAT_BATCH[] batchs, ref BAPIRET2[] rets);
        void GetDelivery2Pick(string sessionId, ref ZMCT_S_DELIVERY2PICK[] del2pick, ref BAPIRET2[] rets);
        void CorrectContainers(string noDeaggregationFlag, string sessionId, ref ZMCT_CONTAINDATA[] containers, ref ZMCT_S_CONT_IDENTIFICATION[] ident, ref BAPIRET2[] ret);
        /// <summary>
        /// Takes one delivery header by value and returns a string. It also returns gross, net and
        /// tax amounts as out decimals, which C# requires the implementation to assign.
        /// </summary>
        string GetPricing(ZMCT_S_DELIVERY deliveryData, string sessionId, ref ZMCT_S_DELIVERYITEM[] deliveryItems, ref ZMCT_S_DELIVERYITEM_CONTAINER[] deliveryItemContainer, ref ZMCT_S_DELIVERYITEM_MASSPROD[] deliveryItemMassProducts, ref BAPIRET2[] deliveryReturns,out decimal grossValue, out decimal netValue, out decimal taxValue);
        void GetCustomer(string customerNumber, string lfArt, string sessionId, string spart, ref ZMCT_S_CUSTOMERDATA[] customerData, ref ZMCT_S_CUSTOMER_CONTACT[] customerContacts, ref ZMCT_S_CUSTOMER_KDMAT[] customerKdMats, ref BAPIRET2[] rets);
        /// <summary>
        /// Has sixteen ref arrays. containerReturns and deliveryReturns are both BAPIRET2[], so
        /// swapping them compiles silently. number, the two flags and sessionId are all strings in
        /// that order.
        /// </summary>
        string GetDelivery(string number, string unloadingFlag, string loadVehicleFlag, string sessionId, ref ZMCT_S_CONT_IDENTIFICATION[] barcodesSavedForOrder, ref ZMCT_BUNDLEDATA[] bundles, ref ZMCT_S_CHECKRESULT[] results, ref ZMCT_S_CONCONTENT_BC[] contentBc, ref ZMCT_CONTAINDATA[] container, ref BAPIRET2[] containerReturns, ref ZMCT_CYLINDDATA[] cylinder, ref ZMCT_S_DELIVERY[] deliveries, ref ZMCT_S_DELIVERYITEM[] deliveryItems, ref ZMCT_S_DELIVERYITEM_CON_ID[] deliveryItemContents, ref ZMCT_S_DELIVERYITEM_MASSPROD[] deliveryItemMassProducts, ref BAPIRET2[] deliveryReturns, ref ZMCT_S_TEXTLINE[] headerTexts, ref ZMCT_ICEBINDATA[] iceBins, ref ZMCT_S_OFFLINE_CONTAINER[] offlineContainer, ref ZMCT_PALLETDATA[] pallets);
        /// <summary>
        /// Returns the stock as a decimal directly. unit and werks come after sessionId and are
        /// also strings, so their position must match the declaration.
        /// </summary>
        decimal GetCurrentStock(string batch, string storageLocation, string productNumber, string sessionId, string unit, string werks, ref BAPIRET2[] rets);
    }
}
