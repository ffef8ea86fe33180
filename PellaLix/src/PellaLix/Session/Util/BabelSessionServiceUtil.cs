/*
 * Loads session setup data from the SAP web service into the session and into process-wide helper
 * singletons. It also turns closed deliveries and a shipment into the flat SAP structures used to
 * sync them, and resolves products for containers from local persistence. Image and e-signature
 * uploads ask the user to retry, continue or exit when the service call fails. Each SAP call
 * passes the session id and fills ref arrays. Returned BAPI messages are shown to the user and
 * checked by HandleBrokenSession, which also sets or clears the navigator's SessionBroken flag.
 */
using PellaLix.BO.Util;
using BabelGlobalInterface.Interface;
using Vallalor.Babel;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Config;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.ImageManager;
using Vallalor.Babel.Interface;
using Vallalor.Babel.SAP;
using Vallalor.Babel.Session;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PellaLix.Session.Util;

/// <summary>
/// Stateless helpers: every method works only on the session, services and singletons it receives
/// or names, so callers decide the order. Lookups such as GetCompanyName and
/// MdmScreenPropertyIsVisible read collections that InitConfig fills, so they find nothing until it
/// has run.
/// </summary>
public static class BabelSessionServiceUtil
{
    #region initParams etc


    /// <summary>
    /// Fetches client parameters and adds them to session.User, then copies the temporary barcode
    /// prefix and the EAN prefix flag onto the barcode formatter. Existing user parameters are not
    /// cleared first.
    /// </summary>
    public static void InitParams(ISapGetService sapWasService, ISession session, ILoggingService logger, IDialogService dialog, IBabelResourceManager manager, INavigator navigator)
    {
        // The ref arrays start empty so they are never null, even if the service does not assign
        // them.
        SapWas.ZMCT_S_PARAMETER_CLIENT[] parameters = [];
        SapWas.ZMCT_S_PARAM_IDENTIFICATION[] parametersId = [];
        SapWas.BAPIRET2[] returnMessages = [];

        try
        {
            sapWasService.GetParameters(session.SessionId, ref parameters, ref parametersId, ref returnMessages);
        }
        catch (Exception e)
        {
            // A WasConnectionErrorException from the call was already reported further down, so
            // only other exceptions are logged and shown. Every failure leaves as a new
            // WasConnectionErrorException, which drops the original exception.
            if (!(e is WasConnectionErrorException))
            {
                logger.Error(null, $"Exception in {nameof(InitParams)}: Z_MCT_SOAP_GET_PARAMETERS", e);


                dialog.QueueDialog(IDialogService.DialogType.Okay, message: e.Message);
            }

            throw new WasConnectionErrorException();
        }


        // Any message triggers the dialog, but the method returns early only when the first
        // message reports a missing session. For other messages the parameters are still loaded.
        if (returnMessages.Length != 0)
        {
            dialog.QueueDialog(IDialogService.DialogType.Okay,
                message: StringUtil.FormatMessages(returnMessages));

            if (!HandleBrokenSession(new ReturnParam(returnMessages[0], manager), session.SessionId, logger, navigator))
            {
                return;
            }
        }

        foreach (SapWas.ZMCT_S_PARAMETER_CLIENT param in parameters)
        {
            Vallalor.Babel.BO.Parameter parameter = new(param);
            session.User.AddParameter(parameter);
        }

        // Runs only after the parameter loop, because both values are read from the parameters
        // just added.
        session.BarcodeFormatter.TemporaryBarcodePrefix = session.User.GetParameterValue("TEMP_BC_PREFIX");
        session.BarcodeFormatter.AddEanPrefix = session.User.ParameterActive("EAN_ADD_PREFIX");
    }

    /// <summary>
    /// Loads all configuration tables in one service call and rebuilds each cached table, so
    /// calling it again replaces the earlier configuration. Most tables live on the session; auto
    /// services, company-code texts and shipping instructions go to static singletons that every
    /// session shares.
    /// </summary>
    public static void InitConfig(ISapGetService sapWasService, ISession session, ILoggingService logger, IDialogService dialog)
    {
        SapWas.ZMCT_LIST_CONFIG[] productListConfigs = [];
        SapWas.ZMCT_S_COMP_IDENTIFICATION[] companyIdentifications = [];
        SapWas.ZMCT_MANUFACODE[] manufacturerCodes = [];
        SapWas.ZMCT_S_MDM_SCREENCONFIG[] mdmScreenConfigs = [];
        SapWas.ZMCT_S_TEXTONCYL[] textOnCyls = [];
        SapWas.ZMCT_GASCODE[] gasCodes = [];
        SapWas.ZMCT_AUTOSERVICE[] autoServices = [];
        SapWas.ZMCT_S_SOAP_BUKRS_SPEC_TEXT[] companySpecificText = [];
        SapWas.ZMCT_POROUS_MASS[] porousMassCodes = [];
        SapWas.ZMCT_TEST_CONFIG[] testConfigs = [];
        SapWas.ZMCT_S_SHIPPING_INSTRUCTION[] shippingText = [];
        SapWas.BAPIRET2[] returnMessages = [];


        try
        {
            // The ref arguments follow the service signature's order, not the order of the local
            // declarations, so they must be matched by name when changed.
            sapWasService.GetInitConfig(session.SessionId, ref autoServices, ref companyIdentifications, ref gasCodes, ref productListConfigs, ref manufacturerCodes, ref mdmScreenConfigs, ref porousMassCodes,
                ref returnMessages, ref shippingText, ref testConfigs, ref companySpecificText, ref textOnCyls);
        }
        catch (Exception e)
        {
            if (!(e is WasConnectionErrorException))
            {
                logger.Error(null, $"Exception in {nameof(InitConfig)}:  Z_MCT_SOAP_GET_CONFIG", e);

                // GetAwaiter().GetResult() blocks until the queued dialog's task completes, and
                // only then throws.
                dialog.QueueDialog(IDialogService.DialogType.Okay, message: e.Message).GetAwaiter().GetResult();
            }

            throw new WasConnectionErrorException();
        }

        #region Company Identifications

        // Each block below clears its target before adding, so an empty array from the service
        // leaves that table empty.
        session.CompanyIdentifications.Clear();

        foreach (SapWas.ZMCT_S_COMP_IDENTIFICATION identification in companyIdentifications)
        {
            session.CompanyIdentifications.Add(new CompanyIdentification(identification));
        }

        #endregion

        #region Manufacturer Codes

        session.ManufacturerCodes.Clear();

        foreach (SapWas.ZMCT_MANUFACODE manuCode in manufacturerCodes)
        {
            session.ManufacturerCodes.Add(new ManufacturingCode(manuCode));
        }

        #endregion

        #region MDM screen-configs

        session.MdmScreenConfigs.Clear();

        foreach (SapWas.ZMCT_S_MDM_SCREENCONFIG mdmScreenConfig in mdmScreenConfigs)
        {
            session.MdmScreenConfigs.Add(new MdmScreenConfig(mdmScreenConfig));
        }

        #endregion

        #region TextOnCyl

        session.TextOnCyls.Clear();

        foreach (SapWas.ZMCT_S_TEXTONCYL textOnCyl in textOnCyls)
        {
            session.TextOnCyls.Add(new TextOnCyl(textOnCyl));
        }

        #endregion

        #region Gas codes

        session.GasCodeUtil.Reset();

        foreach (SapWas.ZMCT_GASCODE gasCode in gasCodes)
        {
            session.GasCodeUtil.AddGasCode(new GasCode(gasCode));
        }

        #endregion

        #region List configs

        // Product list configs belong to the user, not the session.
        session.User.ProductListConfigs.Clear();

        foreach (SapWas.ZMCT_LIST_CONFIG productListConfig in productListConfigs)
        {
            // Overwrites the company code on each incoming record with the user's company code
            // before wrapping it, so every config is tied to the logged-in company whatever the
            // service sent.
            productListConfig.COMPANYCODE = session.User.CompanyCode;
            session.User.ProductListConfigs.Add(new ProductListConfig(productListConfig));
        }

        #endregion

        #region Autoservice
        // Init is called before adding so the singleton holds only the auto services from this
        // load.
        AutoServiceUtil.instance.Init();
        foreach (SapWas.ZMCT_AUTOSERVICE autoservice in autoServices)
        {
            AutoServiceUtil.instance.AddAutoService(new AutoService(autoservice));
        }

        #endregion

        #region CompanyCode Specific Text

        // The company-specific texts are passed as a whole array to the singleton's Init, with no
        // per-item loop.
        CompanyCodeSpecificTextUtil.instance.Init(companySpecificText);

        #endregion

        #region Porous mass

        session.PorousMassCodes.Clear();


        // Seeds an empty-key entry with a default PorousMass so that lookups with an empty id find
        // an entry. The blank-id check below means loaded entries never replace it.
        session.PorousMassCodes[string.Empty] = new PorousMass();

        foreach (SapWas.ZMCT_POROUS_MASS porousMassSoap in porousMassCodes)
        {
            PorousMass porousMass = new(porousMassSoap);

            // The id is trimmed before use as a key, so " A " and "A" map to the same key "A".
            var key = porousMass.PorousMassId?.Trim();

            if (string.IsNullOrEmpty(key))
            {
                logger.Debug(null, $"InitConfig: PorousMassId is null/empty. Skipping entry. Raw={porousMassSoap}");
                continue;
            }

            // TryAdd keeps the first entry for a key and drops later duplicates without logging.
            // For example, with ids "P1" and " P1", only the first record is stored.
            session.PorousMassCodes.TryAdd(key, porousMass);
        }


        #endregion

        #region Test Config

        // A new config object replaces the old one instead of clearing it, so code still holding
        // the previous instance keeps seeing the old items.
        session.TestingListViewConfig = new TestingListViewConfig();
        foreach (SapWas.ZMCT_TEST_CONFIG testConfig in testConfigs)
        {
            session.TestingListViewConfig.AddItem(new TestingListViewConfigItem(testConfig));
        }

        #endregion

        #region ShippingText

        // Reset empties the shared shipping-instruction singleton before it is refilled.
        ShippingInstructionUtil.Instance.Reset();
        foreach (SapWas.ZMCT_S_SHIPPING_INSTRUCTION shippingInstruction in shippingText)
        {
            ShippingInstructionUtil.Instance.AddShippingInstructionComplianceText(new ShippingInstructionComplianceText(shippingInstruction));
        }

        #endregion
    }

    /// <summary>
    /// Reloads the session's order reasons and returns the rejection reasons to the caller without
    /// storing them. Returns null when the session is reported broken, so callers must handle null
    /// as well as an array.
    /// </summary>
    public static SapWas.ZMCT_S_REJECTION[] InitOrderReasons(ISapGetService sapWasService, ISession session, IDialogService dialog, ILoggingService logger, IBabelResourceManager manager, INavigator navigator)
    {
        // Cleared before the call, so after an exception or a broken-session return the session
        // holds no order reasons.
        session.OrderReasons.Clear();

        SapWas.ZMCT_S_ORDER_REASON[] orderReasons = [];
        SapWas.ZMCT_S_REJECTION[] rejectionReasons = [];
        SapWas.BAPIRET2[] returnMessages = [];

        try
        {
            sapWasService.GetOrderReasons(session.SessionId, ref orderReasons, ref rejectionReasons, ref returnMessages);
        }
        catch (Exception e)
        {
            if (!(e is WasConnectionErrorException))
            {
                logger.Error(null, $"Exception in {nameof(InitOrderReasons)}:  Z_MCT_SOAP_GET_ORDER_REASONS", e);

                dialog.QueueDialog(IDialogService.DialogType.Okay, message: e.Message).GetAwaiter().GetResult();
            }

            throw new WasConnectionErrorException();
        }

        if (returnMessages.Length != 0)
        {
            dialog.QueueDialog(IDialogService.DialogType.Okay,
                message: StringUtil.FormatMessages(returnMessages)).GetAwaiter().GetResult();

            // Only the first return message is checked for the missing-session error; later
            // messages are just displayed.
            if (!HandleBrokenSession(new ReturnParam(returnMessages[0], manager), session.SessionId, logger, navigator))
            {
                return null;
            }
        }


        // Reached on success, and also when messages were shown but the session is still valid.
        foreach (SapWas.ZMCT_S_ORDER_REASON orderReason in orderReasons)
        {
            OrderReason orderReasonNew = new(orderReason);
            session.OrderReasons.Add(orderReasonNew);
        }

        return rejectionReasons;
    }
    #endregion

    /// <summary>
    /// Returns the dialog's task so the caller can await it or ignore it. Formatting the message
    /// from the product dictionary and the material list is left to StringUtil.
    /// </summary>
    public static Task DisplayUnprocessableMaterials(List<string> unprocessableMat,
        Dictionary<string, Product> productDict, IDialogService dialogService)
    {
        return dialogService.QueueDialog(IDialogService.DialogType.Okay,
            message: StringUtil.FormatUnprocessableMaterialsMessage(productDict, unprocessableMat));
    }

    /// <summary>
    /// Returns false when the message carries the session-not-exists error in the "ZMCT_MESSAGE"
    /// class, and true otherwise. Every call also sets navigator.SessionBroken, so a later valid
    /// response clears a flag set earlier.
    /// </summary>
    public static bool HandleBrokenSession(ReturnParam returnParam, string sessionId, ILoggingService logger, INavigator navigator)
    {
        if (returnParam.HasError(ErrorType.SessionNotExists, "ZMCT_MESSAGE"))
        {
            logger.Debug(null, $"Exception in {nameof(HandleBrokenSession)}: Session {sessionId} is broken");
            navigator.SessionBroken = true;
            return false;
        }
        navigator.SessionBroken = false;
        return true;
    }

    #region Image uploading
    /// <summary>
    /// Complete cylinder images for delivery
    /// </summary>
    public static async void CompleteCylinderImageUpload(List<Delivery> deliveries, ILoggingService logger,
        IBabelResourceManager manager, IDialogService dialogService, Lazy<IImageManager> imageManager,
        IImagesBackupManager imageBackup, ISapTransactionService sapTransactionService,
        ISession session, INavigator navigator, IHardwareType hardwareType)
    {
        // Image upload runs only on Android; on other hardware nothing is uploaded, backed up or
        // deleted.
        if (!hardwareType.IsAndroid)
        {
            return;
        }

        // This checks the Lazy wrapper itself, not its Value, so creating the Lazy's value is not
        // triggered here.
        if (imageManager == null)
        {
            logger.Debug(null, "Image mager is null. Can't uploud image");
            return;
        }


        // Each delivery runs inside its own try block, so a failure shows a dialog for that
        // delivery and the loop goes on with the next one.
        foreach (Delivery delivery in deliveries)
        {
            string deliveryNumber = delivery.CreationNumber;
            // Deliveries without a number or with the "." number are skipped and get no upload.
            if (string.IsNullOrEmpty(deliveryNumber) || deliveryNumber.Equals("."))
                continue;
            try
            {
                // The image manager is shared across deliveries, so its DeliveryNumber is set
                // again for each delivery before its files are read.
                imageManager.Value.DeliveryNumber = deliveryNumber;
                if (delivery.IsNew)
                {
                    // For new deliveries the stored image file names are updated to the delivery
                    // number before the files are read by that number.
                    imageManager.Value.UpdateImageFileNames(deliveryNumber);
                }

                Dictionary<string, byte[]> cylindersImages =
                    imageManager.Value.GetFilesAsByteArrays(deliveryNumber);

                logger.Debug(null,
                    $"Exception in {nameof(CompleteCylinderImageUpload)}:" +
                    $"Complete CylinderImageUpload image dictionary size: {cylindersImages.Count}");

                foreach (KeyValuePair<string, byte[]> kvp in cylindersImages)
                {
                    byte[] image = kvp.Value;
                    byte[] imageToUpload = image;
                    // Only new deliveries get a watermark. Existing deliveries upload their stored
                    // bytes unchanged.
                    if (delivery.IsNew)
                    {
                     
                       imageToUpload = imageManager.Value.AddWatermark(image, deliveryNumber);
                       // When watermarking returns null, the original bytes are uploaded instead,
                       // so an image is never skipped for lack of a watermark.
                       if (imageToUpload == null)
                       {
                           imageToUpload = image;
                       }

                       try
                       {
                           // Writes the watermarked bytes back under the same file key, so the
                           // backup taken after the loop contains the watermarked images.
                           imageManager.Value.SaveImage(imageToUpload, kvp.Key);
                       }
                       catch (Exception)
                       {
                           // Logged by the manager; the upload below sends the bytes in memory.
                       }
                    }

                    // Uploads one image at a time on the calling thread. On a service failure
                    // CompleteImageUpload starts the retry dialog and returns, so the loop
                    // continues without waiting for the user's choice.
                    CompleteImageUpload(imageToUpload, deliveryNumber, sapTransactionService,
                        session, logger, manager, dialogService, navigator);
                }
            }
            catch (Exception e)
            {
                logger.Error(null,
                    $"Exception in {nameof(CompleteCylinderImageUpload)}:" +
                    $"CompleteCylinderImageUpload exception for delivery {delivery.CreationNumber}:", e);

                // The localized format string receives the delivery number as its single argument.
                await dialogService.QueueDialog(IDialogService.DialogType.Okay,
                    message: string.Format(manager.GetString("IMAGE_CYLINDER_UPDATE_FAILED"), delivery.CreationNumber));
            }
        }

        // Backup runs before the files are deleted, so the images survive in the backup after the
        // manager's folder is cleared. This runs even when some deliveries failed.
        imageBackup.Backup();
        imageManager.Value.DeleteImageFiles(DeletionMode.AllImages);
        imageManager.Value.Reset();
    }

    /// <summary>
    /// Upload image in WAS
    /// </summary>
    /// <param name="image">byte[] of image to upload</param>
    /// <param name="deliveryNumber">Delivery number/Shipment number where the image should be upload</param>
    /// <param name="sapTransactionService">WAS service dependency</param>
    /// <param name="session">Session dependency</param>
    /// <param name="logger">Logger dependency</param>
    /// <param name="manager">String ressource dependency</param>
    /// <param name="dialogService">Dialog service dependency</param>
    /// <param name="navigator">Navigator dependency</param>
    public static void CompleteImageUpload(byte[] image, string deliveryNumber,
        ISapTransactionService sapTransactionService, ISession session,
        ILoggingService logger, IBabelResourceManager manager, IDialogService dialogService, INavigator navigator)
    {

        // Uses the BAPIRET2 type of the SapWasOriginSOAP proxy, which is separate from the SapWas
        // type used by the Init methods.
        SapWasOriginSOAP.BAPIRET2[] returnMessages = [];
        try
        {
            sapTransactionService.CompleteUploadingImg(deliveryNumber, image, session.SessionId, ref returnMessages);
        }
        catch (Exception e)
        {
            logger.Error(null, $"Exception in {nameof(CompleteImageUpload)}:" +
                               $"Exception: Z_MCT_SOAP_COMPLETE_UPLOAD_IMG:", e);

            // The retry action calls this method again with the same arguments.
            // HandleUploadException is async void, so control returns here at once and the retry,
            // if chosen, runs later from the dialog callback.
            HandleUploadException("IMAGE_CYLINDER_UPDATE_FAILED",
                () => CompleteImageUpload(image, deliveryNumber, sapTransactionService,
                    session, logger, manager, dialogService, navigator), manager, dialogService, logger, session, navigator);
            return;
        }

        // Return messages are only logged at debug level; they are not shown and are not checked
        // for a broken session.
        if (returnMessages.Length != 0)
        {
            logger.Debug(null, $"Exception in {nameof(CompleteImageUpload)}:" + $"Complete_ImageUpload" + StringUtil.FormatMessages(returnMessages));
        }
    }
    #endregion

    #region Sync delivery

    /// <summary>
    /// Flattens closed deliveries and an optional shipment into the SAP upload arrays. Open
    /// deliveries are skipped entirely. shipmentContainer and shipmentUndeliveredMassProduct are
    /// assigned only when shipment is not null and otherwise keep the caller's values; all other
    /// ref arrays are always replaced.
    /// </summary>
    public static void FillDeliveryUpdateStructures(List<Delivery> deliveryList,
        ref SapWas.ZMCT_S_DELIVERY[] deliveries,
        ref SapWas.ZMCT_S_DELIVERYITEM[] deliveryItems,
        ref SapWas.ZMCT_S_DELIVERYITEM_CONTAINER[] deliveryItemContainer,
        ref SapWas.ZMCT_S_DELIVERYITEM_CONTAINER[] undeliveredDeliveryItemContainer,
        ref SapWas.ZMCT_S_CONCONTENT_BC[] contentBc,
        Shipment shipment,
        ref SapWas.ZMCT_S_SHIPMENT_CONTAINER[] shipmentContainer,
        ref SapWas.ZMCT_S_MATNR_MASSPROD_QUAN[] shipmentUndeliveredMassProduct,
        ref SapWas.ZMCT_S_DELIVERYITEM_MASSPROD[] deliveryItemMassProduct,
        ref SapWas.ZMCT_S_CSERVICE_ITEM_CONTAINER[] cServiceItemContainer)
    {
        List<SapWas.ZMCT_S_DELIVERY> deliveryList2 = new();
        List<SapWas.ZMCT_S_DELIVERYITEM> deliveryItemList = new();
        List<SapWas.ZMCT_S_DELIVERYITEM_CONTAINER> deliveryItemContainerList = new();
        List<SapWas.ZMCT_S_DELIVERYITEM_CONTAINER> undeliveredDeliveryItemContainerList = new();
        List<SapWas.ZMCT_S_CONCONTENT_BC> contentBcList = new();
        List<SapWas.ZMCT_S_SHIPMENT_CONTAINER> shipmentContainerList = new();
        List<SapWas.ZMCT_S_DELIVERYITEM_MASSPROD> deliveryItemMassProductList = new();
        List<SapWas.ZMCT_S_CSERVICE_ITEM_CONTAINER> cServiceItemContainerList = new();
        SapWas.ZMCT_S_MATNR_MASSPROD_QUAN matNrMassProd = new();
        List<SapWas.ZMCT_S_MATNR_MASSPROD_QUAN> matNrMassProdList = new();
        foreach (Delivery delivery in deliveryList)
        {
            // Only deliveries that are no longer open are sent.
            if (!delivery.IsOpen)
            {
                // New deliveries that are not blank vouchers have their number cleared before
                // DeliveryData is added, so the exported header and the mass-product rows below
                // carry an empty number.
                if ((delivery.IsNew) && (!delivery.IsBlankVoucher))
                {
                    delivery.Number = string.Empty;
                }

                deliveryList2.Add(delivery.DeliveryData);
                // Caches the delivery item matched for the previous service container. It is reset
                // for each delivery so matches never cross deliveries.
                DeliveryItem di1 = null;

                foreach (Vallalor.Babel.BO.DeliveryItem deliveryItem in delivery.Items)
                {
                    // Item delivery numbers starting with "." are exported as empty.
                    if (deliveryItem.DeliveryNumber.StartsWith("."))
                        deliveryItem.DeliveryNumber = string.Empty;

                    // Copies the delivered quantity into the SAP item record before it is added,
                    // so the exported actual quantity reflects what was delivered.
                    deliveryItem.DeliveryItemData.QUANTITY_ACTUAL = deliveryItem.QuantityDelivered;
                    deliveryItemList.Add(deliveryItem.DeliveryItemData);

                    foreach (IContainer container in deliveryItem.AffectedContainers)
                    {

                        SapWas.ZMCT_S_DELIVERYITEM_CONTAINER deliveryItemContainerPart = new();
                        deliveryItemContainerPart.BARCODE = container.Barcode;
                        deliveryItemContainerPart.DELIVERY_NUMBER = deliveryItem.DeliveryNumber;
                        deliveryItemContainerPart.ITEM_NUMBER = deliveryItem.ItemNumber;

                        if (container is IBatchable batchable)
                        {
                            deliveryItemContainerPart.BATCH = batchable.BatchNumber;
                            deliveryItemContainerPart.CLAIMLABEL = batchable.ClaimLabel;
                        }

                        // Every affected container gives exactly one row, split by its Delivered
                        // flag into the delivered or the undelivered container list.
                        if (container.Delivered)
                        {
                            deliveryItemContainerList.Add(deliveryItemContainerPart);
                        }
                        else
                        {
                            undeliveredDeliveryItemContainerList.Add(deliveryItemContainerPart);
                        }


                        // Containers of type "03" on outbound items also produce content rows
                        // pairing the container barcode (super) with sub barcodes. The code casts
                        // them to Pallet, so such a container must be a Pallet or the member
                        // access below throws.
                        if (deliveryItem.Product.ContainerType.Equals("03") && (deliveryItem.IsOutbound))
                        {
                            SapWas.ZMCT_S_CONCONTENT_BC contentBcPart = new();
                            contentBcPart.BARCODE_SUB = string.Empty;
                            contentBcPart.BARCODE_SUPER = container.Barcode;

                            // Stock deliveries with a non-empty pallet that is not depalletised
                            // list every cylinder whether or not the pallet was delivered.
                            // continue then skips the generic rule below; the container row was
                            // already added above.
                            if (delivery.IsStock || delivery.IsStockCC)
                            {
                                if ((container as Pallet).Cylinder.Count > 0 && !delivery.IsStoDepalletised)
                                {
                                    foreach (Cylinder cyl in (container as Pallet).Cylinder)
                                    {
                                        contentBcPart = new();
                                        contentBcPart.BARCODE_SUB = cyl.Barcode;
                                        contentBcPart.BARCODE_SUPER = container.Barcode;
                                        contentBcList.Add(contentBcPart);
                                    }

                                    continue;
                                }
                            }

                            // Otherwise a delivered or empty pallet gives one row with an empty
                            // sub barcode. An undelivered pallet with cylinders gives one row per
                            // cylinder. For example, undelivered pallet P holding C1 and C2 gives
                            // (C1, P) and (C2, P), while delivered P gives ("", P).
                            if (container.Delivered || (container as Pallet).Cylinder.Count == 0)
                            {
                                contentBcList.Add(contentBcPart);
                            }
                            else
                            {
                                foreach (Cylinder cyl in (container as Pallet).Cylinder)
                                {
                                    contentBcPart = new();
                                    contentBcPart.BARCODE_SUB = cyl.Barcode;
                                    contentBcPart.BARCODE_SUPER = container.Barcode;
                                    contentBcList.Add(contentBcPart);
                                }
                            }
                        }
                    }
                    // Each untracked (mass) part becomes a row keyed by the delivery number and
                    // item number, with its picked and delivered quantities and batch.
                    foreach (IUntracked untrackedpart in deliveryItem.Untracked)
                    {
                        SapWas.ZMCT_S_DELIVERYITEM_MASSPROD zmctSdeliveryitemMassproduct = new();
                        zmctSdeliveryitemMassproduct.DELIVERY_NUMBER = delivery.Number;
                        zmctSdeliveryitemMassproduct.ITEM_NUMBER = deliveryItem.ItemNumber;
                        zmctSdeliveryitemMassproduct.QUANTITY_PICKED = untrackedpart.Quantity;
                        zmctSdeliveryitemMassproduct.UNIT = untrackedpart.Product.SalesUnit;
                        zmctSdeliveryitemMassproduct.BATCHNUMBER = untrackedpart.BatchNumber;
                        zmctSdeliveryitemMassproduct.QUANTITY_DELIVERED = untrackedpart.QuantityDelivered;
                        deliveryItemMassProductList.Add(zmctSdeliveryitemMassproduct);
                    }
                }

                foreach (Vallalor.Babel.BO.CServiceItemContainer csContainer in delivery.CServiceItemContainer)
                {
                    SapWas.ZMCT_S_CSERVICE_ITEM_CONTAINER service = csContainer.CServiceItemContainerData;

                    // Looks up the delivery item only when the cached one does not match the
                    // service material. The first item whose MatNr equals SERVICE_MATNR wins; if
                    // none matches, di1 ends up null.
                    if (di1 == null || !di1.MatNr.Equals(service.SERVICE_MATNR))
                    {
                        foreach (Vallalor.Babel.BO.DeliveryItem di in delivery.Items)
                        {
                            if (di.MatNr.Equals(service.SERVICE_MATNR))
                            {
                                di1 = di;
                                break;
                            }

                            di1 = null;
                        }
                    }

                    // Service containers with no matching delivery item are left out of the
                    // export.
                    if (di1 == null)
                        continue;

                    // Links the service record to the delivery number (possibly blanked above) and
                    // to the matched item and its reference document and position.
                    service.VBELN = delivery.Number;
                    service.POSNR = di1.ItemNumber;
                    service.VBELV = di1.VgBel;
                    service.POSNV = di1.VgPos;
                    cServiceItemContainerList.Add(service);
                }
            }
        }

        if (shipment != null)
        {
            foreach (IContainer container in shipment.PickedContainer)
            {
                // Only undelivered pallets picked on the shipment are sent back as shipment
                // containers, each with its content rows built as for outbound items.
                if (!container.Delivered && container is Pallet)
                {
                    SapWas.ZMCT_S_CONCONTENT_BC contentBcPart = new();
                    contentBcPart.BARCODE_SUB = string.Empty;
                    contentBcPart.BARCODE_SUPER = container.Barcode;

                    SapWas.ZMCT_S_SHIPMENT_CONTAINER shipmentContainerPart = new();
                    shipmentContainerPart.SHIPMENT_NUMBER = shipment.Number;
                    shipmentContainerPart.BARCODE = container.Barcode;
                    shipmentContainerList.Add(shipmentContainerPart);

                    if ((container as Pallet).Cylinder.Count > 0)
                    {
                        foreach (Cylinder cyl in (container as Pallet).Cylinder)
                        {
                            contentBcPart = new();
                            contentBcPart.BARCODE_SUB = cyl.Barcode;
                            contentBcPart.BARCODE_SUPER = container.Barcode;
                            contentBcList.Add(contentBcPart);
                        }
                    }
                    else
                    {
                        contentBcList.Add(contentBcPart);
                    }
                }
            }

            shipmentContainer = shipmentContainerList.ToArray();

            // Picked untracked products are exported only for the part that is still undelivered.
            // For example, a product with quantity 0 undelivered gives no row, and one with 2.5
            // undelivered gives a row with quantity 2.5.
            for (int i = 0; i < shipment.PickedUntrackedCount; i++)
            {
                IUntracked untrackedpart = shipment.GetPickedUntracked(i);
                decimal qUndelivered = shipment.UndeliveredPickedUntrackedQty(untrackedpart);
                if (qUndelivered > decimal.Zero)
                {
                    matNrMassProd = new SapWas.ZMCT_S_MATNR_MASSPROD_QUAN();
                    matNrMassProd.MATNR = untrackedpart.Product.ProductNumber;
                    matNrMassProd.QUANTITY = qUndelivered;
                    matNrMassProd.UNIT = untrackedpart.Product.SalesUnit;
                    matNrMassProd.BATCHNUMBER = untrackedpart.BatchNumber;
                    matNrMassProdList.Add(matNrMassProd);
                }
            }

            shipmentUndeliveredMassProduct = matNrMassProdList.ToArray();
        }

        // The lists are turned into arrays last, so empty input gives empty arrays, not null.
        deliveries = deliveryList2.ToArray();
        deliveryItems = deliveryItemList.ToArray();
        deliveryItemContainer = deliveryItemContainerList.ToArray();
        undeliveredDeliveryItemContainer = undeliveredDeliveryItemContainerList.ToArray();
        contentBc = contentBcList.ToArray();

        deliveryItemMassProduct = deliveryItemMassProductList.ToArray();

        cServiceItemContainer = cServiceItemContainerList.ToArray();
    }

    /// <summary>
    /// Converts header text lines into SAP text lines, one for one and in order. A null header
    /// gives an empty array.
    /// </summary>
    public static SapWas.ZMCT_S_TEXTLINE[] GetDeliveryHeaderTextLines(DeliveryHeaderText headerText)
    {
        var result = new SapWas.ZMCT_S_TEXTLINE[0];
        if (headerText == null)
        {
            return result;
        }

        var dhtls = headerText.AllLines;

        result = new SapWas.ZMCT_S_TEXTLINE[dhtls.Count];

        for (var i = 0; i < dhtls.Count; i++)
        {
            result[i] = new SapWas.ZMCT_S_TEXTLINE
            {
                DELIVERY_NUMBER = dhtls[i].DeliveryNumber,
                LANGUAGE = dhtls[i].Language,
                LINE_NUMBER = dhtls[i].LineNumber,
                LINE_NUMBERSpecified = true,
                LINE_TEXT = dhtls[i].Text.Trim('\r'),
                TEXT_ID = dhtls[i].TextId
            };
        }

        return result;

    }
    #endregion

    #region Init Product

    /// <summary>
    /// Attaches the full and empty products to a container from local persistence using
    /// "CompanyCode#MatNr" keys. For example, company "1000" and material "4711" give the key
    /// "1000#4711". Throws ProductNotFoundException when either product is missing.
    /// </summary>
    public static void InitProduct(IContainer container, ISession session, IPersistenceConnection persistenceConnection, ILoggingService logger)
    {
        if (container == null)
        {
            logger.Debug(null, "InitProduct: try to init a null container");
            return;
        }

        object obj = null;

        string key = session.User.CompanyCode + "#" + container.MatNrFull;
        obj = persistenceConnection.GetProduct(key);

        if (obj == null)
        {
            logger.Debug(null,
                $"InitProduct: Full product {container.MatNrFull} not found for container {container.Barcode}");
            throw new ProductNotFoundException(container.MatNrFull, container.Barcode);
        }

        // A hard cast, so a stored object that is not a Product throws InvalidCastException rather
        // than ProductNotFoundException.
        container.FullProduct = (Product)obj;

        // When the full and empty material numbers are the same, both properties point to the same
        // Product and no second lookup is made.
        if (container.MatNrFull.Equals(container.MatNrEmpty))
        {
            container.EmptyProduct = container.FullProduct;
        }
        else
        {
            key = session.User.CompanyCode + "#" + container.MatNrEmpty;
            obj = persistenceConnection.GetProduct(key);

            if (obj == null)
            {
                logger.Debug(null,
                    $"InitProduct: Empty product {container.MatNrEmpty} not found for container {container.Barcode}");
                throw new ProductNotFoundException(container.MatNrEmpty, container.Barcode);
            }

            container.EmptyProduct = (Product)obj;
        }

        // Ice bins also get a content product, looked up directly by ContentMatNrOid without the
        // company prefix. A missing content product is not treated as an error.
        if (container is IceBin bin)
        {
            bin.ContentProduct = persistenceConnection.GetProduct(bin.ContentMatNrOid);
        }
    }

    /// <summary>
    /// Init product for OfflineContainer
    /// </summary>
    /// <param name="offlineContainer"></param>
    /// <param name="session"></param>
    /// <param name="persistenceConnection"></param>
    /// <param name="logger"></param>
    /// <exception cref="ProductNotFoundException"></exception>
    public static void InitProduct(OfflineContainer offlineContainer, ISession session, IPersistenceConnection persistenceConnection, ILoggingService logger)
    {
        if (offlineContainer == null)
        {
            logger.Debug(null, "InitProduct: try to init a null container");
            return;
        }

        object obj = null;
        string key = session.User.CompanyCode + "#" + offlineContainer.MatNrFull;
        obj = persistenceConnection.GetProduct(key);

        if (obj == null)
        {
            logger.Debug(null,
                $"InitProduct: Full product {offlineContainer.MatNrFull} not found for offline container {offlineContainer.Barcode}");
            throw new ProductNotFoundException(offlineContainer.MatNrFull, offlineContainer.Barcode);
        }

        // Unlike the IContainer overload, this one uses as, so a stored object of another type
        // gives null instead of throwing. Ice-bin content is not handled here.
        offlineContainer.MatFull = obj as Product;

        if (offlineContainer.MatNrFull.Equals(offlineContainer.MatNrEmpty))
        {
            offlineContainer.MatEmpty = offlineContainer.MatFull;
        }
        else
        {
            key = session.User.CompanyCode + "#" + offlineContainer.MatNrEmpty;
            obj = persistenceConnection.GetProduct(key);

            if (obj == null)
            {
                logger.Debug(null,
                    $"InitProduct: Empty product {offlineContainer.MatNrEmpty} not found for offline container {offlineContainer.Barcode}");
                throw new ProductNotFoundException(offlineContainer.MatNrEmpty, offlineContainer.Barcode);
            }

            offlineContainer.MatEmpty = obj as Product;
        }
    }

    /// <summary>
    /// Runs InitProduct for each container and keeps going when a product is missing, blanking both
    /// material numbers of that container. If only the empty product was missing, FullProduct stays
    /// set. Other exceptions end the loop.
    /// </summary>
    public static void InitProducts(ICollection<IContainer> container, ISession session, IPersistenceConnection persistenceConnection, ILoggingService logger)
    {
        foreach (var containerPart in container)
        {
            try
            {
                InitProduct(containerPart, session, persistenceConnection, logger);
            }
            catch (ProductNotFoundException)
            {
                containerPart.MatNrEmpty = string.Empty;
                containerPart.MatNrFull = string.Empty;
            }
        }
    }

    #endregion

    #region E-Sign

    /// <summary>
    /// Shows the Retry/Continue/Exit dialog with callbacks, then a failure message. As async void
    /// it cannot be awaited, and callers continue as soon as the first await is reached.
    /// </summary>
    private static async void HandleUploadException(string failureMessageKey, System.Action retryAction, 
                                                     IBabelResourceManager manager, IDialogService dialogService,
                                                     ILoggingService logger, ISession session, INavigator navigator)
    {
        // Retry calls the action synchronously inside the dialog callback. For CompleteImageUpload
        // this can nest another dialog if the upload fails again.
        Task RetryAction()
        {
            logger.Debug(null, "Retry selected");
            retryAction();
            return Task.CompletedTask;
        }

        Task NoRetryProceedWithoutRetry()
        {
            logger.Debug(null, "Continue without retry selected");
            return Task.CompletedTask;
        }

        // Exit marks the session offline before asking the navigator to close the application.
        Task NoRetryExitApp()
        {
            logger.Debug(null, "Exit application selected");
            session.BabelIsOnline = false;
            navigator.ExitApplication();
            return Task.CompletedTask;
        }

        await dialogService.QueueDialog(IDialogService.DialogType.YesNo3, IDialogService.DialogButtons.RetryContinueExit, null,
            manager.GetString("ERROR_CONNECTING_WAS"), new Func<Task>[] { RetryAction, NoRetryProceedWithoutRetry, NoRetryExitApp }, false);

        // Shown once the first dialog's task completes, whichever button was chosen.
        string failMessage = manager.GetString(failureMessageKey);
        await dialogService.QueueDialog(IDialogService.DialogType.Okay, message: failMessage);
    }

    private enum RetryChoice { Retry, ContinueWithoutRetry, Exit }
    /// <summary>
    /// Turns the callback-based three-button dialog into an awaitable choice. The returned task
    /// completes only when one of the three callbacks runs.
    /// </summary>
    private static async Task<RetryChoice> AskRetryChoiceAsync(IDialogService dialogService, string message)
    {
        // RunContinuationsAsynchronously keeps the awaiting code from running inline inside the
        // dialog's button callback.
        var tcs = new TaskCompletionSource<RetryChoice>(TaskCreationOptions.RunContinuationsAsynchronously);

        // TrySetResult ignores any call after the first, so only the first button press counts.
        Task RetryTask() { tcs.TrySetResult(RetryChoice.Retry); return Task.CompletedTask; }
        Task ContinueTask() { tcs.TrySetResult(RetryChoice.ContinueWithoutRetry); return Task.CompletedTask; }
        Task ExitTask() { tcs.TrySetResult(RetryChoice.Exit); return Task.CompletedTask; }

        await dialogService
            .QueueDialog(IDialogService.DialogType.YesNo3, IDialogService.DialogButtons.RetryContinueExit, null, message,
                new Func<Task>[] { RetryTask, ContinueTask, ExitTask }, false)
            .ConfigureAwait(false);

        return await tcs.Task.ConfigureAwait(false);
    }

    /// <summary>
    /// Blocks the calling thread until the whole upload, including any retry dialogs, has finished.
    /// </summary>
    public static void CompleteESign(byte[] signature, string deliveryNumber,
                                     ISession session, ISapSessionService sapSessionService,
                                     ILoggingService logger, IBabelResourceManager manager,
                                     IDialogService dialogService, INavigator navigator)
    {
        CompleteESignAsync(signature, deliveryNumber, session, sapSessionService, logger, manager, dialogService, navigator).GetAwaiter().GetResult();
    }

    public static async Task CompleteESignAsync(byte[] signature, string deliveryNumber,
                                            ISession session, ISapSessionService sapSessionService,
                                            ILoggingService logger, IBabelResourceManager manager,
                                            IDialogService dialogService, INavigator navigator,
                                            CancellationToken ct = default)
    {
        // Each pass uploads once; only the Retry choice starts another pass with a fresh message
        // array.
        while (true)
        {
            SapWasOriginSOAP.BAPIRET2[] rets = Array.Empty<SapWasOriginSOAP.BAPIRET2>();
            Exception failure = null;

            // The upload runs behind a spinner. Its exception is captured into failure instead of
            // being thrown, so the error handling below runs after the spinner task finishes.
            await dialogService.ShowSpinnerAndRunTaskAsync(async () =>
            {
                try
                {
                    sapSessionService.UploadESign(deliveryNumber, session.SessionId, signature, ref rets);
                    await Task.CompletedTask;
                }
                catch (Exception ex) { failure = ex; }
            })
            .ConfigureAwait(false);

            // No exception counts as done even if messages came back. They are shown, and the
            // first is checked for a broken session, but the result of that check is not used and
            // no retry follows.
            if (failure == null) // success
            {
                if (rets.Length != 0)
                {
                    await dialogService.QueueDialog(IDialogService.DialogType.Okay,
                        message: StringUtil.FormatMessages(rets)).ConfigureAwait(false);

                    HandleBrokenSession(new ReturnParam(rets[0], manager), session.SessionId, logger, navigator);
                }
                return; // done
            }

            logger.Error(null, "Exception: Z_MCT_SOAP_COMPLETE_ESIGN:", failure);

            var choice = await AskRetryChoiceAsync(dialogService, manager.GetString("ERROR_CONNECTING_WAS"))
                            .ConfigureAwait(false);

            if (choice == RetryChoice.Retry)
                continue; // loop again

            if (choice == RetryChoice.Exit)
            {
                session.BabelIsOnline = false;
                navigator.ExitApplication();
                return;
            }

            // Continue without retry
            await dialogService.QueueDialog(IDialogService.DialogType.Okay,
                message: manager.GetString("ESIGN_UPDATE_FAILED")).ConfigureAwait(false);
            return;
        }
    }


    #endregion

    #region Product Group

    /// <summary>
    /// Reloads product groups into the shared ProductGroupUtil singleton and saves them. Returns
    /// true only when the call succeeds with no return messages.
    /// </summary>
    public static bool GetProductGroups(ISapGetService sapGetService, ISession session, IDialogService dialog, ILoggingService logger, IPersistenceConnection persistenceConnection)
    {
        SapWas.BAPIRET2[] returnMessages = [];
        SapWas.ZMCT_S_PRODUCT_GROUP[] productGroups = [];

        // Cleared before the call, so any failure leaves no product groups loaded and nothing is
        // saved.
        ProductGroupUtil.Instance.Clear();

        try
        {
            sapGetService.GetProductsGroups(session.User.CompanyCode, session.SessionId, ref productGroups, ref returnMessages);
        }
        catch (Exception e)
        {
            if (!(e is WasConnectionErrorException))
            {
                logger.Error(null, $"Exception: Z_MCT_SOAP_GET_PRODUCTS", e);
                dialog.QueueDialog(IDialogService.DialogType.Okay, message: e.Message).GetAwaiter().GetResult();
            }

            return false;
        }

        // Any return message is treated as a failure, and the received groups are discarded.
        if (returnMessages.Length != 0)
        {
            dialog.QueueDialog(IDialogService.DialogType.Okay,
                message: StringUtil.FormatMessages(returnMessages)).GetAwaiter().GetResult();
            return false;
        }

        foreach (SapWas.ZMCT_S_PRODUCT_GROUP productGroup in productGroups)
        {
            ProductGroupUtil.Instance.AddProductGroup(productGroup);
        }

        // Saved only after all groups are added, so persistence is written only on success.
        persistenceConnection.SaveProductGroup();
        return true;
    }

    #endregion

    #region Differences from Session

    /// <summary>
    /// Builds an unload document with the delivery number and the delivery's shipment number as the
    /// tour number.
    /// </summary>
    public static SapWas.ZMCT_UNLOAD_DOC GetUnloadDoc(Delivery delivery)
    {
        SapWas.ZMCT_UNLOAD_DOC zmctUnloadDoc = new();
        zmctUnloadDoc.DELIVERYNUMBER = delivery.Number;
        zmctUnloadDoc.TOURNUMBER = delivery.ShipmentNumber;
        return zmctUnloadDoc;
    }

    /// <summary>
    /// Builds "id description" strings for every manufacturer code, for example "07 Example",
    /// sorted with the default culture-aware string comparison.
    /// </summary>
    public static List<string> GetManufacturerIdNames(ISession session)
    {
        List<string> manufCodeDescList = new();
        foreach (ManufacturingCode mfg in session.ManufacturerCodes)
        {
            manufCodeDescList.Add(mfg.ManufacturerId + " " + mfg.Description);
        }

        manufCodeDescList.Sort();
        return manufCodeDescList;
    }

    /// <summary>
    /// Returns the first manufacturer whose id equals manufCode in "id description" form, or an
    /// empty string if none matches.
    /// </summary>
    public static string GetManufacturerIDName(ISession session, string manufCode)
    {
        foreach (ManufacturingCode mfg in session.ManufacturerCodes)
        {
            if (mfg.ManufacturerId.Equals(manufCode))
            {
                return mfg.ManufacturerId + " " + mfg.Description;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns the name of the first company identification with a matching code, or an empty
    /// string when the code is unknown or InitConfig has not run.
    /// </summary>
    public static string GetCompanyName(string companyCode, ISession session)
    {
        foreach (CompanyIdentification identification in session.CompanyIdentifications)
        {
            if (identification.CompanyCode.Equals(companyCode))
            {
                return identification.CompanyName;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Same lookup as GetManufacturerIDName but returns only the description. The code is passed as
    /// object, so matching relies on ManufacturerId.Equals(object).
    /// </summary>
    public static string GetManufacturerName(object manufCode, ISession session)
    {
        foreach (ManufacturingCode mfg in session.ManufacturerCodes)
        {
            if (mfg.ManufacturerId.Equals(manufCode))
            {
                return mfg.Description;
            }
        }

        return string.Empty;
    }

    public static void LanguageChanged(string connector, IBabelConfig babelConfig, ISession session)
    {
        // The connector is upper-cased with the current culture and appended to the base address
        // as is, with no separator added.
        session.TargetUrl = babelConfig.AddressBase + connector.ToUpper();
    }

    /// <summary>
    /// Creates the ticket's id generator on first use and stores it on the scanned offline ticket,
    /// so later calls continue the same sequence for that ticket.
    /// </summary>
    public static string GetNextContainerId(ISession session)
    {
        if (session.ScannedOfflineTicket.ContainerIdCreator == null)
        {
            session.ScannedOfflineTicket.ContainerIdCreator =
                new ContainerIdCreator(session.ScannedOfflineTicket.OfflineTicketNumber);
        }

        return session.ScannedOfflineTicket.ContainerIdCreator.Run2NextId();
    }

    /// <summary>
    /// A field is visible only when its first matching config has Visibility "X". Fields with no
    /// config entry are visible by default.
    /// </summary>
    public static bool MdmScreenPropertyIsVisible(string property, ISession session)
    {
        foreach (MdmScreenConfig mdmScreenConfig in session.MdmScreenConfigs)
        {
            if (mdmScreenConfig.FieldName.Equals(property))
            {
                return mdmScreenConfig.Visibility.Equals("X");
            }
        }

        return true;
    }

    #endregion

    #region Get Container

    /// <summary>
    /// Returns a one-element list with the stored container for the barcode. When none is found it
    /// throws NoContainerFoundException, so it never returns an empty list.
    /// </summary>
    public static List<IContainer> GetSavedContainer(string barcode, IPersistenceConnection persistenceConnection, ILoggingService logger)
    {
        List<IContainer> possibleContainer = new();

        logger.Debug(null, $"GetSavedContainer: barcode {barcode}");

        IContainer container = persistenceConnection.GetContainer(barcode);

        if (container != null)
        {
            possibleContainer.Add(container);
            return possibleContainer;
        }

        logger.Debug(null, "GetSavedContainer: no container found");
        throw new NoContainerFoundException();
    }

    #endregion
}
