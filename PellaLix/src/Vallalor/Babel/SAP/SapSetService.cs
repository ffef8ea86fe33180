namespace Vallalor.Babel.SAP
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Threading.Tasks;
    using System.Xml.Serialization;
    using Vallalor.Babel.Util;

#pragma warning disable MA0048
#pragma warning disable MA0052
#pragma warning disable MA0053

    /// <summary>
    ///     Represents the set service for Sap.<br />
    ///     Exposes functions for sending data to Sap.
    /// </summary>
    public class SapSetService : ASapService, ISapSetService
    {
        /// <summary>
        ///     Constructs a new <see cref="SapSetService"/> with the specified dependences.
        /// </summary>
        /// <param name="core">Core dependencies.</param>
        /// <param name="ui">Ui dependencies.</param>
        [Inject]
        public SapSetService(SapCoreDeps core, SapUiDeps ui): base(core, ui)
        {
        }

        /// <summary>
        ///     Returns one line of container message
        /// </summary>
        /// <param name="containerId">Container ID</param>
        /// <param name="deleteFlag"><c>X</c> Delete one line</param>
        /// <param name="expiryDate">Expires on</param>
        /// <param name="messageNumber">Message number</param>
        /// <param name="messageText">Message as text</param>
        /// <param name="messageType">Message type (I, W, E)</param>
        /// <param name="sessionId">Session ID</param>
        /// <param name="rets">Messages for container masg</param>
        /// <returns>The container message returned by SAP.</returns>
        /// <exception cref="Exception">When SAP returns an empty response.</exception>
        public string SetContainerMasg(
            string containerId,
            string deleteFlag,
            string expiryDate,
            string messageNumber,
            string messageText,
            string messageType,
            string sessionId,
            ref SapWas.BAPIRET2[] rets
        ) {
            // The messages array passed in is sent with the request and then replaced by the one
            // SAP returns. On any exception before that assignment the caller's array is left as
            // it was.
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_SET_CONTAINER_MSG");

            // --- WAS SOAP-Request (SET) --- //
            var request = new SapWas.Z_MCT_SOAP_SET_CONTAINER_MSGRequest
                (containerId, deleteFlag, expiryDate, messageNumber, messageText, 
                messageType, sessionId, rets);

            // --- WAS SOAP-Response (SET) --- //
            object[] response = InvokeAsync<
                SapWas.Z_MCT_SOAP_SET_CONTAINER_MSGRequest,
                SapWas.Z_MCT_SOAP_SET_CONTAINER_MSGResponse>
                ("Z_MCT_SOAP_SET_CONTAINER_MSG", request).GetAwaiter().GetResult();

            // GetResult rethrows a fault from InvokeAsync as the original exception, not wrapped
            // in AggregateException. This check only covers a reply that arrived with no values at
            // all.
            if (response == null || response.Length == 0) {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // response[0] is the returned string and response[1] the messages. A reply with a
            // single element passes the check above but throws IndexOutOfRangeException on the
            // second line.
            var result = (string)response[0];
            rets = (SapWas.BAPIRET2[])response[1];

            logger.Debug(this, $"End:   Z_MCT_SOAP_SET_CONTAINER_MSG");
            return result;
        }

        /// <summary>
        ///     Sets containers in SAP.
        /// </summary>
        /// <param name="sessionId">Session id.</param>
        /// <param name="bundles">Delivery data.</param>
        /// <param name="content">Barcodes allocated by a container.</param>
        /// <param name="containers">Container entered by user.</param>
        /// <param name="ident">Identification of a container.</param>
        /// <param name="cylinder">Dissolved acetylene cylinder.</param>
        /// <param name="iceBin">Ice cream container.</param>
        /// <param name="pallet">Pallet.</param>
        /// <param name="ret">Messages.</param>
        /// <exception cref="Exception">When SAP returns an empty response.</exception>
        public void SetContainers(
            string sessionId,
            ref SapWas.ZMCT_BUNDLEDATA[] bundles,
            ref SapWas.ZMCT_S_CONCONTENT_BC[] content,
            ref SapWas.ZMCT_CONTAINDATA[] containers,
            ref SapWas.ZMCT_S_CONT_IDENTIFICATION[] ident,
            ref SapWas.ZMCT_CYLINDDATA[] cylinder,
            ref SapWas.ZMCT_ICEBINDATA[] iceBin,
            ref SapWas.ZMCT_PALLETDATA[] pallet,
            ref SapWas.BAPIRET2[] ret
        ) {
            // All eight ref arrays are sent as they are and overwritten with SAP's tables on
            // success. If the call throws, none of them change.
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_SET_CONTAINERS");

            // --- WAS SOAP-Request (SET) --- //
            var request = new SapWas.Z_MCT_SOAP_SET_CONTAINERSRequest
                (sessionId, bundles, content, containers, ident, cylinder,
                iceBin, pallet, ret);

            // --- WAS SOAP-Response (SET) --- //
            object[] response = InvokeAsync<
                SapWas.Z_MCT_SOAP_SET_CONTAINERSRequest,
                SapWas.Z_MCT_SOAP_SET_CONTAINERSResponse>
                ("Z_MCT_SOAP_SET_CONTAINERS", request).GetAwaiter().GetResult();

            if (response == null || response.Length == 0) {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // Eight tables come back in the same order as the ref parameters. A null element casts
            // to a null array, so callers must allow any of them to be null after the call.
            bundles = (SapWas.ZMCT_BUNDLEDATA[])response[0];
            content = (SapWas.ZMCT_S_CONCONTENT_BC[])response[1];
            containers = (SapWas.ZMCT_CONTAINDATA[])response[2];
            ident = (SapWas.ZMCT_S_CONT_IDENTIFICATION[])response[3];
            cylinder = (SapWas.ZMCT_CYLINDDATA[])response[4];
            iceBin = (SapWas.ZMCT_ICEBINDATA[])response[5];
            pallet = (SapWas.ZMCT_PALLETDATA[])response[6];
            ret = (SapWas.BAPIRET2[])response[7];

            logger.Debug(this, $"End:   Z_MCT_SOAP_SET_CONTAINERS");
        }

        /// <summary>
        ///     Sets containers cyl in SAP.
        /// </summary>
        /// <param name="byPlantFlag">PLANTBYPASS</param>
        /// <param name="clearing_doc">Clearing document.</param>
        /// <param name="clearingDoctype">Clearing document type.</param>
        /// <param name="sessionId">Session id.</param>
        /// <param name="contIdent">Identification of a container.</param>
        /// <param name="rets">Messages.</param>
        /// <exception cref="Exception">When SAP returns an empty response.</exception>
        public void SetCServiceHist(
            string byPlantFlag,
            string clearing_doc,
            string clearingDoctype,
            string sessionId,
            ref SapWas.ZMCT_S_CONT_IDENTIFICATION[] contIdent,
            ref SapWas.BAPIRET2[] rets
        ) {
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_SET_CSERVICE_HIST");

            // --- WAS SOAP-Request (SET) --- //
            var request = new SapWas.Z_MCT_SOAP_SET_CSERVICE_HISTRequest(
                byPlantFlag, clearing_doc, clearingDoctype, sessionId,
                contIdent, rets);

            // --- WAS SOAP-Response (SET) --- //
            object[] response = InvokeAsync<
                SapWas.Z_MCT_SOAP_SET_CSERVICE_HISTRequest,
                SapWas.Z_MCT_SOAP_SET_CSERVICE_HISTResponse>
                ("Z_MCT_SOAP_SET_CSERVICE_HIST", request).GetAwaiter().GetResult();

            if (response == null || response.Length == 0) {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // Only the messages come back. contIdent is sent with the request but keeps the
            // caller's array afterwards.
            rets = (SapWas.BAPIRET2[])response[0];

            logger.Debug(this, $"End:   Z_MCT_SOAP_SET_CSERVICE_HIST");
        }

        /// <summary>
        ///     Sets delivery data in SAP.
        /// </summary>
        /// <param name="deliveryNumber">Delivery number.</param>
        /// <param name="actionLocal">Kind of access to the SAP server.</param>
        /// <param name="sOAP_SET_DELIVERY">Is the transfer destination</param>
        /// <param name="sessionId">Session id.</param>
        /// <param name="shipmentNumber">Empty for single delivery leg.</param>
        /// <param name="updateR3Flag">Empty for fase calls</param>
        /// <param name="contentBc">Barcodes assigned in a container.</param>
        /// <param name="bcOfflineLock">Barcodes for locking.</param>
        /// <param name="containerReturns">Return values filled up by function module for container information.</param>
        /// <param name="cServiceItemContainer">Connection data of a container with delivery item for cylinders.</param>
        /// <param name="deliveries">Delivery.</param>
        /// <param name="deliveryItems">Delivery item data.</param>
        /// <param name="deliveryItemContainer">Connection data of a container with delivery item.</param>
        /// <param name="deliveryItemMassProducts">Delivery item material and quantity for mass products.</param>
        /// <param name="deliveryReturns">Return valued filled up by a function module.</param>
        /// <param name="headerTexts">Header text data for sign of receipt or remarks.</param>
        /// <param name="undeliveredDeliveryItemContainer">Connection data of a container with a delivery item.</param>
        public void SetDelivery(
            string deliveryNumber,
            string actionLocal,
            string sOAP_SET_DELIVERY,
            string sessionId,
            string shipmentNumber,
            string updateR3Flag,
            ref SapWas.ZMCT_S_CONCONTENT_BC[] contentBc,
            ref SapWas.ZMCT_S_BARCODE_OFFLINE_LOCK[] bcOfflineLock,
            ref SapWas.BAPIRET2[] containerReturns,
            ref SapWas.ZMCT_S_CSERVICE_ITEM_CONTAINER[] cServiceItemContainer,
            ref SapWas.ZMCT_S_DELIVERY[] deliveries,
            ref SapWas.ZMCT_S_DELIVERYITEM[] deliveryItems,
            ref SapWas.ZMCT_S_DELIVERYITEM_CONTAINER[] deliveryItemContainer,
            ref SapWas.ZMCT_S_DELIVERYITEM_MASSPROD[] deliveryItemMassProducts,
            ref SapWas.BAPIRET2[] deliveryReturns,
            ref SapWas.ZMCT_S_TEXTLINE[] headerTexts,
            ref SapWas.ZMCT_S_DELIVERYITEM_CONTAINER[] undeliveredDeliveryItemContainer
        ) {
            InitSapWas();
            // actionLocal must not be null, since Equals is called on it and a null value throws
            // NullReferenceException before anything is sent. Only the exact, case-sensitive value
            // "04" counts as the final call.
            var isFinalCall = actionLocal.Equals("04");
            // The two flags are always opposite. "04" passes (true, false) and any other action
            // passes (false, true). SetShipment always passes (true, false), the same as the "04"
            // case here.
            SetDelayedRetry(isFinalCall, !isFinalCall);
            // The checker is keyed by its own function module, Z_MCT_SOAP_CHECK_DELIVERY, not by
            // the set module, and gets the action first and the delivery number second. It is set
            // up on every call, before the request is built and sent.
            InitSapSoapChecker("Z_MCT_SOAP_CHECK_DELIVERY", sessionId, [actionLocal, deliveryNumber]);
            logger.Debug(this, $"Start: Z_MCT_SOAP_SET_DELIVERY");

            // --- WAS SOAP-Request (SET) --- //
            var request = new SapWas.Z_MCT_SOAP_SET_DELIVERYRequest(
                actionLocal, string.Empty, "Z_MCT_SOAP_SET_DELIVERY", string.Empty, string.Empty, string.Empty,
                sessionId, shipmentNumber, updateR3Flag, contentBc, bcOfflineLock, containerReturns,
                cServiceItemContainer, deliveries, deliveryItems, deliveryItemContainer,
                deliveryItemMassProducts, deliveryReturns, headerTexts,
                undeliveredDeliveryItemContainer);

            // Running InvokeAsync on the thread pool means its awaits do not resume on the
            // caller's synchronization context. The blocking GetResult therefore cannot wait on a
            // continuation queued behind itself.
            object[] response = Task.Run(
                () => InvokeAsync<
                SapWas.Z_MCT_SOAP_SET_DELIVERYRequest,
                SapWas.Z_MCT_SOAP_SET_DELIVERYResponse>
                ("Z_MCT_SOAP_SET_DELIVERY", request)).GetAwaiter().GetResult();

            // A reply that is non-empty but shorter than the eleven tables read below passes this
            // check. It then fails with IndexOutOfRangeException at the first missing index.
            if (response == null || response.Length == 0) {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // The index for each table is fixed, and a table at a different position fails its
            // cast with InvalidCastException. If a cast fails partway, the ref arguments already
            // assigned hold the new tables and the rest keep what the caller passed in.
            contentBc = (SapWas.ZMCT_S_CONCONTENT_BC[])response[0];
            bcOfflineLock = (SapWas.ZMCT_S_BARCODE_OFFLINE_LOCK[])response[1];
            containerReturns = (SapWas.BAPIRET2[])response[2];
            cServiceItemContainer = (SapWas.ZMCT_S_CSERVICE_ITEM_CONTAINER[])response[3];
            deliveries = (SapWas.ZMCT_S_DELIVERY[])response[4];
            deliveryItems = (SapWas.ZMCT_S_DELIVERYITEM[])response[5];
            deliveryItemContainer = (SapWas.ZMCT_S_DELIVERYITEM_CONTAINER[])response[6];
            deliveryItemMassProducts = (SapWas.ZMCT_S_DELIVERYITEM_MASSPROD[])response[7];
            deliveryReturns = (SapWas.BAPIRET2[])response[8];
            headerTexts = (SapWas.ZMCT_S_TEXTLINE[])response[9];
            undeliveredDeliveryItemContainer = (SapWas.ZMCT_S_DELIVERYITEM_CONTAINER[])response[10];
            logger.Debug(this, $"End:   Z_MCT_SOAP_SET_DELIVERY");
        }

        /// <summary>
        ///     Sets inventory data in SAP.
        /// </summary>
        /// <param name="fiscalYear">Fiscal Year</param>
        /// <param name="inventoryNumber">Inventory number.</param>
        /// <param name="storageLocation">Storage location</param>
        /// <param name="sessionId">Session id.</param>
        /// <param name="itemArray">Inventory item.</param>
        /// <param name="itemContainerArray">Inventory item container.</param>
        /// <param name="rets">Messages.</param>
        /// <exception cref="Exception">When SAP returns an empty response.</exception>
        public void SetInventory(
            string fiscalYear,
            string inventoryNumber,
            string storageLocation,
            string sessionId,
            ref SapWas.ZMCT_S_INVENTORYITEM[] itemArray,
            ref SapWas.ZMCT_S_INVENTORYITEM_CONTAINER[] itemContainerArray,
            ref SapWas.BAPIRET2[] rets
        ) {
            // The inventory number is logged on start so that entries for different counts can be
            // told apart. The end entry does not repeat it.
            InitSapWas();
            logger.Debug(this,
                $"Start: Z_MCT_SOAP_SET_INVENTORY (number {inventoryNumber})");

            // --- WAS SOAP-Request (SET) --- //
            SapWas.Z_MCT_SOAP_SET_INVENTORYRequest request =
                new SapWas.Z_MCT_SOAP_SET_INVENTORYRequest(
                    string.Empty, string.Empty, fiscalYear, inventoryNumber,
                    storageLocation, sessionId, string.Empty, itemArray,
                    itemContainerArray, rets);

            // --- WAS SOAP-Response (SET) --- //
            object[] response = InvokeAsync<
                SapWas.Z_MCT_SOAP_SET_INVENTORYRequest,
                SapWas.Z_MCT_SOAP_SET_INVENTORYResponse>
                ("Z_MCT_SOAP_SET_INVENTORY", request).GetAwaiter().GetResult();

            if (response == null || response.Length == 0) {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // The order is items, item containers, then messages. Each index must match the table
            // type in its cast.
            itemArray = (SapWas.ZMCT_S_INVENTORYITEM[])response[0];
            itemContainerArray = (SapWas.ZMCT_S_INVENTORYITEM_CONTAINER[])response[1];
            rets = (SapWas.BAPIRET2[])response[2];

            logger.Debug(this, $"End:   Z_MCT_SOAP_SET_INVENTORY");
        }

        /// <summary>
        ///     Sets container Rfid tag into SAP.
        /// </summary>
        /// <param name="containerId">Container ID</param>
        /// <param name="rfidTag">RFID tag</param>
        /// <param name="sessionId">Session id.</param>
        /// <param name="rets">Messages.</param>
        /// <exception cref="Exception">When SAP returns an empty response.</exception>
        public void SetRfidTag(
            string containerId,
            string rfidTag,
            string sessionId,
            ref SapWas.BAPIRET2[] rets
        ) {
            InitSapWas();
            // The start entry carries the container ID and the tag, so an entry for a failed call
            // still shows which pair was sent.
            logger.Debug(this,
                $"Start: Z_MCT_SOAP_SET_RFID_TAG - ID {containerId}, Tag {rfidTag}");

            // --- WAS SOAP-Request (SET) --- //
            var request = new SapWas.Z_MCT_SOAP_SET_RFID_TAGRequest(
                containerId, rfidTag, sessionId, rets);

            // --- WAS SOAP-Response (SET) --- //
            object[] response = InvokeAsync<
                SapWas.Z_MCT_SOAP_SET_RFID_TAGRequest,
                SapWas.Z_MCT_SOAP_SET_RFID_TAGResponse>
                ("Z_MCT_SOAP_SET_RFID_TAG", request).GetAwaiter().GetResult();

            if (response == null || response.Length == 0) {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // Only the messages come back, and containerId and rfidTag are not echoed.
            rets = (SapWas.BAPIRET2[])response[0];

            logger.Debug(this, $"End:   Z_MCT_SOAP_SET_RFID_TAG");
        }

        /// <summary>
        ///     Sends shipment to SAP.
        /// </summary>
        /// <param name="shipmentNumber">Shipment number.</param>
        /// <param name="action">Type of shipment.</param>
        /// <param name="endPlant">Arrival plant ID.</param>
        /// <param name="sessionId">Session ID.</param>
        /// <param name="updateR3Flag">Empty for fase calls</param>
        /// <param name="contentBc">Barcodes assigned in a container.</param>
        /// <param name="containerReturns">Return values filled up by function module for container information.</param>
        /// <param name="deliveries">Delivery.</param>
        /// <param name="deliveryItems">Delivery item data.</param>
        /// <param name="deliveryItemContainer">Connection data of a container with delivery item.</param>
        /// <param name="deliveryItemMassProduct">Delivery item material and quantity for mass products.</param>
        /// <param name="deliveryReturns">Return valued filled up by a function module.</param>
        /// <param name="shipments">Shipment data.</param>
        /// <param name="shipmentContainer">Shipment data.</param>
        /// <param name="shipmentMassProducts">Shipment item material and quantity for mass products</param>
        /// <param name="shipmentReturns">Return values for a shipment.</param>
        /// <param name="undeliveredDeliveryItemContainer">Container of undelivered cylinders.</param>
        public void SetShipment(
            string shipmentNumber,
            string action,
            string endPlant,
            string sessionId,
            string updateR3Flag,
            ref SapWas.ZMCT_S_CONCONTENT_BC[] contentBc,
            ref SapWas.BAPIRET2[] containerReturns,
            ref SapWas.ZMCT_S_DELIVERY[] deliveries,
            ref SapWas.ZMCT_S_DELIVERYITEM[] deliveryItems,
            ref SapWas.ZMCT_S_DELIVERYITEM_CONTAINER[] deliveryItemContainer,
            ref SapWas.ZMCT_S_DELIVERYITEM_MASSPROD[] deliveryItemMassProduct,
            ref SapWas.BAPIRET2[] deliveryReturns,
            ref SapWas.ZMCT_S_SHIPMENT[] shipments,
            ref SapWas.ZMCT_S_SHIPMENT_CONTAINER[] shipmentContainer,
            ref SapWas.ZMCT_S_MATNR_MASSPROD_QUAN[] shipmentMassProducts,
            ref SapWas.BAPIRET2[] shipmentReturns,
            ref SapWas.ZMCT_S_DELIVERYITEM_CONTAINER[] undeliveredDeliveryItemContainer
        ) {
            InitSapWas();
            // Shipments always get the same flags as the final delivery call ("04") in
            // SetDelivery, whatever the action.
            SetDelayedRetry(true, false);
            // The checker gets the action first and the shipment number second, mirroring
            // SetDelivery's pair of action and delivery number.
            InitSapSoapChecker("Z_MCT_SOAP_CHECK_SHIPMENT", sessionId,
                [action, shipmentNumber]);
            logger.Debug(this, $"Start: Z_MCT_SOAP_SET_SHIPMENT");

            // --- WAS SOAP-Request (SET) --- //
            var request = new SapWas.Z_MCT_SOAP_SET_SHIPMENTRequest(
                action, endPlant, sessionId, updateR3Flag, contentBc,
                containerReturns, deliveries, deliveryItems,
                deliveryItemContainer, deliveryItemMassProduct, deliveryReturns,
                shipments, shipmentContainer, shipmentMassProducts,
                shipmentReturns, undeliveredDeliveryItemContainer);

            // --- WAS SOAP-Response (SET) --- //
            object[] response = InvokeAsync<
                SapWas.Z_MCT_SOAP_SET_SHIPMENTRequest,
                SapWas.Z_MCT_SOAP_SET_SHIPMENTResponse>
                ("Z_MCT_SOAP_SET_SHIPMENT", request).GetAwaiter().GetResult();

            // The reply must hold twelve values for the reads below. Anything shorter throws
            // IndexOutOfRangeException partway, after some ref arguments have already been
            // replaced.
            if (response == null || response.Length == 0) {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // Indices 0 to 6 carry container and delivery tables and 7 to 11 carry shipment
            // tables. The delivery tables are in the same relative order as in SetDelivery,
            // without the offline lock, service item and header text tables.
            contentBc = (SapWas.ZMCT_S_CONCONTENT_BC[])response[0];
            containerReturns = (SapWas.BAPIRET2[])response[1];
            deliveries = (SapWas.ZMCT_S_DELIVERY[])response[2];
            deliveryItems = (SapWas.ZMCT_S_DELIVERYITEM[])response[3];
            deliveryItemContainer = (SapWas.ZMCT_S_DELIVERYITEM_CONTAINER[])response[4];
            deliveryItemMassProduct = (SapWas.ZMCT_S_DELIVERYITEM_MASSPROD[])response[5];
            deliveryReturns = (SapWas.BAPIRET2[])response[6];
            shipments = (SapWas.ZMCT_S_SHIPMENT[])response[7];
            shipmentContainer = (SapWas.ZMCT_S_SHIPMENT_CONTAINER[])response[8];
            shipmentMassProducts = (SapWas.ZMCT_S_MATNR_MASSPROD_QUAN[])response[9];
            shipmentReturns = (SapWas.BAPIRET2[])response[10];
            undeliveredDeliveryItemContainer = (SapWas.ZMCT_S_DELIVERYITEM_CONTAINER[])response[11];

            logger.Debug(this, $"End:   Z_MCT_SOAP_SET_SHIPMENT");
        }

        /// <summary>
        ///     Sets container testing data in SAP.
        /// </summary>
        /// <param name="testingDate">Testing date.</param>
        /// <param name="sessionId">Session id.</param>
        /// <param name="contIdent">Identification of a container.</param>
        /// <param name="rets">Messages.</param>
        /// <exception cref="Exception">When SAP returns an empty response.</exception>
        public void SetTestingData(
            string testingDate,
            string sessionId,
            ref SapWas.ZMCT_S_CONT_IDENTIFICATION[] contIdent,
            ref SapWas.BAPIRET2[] rets
        ) {
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_SET_TESTING_DATE");

            // --- WAS SOAP-Request (SET) --- //
            var request = new SapWas.Z_MCT_SOAP_SET_TESTING_DATERequest(
                testingDate, sessionId, contIdent, rets);

            // --- WAS SOAP-Response (SET) --- //
            object[] response = InvokeAsync<
                SapWas.Z_MCT_SOAP_SET_TESTING_DATERequest,
                SapWas.Z_MCT_SOAP_SET_TESTING_DATEResponse>
                ("Z_MCT_SOAP_SET_TESTING_DATE", request).GetAwaiter().GetResult();

            if (response == null || response.Length == 0) {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // Unlike SetCServiceHist, the container identifications are replaced by SAP's table as
            // well as the messages.
            contIdent = (SapWas.ZMCT_S_CONT_IDENTIFICATION[])response[0];
            rets = (SapWas.BAPIRET2[])response[1];

            logger.Debug(this, $"End:   Z_MCT_SOAP_SET_TESTING_DATE");
        }

        /// <summary>
        ///     Sets user data in SAP.
        /// </summary>
        /// <param name="encryptedPasswd">Encrypted password.</param>
        /// <param name="sessionId">Session id.</param>
        /// <param name="userId">User ID.</param>
        /// <param name="rets">Messages.</param>
        /// <exception cref="Exception">When SAP returns an empty response.</exception>
        public void SetUser(
            string encryptedPasswd,
            string sessionId,
            string userId,
            ref SapWas.BAPIRET2[] rets
        ) {
            InitSapWas();
            // Only the function name is logged. None of the arguments, including the password and
            // user ID, appear in either entry.
            logger.Debug(this, $"Start: Z_MCT_SOAP_SET_USER");

            // --- WAS SOAP-Request (SET) --- //
            var request = new SapWas.Z_MCT_SOAP_SET_USERRequest(
                encryptedPasswd, sessionId, userId, rets);

            // --- WAS SOAP-Response (SET) --- //
            object[] response = InvokeAsync<
                SapWas.Z_MCT_SOAP_SET_USERRequest,
                SapWas.Z_MCT_SOAP_SET_USERResponse>
                ("Z_MCT_SOAP_SET_USER", request).GetAwaiter().GetResult();

            if (response == null || response.Length == 0) {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // Only the messages come back. Whether the password was accepted has to be read from
            // their content.
            rets = (SapWas.BAPIRET2[])response[0];

            logger.Debug(this, $"End:   Z_MCT_SOAP_SET_USER");
        }
    }
    #pragma warning restore MA0048
    #pragma warning restore MA0052
    #pragma warning restore MA0053
}
