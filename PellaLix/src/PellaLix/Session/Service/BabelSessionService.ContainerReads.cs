/*
 * Reads containers, batches, deliveries, unloading data, customer texts and messages for the
 * session, mostly through SAP web-service calls made with WasCall. Each call wraps a
 * sapWasGetService or sapTransactionService method in a lambda that fills captured local arrays
 * through ref parameters. After the call, the method checks for an exception or a failed result
 * and then turns the arrays into business objects. All calls send this.session.SessionId. Several
 * methods also read session state such as BabelIsOnline, SelectedDelivery, FillBatch or
 * ScannedOfflineTicket, so that state must be set before they are called.
 */
namespace PellaLix.Session.Service
{
    using PellaLix.Session.Util;
    using BabelGlobalInterface.Interface;
    using Vallalor.Babel;
    using Vallalor.Babel.BO;
    using Vallalor.Babel.BO.Persistence;
    using Vallalor.Babel.Config;
    using Vallalor.Babel.Exceptions;
    using Vallalor.Babel.Interface;
    using Vallalor.Babel.SAP;
    using Vallalor.Babel.Session;
    using Vallalor.Babel.Util;
    using SapWas;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class BabelSessionService : IBabelSessionService, Extensions.IWasCallContext
    {
        /// <summary>
        /// Looks up a container by barcode, first in local persistence and then, if conditions
        /// allow, online. Returns null when neither source has it.
        /// </summary>
        public OfflineContainer GetOfflineContainer(string barcode)
        {
            this.logger.Debug(this, string.Format("GetOfflineContainer: barcode {0}", barcode));
            // A locally stored container wins outright, so no online check or network probe
            // happens when persistence already knows the barcode.
            OfflineContainer ret = this.persistenceConnection.GetOfflineContainer(barcode);
            if (ret != null)
            {
                return ret;
            }

            bool isOnlineSession = this.session.BabelIsOnline;
            bool isStockDelivery = this.session.SelectedDelivery.IsStock || this.session.SelectedDelivery.IsStockCC;
            bool hasWifi = this.wirelessConnection.Value.HasConnection(false);
            // 3G mode counts as network access without WiFi only when the config does not require
            // wireless and the user lacks the OFFLINE_3G_NO_SERVER_ACCESS parameter. For example,
            // WirelessNeeded=false, parameter inactive and no WiFi still gives
            // hasNetworkAccess=true.
            bool is3gModeAllowed = !this.babelConfig.WirelessNeeded && !this.session.User.ParameterActive("OFFLINE_3G_NO_SERVER_ACCESS");
            bool hasNetworkAccess = hasWifi || is3gModeAllowed;
            // Items.Count is checked here because the online call below reads Items[0], so an
            // empty delivery must never reach it.
            bool hasDeliveryItems = this.session.SelectedDelivery.Items.Count > 0;

            // All four conditions must hold. An online session on a non-stock delivery, for
            // instance, never tries the online lookup and goes straight to the not-found path.
            bool canTryOnline = isOnlineSession && isStockDelivery && hasNetworkAccess && hasDeliveryItems;

            this.logger.Debug(this,
                $"GetOfflineContainer online check: " +
                $"IsOnlineSession={isOnlineSession}, " +
                $"IsStockDelivery={isStockDelivery}, " +
                $"HasWiFi={hasWifi}, " +
                $"Is3gModeAllowed={is3gModeAllowed}, " +
                $"HasNetworkAccess={hasNetworkAccess}, " +
                $"HasDeliveryItems={hasDeliveryItems}, " +
                $"CanTryOnline={canTryOnline}");

            if (canTryOnline)
            {
                this.logger.Debug(this, "GetOfflineContainer: Attempting online retrieval for P2P stock delivery");
                // The plant comes from the first delivery item, which is cast to DeliveryItem, and
                // the company code comes from the selected delivery. The last argument is passed
                // as null.
                ret = this.GetOfflineContainer(barcode, (this.session.SelectedDelivery.Items[0] as DeliveryItem).ReceivingPlant, this.session.SelectedDelivery.BuKrs, null);
                if (ret != null)
                {
                    this.logger.Debug(this, "GetOfflineContainer: Online retrieval successful for " + barcode);
                    return ret;
                }

                this.logger.Debug(this, "GetOfflineContainer: Online retrieval returned no container for " + barcode);
            }

            // The error message depends on whether the barcode is empty: an empty barcode gets the
            // "no container for id" text and any other gets the "no container for barcode" text.
            // The method still returns null.
            ReturnParam result = new ReturnParam();
            result.Type = ReturnParam.Error;
            if (barcode.Equals(string.Empty))
            {
                result.SetError(ErrorType.ContainerNotFoundForId, "ZMCT_MESSAGE");
                result.Message = this.manager.GetString("OFFLINE_ERROR_NO_CONTAINER_FOR_ID");
            }
            else
            {
                result.SetError(ErrorType.ContainerNotFoundForBarcode, "ZMCT_MESSAGE");
                result.Message = this.manager.GetString("OFFLINE_ERROR_NO_CONTAINER_FOR_BARCODE");
            }

            this.logger.Debug(this, string.Format("GetOfflineContainer: no container found"));
            return null;
        }

        /// <summary>
        /// Online, the method queries SAP with a single identification record. Offline, it reads
        /// the saved container from persistence, and only the barcode is used on that path.
        /// </summary>
        public List<IContainer> GetContainer(string barcode, string id, string aggregationFlag, bool getLastMovement)
        {
            if (this.session.BabelIsOnline)
            {
                // The online lookup takes an array of identifications, so the single barcode/id
                // pair is wrapped in a one-element array.
                ZMCT_S_CONT_IDENTIFICATION[] allContainers = new ZMCT_S_CONT_IDENTIFICATION[1];
                allContainers[0] = new ZMCT_S_CONT_IDENTIFICATION();
                allContainers[0].BARCODE = barcode;
                allContainers[0].CONTAINERID = id;
                return this.GetOnlineContainer(allContainers, barcode, id, aggregationFlag, false, getLastMovement);
            }
            else
            {
                return BabelSessionServiceUtil.GetSavedContainer(barcode, this.persistenceConnection, this.logger);
            }
        }

        /// <summary>
        /// Asks SAP for an automatic batch number built from the current FillBatch settings.
        /// Returns the batch, or an empty string after SAP reports messages.
        /// </summary>
        public string GetAutoBatch()
        {
            // rets and batch are captured by the lambda and filled by the SAP call. The lambda
            // returns an empty message array, so the SAP messages are checked from rets after
            // WasCall returns.
            BAPIRET2[] rets = new BAPIRET2[0];
            var batch = string.Empty;

            try
            {
                var autoBatchResult = this.WasCall(
                    "Z_MCT_SOAP_GET_AUTO_BATCH",
                    (Func<(int result, SapWas.BAPIRET2[] rets)>)(() =>
                {
                    // The product number is sent only when a product is specified. The gas code is
                    // sent only when FILLING_USE_PRODUCT_GROUPS is active and a product group
                    // exists, because && binds before ?: and the whole condition picks the value.
                    // Otherwise both are sent as empty strings.
                    batch = this.sapWasGetService.GetAutoBatch(
                        this.session.FillBatch.BookingDate,
                        this.session.FillBatch.FillingStation.FillStation,
                        this.session.FillBatch.IsProductSpecified ? this.session.FillBatch.Product.ProductNumber : string.Empty,
                        this.session.FillBatch.ProductCategory,
                        this.session.User.ParameterActive("FILLING_USE_PRODUCT_GROUPS") && (this.session.FillBatch.ProductGroup != null) ? this.session.FillBatch.ProductGroup.GasCode : string.Empty,
                        this.session.FillBatch.ProductSegment,
                        this.session.SessionId,
                        this.session.FillBatch.FillingStation.Plant,
                        ref rets);
                    return (result: default, rets: new BAPIRET2[]
                    {
                    });
                }), false, isFailure: _ => false, propagateConnectionException: false);

                // A connection error is handled quietly here and in the catch below, whether it
                // comes back in ExceptionField or is thrown. Any other exception is logged and
                // shown to the user before returning.
                if (autoBatchResult.ExceptionField != null)
                {
                    if (!(autoBatchResult.ExceptionField is WasConnectionErrorException))
                    {
                        this.logger.Debug(this, "Exception: Z_MCT_SOAP_GET_AUTO_BATCH", autoBatchResult.ExceptionField);
                        this.dialogService.QueueDialog(IDialogService.DialogType.Error, null, autoBatchResult.ExceptionField.Message).GetAwaiter().GetResult();
                    }

                    // On an exception the method returns whatever batch holds, which is still
                    // string.Empty unless the SAP call assigned it before failing.
                    return batch;
                }
            }
            catch (WasConnectionErrorException)
            {
                return batch;
            }

            // Any SAP message counts as failure: all messages are shown, the first one drives
            // broken-session handling, and the result is an empty string rather than the batch.
            if (rets.Length > 0)
            {
                this.dialogService.QueueDialog(IDialogService.DialogType.Error, null, StringUtil.FormatMessages(rets)).GetAwaiter().GetResult();
                BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(rets[0], this.manager), this.session.SessionId, this.logger, this.navigator);
                return string.Empty;
            }

            return batch;
        }

        /// <summary>
        /// Fetches service quantities for the given containers. Products become MassProduct or
        /// ExtraService entries, and the caller's cServiceItemContainer list is refilled with the
        /// per-item container records.
        /// </summary>
        public List<IUntracked> GetContainerServiceQty(List<IContainer> containers, bool byPlant, List<CServiceItemContainer> cServiceItemContainer, bool ignoreProductError)
        {
            SapWas.BAPIRET2[] rets = new SapWas.BAPIRET2[0];
            ZMCT_S_CONT_IDENTIFICATION[] contIdent = new ZMCT_S_CONT_IDENTIFICATION[containers.Count];
            SapWas.ZMCT_S_MATNR_MASSPROD_QUAN[] matnrQty = new SapWas.ZMCT_S_MATNR_MASSPROD_QUAN[0];
            SapWas.ZMCT_S_CSERVICE_ITEM_CONTAINER[] cServiceItemCont = new SapWas.ZMCT_S_CSERVICE_ITEM_CONTAINER[0];
            List<IUntracked> ret = new List<IUntracked>();
            // The caller's list is cleared first so that every early return leaves it empty, not
            // holding results from an earlier call.
            cServiceItemContainer.Clear();

            // One identification record per container, in the same order as the input list.
            for (int i = 0; i < containers.Count; i++)
            {
                contIdent[i] = new ZMCT_S_CONT_IDENTIFICATION();
                contIdent[i].BARCODE = containers[i].Barcode;
                contIdent[i].CONTAINERID = containers[i].ContainerId;
            }

            try
            {
                var containerServiceQtyResult = this.WasCall(
                    "Z_MCT_SOAP_GET_CSERVICE_QTY",
                    (Func<(int result, SapWas.BAPIRET2[] rets)>)(() =>
                    {
                        // byPlant is encoded as "X" for true and an empty string for false.
                        // contIdent, cServiceItemCont and matnrQty are ref arrays that SAP fills
                        // in.
                        this.sapWasGetService.GetCServiceQty(byPlant ? "X" : string.Empty, this.session.SessionId, ref contIdent, ref cServiceItemCont, ref matnrQty, ref rets);
                        return (result: default, rets: new BAPIRET2[]
                        {
                        });
                    }), false, isFailure: _ => false, propagateConnectionException: false);

                if (containerServiceQtyResult.ExceptionField != null)
                {
                    if (!(containerServiceQtyResult.ExceptionField is WasConnectionErrorException))
                    {
                        this.logger.Error(this, "Exception: Z_MCT_SOAP_GET_CSERVICE_QTY", containerServiceQtyResult.ExceptionField);
                        this.dialogService.QueueDialog(IDialogService.DialogType.Error, null, containerServiceQtyResult.ExceptionField.Message).GetAwaiter().GetResult();
                    }

                    return new List<IUntracked>();
                }
            }
            catch (WasConnectionErrorException)
            {
                return new List<IUntracked>();
            }

            // SAP messages abort the method with an empty result after showing them and handling
            // the session. cServiceItemContainer stays empty because it is filled only at the end.
            if (rets.Length > 0)
            {
                this.dialogService.QueueDialog(IDialogService.DialogType.Error, null, StringUtil.FormatMessages(rets)).GetAwaiter().GetResult();
                BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(rets[0], this.manager), this.session.SessionId, this.logger, this.navigator);
                return new List<IUntracked>();
            }

            foreach (ZMCT_S_MATNR_MASSPROD_QUAN massprodQty in matnrQty)
            {
                Product product = this.GetProduct(massprodQty.MATNR);
                if (product != null)
                {
                    IUntracked unt = null;
                    // The product's IsMassproduct flag picks the wrapper type. Both types take the
                    // quantity from SAP unchanged.
                    if (product.IsMassproduct)
                    {
                        unt = new MassProduct(product);
                    }
                    else
                    {
                        unt = new ExtraService(product);
                    }

                    unt.Quantity = massprodQty.QUANTITY;
                    ret.Add(unt);
                }
                else if (!ignoreProductError)
                {
                    this.dialogService.QueueDialog(IDialogService.DialogType.Error, null, string.Format(this.manager.GetString("ERROR_PRODUCT_DOES_NOT_EXIST"), massprodQty.MATNR)).GetAwaiter().GetResult();
                    return new List<IUntracked>();
                }
            }

            foreach (ZMCT_S_CSERVICE_ITEM_CONTAINER contSrvItm in cServiceItemCont)
            {
                CServiceItemContainer csic = new CServiceItemContainer(contSrvItm);
                cServiceItemContainer.Add(csic);
            }

            return ret;
        }

        /// <summary>
        /// Returns the goods-issue date for a delivery from SAP, falling back to
        /// delivery.DeliveryDate whenever SAP is not asked, fails or returns nothing.
        /// </summary>
        public string GetDeliveryWadat(Delivery delivery)
        {
            BAPIRET2[] rets = new BAPIRET2[0];
            string waDat = string.Empty;

            // SAP is skipped for new deliveries and offline sessions. It is also skipped when
            // ONLINEDELI_USE_WADAT equals "X" and the delivery is a stock or stock-CC delivery.
            // For example, an online, existing stock delivery with that parameter set returns
            // DeliveryDate directly.
            if (delivery.IsNew || !this.session.BabelIsOnline || (this.session.User.GetParameterValue("ONLINEDELI_USE_WADAT").Equals("X") && (delivery.IsStock || delivery.IsStockCC)))
            {
                return delivery.DeliveryDate;
            }

            try
            {
                var custsCdResult = this.WasCall(
                    "Z_MCT_SOAP_GET_DELIVERY_WADAT",
                    (Func<(int result, SapWas.BAPIRET2[] rets)>)(() =>
                    {
                        waDat = this.sapWasGetService.GetDeliveryWadat(delivery.Number, this.session.SessionId, ref rets);
                        return (result: default, rets: new BAPIRET2[]
                        {
                        });
                    }), false, isFailure: _ => false, propagateConnectionException: false);

                if (custsCdResult.ExceptionField != null)
                {
                    if (!(custsCdResult.ExceptionField is WasConnectionErrorException))
                    {
                        this.logger.Error(this, "Exception: Z_MCT_SOAP_GET_DELIVERY_WADAT", custsCdResult.ExceptionField);
                        this.dialogService.QueueDialog(IDialogService.DialogType.Error, null, custsCdResult.ExceptionField.Message).GetAwaiter().GetResult();
                    }

                    return delivery.DeliveryDate;
                }
            }
            catch (WasConnectionErrorException)
            {
                return delivery.DeliveryDate;
            }

            if (rets.Length > 0)
            {
                this.dialogService.QueueDialog(IDialogService.DialogType.Error, null, StringUtil.FormatMessages(rets)).GetAwaiter().GetResult();
                BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(rets[0], this.manager), this.session.SessionId, this.logger, this.navigator);
                return delivery.DeliveryDate;
            }

            // An empty date from SAP is treated as no answer, so the stored delivery date is used
            // instead.
            if (waDat.Equals(string.Empty))
            {
                return delivery.DeliveryDate;
            }

            return waDat;
        }

        /// <summary>
        /// Loads an unloading document by number. Returns the shipment with its deliveries
        /// attached, a single delivery when SAP returns no shipment, or null.
        /// </summary>
        public IDeliverable GetUnloadingDoc(string number)
        {
            ZMCT_S_DELIVERY[] deliveries = new ZMCT_S_DELIVERY[0];
            ZMCT_S_SHIPMENT[] shipments = new ZMCT_S_SHIPMENT[0];
            BAPIRET2[] rets = new BAPIRET2[0];
            Shipment sr = null;
            Vallalor.Babel.BO.Delivery delivery = null;

            try
            {
                // This call returns the SAP messages from the lambda and passes true, true, so the
                // outcome is judged by Success instead of by ExceptionField and rets as in the
                // methods above.
                var intResult = this.WasCall(
                    "Z_MCT_SOAP_GET_UNLOADING_DOC",
                    (Func<(int result, SapWas.BAPIRET2[] rets)>)(() =>
                {
                    this.sapWasGetService.GetUnloadDoc(number, this.session.SessionId, ref deliveries, ref rets, ref shipments);
                    var result = 0;

                    return (result, rets);
                }), true, true);

                if (!intResult.Success)
                {
                    return null;
                }
            }
            catch (WasConnectionErrorException)
            {
                return null;
            }

            // Each shipment record overwrites sr, so when several come back only the last one is
            // kept.
            foreach (ZMCT_S_SHIPMENT shp in shipments)
            {
                sr = new Shipment(shp);
            }

            foreach (ZMCT_S_DELIVERY del in deliveries)
            {
                delivery = new Vallalor.Babel.BO.Delivery(del);
                // With a shipment, every delivery is stamped with its number and attached. Without
                // one, the first delivery is returned at once. For example, 0 shipments and 2
                // deliveries returns the first delivery. 0 shipments and 0 deliveries falls
                // through to null.
                if (sr != null)
                {
                    delivery.ShipmentNumber = sr.Number;
                    sr.Deliveries.Add(delivery);
                }
                else
                {
                    return delivery;
                }
            }

            if (sr != null)
            {
                return sr;
            }

            return null;
        }

        /// <summary>
        /// Builds the expected unloading content for the scanned offline ticket: items with their
        /// required containers, plus required untracked mass products.
        /// </summary>
        public UnloadCollection GetUnloading()
        {
            List<ZMCT_S_DELIVERY> dels = new ();
            ZMCT_S_DELIVERY[] deliveries = new ZMCT_S_DELIVERY[0];
            SapWas.ZMCT_S_UNLOAD_ITEM[] unloadItem = new SapWas.ZMCT_S_UNLOAD_ITEM[0];
            SapWas.ZMCT_S_UNLOAD_ITEM_CONTAINER[] unloadItemContainer = new SapWas.ZMCT_S_UNLOAD_ITEM_CONTAINER[0];
            SapWas.ZMCT_S_UNLOAD_UNTRACK[] unloadUntrack = new SapWas.ZMCT_S_UNLOAD_UNTRACK[0];
            BAPIRET2[] rets = new BAPIRET2[0];
            UnloadCollection retUnload = new UnloadCollection();

            // The request carries the raw DeliveryData of every complete delivery on the scanned
            // ticket. The shipment number is sent when a shipment exists and an empty string
            // otherwise.
            foreach (Delivery d in this.session.ScannedOfflineTicket.CompleteDeliveries)
            {
                dels.Add(d.DeliveryData);
            }

            deliveries = dels.ToArray();

            try
            {
                var getUnloadResult = this.WasCall(
                    "Z_MCT_SOAP_GET_UNLOADING",
                    (Func<(int result, SapWas.BAPIRET2[] rets)>)(() =>
                {
                    this.sapWasGetService.GetUnloading(this.session.SessionId, this.session.ScannedOfflineTicket.Shipment != null ? this.session.ScannedOfflineTicket.Shipment.Number : string.Empty, ref deliveries, ref unloadItem, ref unloadItemContainer, ref unloadUntrack, ref rets);
                    var result = 0;

                    return (result, rets);
                }), true, true);

                if (!getUnloadResult.Success)
                {
                    return null;
                }
            }
            catch (WasConnectionErrorException)
            {
                return null;
            }

            foreach (SapWas.ZMCT_S_UNLOAD_ITEM item in unloadItem)
            {
                UnloadItem it = new UnloadItem(item);

                // Containers are matched to items by ITEM_NUMBER by scanning the whole container
                // array for each item. A container whose item number matches no item is dropped.
                foreach (SapWas.ZMCT_S_UNLOAD_ITEM_CONTAINER unItCont in unloadItemContainer)
                {
                    if (unItCont.ITEM_NUMBER.Equals(item.ITEM_NUMBER))
                    {
                        it.AddRequiredContainer(unItCont);
                    }
                }

                retUnload.Items.Add(it);
            }

            foreach (SapWas.ZMCT_S_UNLOAD_UNTRACK untrack in unloadUntrack)
            {
                // Untracked lines whose material is not a known product are skipped without any
                // message, unlike in GetContainerServiceQty.
                Product product = this.GetProduct(untrack.MATNR);
                if (product != null)
                {
                    // The mass product keeps the batch number from SAP along with the quantity.
                    MassProduct massprod = new MassProduct(product, untrack.BATCHNUMBER);
                    massprod.Quantity = untrack.QUANTITY;
                    retUnload.AddRequiredUntracked(massprod);
                }
            }

            return retUnload;
        }

        /// <summary>
        /// Reads external-return data for a barcode. Only the first returned record is used, and
        /// null means failure or no data.
        /// </summary>
        public ExternalReturn GetExternalReturnData(string barcode)
        {
            BAPIRET2[] rets = new BAPIRET2[0];
            ZMCT_RETURN_EXT[] externalReturn = new ZMCT_RETURN_EXT[0];
            ExternalReturn retExternalReturn = null;

            try
            {
                var httResult = this.WasCall(
                    "Z_MCT_SOAP_GET_RETURN_EXT",
                    (Func<(int result, SapWas.BAPIRET2[] rets)>)(() =>
                {
                    this.sapWasGetService.GetReturnExt(barcode, this.session.SessionId, ref rets, ref externalReturn);
                    var result = 0;

                    return (result, rets);
                }), true, true);

                if (!httResult.Success)
                {
                    return null;
                }
            }
            catch (WasConnectionErrorException)
            {
                return null;
            }

            if (externalReturn.Length > 0)
            {
                retExternalReturn = new ExternalReturn(externalReturn[0]);
                this.logger.Debug(this, "External return information: " + retExternalReturn.DeliveryNumber + ", " + retExternalReturn.DeliveryDate + ", " + retExternalReturn.CustomerNumber + ", " + retExternalReturn.DeliveryType + ", " + retExternalReturn.DeliveredCustomerNumber);
                return retExternalReturn;
            }

            return null;
        }

        /// <summary>
        /// Reads the default customer texts for sold-to and ship-to parties and a division.
        /// language is not sent to SAP; it is passed only to the CustomerText constructor together
        /// with the returned descriptions and lines.
        /// </summary>
        public CustomerText GetDefaultCustomerText(string kunag, string kunnr, string language, string spart)
        {
            BAPIRET2[] rets = new BAPIRET2[0];
            ZMCT_S_TEXTID_DESCRIPTION[] idDescription = new ZMCT_S_TEXTID_DESCRIPTION[0];
            ZMCT_S_TEXTLINE[] lines = new ZMCT_S_TEXTLINE[0];

            try
            {
                var customerTextsResult = this.WasCall(
                    "Z_MCT_SOAP_GET_CUSTOMER_TEXTS",
                    (Func<(int result, SapWas.BAPIRET2[] rets)>)(() =>
                {
                    this.sapWasGetService.GetCustomerTexts(kunag, kunnr, this.session.SessionId, spart, ref idDescription, ref rets, ref lines);
                    return (result: default, rets: new BAPIRET2[]
                    {
                    });
                }), false, isFailure: _ => false, propagateConnectionException: false);

                if (customerTextsResult.ExceptionField != null)
                {
                    if (!(customerTextsResult.ExceptionField is WasConnectionErrorException))
                    {
                        this.logger.Error(this, "Exception: Z_MCT_SOAP_GET_CUSTOMER_TEXTS", customerTextsResult.ExceptionField);
                        this.dialogService.QueueDialog(IDialogService.DialogType.Error, null, customerTextsResult.ExceptionField.Message).GetAwaiter().GetResult();
                    }

                    return null;
                }

                // The text object is built even when SAP returns empty arrays, so a successful
                // call never yields null here.
                return new CustomerText(idDescription, lines, language);
            }
            catch (WasConnectionErrorException)
            {
                return null;
            }
        }

        /// <summary>
        /// Stores the batch numbers available for a material in session.ActualAvailableBatchs
        /// instead of returning them. The value is null when offline or on any failure.
        /// </summary>
        public void LoadAvailableBatchs(string material)
        {
            if (!this.session.BabelIsOnline)
            {
                this.logger.Debug(this, "LoadAvailableBatchs: Skipping SAP call - session is offline (material: " + material + ")");
                // Clearing the session value here keeps an earlier material's batch list from
                // being reused while offline.
                this.session.ActualAvailableBatchs = null;
                return;
            }

            BAPIRET2[] rets = new BAPIRET2[0];
            ZMCT_S_MAT_BATCH[] batchs = new ZMCT_S_MAT_BATCH[0];

            try
            {
                var batchsResult = this.WasCall(
                    "Z_MCT_SOAP_GET_AVAILABLE_BATCH",
                    (Func<(int result, SapWas.BAPIRET2[] rets)>)(() =>
                    {
                        this.sapWasGetService.GetAvailableBatch(material, this.session.SessionId, ref batchs, ref rets);
                        return (result: default, rets: new BAPIRET2[]
                        {
                        });
                    }), false, isFailure: _ => false, propagateConnectionException: false);

                if (batchsResult.ExceptionField != null)
                {
                    if (!(batchsResult.ExceptionField is WasConnectionErrorException))
                    {
                        this.logger.Error(this, "Exception: Z_MCT_SOAP_GET_AVAILABLE_BATCH", batchsResult.ExceptionField);
                        this.dialogService.QueueDialog(IDialogService.DialogType.Error, null, batchsResult.ExceptionField.Message).GetAwaiter().GetResult();
                    }

                    this.session.ActualAvailableBatchs = null;
                    return;
                }

                // Select is deferred LINQ, so the CHARG projection runs each time the session
                // value is enumerated, not here.
                this.session.ActualAvailableBatchs = batchs == null ? null : batchs.Select(b => b.CHARG);
            }

            catch (WasConnectionErrorException)
            {
                this.session.ActualAvailableBatchs = null;
            }
        }

        /// <summary>
        /// Returns the deliveries waiting to be picked. On any failure the list is empty, never
        /// null.
        /// </summary>
        public List<PickWorklistItem> GetDeliveries2Pick()
        {
            List<PickWorklistItem> pickList = new List<PickWorklistItem>();
            BAPIRET2[] rets = new BAPIRET2[0];
            SapWas.ZMCT_S_DELIVERY2PICK[] del2pick = new SapWas.ZMCT_S_DELIVERY2PICK[0];

            try
            {
                var deliveries2PickResult = this.WasCall(
                    "Z_MCT_SOAP_GET_DELIVERIES2PICK",
                    (Func<(int result, SapWas.BAPIRET2[] rets)>)(() =>
                        {
                            this.sapWasGetService.GetDelivery2Pick(
                                this.session.SessionId,
                                ref del2pick,
                                ref rets);
                            return (result: default, rets: new BAPIRET2[]
                            {
                            });
                        }), false, isFailure: _ => false, propagateConnectionException: false);

                if (deliveries2PickResult.ExceptionField != null)
                {
                    if (!(deliveries2PickResult.ExceptionField is WasConnectionErrorException))
                    {
                        this.logger.Error(this,
                               "Exception: Z_MCT_SOAP_GET_DELIVERIES2PICK",
                               deliveries2PickResult.ExceptionField);

                        // The error dialog is awaited synchronously before returning, as in the
                        // other methods, so the caller continues only after it is queued.
                        var dResult = this.dialogService.QueueDialog(
                            IDialogService.DialogType.Error,
                            null,
                            deliveries2PickResult.ExceptionField.Message).GetAwaiter();
                        dResult.GetResult();

                        return pickList;
                    }

                    return pickList;
                }
            }
            catch (WasConnectionErrorException)
            {
                return pickList;
            }

            foreach (SapWas.ZMCT_S_DELIVERY2PICK item in del2pick)
            {
                pickList.Add(new PickWorklistItem(item));
            }

            return pickList;
        }

        /// <summary>
        /// Completes container-tag print data for a delivery in SAP. Errors never escape: they are
        /// logged and stored in the returned object's Exception, and any messages and barcodes
        /// received are still copied in.
        /// </summary>
        public PrintContainerTagData CompletePrintContainerTagData(
            string sessionId,
            string deliveryNumber,
            SapWas.ZMCT_S_BARCODE[] barcodes = null,
            SapWas.BAPIRET2[] rets = null)
        {
            var retVal = new PrintContainerTagData();

            // Null arrays are replaced with empty ones so that the loops after the try always have
            // something to iterate.
            if (rets == null)
            {
                rets = new BAPIRET2[0];
            }

            if (barcodes == null)
            {
                barcodes = new ZMCT_S_BARCODE[0];
            }

            try
            {
                // The null check is inside the try, so a missing sessionId or deliveryNumber ends
                // up in retVal.Exception instead of reaching the caller.
                if (sessionId == null || deliveryNumber == null)
                {
                    throw new ArgumentNullException(
                                  "Print Container Tag sessionid or deliveryNumber is null");
                }

                var completeResult = this.WasCall(
                    nameof(CompletePrintContainerTagData),
                    (Func<(int result, SapWas.BAPIRET2[] rets)>)(() =>
                        {
                            this.sapTransactionService.CompletePrintContainerTagData(
                                sessionId,
                                deliveryNumber,
                                ref barcodes,
                                ref rets);

                            return (result: default, rets: new BAPIRET2[]
                            {
                            });
                        }), false, isFailure: _ => false, propagateConnectionException: false);

                if (completeResult.ExceptionField != null)
                {
                    // A returned exception is rethrown so the single catch below handles returned
                    // and thrown errors the same way.
                    throw completeResult.ExceptionField;
                }
            }
            catch (Exception ex)
            {
                this.logger.Error(this, string.Format("Exception: GetPrintContainerTagData"), ex);
                retVal.Exception = ex;
            }

            // Each non-empty message overwrites the previous one, so retVal.Message holds the last
            // non-empty SAP message.
            foreach (BAPIRET2 ret in rets)
            {
                if (!string.IsNullOrEmpty(ret.MESSAGE))
                {
                    retVal.Message = ret.MESSAGE;
                }
            }

            // Barcodes with an empty value are skipped, so AddBarcode receives only real barcodes.
            foreach (ZMCT_S_BARCODE barcode in barcodes)
            {
                if (!string.IsNullOrEmpty(barcode.BARCODE))
                {
                    retVal.AddBarcode(barcode.BARCODE);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Reads the container messages for the session. Returns null on failure, so callers must
        /// tell null apart from an empty list.
        /// </summary>
        public List<ContainerMessage> GetContainerMessages()
        {
            BAPIRET2[] rets = new BAPIRET2[0];
            SapWas.ZMCT_S_CONT_MSG_SOAP[] messages = new SapWas.ZMCT_S_CONT_MSG_SOAP[0];
            List<ContainerMessage> retValue = new List<ContainerMessage>();

            try
            {
                var intResult = this.WasCall(
                    "Z_MCT_SOAP_GET_CONTAINER_MSG",
                    (Func<(int result, SapWas.BAPIRET2[] rets)>)(() =>
                    {
                        this.sapWasGetService.GetContainerMsg(
                            this.session.SessionId,
                            ref messages,
                            ref rets);

                        // Unlike most lambdas here, this one passes the SAP messages back to
                        // WasCall, so they feed into intResult.Success.
                        return (result: default, rets: rets);
                    }), true, true);

                if (!intResult.Success)
                {
                    return null;
                }
            }
            catch (WasConnectionErrorException)
            {
                return null;
            }

            foreach (SapWas.ZMCT_S_CONT_MSG_SOAP soapCM in messages)
            {
                retValue.Add(new ContainerMessage(soapCM));
            }

            return retValue;
        }

        /// <summary>
        /// These read-only properties expose the private logger, dialog service, resource manager,
        /// session and navigator fields as public members of the class, which declares
        /// Extensions.IWasCallContext.
        /// </summary>
        public ILoggingService Logger => this.logger;

        public IDialogService DialogService => this.dialogService;

        public IBabelResourceManager Manager => this.manager;

        public ISession Session => this.session;

        public INavigator Navigator => this.navigator;
    }
}
