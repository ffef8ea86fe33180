/*
 * Wraps SAP calls that complete sorting, calibration, container lists, batch labels and testing,
 * and that lock and unlock containers and deliveries. Each method builds SAP request structures
 * from the session's objects and runs the SAP call inside a WasCall lambda. The lambda writes its
 * results into ref arrays declared in the enclosing method, and the method reads them after the
 * call. In most methods, exceptions are logged and shown in a queued dialog, whether they arrive
 * in the result's ExceptionField or are thrown; a WasConnectionErrorException instead ends the
 * method quietly. BAPIRET2 messages left in those arrays are shown, and the first one is passed to
 * BabelSessionServiceUtil.HandleBrokenSession, whose answer decides some return values. Every
 * dialog is awaited with GetAwaiter().GetResult(), so the method blocks until the task returned by
 * QueueDialog completes.
 */
using System;
using System.Collections.Generic;
using PellaLix.Session.Service.Extensions;
using PellaLix.Session.Util;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;
using Vallalor.Babel;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Process;
using Vallalor.Babel.SAP;
using Vallalor.Babel.SAP.Exceptions;
using Vallalor.Babel.Session;
using Vallalor.Babel.Util;
using SapWas;
using StringUtil = Vallalor.Babel.Util.StringUtil;

namespace PellaLix.Session.Service;

public partial class BabelSessionService : IBabelSessionService, IWasCallContext
{
    /// <summary>
    /// Returns true when SAP accepted the sorting, or when the first returned message was handled
    /// as a broken session. Returns false on any exception, on a failed result, or on an unhandled
    /// message. displayError forces the message dialog even when the broken-session handler dealt
    /// with the message.
    /// </summary>
    public bool CompleteSorting(IGoodsMovement goodsMovement, List<ZMCT_MISSING_MVT> missingMovements, bool displayError)
    {
        //TransactionService
        List<ZMCT_S_GM_ITEM_SOAP> itemList = new List<ZMCT_S_GM_ITEM_SOAP>();
        List<ZMCT_S_GM_ITEM_CONTAINER> containerList = new List<ZMCT_S_GM_ITEM_CONTAINER>();
        ZMCT_S_GM_ITEM_CONTAINER[] container = new ZMCT_S_GM_ITEM_CONTAINER[0];
        ZMCT_S_GM_ITEM_SOAP[] items = new ZMCT_S_GM_ITEM_SOAP[0];
        // Starts empty, so the length check after the call sees no messages unless the SAP call
        // writes the array.
        BAPIRET2[] rets = new BAPIRET2[0];
        ZMCT_MISSING_MVT[] missingMvt = missingMovements.ToArray();
        foreach (GMItem item in goodsMovement.Items)
        {
            itemList.Add(item.itemData);
            // Each picked container becomes one container row tied to its item's number, so an
            // item with three picked containers adds one item row and three container rows.
            for (int i = 0; i < item.PickedContainerCount; i++)
            {
                IContainer cont = item.GetPickedContainer(i);
                ZMCT_S_GM_ITEM_CONTAINER goodsMovementContainer = new ZMCT_S_GM_ITEM_CONTAINER();
                goodsMovementContainer.BARCODE = cont.Barcode;
                goodsMovementContainer.ITEM_NUMBER = item.ItemNumber;
                goodsMovementContainer.MOVEMENTSTATUS = "01";
                containerList.Add(goodsMovementContainer);
            }
        }

        items = itemList.ToArray();
        container = containerList.ToArray();

        // SAP receives either a container id or a material number, never both. Example: items A
        // with containers C1, C2 and B with none give containerId = C1's id and an empty material
        // number; with no items both stay empty.
        string containerId = string.Empty;
        string materialNumber = string.Empty;
        if (goodsMovement.Items.Count > 0)
        {
            if (goodsMovement.Items[0].PickedContainerCount > 0)
            {
                containerId = goodsMovement.Items[0].GetPickedContainer(0).ContainerId;
            }
            else
            {
                materialNumber = goodsMovement.Items[0].MatNr;
            }
        }

        try
        {
            // The lambda hands WasCall an empty message array, so SAP messages come back only
            // through the ref arrays captured here, which are read after the try block.
            WasCallResult<int> result = this.WasCall<int>(
                "Z_MCT_SOAP_COMPLETE_SORTING",
                () =>
                {
                    this.sapTransactionService.CompleteSorting(containerId, materialNumber, goodsMovement.HeaderText,
                        goodsMovement.Number, goodsMovement.PostingDate, this.session.SessionId, ref items, ref container,
                        ref missingMvt, ref rets);
                    return (0, Array.Empty<BAPIRET2>());
                },
                false, false, _ => false, null, false);

            // A connection error returns false without logging or a dialog; any other exception is
            // logged and shown first.
            if (result.ExceptionField is { } ex)
            {
                if (ex is not WasConnectionErrorException)
                {
                    logger.Error(this, "Exception: Z_MCT_SOAP_COMPLETE_SORTING", ex, "CompleteSorting");
                    dialogService.QueueDialog(IDialogService.DialogType.Information, null, ex.Message).GetAwaiter().GetResult();
                }
                return false;
            }

            // Any other failed result returns false before rets is read.
            if (!result.Success)
                return false;
        }
        catch (WasConnectionErrorException)
        {
            return false;
        }
        catch (SoapCheckerException ex)
        {
            // A SoapCheckerException whose Result is 0 counts as success and skips the message
            // check below.
            if (ex.Result == 0) return true;
            logger.Error(this, "Exception: Z_MCT_SOAP_COMPLETE_SORTING", ex, "CompleteSorting");
            dialogService.QueueDialog(IDialogService.DialogType.Information, null, ex.Message).GetAwaiter().GetResult();
            return false;
        }
        catch (Exception ex)
        {
            logger.Error(this, "Exception: Z_MCT_SOAP_COMPLETE_SORTING", ex, "CompleteSorting");
            dialogService.QueueDialog(IDialogService.DialogType.Information, null, ex.Message).GetAwaiter().GetResult();
            return false;
        }

        // Only the first message decides broken-session handling, and a handled one still returns
        // true. Example: displayError false and handled gives no dialog and true; displayError
        // true and handled shows the messages and returns true; not handled shows them and returns
        // false.
        if (rets.Length > 0)
        {
            bool brokenSessionHandled = BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(rets[0], manager),
                this.session.SessionId, this.logger, this.navigator);
            if (displayError || !brokenSessionHandled)
            {
                dialogService.QueueDialog(IDialogService.DialogType.Information, null,
                    StringUtil.FormatMessages(rets)).GetAwaiter().GetResult();
            }

            if (!brokenSessionHandled)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Sends one identification row holding the given container's barcode and id, together with the
    /// serial number.
    /// </summary>
    public bool CompleteCalibration(IContainer container, string serialNumber)
    {
        //TransactionService
        BAPIRET2[] rets = new BAPIRET2[0];
        ZMCT_S_CONT_IDENTIFICATION[] contIdent = new[] { new ZMCT_S_CONT_IDENTIFICATION() };
        contIdent[0].BARCODE = container.Barcode;
        contIdent[0].CONTAINERID = container.ContainerId;
        try
        {
            WasCallResult<int> result = this.WasCall<int>(
                "Z_MCT_SOAP_COMPLETE_CALIBR",
                () =>
                {
                    this.sapTransactionService.CompleteCalibr(serialNumber, this.session.SessionId, ref contIdent, ref rets);
                    return (0, Array.Empty<BAPIRET2>());
                },
                false, false, _ => false, null, false);

            // A failed result without an exception does not return here; the method goes on to the
            // message check.
            if (result.ExceptionField is { } ex)
            {
                if (ex is not WasConnectionErrorException)
                {
                    logger.Error(this, "Exception: Z_MCT_SOAP_COMPLETE_CALIBR", ex, "CompleteCalibration");
                    dialogService.QueueDialog(IDialogService.DialogType.Information, null, ex.Message).GetAwaiter().GetResult();
                }
                return false;
            }
        }
        catch (WasConnectionErrorException)
        {
            return false;
        }
        catch (Exception ex)
        {
            logger.Error(this, "Exception: Z_MCT_SOAP_COMPLETE_CALIBR", ex, "CompleteCalibration");
            dialogService.QueueDialog(IDialogService.DialogType.Information, null, ex.Message).GetAwaiter().GetResult();
            return false;
        }
        // Messages are always shown, then the first one decides: false unless HandleBrokenSession
        // handled it.
        if (rets.Length > 0)
        {
            dialogService.QueueDialog(IDialogService.DialogType.Information, null, StringUtil.FormatMessages(rets)).GetAwaiter().GetResult();
            if (!BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(rets[0], manager), this.session.SessionId,
                    this.logger, this.navigator))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the container list id from SAP, or an empty string on any exception or returned
    /// message, so callers must treat an empty string as failure.
    /// </summary>
    public string CompleteContainerList()
    {
        //TransactionService
        BAPIRET2[] rets = new BAPIRET2[0];

        List<ZMCT_S_CONT_IDENTIFICATION> containerIdentList = new List<ZMCT_S_CONT_IDENTIFICATION>();
        string containerListId = string.Empty;
        // One row per position of the session's container list, in list order, carrying only the
        // container id.
        foreach (ContainerListPosition container in session.ContainerListProcess.ItemList)
        {
            ZMCT_S_CONT_IDENTIFICATION contList = new ZMCT_S_CONT_IDENTIFICATION();
            contList.CONTAINERID = container.Container.ContainerId;
            containerIdentList.Add(contList);
        }

        ZMCT_S_CONT_IDENTIFICATION[] contIdent = containerIdentList.ToArray();
        try
        {
            WasCallResult<int> result = this.WasCall<int>(
                "Z_MCT_SOAP_COMPLETE_CONT_LIST",
                () =>
                {
                    // Assigned inside the lambda, so containerListId stays empty unless this SAP
                    // call returns.
                    containerListId = sapTransactionService.CompleteContList(session.SessionId, ref contIdent, ref rets);
                    return (0, Array.Empty<BAPIRET2>());
                },
                false, false, _ => false, null, false);

            if (result.ExceptionField is { } ex)
            {
                if (ex is not WasConnectionErrorException)
                {
                    logger.Error(this, "Exception: Z_MCT_SOAP_COMPLETE_CONT_LIST", ex, "CompleteContainerList");
                    dialogService.QueueDialog(IDialogService.DialogType.Information, null, ex.Message).GetAwaiter().GetResult();
                }
                return string.Empty;
            }
        }
        catch (WasConnectionErrorException)
        {
            return string.Empty;
        }
        catch (Exception ex)
        {
            logger.Error(this, "Exception: Z_MCT_SOAP_COMPLETE_CONT_LIST", ex, "CompleteContainerList");
            dialogService.QueueDialog(IDialogService.DialogType.Information, null, ex.Message).GetAwaiter().GetResult();
            return string.Empty;
        }

        // Any message empties the result, even when HandleBrokenSession handles it; its return
        // value is not used.
        if (rets.Length > 0)
        {
            dialogService.QueueDialog(IDialogService.DialogType.Information, null, StringUtil.FormatMessages(rets)).GetAwaiter().GetResult();
            BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(rets[0], manager), this.session.SessionId,
                this.logger, this.navigator);
            return string.Empty;
        }

        return containerListId;
    }

    /// <summary>
    /// Returns false on any exception or on any returned message. Exceptions in this method are
    /// logged at debug level.
    /// </summary>
    public bool CompleteBatchLabel(IContainer container, string reprintReason)
    {
        //TransactionService
        BAPIRET2[] rets = new BAPIRET2[0];
        try
        {
            WasCallResult<int> result = this.WasCall<int>(
                "Z_MCT_SOAP_COMPLETE_BATCHLABEL",
                () =>
                {
                    this.sapTransactionService.CompleteBatchLabel(container.ContainerId, this.session.SessionId,
                        reprintReason, ref rets);
                    return (0, Array.Empty<BAPIRET2>());
                },
                false, false, _ => false, null, false);

            if (result.ExceptionField is { } ex)
            {
                if (ex is not WasConnectionErrorException)
                {
                    logger.Debug(this, "Exception: Z_MCT_SOAP_COMPLETE_BATCHLABEL", ex, "CompleteBatchLabel");
                    dialogService.QueueDialog(IDialogService.DialogType.Information, null, ex.Message).GetAwaiter().GetResult();
                }
                return false;
            }
        }
        catch (WasConnectionErrorException)
        {
            return false;
        }
        catch (Exception ex)
        {
            logger.Debug(this, "Exception: Z_MCT_SOAP_COMPLETE_BATCHLABEL", ex, "CompleteBatchLabel");
            dialogService.QueueDialog(IDialogService.DialogType.Information, null, ex.Message).GetAwaiter().GetResult();
            return false;
        }
        if (rets.Length > 0)
        {
            dialogService.QueueDialog(IDialogService.DialogType.Information, null, StringUtil.FormatMessages(rets)).GetAwaiter().GetResult();
            BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(rets[0], manager), this.session.SessionId,
                this.logger, this.navigator);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Two message arrays are checked in order, container messages first. An unhandled container
    /// message returns false before the testing messages are shown.
    /// </summary>
    public bool CompleteTesting(Vallalor.Babel.Process.Testing testing)
    {
        //TransactionService
        BAPIRET2[] containerRets = new BAPIRET2[0];
        BAPIRET2[] testingRets = new BAPIRET2[0];
        try
        {
            WasCallResult<int> result = this.WasCall<int>(
                "Z_MCT_SOAP_COMPLETE_TESTING",
                () =>
                {
                    // SellToCustomer is sent as the flag string "X" when true and as an empty
                    // string when false.
                    this.sapTransactionService.CompleteTesting(testing.CertNumber, testing.Container.ContainerId,
                        testing.NextImpDate, testing.SellToCustomer ? "X" : string.Empty, this.session.SessionId,
                        testing.Action,
                        ref containerRets, ref testingRets);
                    return (0, Array.Empty<BAPIRET2>());
                },
                false, false, _ => false, null, false);

            // Any unsuccessful result returns false here. A non-connection exception on this path
            // is shown in a dialog but not logged.
            if (!result.Success)
            {
                if (result.ExceptionField != null && result.ExceptionField is not WasConnectionErrorException)
                {
                    _ = 0;
                    dialogService.QueueDialog(IDialogService.DialogType.Information, null, result.ExceptionField.Message).GetAwaiter().GetResult();
                }
                return false;
            }
        }
        catch (Vallalor.Babel.Exceptions.WasConnectionErrorException)
        {
            return false;
        }
        catch (Exception ex)
        {
            logger.Error(this, "Exception: Z_MCT_SOAP_COMPLETE_TESTING", ex, "CompleteTesting");
            dialogService.QueueDialog(IDialogService.DialogType.Information, null, ex.Message).GetAwaiter().GetResult();
            return false;
        }
        if (containerRets.Length > 0)
        {
            dialogService.QueueDialog(IDialogService.DialogType.Information, null,
                StringUtil.FormatMessages(containerRets)).GetAwaiter().GetResult();
            if (!BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(containerRets[0], manager),
                    this.session.SessionId, this.logger, this.navigator))
            {
                return false;
            }
        }

        if (testingRets.Length > 0)
        {
            dialogService.QueueDialog(IDialogService.DialogType.Information, null,
                StringUtil.FormatMessages(testingRets)).GetAwaiter().GetResult();
            if (!BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(testingRets[0], manager),
                    this.session.SessionId, this.logger, this.navigator))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Does nothing when the session is offline. It reports nothing to the caller and shows no
    /// dialog, and it only logs failures that are not connection errors.
    /// </summary>
    public void UnlockAll()
    {
        if (this.session.BabelIsOnline == false)
            return;
        try
        {
            WasCallResult<int> result = this.WasCall<int>(
                "Z_MCT_SOAP_UNLOCK_ALL",
                () =>
                {
                    this.sapWasUnlockLockService.UnlockAll(session.SessionId);
                    return (0, Array.Empty<BAPIRET2>());
                },
                false, false, _ => false, null, false);

            if (result.ExceptionField is { } ex)
            {
                if (ex is not WasConnectionErrorException)
                {
                    logger.Error(this, "Exception: Z_MCT_SOAP_UNLOCK_ALL", ex, "UnlockAll");
                }
            }
        }
        catch (Exception ex)
        {
            if (ex is WasConnectionErrorException) return;
            logger.Error(this, "Exception: Z_MCT_SOAP_UNLOCK_ALL", ex, "UnlockAll");
        }
    }

    /// <summary>
    /// The offline check lives here; calling UnlockContainers directly skips it.
    /// </summary>
    public void UnlockContainer(IContainer container)
    {
        if (this.session.BabelIsOnline == false)
            return;
        List<IContainer> tmpContainerList = new List<IContainer>();
        tmpContainerList.Add(container);
        this.UnlockContainers(tmpContainerList);
    }

    /// <summary>
    /// Sends one identification row per container in list order; an empty list still makes the call
    /// with an empty array. Returned messages are shown and passed to HandleBrokenSession, but the
    /// caller gets no result.
    /// </summary>
    public void UnlockContainers(List<IContainer> containers)
    {
        ZMCT_S_CONT_IDENTIFICATION[] ident = new ZMCT_S_CONT_IDENTIFICATION[containers.Count];
        BAPIRET2[] ret = new BAPIRET2[0];
        int i = 0;
        foreach (var container in containers)
        {
            ident[i] = new ZMCT_S_CONT_IDENTIFICATION();
            ident[i].BARCODE = container.Barcode;
            ident[i].CONTAINERID = container.ContainerId;
            i++;
        }

        try
        {
            WasCallResult<int> result = this.WasCall<int>(
                "Z_MCT_SOAP_UNLOCK_CONTAINERS",
                () =>
                {
                    this.sapWasUnlockLockService.UnlockContainers(session.SessionId, ref ident, ref ret);
                    return (0, Array.Empty<BAPIRET2>());
                },
                false, false, _ => false, null, false);

            if (result.ExceptionField is { } ex)
            {
                if (ex is not WasConnectionErrorException)
                {
                    logger.Error(this, "Exception: Z_MCT_SOAP_UNLOCK_CONTAINERS", ex, "UnlockContainers");
                    dialogService.QueueDialog(IDialogService.DialogType.Information, null, ex.Message).GetAwaiter().GetResult();
                }
                return;
            }
        }
        catch (WasConnectionErrorException)
        {
            return;
        }
        catch (Exception ex)
        {
            logger.Error(this, "Exception: Z_MCT_SOAP_UNLOCK_CONTAINERS", ex, "UnlockContainers");
            dialogService.QueueDialog(IDialogService.DialogType.Information, null, ex.Message).GetAwaiter().GetResult();
            return;
        }

        if (ret.Length > 0)
        {
            dialogService.QueueDialog(IDialogService.DialogType.Information, null, StringUtil.FormatMessages(ret)).GetAwaiter().GetResult();

            BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(ret[0], manager), this.session.SessionId,
                this.logger, this.navigator);
        }
    }

    /// <summary>
    /// Returns true only when the lock call raised no exception and returned no messages.
    /// </summary>
    public bool Lock4Picking(IDeliverable deliverable)
    {
        string shipmentNumber = string.Empty;
        List<ZMCT_S_DELIVERY> delivs = new List<ZMCT_S_DELIVERY>();
        ZMCT_S_DELIVERY[] deliveries = new ZMCT_S_DELIVERY[0];
        BAPIRET2[] ret = new BAPIRET2[0];
        // A shipment sends its number and all its deliveries; anything else is cast to Delivery
        // and sent alone with an empty shipment number. The deliverable must be a Shipment or a
        // Delivery, and this runs outside the try block.
        if (deliverable is Shipment)
        {
            Shipment shipment = deliverable as Shipment;
            shipmentNumber = shipment.Number;
            foreach (Delivery del in shipment.Deliveries)
            {
                delivs.Add(del.DeliveryData);
            }
        }
        else
        {
            Delivery delivery = deliverable as Delivery;
            delivs.Add(delivery.DeliveryData);
        }

        deliveries = delivs.ToArray();

        try
        {
            WasCallResult<int> result = this.WasCall<int>(
                "Z_MCT_SOAP_LOCK4PICKING",
                () =>
                {
                    this.sapWasUnlockLockService.Lock4Picking(this.session.SessionId, shipmentNumber, ref deliveries,
                        ref ret);
                    return (0, Array.Empty<BAPIRET2>());
                },
                false, false, _ => false, null, false);

            if (result.ExceptionField is { } ex)
            {
                if (ex is not WasConnectionErrorException)
                {
                    logger.Error(this, "Exception: Z_MCT_SOAP_LOCK4PICKING", ex, "Lock4Picking");
                    dialogService.QueueDialog(IDialogService.DialogType.Information, null, ex.Message).GetAwaiter().GetResult();
                }
                return false;
            }
        }
        catch (WasConnectionErrorException)
        {
            return false;
        }
        catch (Exception ex)
        {
            logger.Error(this, "Exception: Z_MCT_SOAP_LOCK4PICKING", ex, "Lock4Picking");
            dialogService.QueueDialog(IDialogService.DialogType.Information, null, ex.Message).GetAwaiter().GetResult();
            return false;
        }

        // Any message means false, even when the broken session was handled.
        if (ret.Length > 0)
        {
            dialogService.QueueDialog(IDialogService.DialogType.Information, null, StringUtil.FormatMessages(ret)).GetAwaiter().GetResult();
            BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(ret[0], manager), this.session.SessionId,
                this.logger, this.navigator);
            return false;
        }

        return true;
    }
}
