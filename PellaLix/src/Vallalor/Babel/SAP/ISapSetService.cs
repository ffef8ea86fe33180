/*
 * Write side of the SAP service layer. Each Set method sends container, delivery, shipment,
 * inventory, testing, user or RFID data with a session id. It uses the same ref-array and BAPIRET2
 * message pattern as the read calls. SapProtocolOptions offers only a getter here and has its type
 * from the http session namespace.
 */
using PellaLix.Session.http;
using SapWas;

namespace Vallalor.Babel.SAP
{
    public interface ISapSetService
    {
        SapProtocolOptions SapProtocolOptions { get; }
        /// <summary>
        /// Returns a string and takes seven string inputs before rets, so the argument order must
        /// follow the declaration exactly.
        /// </summary>
        string SetContainerMasg(string containerId, string deletionFlag, string expiryDate, string messageNumber, string messageText, string messageType, string sessionId, ref BAPIRET2[] rets);
        void SetContainers(string sessionId, ref ZMCT_BUNDLEDATA[] bundles, ref ZMCT_S_CONCONTENT_BC[] content, ref ZMCT_CONTAINDATA[] containers, ref ZMCT_S_CONT_IDENTIFICATION[] ident, ref ZMCT_CYLINDDATA[] cylinder, ref ZMCT_ICEBINDATA[] iceBin, ref ZMCT_PALLETDATA[] pallet, ref BAPIRET2[] ret);
        void SetCServiceHist(string byPlantFlag, string clearing_doc, string clearing_doctype, string sessionId, ref ZMCT_S_CONT_IDENTIFICATION[] contIdent, ref BAPIRET2[] rets);
        /// <summary>
        /// deliveryItemContainer and undeliveredDeliveryItemContainer share a type, and so do
        /// containerReturns and deliveryReturns. Swapping either pair compiles without warning.
        /// </summary>
        void SetDelivery(string deliveryNumber, string actionLocal, string sOAP_SET_DELIVERY, string sessionId, string shipmentNumber, string updateR3Flag, ref ZMCT_S_CONCONTENT_BC[] contentBc, ref ZMCT_S_BARCODE_OFFLINE_LOCK[] bcOfflineLock, ref BAPIRET2[] containerReturns, ref ZMCT_S_CSERVICE_ITEM_CONTAINER[] cServiceItemContainer, ref ZMCT_S_DELIVERY[] deliveries, ref ZMCT_S_DELIVERYITEM[] deliveryItems, ref ZMCT_S_DELIVERYITEM_CONTAINER[] deliveryItemContainer, ref ZMCT_S_DELIVERYITEM_MASSPROD[] deliveryItemMassProducts, ref BAPIRET2[] deliveryReturns, ref ZMCT_S_TEXTLINE[] headerTexts,ref ZMCT_S_DELIVERYITEM_CONTAINER[] undeliveredDeliveryItemContainer);
        void SetInventory(string fiscalYear, string inventoryNumber, string storageLocation, string sessionId, ref ZMCT_S_INVENTORYITEM[] itemArray, ref ZMCT_S_INVENTORYITEM_CONTAINER[] itemContainerArray, ref BAPIRET2[] rets);
        /// <summary>
        /// Has the same paired types as SetDelivery plus shipmentReturns, a third BAPIRET2[], so
        /// three message arrays must be matched by position.
        /// </summary>
        void SetShipment(string shipmentNumber, string action, string endPlant, string sessionId, string updateR3Flag, ref ZMCT_S_CONCONTENT_BC[] contentBc, ref BAPIRET2[] containerReturns, ref ZMCT_S_DELIVERY[] deliveries, ref ZMCT_S_DELIVERYITEM[] deliveryItems, ref ZMCT_S_DELIVERYITEM_CONTAINER[] deliveryItemContainer, ref ZMCT_S_DELIVERYITEM_MASSPROD[] deliveryItemMassProduct, ref BAPIRET2[] deliveryReturns, ref ZMCT_S_SHIPMENT[] shipments, ref ZMCT_S_SHIPMENT_CONTAINER[] shipmentContainer, ref ZMCT_S_MATNR_MASSPROD_QUAN[] shipmentMassProducts, ref BAPIRET2[] shipmentReturns, ref ZMCT_S_DELIVERYITEM_CONTAINER[] undeliveredDeliveryItemContainer);
        void SetTestingData(string testingDate, string sessionId, ref ZMCT_S_CONT_IDENTIFICATION[] contIdent, ref BAPIRET2[] rets);
        /// <summary>
        /// encryptedPasswd comes first, then sessionId and userId, and all three are strings.
        /// </summary>
        void SetUser(string encryptedPasswd, string sessionId, string userId, ref BAPIRET2[] rets);

        void SetRfidTag(string containerId, string rfidTag, string sessionId, ref BAPIRET2[] rets);
    }
}
