/*
 * Builds request structures from filling, unloading, cost-centre movement, analysis, LIMS and
 * sorting data and sends each to SAP through WasCall, which wraps a sapTransactionService call.
 * Each method first copies domain objects into flat arrays and passes them by ref, so the service
 * can write back return messages. It then checks, in order, the exception carried on the WasCall
 * result, any exception thrown, and finally the returned message arrays. Failures are shown
 * through a dialog queued on dialogService and waited on synchronously, logged unless they are
 * connection errors, and reported as false or an empty string. CompleteSortingArea reuses
 * SetDeliveries and the CompleteSorting overloads instead of calling the service directly.
 */
using PellaLix.Session.Service.Extensions;
using PellaLix.Session.Util;
using Vallalor.Babel;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Process;
using Vallalor.Babel.SAP;
using Vallalor.Babel.Session;
using Vallalor.Babel.Util;
using SapWas;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using BabelGlobalInterface.Interface;

namespace PellaLix.Session.Service
{
    /// <summary>
    /// This Class manages the transactions of the Information from the middleware
    /// towards SAP.
    /// </summary>
    public partial class BabelSessionService : IBabelSessionService, IWasCallContext
    {
        /// <summary>
        /// Send the acomplished filling process to the SAP System.
        /// </summary>
        public bool CompleteFilling(FillBatch fillBatch)
        {
            // The fillings list is read once, and its Count sizes fillBatchItems, so each filling
            // gets exactly one item row.
            var fillings = fillBatch.GetFillings();
            var pallets = fillBatch.Pallets;

            var fillBatchItems = new ZMCT_S_FILLBATCH_ITEM[fillings.Count];
            var conContents = new ZMCT_S_CONCONTENT_BC[0];
            // This array holds pallet rows first and then rows for tracked filling containers.
            // Index i is shared by both loops, so filling container rows are written after the
            // pallet rows.
            var fillBatchItemContainers = new ZMCT_S_FILLBATCHITEM_CONTAINER[fillBatch.Container.Count + pallets.Count];
            var containerReturns = new BAPIRET2[0];
            var rets = new BAPIRET2[0];

            // n first counts cylinders across all pallets to size conContents, then is reset and
            // reused as the write index. For example, two pallets with 4 and 6 cylinders give n =
            // 10.
            var n = 0;
            var i = 0;
            foreach (var pallet in pallets)
            {
                n += pallet.Cylinder.Count;
                fillBatchItemContainers[i] = new ZMCT_S_FILLBATCHITEM_CONTAINER();
                // Pallet rows carry no process order, so PROCESS_ORDER is left empty here; the
                // filling container rows below set it.
                fillBatchItemContainers[i].PROCESS_ORDER = string.Empty;
                fillBatchItemContainers[i].BARCODE = pallet.Barcode;
                fillBatchItemContainers[i].CONTAINERID = pallet.ContainerId;
                i++;
            }

            // Replaces the empty placeholder array now that the cylinder total is known.
            conContents = new ZMCT_S_CONCONTENT_BC[n];
            n = 0;
            foreach (var pallet in pallets)
            {
                foreach (var cylinder in pallet.Cylinder)
                {
                    // One row per cylinder links it to its pallet: BARCODE_SUPER is the pallet
                    // barcode and BARCODE_SUB is the cylinder barcode.
                    conContents[n] = new ZMCT_S_CONCONTENT_BC();
                    conContents[n].BARCODE_SUPER = pallet.Barcode;
                    conContents[n].BARCODE_SUB = cylinder.Barcode;
                    n++;
                }
            }

            var j = 0;
            foreach (var filling in fillings)
            {
                fillBatchItems[j] = new ZMCT_S_FILLBATCH_ITEM();
                fillBatchItems[j].PROCESS_ORDER = filling.ProcessOrder.ProcessOrderNumber;
                fillBatchItems[j].MATNR = filling.Product.ProductNumber;
                fillBatchItems[j].WERKS = filling.ProcessOrder.Werks;
                fillBatchItems[j].LGORT = fillBatch.StorageLocation.Number;
                fillBatchItems[j].STOCKTYPE = filling.ProcessOrder.StockType;
                fillBatchItems[j].AUART = filling.ProcessOrder.Auart;
                fillBatchItems[j].BATCH = fillBatch.BatchNumber;
                // Boolean flags are sent as "X" for true and as an empty string for false;
                // IS_CONSUMPTION_ONLY and BWTTY follow the same rule.
                fillBatchItems[j].KZKFG = filling.Product.IsConfigurable ? "X" : string.Empty;
                fillBatchItems[j].BUDAT = fillBatch.BookingDate;
                fillBatchItems[j].USERNAME = session.User.UserId;
                // For cylinder or bundle products with at least one container, the filled quantity
                // is the container count; otherwise FilledQuantity is used. A cylinder product
                // with 12 containers sends 12 whatever FilledQuantity says, and with 0 containers
                // it falls back to FilledQuantity.
                fillBatchItems[j].FILLED_QUANTITY = (filling.Product.IsCylinder || filling.Product.IsBundle) && filling.Container.Count > 0 ? filling.Container.Count : filling.FilledQuantity;
                fillBatchItems[j].RESIDUAL_QUANTITY = filling.ResidualQuantity;
                fillBatchItems[j].MATNR_CONSUMED = filling.ProcessOrder.MatnrConsumed;
                fillBatchItems[j].QUANT_CONSUMED_BME = filling.ProcessOrder.QuantConsumedBme;
                fillBatchItems[j].QUANT_CONSUMED_EME = filling.ProcessOrder.QuantConsumedEme;
                fillBatchItems[j].AMEIN = filling.ProcessOrder.Amein;
                fillBatchItems[j].MEINS = filling.ProcessOrder.Meins;
                fillBatchItems[j].ORDER_NUMBER = filling.ProcessOrder.OrderNumber;
                fillBatchItems[j].ORDER_POSITION = filling.ProcessOrder.OrderPosition;
                fillBatchItems[j].IS_CONSUMPTION_ONLY = filling.ConsumptionOnly ? "X" : string.Empty;
                fillBatchItems[j].LIQUID2GAS = filling.ProcessOrder.Liquid2Gas;
                fillBatchItems[j].PSMNG = filling.ProcessOrder.OrderQuantity;
                fillBatchItems[j].LGORT_EMPTY = filling.ProcessOrder.EmptyStorageLocation;
                fillBatchItems[j].LGORT_CONSUMED = filling.ProcessOrder.StorageLocationConsumed;
                fillBatchItems[j].BWTTY = filling.Product.IsSplitValuation ? "X" : string.Empty;
                j++;

                // Container rows are added only for tracked, non-empty products, and are skipped
                // entirely when the batch's TrackedUsedAsUntracked flag is set. In that case SAP
                // receives the item row for the filling but no container rows.
                if (filling.Product.IsTracked && !filling.Product.IsEmpty)
                {
                    if (fillBatch.TrackedUsedAsUntracked == false)
                    {
                        foreach (var batchable in filling.Container)
                        {
                            // i continues from where the pallet loop stopped, so these rows follow
                            // the pallet rows.
                            fillBatchItemContainers[i] = new ZMCT_S_FILLBATCHITEM_CONTAINER();
                            fillBatchItemContainers[i].PROCESS_ORDER = filling.ProcessOrder.ProcessOrderNumber;
                            fillBatchItemContainers[i].CONTAINERID = batchable.ContainerId;
                            fillBatchItemContainers[i].BARCODE = batchable.Barcode;
                            i++;
                        }
                    }


                }
            }

            try
            {
                // The debug log names the station and either the product number or the product
                // group's gas code, depending on IsProductSpecified.
                logger.Debug(this, string.Format("Z_MCT_SOAP_COMPLETE_FILLING (fillstation {0}, product(-group) {1})",
                    fillBatch.FillingStation.FillStation,
                    fillBatch.IsProductSpecified ? fillBatch.Product.ProductNumber : fillBatch.ProductGroup.GasCode));

                // The arrays are passed by ref, so after the call they hold whatever the service
                // wrote back. The lambda returns a constant value and an empty message list, so
                // the outcome is read only from ExceptionField and the ref arrays containerReturns
                // and rets.
                var result = this.WasCall("Z_MCT_SOAP_COMPLETE_FILLING", () =>
                {
                    sapTransactionService.CompleteFilling(
                        fillBatch.FillingStation.FillStation,
                        session.SessionId,
                        ref conContents,
                        ref containerReturns,
                        ref fillBatchItems,
                        ref fillBatchItemContainers,
                        ref rets
                    );
                    return (0, Array.Empty<BAPIRET2>());
                }, false, false, _ => false, null, false);

                // An exception reported on the result is not rethrown. Connection errors return
                // false with no log or dialog; any other exception is logged and its message
                // shown.
                if (result.ExceptionField != null)
                {
                    if (!(result.ExceptionField is WasConnectionErrorException))
                    {
                        logger.Error(this, "Exception: Z_MCT_SOAP_COMPLETE_FILLING", result.ExceptionField);
                        // QueueDialog is waited on synchronously, so the method blocks until the
                        // dialog task completes before it returns.
                        dialogService.QueueDialog(IDialogService.DialogType.Error, null, result.ExceptionField.Message).GetAwaiter().GetResult();
                    }
                    return false;
                }
            }
            catch (WasConnectionErrorException)
            {
                // A thrown connection error also yields false with no log or dialog, matching the
                // ExceptionField path.
                return false;
            }
            catch (Exception exc)
            {
                // Any other thrown exception is logged and its message shown before returning
                // false.
                logger.Error(this, "Exception: Z_MCT_SOAP_COMPLETE_FILLING", exc);
                dialogService.QueueDialog(IDialogService.DialogType.Error, null, exc.Message).GetAwaiter().GetResult();
                return false;
            }

            // Container-level messages are checked first. If both arrays are non-empty, only the
            // container messages are shown and HandleBrokenSession is not called.
            if (containerReturns.Length > 0)
            {
                dialogService.QueueDialog(IDialogService.DialogType.Error, null, StringUtil.FormatMessages(containerReturns)).GetAwaiter().GetResult();
                return false;
            }

            if (rets.Length > 0)
            {
                // The first return message goes to HandleBrokenSession before the dialog shows all
                // messages. Any non-empty rets counts as failure, whatever HandleBrokenSession
                // does.
                BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(rets[0], manager), session.SessionId, logger, navigator);
                dialogService.QueueDialog(IDialogService.DialogType.Error, null, StringUtil.FormatMessages(rets)).GetAwaiter().GetResult();
                return false;
            }

            // Reached only when there was no exception and both return arrays are empty.
            return true;
        }

        /// <summary>
        /// Send the acomplished unloading process to the SAP System.
        /// </summary>
        public string CompleteUnloading()
        {
            var rets = new BAPIRET2[0];

            // Rows are gathered in lists and then converted to arrays, because the service takes
            // its arguments as arrays by ref.
            var unloadDocsList = new List<ZMCT_UNLOAD_DOC>();
            var unloadItemsList = new List<ZMCT_S_UNLOAD_ITEM>();
            var unloadItemContainerList = new List<ZMCT_S_UNLOAD_ITEM_CONTAINER>();
            var unloadUntrackList = new List<ZMCT_S_UNLOAD_UNTRACK>();

            ZMCT_UNLOAD_DOC[] unloadDocs = new ZMCT_UNLOAD_DOC[0];
            ZMCT_S_UNLOAD_ITEM[] unloadItems = new ZMCT_S_UNLOAD_ITEM[0];
            ZMCT_S_UNLOAD_ITEM_CONTAINER[] unloadItemContainers = new ZMCT_S_UNLOAD_ITEM_CONTAINER[0];
            ZMCT_S_UNLOAD_UNTRACK[] unloadUntrack = new ZMCT_S_UNLOAD_UNTRACK[0];

            // Shipment deliveries are added first, then the ticket's direct deliveries, and that
            // order is kept in unloadDocs.
            if (session.ScannedOfflineTicket.HasShipment)
            {
                foreach (var delivery in session.ScannedOfflineTicket.Shipment.Deliveries)
                {
                    unloadDocsList.Add(BabelSessionServiceUtil.GetUnloadDoc(delivery));
                }
            }
            
            foreach(var delivery in session.ScannedOfflineTicket.Deliveries)
            {
                unloadDocsList.Add(BabelSessionServiceUtil.GetUnloadDoc(delivery));
            }

            // unloadDocs might be empty, but there could be a shipment number that needs to be sent
            if(unloadDocsList.Count == 0 && session.ScannedOfflineTicket.HasShipment)
            {
                // This placeholder document carries the tour number with an empty delivery number.
                // It is added only when both delivery sources gave nothing but a shipment exists.
                var unloadDoc = new ZMCT_UNLOAD_DOC();
                unloadDoc.DELIVERYNUMBER = string.Empty;
                unloadDoc.TOURNUMBER = session.ScannedOfflineTicket.Shipment.Number;

                unloadDocsList.Add(unloadDoc);
            }

            unloadDocs = unloadDocsList.ToArray();

            foreach (IItem item in session.ScannedDeliverable.Items)
            {
                // Each item is cast to UnloadItem with as. Tracked items add one item row plus
                // their container rows; untracked items add only untracked rows.
                UnloadItem i = item as UnloadItem;
                if (i.IsTrackedItem)
                {
                    unloadItemsList.Add(i.GetSoapStructure());
                    unloadItemContainerList.AddRange(i.GetContainerSoapStructure());
                }
                else
                {
                    unloadUntrackList.AddRange(i.GetUntrackedSoapStructure());
                }
            }

            unloadItems = unloadItemsList.ToArray();
            unloadItemContainers = unloadItemContainerList.ToArray();
            unloadUntrack = unloadUntrackList.ToArray();

            // The value returned by CopleteUnloading becomes result.Value and then this method's
            // result. There is no try/catch here, so anything thrown by WasCall is not caught in
            // this method and reaches the caller.
            var result = this.WasCall("Z_MCT_SOAP_COMPLETE_UNLOADING", () =>
                {
                    return (sapTransactionService.CopleteUnloading(session.SessionId, ref unloadDocs, ref unloadItems, ref unloadItemContainers, ref unloadUntrack, ref rets), Array.Empty<BAPIRET2>());
                }, false, false, _ => false, null, false);

            // An empty string signals failure. Connection errors are neither logged nor shown.
            if (result.ExceptionField != null)
            {
                if(!(result.ExceptionField is WasConnectionErrorException))
                {
                    logger.Error(this, "Exception: Z_MCT_SOAP_COMPLETE_UNLOADING", result.ExceptionField);
                    dialogService.QueueDialog(IDialogService.DialogType.Error, null, result.ExceptionField.Message).GetAwaiter().GetResult();
                }
                return string.Empty;
            }

            if (rets.Length > 0)
            {
                // Here the dialog is queued before HandleBrokenSession, the reverse of the order
                // in CompleteFilling.
                dialogService.QueueDialog(IDialogService.DialogType.Error, null, StringUtil.FormatMessages(rets)).GetAwaiter().GetResult();
                BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(rets[0], manager), session.SessionId, logger, navigator);
                return string.Empty;
            }

            // A null value is turned into an empty string, so from the return value alone a caller
            // cannot tell a null result from a failure.
            return (result.Value ?? string.Empty);
        }

        /// <summary>
        /// Send the acomplished Costcenter Movement process to the SAP System.
        /// </summary>
        public bool CompleteReduceIcebinQuantity(CostcenterMovement gm, IceBin icebin)
        {
            // Each GMItem's itemData row is copied unchanged into the items array.
            var itemList = new List<ZMCT_S_GM_ITEM_SOAP>();
            foreach (GMItem i in gm.Items)
            {
                itemList.Add(i.itemData);
            }
            var items = itemList.ToArray();
            var rets = new BAPIRET2[0];

            try
            {
                var result = this.WasCall("Z_MCT_SOAP_COMPLETE_REDUCE_QTY", () =>
                {
                    // Sends the ice bin data, movement number and posting date with the session
                    // id; items and rets are passed by ref.
                    sapTransactionService.CompleteReduceQty(icebin.IceBinData, gm.Number, gm.PostingDate, session.SessionId, ref items, ref rets);
                    return (0, Array.Empty<BAPIRET2>());
                }, false, false, _ => false, null, false);

                if (result.ExceptionField != null)
                {
                    if (!(result.ExceptionField is WasConnectionErrorException))
                    {
                        logger.Error(this, "Exception: Z_MCT_SOAP_COMPLETE_REDUCE_QTY", result.ExceptionField);
                        dialogService.QueueDialog(IDialogService.DialogType.Error, null, result.ExceptionField.Message).GetAwaiter().GetResult();
                    }
                    return false;
                }
            }
            catch (WasConnectionErrorException)
            {
                return false;
            }
            catch (Exception exc)
            {
                logger.Error(this, "Exception: Z_MCT_SOAP_COMPLETE_REDUCE_QTY", exc);
                dialogService.QueueDialog(IDialogService.DialogType.Error, null, exc.Message).GetAwaiter().GetResult();
                return false;
            }


            // Non-empty rets do not fail the method by themselves. After the dialog, the result
            // depends on HandleBrokenSession: if it returns true, the method falls through and
            // returns true.
            if (rets.Length > 0)
            {
                dialogService.QueueDialog(IDialogService.DialogType.Error, null, StringUtil.FormatMessages(rets)).GetAwaiter().GetResult();
                if (!BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(rets[0], manager), session.SessionId, logger, navigator))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Send the acomplished analysing process to the SAP System.
        /// </summary>
        public bool CompleteAnalysis(Analysing analysing)
        {
            var rets = new BAPIRET2[0];
            var containerRets = new BAPIRET2[0];

            var goodsMovementList = new List<ZMCT_S_GM_ITEM_SOAP>();
            var goodsMovementItemContainerList = new List<ZMCT_S_GM_ITEM_CONTAINER>();
            var fillUntrackList = new List<ZMCT_FILLUNTRACK>();
            var analysisValueList = new List<ZMCT_S_INSPCHAR_VALUE>();

            var goodsMovementItemContainerArr = new ZMCT_S_GM_ITEM_CONTAINER[0];
            var goodsMovementArr = new ZMCT_S_GM_ITEM_SOAP[0];
            var fillUntrackArr = new ZMCT_FILLUNTRACK[0];
            var analysisValueArr = new ZMCT_S_INSPCHAR_VALUE[0];

            // For each goods movement item, its data row is added, then one container row per
            // picked container, keyed by the item's ItemNumber. An item with 3 picked containers
            // yields 1 item row and 3 container rows sharing its ItemNumber.
            foreach (GMItem i in analysing.GoodsMovement.Items)
            {
                goodsMovementList.Add(i.itemData);
                
                for(int j = 0; j < i.PickedContainerCount; j++)
                {
                    var container = i.GetPickedContainer(j);
                    var item = new ZMCT_S_GM_ITEM_CONTAINER();
                    item.BARCODE = container.Barcode;
                    item.ITEM_NUMBER = i.ItemNumber;
                    // Every container row gets the same fixed MOVEMENTSTATUS value.
                    item.MOVEMENTSTATUS = "01";

                    goodsMovementItemContainerList.Add(item);
                }
            }

            // Untracked filling info is read from session.Analysing, not from the analysing
            // argument.
            foreach (UntrackedFillingInfo u in session.Analysing.UntrackedInfo)
            {
                fillUntrackList.Add(u.FillUntrack);
            }

            foreach (AnalysisCharacteristic a in analysing.AnalysisCharacteristics)
            {
                // Inspection values of all characteristics are flattened into one list, in
                // characteristic order.
                analysisValueList.AddRange(a.InspCharValues);
            }

            goodsMovementArr = goodsMovementList.ToArray();
            goodsMovementItemContainerArr = goodsMovementItemContainerList.ToArray();
            fillUntrackArr = fillUntrackList.ToArray();
            analysisValueArr = analysisValueList.ToArray();

            try
            {
                var result = this.WasCall("Z_MCT_SOAP_COMPLETE_ANALYSIS", () =>
                {
                    // The barcode is sent empty when IsUntracked is set, otherwise the scanned
                    // container's barcode is used. The individual-analyses flag is "X" only when
                    // the product's Analysis equals IndividualAnalyses.
                    sapTransactionService.CompleteAnalysis(
                        analysing.AnalysisValue,
                        analysing.IsUntracked ? string.Empty : analysing.ScannedContainer.Barcode,
                        analysing.AnalysisResult,
                        analysing.Product.Analysis.Equals(Analysis.IndividualAnalyses) ? "X" : string.Empty,
                        session.SessionId,
                        analysing.DewPoint,
                        ref rets,
                        ref analysisValueArr,
                        ref containerRets,
                        ref fillUntrackArr,
                        ref goodsMovementArr,
                        ref goodsMovementItemContainerArr
                    );
                    return (0, Array.Empty<BAPIRET2>());
                }, false, false, _ => false, null, false);

                if (result.ExceptionField != null)
                {
                    if (!(result.ExceptionField is WasConnectionErrorException))
                    {
                        logger.Error(this, "Exception: Z_MCT_SOAP_COMPLETE_ANALYSIS", result.ExceptionField);
                        dialogService.QueueDialog(IDialogService.DialogType.Error, null, result.ExceptionField.Message).GetAwaiter().GetResult();
                    }
                    return false;
                }
            }
            catch (WasConnectionErrorException)
            {
                return false;
            }
            catch (Exception exc)
            {
                logger.Error(this, "Exception: Z_MCT_SOAP_COMPLETE_ANALYSIS", exc);
                dialogService.QueueDialog(IDialogService.DialogType.Error, null, exc.Message).GetAwaiter().GetResult();
                return false;
            }


            // General returns are checked before container returns, and neither path calls
            // HandleBrokenSession.
            if (rets.Length > 0)
            {
                dialogService.QueueDialog(IDialogService.DialogType.Error, null, StringUtil.FormatMessages(rets)).GetAwaiter().GetResult();
                return false;
            }

            if (containerRets.Length > 0)
            {
                dialogService.QueueDialog(IDialogService.DialogType.Error, null, StringUtil.FormatMessages(containerRets)).GetAwaiter().GetResult();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Send the acomplished SpecialLimsPreparation process to the SAP System.
        /// </summary>
        public bool CompleteLims(LimsFillBatch limsFillBatch)
        {
            LimsFilling filling = limsFillBatch.Filling;
            // Sized by limsFillBatch.CountContainer(); the loop below writes one row per container
            // of the batch's filling, using i as the index.
            var parepData = new ZMCT_S_LIMS_PREPDATA[limsFillBatch.CountContainer()];
            var rets = new BAPIRET2[0];


            var i = 0;
            foreach (IBatchable batchable in filling.Container)
            {
                // Every row repeats the filling's sales order number and item, and only
                // CONTAINERID differs.
                parepData[i] = new ZMCT_S_LIMS_PREPDATA();
                parepData[i].ORDER_NUMBER = filling.SalesOrderNumber;
                parepData[i].ORDER_ITEM = filling.SalesItem;
                parepData[i].CONTAINERID = batchable.ContainerId;
                i++;
            }
            try
            {
                var result = this.WasCall("Z_MCT_SOAP_COMPLETE_LIMS", () =>
                {
                    sapTransactionService.CopleteLims(session.SessionId, ref parepData, ref rets);
                    return (0, Array.Empty<BAPIRET2>());
                }, false, false, _ => false, null, false);

                if (result.ExceptionField != null)
                {
                    if (!(result.ExceptionField is WasConnectionErrorException))
                    {
                        logger.Error(this, "Exception: Z_MCT_SOAP_COMPLETE_LIMS", result.ExceptionField);
                        dialogService.QueueDialog(IDialogService.DialogType.Error, null, result.ExceptionField.Message).GetAwaiter().GetResult();
                    }
                    return false;
                }
            }
            catch (WasConnectionErrorException)
            {
                return false;
            }
            catch (Exception exc)
            {
                logger.Error(this, "Exception: Z_MCT_SOAP_COMPLETE_LIMS", exc);
                dialogService.QueueDialog(IDialogService.DialogType.Error, null, exc.Message).GetAwaiter().GetResult();
                return false;
            }

            if (rets.Length > 0)
            {
                // Broken-session handling with the first return message runs before the dialog, as
                // in CompleteFilling.
                BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(rets[0], manager), session.SessionId, logger, navigator);
                dialogService.QueueDialog(IDialogService.DialogType.Error, null, StringUtil.FormatMessages(rets)).GetAwaiter().GetResult();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Send the acomplished sorting process of the sorting area to the SAP System.
        /// </summary>
        public bool CompleteSortingArea(SortingArea sortingArea)
        {
            // result records failures without stopping the loop; only a failure of the first goods
            // movement ends the method early.
            bool result = true;
            // Null means no goods movement has been handled yet.
            List<ZMCT_MISSING_MVT> missingMovements = null;          

            List<IDeliverable> deliverables = sortingArea.GetDeliverables();
            // The list is sorted in place by this comparer, so the order of the SAP calls follows
            // the comparer.
            deliverables.Sort(new IGoodsMovementChangeStoreLocLastComparer());
            foreach (IDeliverable d in deliverables)
            {
                // Deliverables that are a Delivery go to SetDeliveries, the rest are tested for
                // IGoodsMovement, and anything that is neither is skipped.
                Delivery delivery = d as Delivery;
                if (delivery != null)
                {
                    // Each delivery is sent in its own one-element list, so a failing delivery
                    // does not stop the ones after it.
                    List<Delivery> deliveries = new List<Delivery>() { delivery };
                    if (delivery.UpdateFlag.Equals("U"))
                    {
                        if (!SetDeliveries(deliveries, "05", true, false, true))
                        {
                            // The failure is recorded, and the remaining deliverables are still
                            // processed.
                            result = false;
                        }
                    }
                    else
                    {
                        if (!SetDeliveries(deliveries, "05", true, false, true))
                        {
                            result = false;
                        }
                    }
                }
                else
                {
                    IGoodsMovement goodsMovement = d as IGoodsMovement;
                    if (goodsMovement != null)
                    {
                        if (missingMovements == null)
                        {
                            // The first goods movement takes the missing movements from
                            // session.SortingArea.MissingMvt with false as third argument. If that
                            // call fails, the method returns at once and skips the rest. If
                            // MissingMvt is null, missingMovements stays null, and the next goods
                            // movement takes this branch again.
                            missingMovements = session.SortingArea.MissingMvt;

                            if (!CompleteSorting(goodsMovement, missingMovements, false))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // Later goods movements use the one-argument overload, which sends an
                            // empty missing list, so the missing movements go only with the first
                            // one.
                            if (!CompleteSorting(goodsMovement))
                            {
                                result = false;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Passes a new empty missing-movement list to the two-argument overload.
        /// </summary>
        public bool CompleteSorting(IGoodsMovement goodsMovement)
        {
            return CompleteSorting(goodsMovement, new List<ZMCT_MISSING_MVT>());
        }
      
        /// <summary>
        /// Sets the third argument to true; CompleteSortingArea passes false only for its first
        /// goods movement.
        /// </summary>
        public bool CompleteSorting(IGoodsMovement goodsMovement, List<ZMCT_MISSING_MVT> missingMovements)
        {
            return CompleteSorting(goodsMovement, missingMovements, true);
        }
    }
}
