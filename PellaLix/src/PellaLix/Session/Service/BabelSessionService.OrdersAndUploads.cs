/*
 * Holds the session-service operations that exchange orders, products, deliveries, shipments and
 * stock figures with the SAP web service layer. Most calls follow one pattern: local arrays are
 * filled through ref parameters inside a WasCall lambda, then the result's ExceptionField is
 * checked, then the BAPIRET2 message arrays. Connection errors are left without a dialog, while
 * other exceptions are logged and shown in an OK dialog. Thin wrappers pass a status code and two
 * flags to SetDelivery or SetShipment, or forward to BabelSessionServiceUtil. Everything reads the
 * shared session object (SessionId, User, FillBatch, ScannedOfflineTicket) and
 * persistenceConnection for stored products and sync stamps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PellaLix.Session.Service.Extensions;
using PellaLix.Session.Util;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Config;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Printing.ESign;
using Vallalor.Babel.Process;
using Vallalor.Babel.SAP;
using Vallalor.Babel.Session;
using Vallalor.Babel.Util;
using SapWas;

namespace PellaLix.Session.Service
{
    public partial class BabelSessionService : IBabelSessionService, IWasCallContext
    {
        /// <summary>
        /// Asks for the process orders that match the filling's product and order number, using the
        /// current fill batch's booking date and station. The result is empty when the call throws
        /// or when any return message arrives. Otherwise each returned record is wrapped in a
        /// ProcessOrder. As a side effect, the filling's BestBeforeDate is set to the call's return
        /// value.
        /// </summary>
        public virtual List<ProcessOrder> GetProcessOrders(Filling filling)
        {
            ZMCT_S_PROCESS_ORDER[] processOrders = new ZMCT_S_PROCESS_ORDER[0];
            BAPIRET2[] rets = new BAPIRET2[0];
            List<ProcessOrder> list = new();
            // When the filling or its product is null, the material number is sent as an empty
            // string.
            string matnr = filling != null && filling.Product != null ? filling.Product.ProductNumber : string.Empty;

            var result = this.WasCall("Z_MCT_SOAP_GET_PROCESS_ORDER", () =>
            {
                // The storage location is sent only when the fill batch has one and the user's
                // FILLING_CHECK_PO_STORAGE_LOC parameter is active; otherwise an empty string is
                // sent.
                filling.BestBeforeDate = sapWasGetService.GetProcessOrder(
                    session.FillBatch.BookingDate,
                    session.FillBatch.FillingStation.FillStation,
                    (session.FillBatch.StorageLocation != null &&
                     session.User.ParameterActive("FILLING_CHECK_PO_STORAGE_LOC"))
                        ? session.FillBatch.StorageLocation.Number
                        : string.Empty,
                    matnr,
                    filling.ProcessOrderNumber,
                    session.SessionId,
                    ref processOrders,
                    ref rets);

                // The lambda hands no messages to WasCall. The rets array filled by ref is checked
                // by this method after the call instead.
                return (0, Array.Empty<BAPIRET2>());
            });

            if (result.ExceptionField != null)
            {
                // GetAwaiter().GetResult() blocks this thread until the QueueDialog task
                // completes, so the method returns only after the dialog step has finished.
                if (!(result.ExceptionField is WasConnectionErrorException))
                {
                    logger.Error(
                        this,
                        "Exception: Z_MCT_SOAP_GET_PROCESS_ORDER",
                        result.ExceptionField);

                    dialogService
                        .QueueDialog(
                            IDialogService.DialogType.OK,
                            null,
                            result.ExceptionField.Message,
                            null,
                            null)
                        .GetAwaiter()
                        .GetResult();
                }

                return list;
            }

            // Any return message, whatever its type, makes the method return an empty list even
            // when orders were also returned.
            if (rets.Length != 0)
            {
                return list;
            }

            foreach (ZMCT_S_PROCESS_ORDER processOrder in processOrders)
            {
                list.Add(new ProcessOrder(processOrder));
            }

            return list;
        }

        /// <summary>
        /// Delegates to SetDelivery with status code "03"; the other delivery and shipment wrappers
        /// below differ only in the code and the first flag.
        /// </summary>
        public bool LoadDelivery(Delivery delivery)
        {
            return SetDelivery(delivery, "03", true, true);
        }

        public bool LoadShiment(Shipment shipment)
        {
            return SetShipment(shipment, "03", true, true);
        }

        /// <summary>
        /// Delivers e-sign images for every delivery, handling each delivery's claims before the
        /// delivery itself. ProcessDelivery catches its own exceptions, so one failing delivery
        /// does not stop the loop.
        /// </summary>
        public void CompleteESignUpload(List<Delivery> deliveries)
        {
            foreach (Delivery d in deliveries)
            {
                foreach (Delivery claim in d.Claims)
                {
                    ProcessDelivery(claim);
                }
                ProcessDelivery(d);
            }

            // Image backup happens only while the scanned offline ticket reports IsInitial.
            if (session.ScannedOfflineTicket.IsInitial)
            {
                eSignFactory.Value.BackupImages();
            }
        }

        /// <summary>
        /// Fetches the e-sign image for the delivery's creation number and replenishment flag and,
        /// if it is large enough, completes the e-sign through BabelSessionServiceUtil with the
        /// session's services. On failure it logs the exception and queues a dialog built from the
        /// ESIGN_UPDATE_FAILED resource text and the creation number.
        /// </summary>
        private async void ProcessDelivery(Delivery delivery)
        {
            try
            {
                byte[]? imageBytes = eSignFactory.Value.GetImageAsByteArray(
                    delivery.CreationNumber, delivery.IsReplenishment);

                // The property pattern is false for a null array, so null and small images are
                // both skipped silently. For example, a 1000-byte image is skipped and a 1001-byte
                // image is sent.
                if (imageBytes is { Length: > 1000 })
                {
                    BabelSessionServiceUtil.CompleteESign(
                        imageBytes,
                        delivery.CreationNumber,
                        session, sapWasSessionService,
                        logger, manager, dialogService, navigator);
                }
            }
            catch (Exception e)
            {
                logger.Error(this, "ProcessDelivery Exception: ", e);

                await dialogService.QueueDialog(
                    IDialogService.DialogType.OK,
                    null,
                    string.Format(manager.GetString("ESIGN_UPDATE_FAILED"), delivery.CreationNumber),
                    null, null, false);
            }
        }


        /// <summary>
        /// Same as PickOnlineDelivery except that it sends status code "09".
        /// </summary>
        public bool PickOnlineDelivery4P2P(Delivery delivery)
        {
            return SetDelivery(delivery, "09", false, true);
        }

        /// <summary>
        /// Connection errors become false here, while any other exception from SetDelivery reaches
        /// the caller.
        /// </summary>
        public bool UploadDelivery(Delivery delivery)
        {
            bool isSuccess = false;

            try
            {
                isSuccess = SetDelivery(delivery, "05", true, true);
            }
            catch (WasConnectionErrorException)
            {
                return false;
            }

            return isSuccess;
        }

        /// <summary>
        /// Uploads everything collected on the scanned offline ticket. It first sends the shipment,
        /// then the claims of each of the shipment's deliveries, then each standalone delivery
        /// followed by its claims. A failed upload only clears isSuccess and the remaining items
        /// are still sent. Afterwards the e-sign images are uploaded and Close() is called.
        /// </summary>
        public bool UploadOfflineTicket()
        {
            bool isSuccess = true;
            // When TOUR_SYNC_NO_MSG is active, false is passed as the last argument of every
            // SetShipment and SetDelivery call below.
            bool showSyncProgress = !(session.User.ParameterActive("TOUR_SYNC_NO_MSG"));
            try
            {
                if (session.ScannedOfflineTicket.Shipment != null)
                {
                    if (!SetShipment(session.ScannedOfflineTicket.Shipment, "05", true, showSyncProgress))
                    {
                        isSuccess = false;
                    }
                    foreach (Delivery d in session.ScannedOfflineTicket.Shipment.Deliveries)
                    {
                        foreach (Delivery claim in d.Claims)
                        {
                            if(!SetDelivery(claim, "05", true, showSyncProgress))
                            {
                                isSuccess = false;
                            }
                        }
                    }
                }
                foreach (Delivery d in session.ScannedOfflineTicket.Deliveries)
                {
                    if (!SetDelivery(d, "05", true, showSyncProgress))
                    {
                        isSuccess = false;
                    }
                    foreach (Delivery claim in d.Claims)
                    {
                        if (!SetDelivery(claim, "05", true, showSyncProgress))
                        {
                            isSuccess = false;
                        }
                    }
                }

                // This runs even after individual uploads returned false; only an exception skips
                // the e-sign upload and Close().
                CompleteESignUpload(session.ScannedOfflineTicket.Deliveries);
                Close();
            }
            catch (WasConnectionErrorException wasEx)
            {
                // Connection errors are rethrown so the caller sees them, instead of getting the
                // false that other exceptions produce.
                throw wasEx;
            }
            catch (Exception e)
            {
                logger.Error(this, "Exception: UploadOfflineTicket", e);
                isSuccess = false;
            }
            return isSuccess;
        }

        /// <summary>
        /// Synchronises the product master data. It reads the server time and checks the device
        /// clock against it. It then chooses an incremental or full load, and requests products
        /// changed since the last stored sync date. Finally it rebuilds the product mapper and
        /// saves every returned product with its descriptions. It returns false on a failed call,
        /// and a SystemDateTimeException is passed to the caller.
        /// </summary>
        public bool UpdateProducts(bool reloadAll)
        {
            ZMCT_S_LANGUAGES[] languages = new ZMCT_S_LANGUAGES[0];
            ZMCT_S_PRODUCT[] products = new ZMCT_S_PRODUCT[0];
            ZMCT_S_PRODUCTDESCRIPTION[] productDescriptions = new ZMCT_S_PRODUCTDESCRIPTION[0];
            ZMCT_S_MATNR[] matNo = new ZMCT_S_MATNR[0];
            ZMCT_S_MATNR_FULL_EMPTY[] mappings = new ZMCT_S_MATNR_FULL_EMPTY[0];
            

            BAPIRET2[] returns = new BAPIRET2[0];
            string sapwasTimeTmp;
            string sapwasTime;
            bool matnrFullFlag = false;
            try
            {
                //check sap time is on date
                sapwasTimeTmp = string.Empty;
                // With showErrors set to false this method shows no dialog of its own for a failed
                // timestamp call and simply returns false.
                var timeCall = this.WasCall<string>(
                    "Z_MCT_SOAP_GET_TIMESTAMP",
                    () =>
                    {
                        // The return value carries the server date, while the time part arrives
                        // through the out parameter. Both are split by the StringUtil helpers
                        // below.
                        string dateValue =
                            sapWasGetService.GetTimeStamp(session.SessionId, ref returns, out sapwasTimeTmp);
                        return (dateValue, returns);
                    },
                    showErrors: false
                );

                if (!timeCall.Success)
                {
                    return false;
                }

                sapwasTime = timeCall.Value;

                logger.Debug(this, "SapWasDate: " + sapwasTime);
                logger.Debug(this, "SapWasTime: " + sapwasTimeTmp);
                // If int.Parse or the DateTime constructor rejects a part, the exception falls
                // into the general catch, which logs it, shows a dialog and returns false.
                var dateTimeOfSapWas = new DateTime(
                    int.Parse(StringUtil.GetYearFromSapWasDate(sapwasTime)),
                    int.Parse(StringUtil.GetMonthFromSapWasDate(sapwasTime)),
                    int.Parse(StringUtil.GetDayFromSapWasDate(sapwasTime)),
                    int.Parse(StringUtil.GetHourFromSapWasTime(sapwasTimeTmp)),
                    int.Parse(StringUtil.GetMinuteFromSapWasTime(sapwasTimeTmp)),
                    int.Parse(StringUtil.GetSecondFromSapWasTime(sapwasTimeTmp)));

                // Blocks until the device time check against the server time has finished.
                babelTimer.Value.CheckDeviceTime(dateTimeOfSapWas).GetAwaiter().GetResult();

                // Look for timestamp in database
                returns = new BAPIRET2[0];
                string date = string.Empty;
                // The last sync stamp is stored per company code.
                LastSyncTimeStamp tempTimeStamp = persistenceConnection.GetLastSyncTimeStamp(session.User.CompanyCode);
                if (tempTimeStamp != null && reloadAll == false)
                {
                    // TimeStamp holds DateTime ticks as text, written at the end of this method.
                    // The date is sent as day, month and year; for example, day 5 and month 3 give
                    // "0503" followed by the year.
                    var timeStamp = new DateTime(long.Parse(tempTimeStamp.TimeStamp));

                    date = StringUtil.FillLeadingZeros(timeStamp.Day.ToString(), 2) +
                           StringUtil.FillLeadingZeros(timeStamp.Month.ToString(), 2) +
                           timeStamp.Year;
                }
                else if (reloadAll == true)
                {
                    tempTimeStamp = null;
                }

                // On a full load, all stored product information is deleted and the product groups
                // are fetched again. If fetching the groups fails, the method returns false before
                // any products are requested.
                if (tempTimeStamp == null)
                {
                    tempTimeStamp = new LastSyncTimeStamp();
                    tempTimeStamp.BuKrs = session.User.CompanyCode;
                    logger.Debug(this, "Start: Delete products and productmappers");

                    persistenceConnection.DeleteProductInformation();

                    logger.Debug(this, "End: Delete products and productmappers");

                    if (!BabelSessionServiceUtil.GetProductGroups(sapWasGetService, session, dialogService, logger, persistenceConnection))
                    {
                        return false;
                    }
                }

                // The new stamp uses the server time rather than the device time.
                tempTimeStamp.TimeStamp = dateTimeOfSapWas.Ticks.ToString();

                // Products, descriptions, mappings, languages and material numbers all come back
                // through the ref arrays. The lambda reports no messages, so returns is checked
                // after the call.
                var callResult = this.WasCall("Z_MCT_SOAP_GET_PRODUCTS", () =>
                {
                    sapWasGetService.GetProducts(session.User.CompanyCode,
                                                 date,
                                                 session.SessionId,
                                                 ref mappings,
                                                 ref languages,
                                                 ref matNo,
                                                 ref products,
                                                 ref productDescriptions,
                                                 ref returns);

                    return (0, Array.Empty<BAPIRET2>());
                }, false, false, _ => false);

                if (callResult.ExceptionField != null)
                {
                    if (callResult.ExceptionField is not WasConnectionErrorException)
                    {
                        logger.Error(
                            this,
                            "Exception: Z_MCT_SOAP_GET_PRODUCTS",
                            callResult.ExceptionField);

                        dialogService
                            .QueueDialog(
                                IDialogService.DialogType.OK,
                                null,
                                callResult.ExceptionField.Message,
                                null,
                                null)
                            .GetAwaiter()
                            .GetResult();
                    }

                    return false;
                }

                // The stamp is saved only when no messages came back, so a run with messages
                // repeats from the old date next time. The messages are logged at debug level and
                // the returned data is still processed.
                if (returns.Length == 0)
                {
                    persistenceConnection.UpdateLastSyncTimeStamp(tempTimeStamp);
                }
                else
                {
                    foreach (var bapiReturn in returns)
                    {
                        logger.Debug(this, "Z_MCT_SOAP_GET_PRODUCTS error message:" + bapiReturn.MESSAGE);
                    }
                }

                //Init ProductMapper
                logger.Debug(this, "Start: Init ProductMapper");
                // If no mapper is stored for the company, a new one is created and saved once
                // after the loop. For an existing mapper, each mapping is written individually
                // instead. In both cases every mapping is also added to the in-memory mapper.
                ProductMapper tmpProductMapper = persistenceConnection.GetProductMapper(session.User.CompanyCode);
                if (tmpProductMapper == null)
                {
                    tmpProductMapper = new ProductMapper(session.User.CompanyCode, persistenceConnection);
                    matnrFullFlag = true;
                    session.User.ProductMapper = tmpProductMapper;
                }
                foreach (ZMCT_S_MATNR_FULL_EMPTY mapping in mappings)
                {
                    ProductMapping tmpProductMapping = new ProductMapping(session.User.CompanyCode, mapping.MATNR_FULL, mapping.MATNR_EMPTY);

                    if (matnrFullFlag == false)
                    {
                        persistenceConnection.UpdateProductMapping(tmpProductMapping);
                    }
                    tmpProductMapper.AddProductMapping(tmpProductMapping);
                }
                if (matnrFullFlag)
                {
                    persistenceConnection.UpdateProductMapper(tmpProductMapper);
                }
                // Hashes are reread after all mappings were added, and only then is the mapper
                // placed on the session user.
                tmpProductMapper.RereadHashes();
                session.User.ProductMapper = tmpProductMapper;
                logger.Debug(this, "End: Init ProductMapper");

                logger.Debug(this, "Start: Init Products");
                // Products are keyed by trimmed product number. A later record with the same
                // number replaces an earlier one, and a null array counts as empty.
                var productList = new Hashtable(products?.Length ?? 0);

                //productList
                foreach (var zmctSProduct in products ?? Array.Empty<ZMCT_S_PRODUCT>())
                {
                    var key = zmctSProduct?.PRODUCTNUMBER?.Trim();
                    if (string.IsNullOrEmpty(key))
                    {
                        logger.Debug(
                                this,
                                "[UpdateProducts] Z_MCT_SOAP_GET_PRODUCTS returned product with empty PRODUCTNUMBER. " +
                                    "Dump: PRODUCTNUMBER=<null>, (add more fields here if available)");
                        continue;
                    }

                    productList[key] = new Product(zmctSProduct);
                }

                // productDescriptionList
                foreach (var zmctSProductDescription in productDescriptions ?? Array.Empty<ZMCT_S_PRODUCTDESCRIPTION>())
                {
                    var productNumber = zmctSProductDescription?.PRODUCTNUMBER?.Trim();
                    if (string.IsNullOrEmpty(productNumber))
                    {
                        logger.Debug(
                            this,
                            "[UpdateProducts] ProductDescription with empty PRODUCTNUMBER -> skipping."
                        );
                        continue;
                    }

                    // The Hashtable indexer yields null for an unknown key, so descriptions whose
                    // product is not in this response are dropped.
                    if (productList[productNumber] is Product product)
                    {
                        product.ProductDescriptions.Add(new ProductDescription(zmctSProductDescription));
                    }
                }
                logger.Debug(this, "End: Init Products");

                //fill database with data
                logger.Debug(this, $"Start: Save {productList.Count.ToString()} Products");

                // Each product is written individually, in no particular order.
                foreach (Product product in productList.Values)
                {
                    persistenceConnection.UpdateProduct(product);
                }

                logger.Debug(this, "End: Save Products");
            }
            catch (SystemDateTimeException e)
            {
                // Rethrown so the general catch below does not turn a device-time problem into a
                // plain false.
                throw e;
            }
            catch (Exception e)
            {
                // Any other failure, including parse errors and persistence exceptions, is logged,
                // shown in a dialog and reported as false.
                logger.Error(this, "Exception: UpdateProducts", e);

                dialogService.QueueDialog(
                    IDialogService.DialogType.OK,
                    null,
                    e.Message,
                    null, null, false).GetAwaiter().GetResult();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the completion request for a toll-manufacturing purchase order and sends it. Each
        /// picked container becomes a container record, and ice bins also contribute their
        /// IceBinData. Items without picked containers contribute their untracked quantities. Each
        /// cylinder on the pallet is linked to the pallet barcode. Messages from the order part can
        /// end the method with false, while container-content messages are only shown.
        /// </summary>
        public bool CompleteTollManufacturing(PurchaseOrder purchaseOrder, Pallet pallet)
        {
            var conts = new List<ZMCT_S_PO_ITEM_CONTAINER>();
            ZMCT_S_PO_ITEM[] itemPOArray = Array.Empty<ZMCT_S_PO_ITEM>();
                
            ZMCT_S_PO_ITEM_CONTAINER[] itemContainerArray = Array.Empty<ZMCT_S_PO_ITEM_CONTAINER>();

            var conContents = new List<ZMCT_S_CONCONTENT_BC>();

            ZMCT_S_CONCONTENT_BC[] conContentArray = Array.Empty<ZMCT_S_CONCONTENT_BC>();

            var massProducts = new List<ZMCT_S_PO_ITEM_MASSPROD_QUAN>();
            ZMCT_S_PO_ITEM_MASSPROD_QUAN[] massProductArray = Array.Empty<ZMCT_S_PO_ITEM_MASSPROD_QUAN>();

            var icerBinDataList = new List<ZMCT_ICEBINDATA>();

            ZMCT_ICEBINDATA[] icebinDataArray = Array.Empty<ZMCT_ICEBINDATA>();

            BAPIRET2[] conRets = new BAPIRET2[0];
            BAPIRET2[] poRets = new BAPIRET2[0];

            // Parse for Items
            foreach (PurchaseOrderItem orderItem in purchaseOrder.Items)
            {
                // Items with picked containers never send untracked quantities. Untracked
                // quantities are sent only when no container was picked and QuantityActual is
                // positive.
                if (orderItem.PickedContainerCount > 0)
                {
                    for (int j = 0; j < orderItem.PickedContainerCount; j++)
                    {
                        ZMCT_S_PO_ITEM_CONTAINER cont = new ZMCT_S_PO_ITEM_CONTAINER();

                        IContainer container = orderItem.GetPickedContainer(j);

                        cont.BARCODE = container.Barcode;
                        cont.PO_ITEM = orderItem.ItemNumber;
                        cont.MATNR_FULL = container.MatNrFull;
                        cont.MATNR_EMPTY = container.MatNrEmpty;

                        if (container is IBatchable ib)
                        {
                            cont.BATCH = ib.BatchNumber;
                            cont.BESTBEFOREDATE = ib.BestBeforeDate;
                        }

                        // An empty container with a lock number, or any container on a
                        // cross-company order, gets "01", and all others get "02". For example, an
                        // empty container whose LockNumber is "" on a same-company order gets
                        // "02". A null LockNumber counts as set, because string.Empty.Equals(null)
                        // is false.
                        cont.MOVEMENTSTATUS = ((container.IsEmpty && !string.Empty.Equals(container.LockNumber)) || purchaseOrder.IsCrossCompany) ? "01" : "02";

                        conts.Add(cont);

                        if (container is IceBin)
                        {
                            ZMCT_ICEBINDATA iceBinData = (container as IceBin).IceBinData;

                            icerBinDataList.Add(iceBinData);

                        }
                    }
                }
                else if (orderItem.QuantityActual > 0)
                {
                    foreach (IUntracked massProd in orderItem.Untracked)
                    {
                        ZMCT_S_PO_ITEM_MASSPROD_QUAN massProdQuan = new ZMCT_S_PO_ITEM_MASSPROD_QUAN();
                        massProdQuan.PO_ITEM = orderItem.ItemNumber;
                        massProdQuan.QUANTITY = massProd.Quantity;
                        massProdQuan.UNIT = orderItem.Unit;
                        massProdQuan.BATCH = massProd.BatchNumber;
                        massProdQuan.BESTBEFOREDATE = massProd.BestBeforeDate;

                        massProducts.Add(massProdQuan);
                    }
                }
            }

            // ParseConContent for SV and BT Items
            if (pallet != null)
            {
                // Each cylinder becomes one pair, with the pallet barcode as super and the
                // cylinder barcode as sub.
                foreach (Cylinder cylinder in pallet.Cylinder)
                {
                    ZMCT_S_CONCONTENT_BC conContent = new ZMCT_S_CONCONTENT_BC();
                    //Content Pallet
                    conContent.BARCODE_SUPER = pallet.Barcode;
                    conContent.BARCODE_SUB = cylinder.Barcode;
                    conContents.Add(conContent);
                }
            }

            itemContainerArray = conts.ToArray();
            massProductArray = massProducts.ToArray();
            icebinDataArray = icerBinDataList.ToArray();
            conContentArray = conContents.ToArray();

            string containerId = string.Empty;
            string materialNumber = string.Empty;
            // Only the first item sets the header. If it has picked containers, the first
            // container's id is sent and the material number stays empty; otherwise its MatNr is
            // sent. With no items, both stay empty.
            if (purchaseOrder.Items.Count > 0)
            {
                if (purchaseOrder.Items[0].PickedContainerCount > 0)
                {
                    containerId = purchaseOrder.Items[0].GetPickedContainer(0).ContainerId;
                }
                else
                {
                    materialNumber = purchaseOrder.Items[0].MatNr;
                }
            }

            // The label includes the order number. itemPOArray goes out as an empty array.
            var wasCallResult = this.WasCall(
                    $"Z_MCT_SOAP_COMPLETE_TOLLMA (Order {purchaseOrder.Number})",
                    () =>
                    {
                        sapTransactionService.CompleteTollMa(
                            containerId,
                            materialNumber,
                            purchaseOrder.Date,
                            purchaseOrder.Number,
                            purchaseOrder.RefDocNo,
                            session.SessionId,
                            ref conContentArray,
                            ref conRets,
                            ref icebinDataArray,
                            ref itemPOArray,
                            ref itemContainerArray,
                            ref massProductArray,
                            ref poRets);

                        return (0, Array.Empty<BAPIRET2>());
                    },
                    false,
                    false,
                    _ => false);

            if (wasCallResult.ExceptionField != null)
            {
                if (wasCallResult.ExceptionField is not WasConnectionErrorException)
                {
                    logger.Debug(this, "Exception: Z_MCT_SOAP_COMPLETE_TOLLMA", wasCallResult.ExceptionField);
                    dialogService.QueueDialog(
                        IDialogService.DialogType.OK,
                        null,
                        wasCallResult.ExceptionField.Message,
                        null,
                        null).GetAwaiter().GetResult();
                }

                return false;
            }

            // The first order message is wrapped in a ReturnParam for HandleBrokenSession. When
            // that returns false, the method returns false; otherwise processing continues.
            if (poRets.Length != 0)
            {
                dialogService.QueueDialog(
                    IDialogService.DialogType.OK,
                    null,
                    StringUtil.FormatMessages(poRets),
                    null,
                    null).GetAwaiter().GetResult();

                if (!BabelSessionServiceUtil.HandleBrokenSession(
                        new ReturnParam(poRets[0], manager),
                        session.SessionId,
                        logger,
                        navigator))
                {
                    return false;
                }
            }

            // Container-content messages are shown but do not change the result.
            if (conRets.Length != 0)
            {
                dialogService.QueueDialog(
                    IDialogService.DialogType.OK,
                    null,
                    StringUtil.FormatMessages(conRets),
                    null,
                    null).GetAwaiter().GetResult();
            }

            return true;
        }

        /// <summary>
        /// Loads the testing containers for the session and keys them by container id. Each value
        /// is a list-view item built by the session's TestingListViewConfig. A failed call or a
        /// connection error yields an empty dictionary.
        /// </summary>
        public Dictionary<string, TestingListViewItem> GetTestingContainerList()
        {
            var tmpDict = new Dictionary<string, TestingListViewItem>();

            ZMCT_S_TESTING_CONT_DATA[] contData = Array.Empty<ZMCT_S_TESTING_CONT_DATA>();

            BAPIRET2[] returns = new BAPIRET2[0];

            if (session.User != null && session.User.Plant != null)
            {
                logger.Debug(this, $"Z_MCT_SOAP_GET_TESTING_CONT (plant {session.User.Plant})");
            }
            else
            {
                logger.Debug(this, "User or Plant is not set");
            }

            try
            {
                var wasCallResult = this.WasCall(
                       "Z_MCT_SOAP_GET_TESTING_CONT",
                       () =>
                       {
                           // Unlike most calls here, this lambda hands its messages to WasCall, so
                           // they take part in deciding Success.
                           sapWasGetService.GetTestingCount(session.SessionId, ref returns, ref contData);
                           return (0, returns);
                       },
                       showErrors: false);

                if (!wasCallResult.Success)
                {
                    return tmpDict;
                }
            }
            catch (WasConnectionErrorException)
            {
                return tmpDict;
            }

            foreach (ZMCT_S_TESTING_CONT_DATA zmct_s_testing_cont_data in contData)
            {
                // Only the first record per container id is kept; without this check,
                // Dictionary.Add would throw on a repeated id.
                if (!tmpDict.ContainsKey(zmct_s_testing_cont_data.CONTAINERID))
                {
                    tmpDict.Add(zmct_s_testing_cont_data.CONTAINERID, session.TestingListViewConfig.GetListViewItem(zmct_s_testing_cont_data));
                }
            }

            return tmpDict;
        }

        /// <summary>
        /// Looks up the text for an order reason code. A match in the culture's two-letter
        /// language, compared case-insensitively, is returned at once. Otherwise the text of the
        /// last matching code in any language is returned, or an empty string when no code matches.
        /// For example, with entries (A, DE) and (A, EN), culture fr returns the EN text and
        /// culture en returns it at once.
        /// </summary>
        public string GetOrderReasonText(string augru, System.Globalization.CultureInfo culture)
        {
            string tmpOrderreasontext = string.Empty;
            foreach (OrderReason C_TMP_ORDERREASON in session.OrderReasons)
            {
                if (C_TMP_ORDERREASON.Augru.Equals(augru))
                {
                    if (C_TMP_ORDERREASON.Spras.Equals(culture.TwoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase))
                    {
                        return C_TMP_ORDERREASON.Bezei;
                    }
                    tmpOrderreasontext = C_TMP_ORDERREASON.Bezei;
                }
            }
            return tmpOrderreasontext;
        }

        /// <summary>
        /// Sends status code "10" with the first flag false.
        /// </summary>
        public bool PickOnlineDelivery(Delivery delivery)
        {
            return SetDelivery(delivery, "10", false, true);
        }

        public List<string> GetManufacturerIdNames()
        {
            return BabelSessionServiceUtil.GetManufacturerIdNames(session);
        }

        public string GetManufacturerIDName(string manufCode)
        {
            return BabelSessionServiceUtil.GetManufacturerIDName(session, manufCode);
        }

        public string GetCompanyName(string companyCode)
        {
            return BabelSessionServiceUtil.GetCompanyName(companyCode, session);
        }

        public bool PickDelivery(Delivery delivery)
        {
            return SetDelivery(delivery, "01", false, true);
        }

        public bool PickShipment(Shipment shipment)
        {
            return SetShipment(shipment, "08", false, true);
        }

        public string GetManufacturerName(string manufacturerId)
        {
            return BabelSessionServiceUtil.GetManufacturerName(manufacturerId, session);
        }

        public void LanguageChanged(string connector)
        {
            BabelSessionServiceUtil.LanguageChanged(connector, babelConfig, session);
        }

        public string GetNextContainerId()
        {
            return BabelSessionServiceUtil.GetNextContainerId(session);
        }

        /// <summary>
        /// Reads the stock for the given plant, storage location, product, batch and unit. The
        /// result is zero when offline, when the call throws, or when any message comes back. This
        /// means zero is returned both for a real empty stock and for a failed read.
        /// </summary>
        public decimal ReadCurrentStock(string werks, string storageLocation, string productNumber, string batch, string unit)
        {
            decimal currentStock = 0.0m;
            BAPIRET2[] rets = Array.Empty<BAPIRET2>();

            if (!session.BabelIsOnline)
            {
                return decimal.Zero;
            }

            var wasCalll = this.WasCall(
                    "Z_MCT_SOAP_GET_CURRENT_STOCK",
                    () =>
                    {
                        // The service takes these arguments in a different order from this
                        // method's parameters (batch first, plant last), so keep the mapping when
                        // editing either.
                        currentStock = sapWasGetService.GetCurrentStock(
                            batch,
                            storageLocation,
                            productNumber,
                            session.SessionId,
                            unit,
                            werks,
                            ref rets);

                        return (0, Array.Empty<BAPIRET2>());
                    },
                    false,
                    false,
                    _ => false);

            if (wasCalll.ExceptionField != null)
            {
                if (wasCalll.ExceptionField is not WasConnectionErrorException)
                {
                    logger.Error(this, "Exception: Z_MCT_SOAP_GET_CURRENT_STOCK", wasCalll.ExceptionField);
                    dialogService.QueueDialog(
                        IDialogService.DialogType.OK,
                        null,
                        wasCalll.ExceptionField.Message,
                        null,
                        null).GetAwaiter().GetResult();
                }

                return decimal.Zero;
            }

            if (rets.Length != 0)
            {
                dialogService.QueueDialog(
                    IDialogService.DialogType.OK,
                    null,
                    StringUtil.FormatMessages(rets),
                    null,
                    null).GetAwaiter().GetResult();

                // The result of HandleBrokenSession is ignored here; any message leads to zero.
                BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(rets[0], manager), session.SessionId, logger, navigator);

                return decimal.Zero;

            }

            return currentStock;
        }

        public bool MdmScreenPropertyIsVisible(string certifNumber)
        {
            return BabelSessionServiceUtil.MdmScreenPropertyIsVisible(certifNumber,session);
        }

        /// <summary>
        /// Looks up a stored product by the key company code, "#", product number; for example,
        /// company 1000 and product ABC give "1000#ABC". It returns null when nothing is stored.
        /// </summary>
        public virtual Product? GetProduct(string productNumber)
        {
            string productKey = session.User.CompanyCode + "#" + productNumber;
            if (persistenceConnection.GetProduct(productKey) is { } tmpProduct)
            {
                return tmpProduct;
            }
            return null;
        }
    }
}
