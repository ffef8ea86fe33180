/*
 * Sends password changes, shipment updates and delivery updates from the session to the SAP WAS
 * services, and turns the returned BAPIRET2 messages into dialogs, log entries and a boolean
 * result. SetShipment and SetDeliveries start most ref parameters as empty arrays and fill only
 * the ones the action code needs from the shipment or delivery objects. Each then makes one
 * sapWasSetService call and reads back the arrays the service wrote. Both reset session.Stock
 * after the call and pass the first return message to HandleBrokenSession. For the Complete
 * action, both throw WasConnectionErrorException instead of returning false on connection
 * failures. Dialogs are queued on thread-pool tasks that are not awaited, so the methods return
 * before the user sees them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PellaLix.Session.Service.Extensions;
using PellaLix.Session.Util;
using BabelGlobalInterface.Interface;
using Vallalor.Babel;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.ImageManager;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Printing.ESign;
using Vallalor.Babel.SAP;
using Vallalor.Babel.SAP.Checkers;
using Vallalor.Babel.SAP.Exceptions;
using Vallalor.Babel.Session;
using Vallalor.Babel.Util;
using Delivery = Vallalor.Babel.BO.Delivery;
using DeliveryItem = Vallalor.Babel.BO.DeliveryItem;
using Shipment = Vallalor.Babel.BO.Shipment;
using WorkSchoolDayChecker = Vallalor.Babel.SAP.Checkers.WorkSchoolDayChecker;


namespace PellaLix.Session.Service;

public partial class BabelSessionService : IBabelSessionService, IWasCallContext
{
    #region General

    /// <summary>
    /// Sends the encrypted password to Z_MCT_SOAP_SET_USER through WasCall. The plain password is
    /// stored on the session user only when the call succeeds and any returned messages pass
    /// HandleBrokenSession; otherwise false is returned.
    /// </summary>
    public bool SetUserPasswd(string encryptedPasswd, string passwd)
    {
        // Filled by the service through the ref argument inside the lambda; it starts empty so the
        // length check below holds when the service writes nothing.
        SapWas.BAPIRET2[] rets = [];

        var res = this.WasCall("Z_MCT_SOAP_SET_USER", () =>
        {
            sapWasSetService.SetUser(encryptedPasswd, session.SessionId, session.User.UserId, ref rets);
            // The lambda hands zero and an empty array to WasCall, so the SAP messages are read
            // from the captured rets after the call instead.
            return (0, Array.Empty<SapWas.BAPIRET2>());
        });
        
        if (!res.Success)
        {
            // A failure without an exception returns false without any dialog.
            if (res.ExceptionField != null)
            {
                // Queued on a thread-pool task and not awaited, so false is returned before the
                // dialog appears.
                Task.Run(() => dialogService.QueueDialogSync(IDialogService.DialogType.Message, null, res.ExceptionField.Message));
            }
            return false;
        }

        if (rets.Length != 0)
        {
            // Any returned message is shown, not only errors.
            Task.Run(() => dialogService.QueueDialogSync(IDialogService.DialogType.Message, null, StringUtil.FormatMessages(rets)));
            // Only the first message is checked. If HandleBrokenSession returns false the new
            // password is not kept; otherwise the messages were shown but the change still counts
            // as done.
            if (!BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(rets[0], manager), session.SessionId, logger, navigator))
            {
                return false;
            }
        }  
        // Updated only after the call and its returns passed, so the session keeps the old
        // password on every failure path above.
        session.User.Password = passwd;
        return true;
    }
    
    #endregion

    #region Shipment

    /// <summary>
    /// Set shipment attribute and delivery data
    /// </summary>
    /// <param name="action">action on SAP</param>
    /// <param name="updateR3">
    /// if true write all delivery data back to r/3
    /// </param>
    private bool SetShipment(Shipment shipment, string action, bool updateR3, bool displayMessages)
    {
        // Stays true unless a return list below marks a failure; caught exceptions return false
        // directly.
        var success = true;
        // Most ref arrays start empty rather than null, so the service gets a valid array for each
        // parameter the chosen action leaves unused.
        var containerCheckResult = new SapWas.ZMCT_S_CONCONTENT_BC[0];
        var containerReturns = new SapWas.BAPIRET2[0];
        var deliveryReturns = new SapWas.BAPIRET2[0];
        var shipmentReturns = new SapWas.BAPIRET2[0];
        // One slot for the shipment header, which is sent with every action.
        var changedShipments = new SapWas.ZMCT_S_SHIPMENT[1];
        var changedDeliveries = new SapWas.ZMCT_S_DELIVERY[0];
        var changedDeliveryItems = new SapWas.ZMCT_S_DELIVERYITEM[0];
        var changedDeliveryItemContainers = new SapWas.ZMCT_S_DELIVERYITEM_CONTAINER[0];
        var changedDeliveryItemContainersDelievered = new SapWas.ZMCT_S_DELIVERYITEM_CONTAINER[0];
        var changedDeliveryItemMassProducts = new SapWas.ZMCT_S_DELIVERYITEM_MASSPROD[0];
        var shipmentContainer = new SapWas.ZMCT_S_SHIPMENT_CONTAINER[0];
        var shipmentMassProd = new SapWas.ZMCT_S_MATNR_MASSPROD_QUAN[0];
        var changedCserviceItemContainers = new SapWas.ZMCT_S_CSERVICE_ITEM_CONTAINER[0];
        
        changedShipments[0] = shipment.ShipmentData;

        // Action codes without a case send only the shipment header, with every other array left
        // empty.
        switch (action)
        {
            // Sends the shipment's picked containers and untracked products, plus the data of
            // deliveries not yet marked picked. A shipment with 3 picked containers and no
            // untracked items yields 3 container rows and an empty mass product array.
            case "08": // pick up
                //concat pickup
                //preset container / mass product to be retrievable
                shipmentContainer = new SapWas.ZMCT_S_SHIPMENT_CONTAINER[shipment.PickedContainerCount];
  
                for (int i = 0; i < shipment.PickedContainerCount; i++)
                {
                    shipmentContainer[i] = new SapWas.ZMCT_S_SHIPMENT_CONTAINER();
                    shipmentContainer[i].BARCODE = shipment.GetPickedContainer(i).Barcode;
                    shipmentContainer[i].SHIPMENT_NUMBER = shipment.Number;
                }
                
                // Each untracked entry carries product number, quantity, sales unit and batch
                // number taken from the picked untracked item at the same index.
                shipmentMassProd = new SapWas.ZMCT_S_MATNR_MASSPROD_QUAN[shipment.PickedUntrackedCount];
                for (var i = 0; i < shipment.PickedUntrackedCount; i++)
                {
                    shipmentMassProd[i] = new SapWas.ZMCT_S_MATNR_MASSPROD_QUAN();
                    shipmentMassProd[i].MATNR = shipment.GetPickedUntracked(i).Product.ProductNumber;
                    shipmentMassProd[i].QUANTITY = shipment.GetPickedUntracked(i).Quantity;
                    shipmentMassProd[i].UNIT = shipment.GetPickedUntracked(i).Product.SalesUnit;
                    shipmentMassProd[i].BATCHNUMBER = shipment.GetPickedUntracked(i).BatchNumber;
                }
                // Deliveries with IsPicked set are left out.
                var newDeliveryData = new List<SapWas.ZMCT_S_DELIVERY>();
                foreach (Delivery delivery in shipment.Deliveries)
                {
                    if (!delivery.IsPicked)
                    {
                        newDeliveryData.Add(delivery.DeliveryData);
                    }
                }
                // If every delivery is already picked, this is an empty array.
                changedDeliveries = newDeliveryData.ToArray();
                break;
            // Each delivery gets a date before its data is copied. That date is the value of
            // GetDeliveryWadat when the user parameter ONLINEDELI_USE_WADAT is active, and
            // otherwise today's date as an SAP date string.
            case ShipmentActionTypeConstants.Delivery://03
                    changedDeliveries = new SapWas.ZMCT_S_DELIVERY[shipment.Deliveries.Count];
                    var index = 0;
                    foreach (Delivery delivery in shipment.Deliveries)
                    {
                        var currentDate = StringUtil.GetSapDateString(DateTime.Now);
                        if (session.User.ParameterActive("ONLINEDELI_USE_WADAT"))
                        {
                            delivery.DeliveryDate = GetDeliveryWadat(delivery);
                        }
                        else
                        {
                            delivery.DeliveryDate = currentDate;
                        }
                        // changedDeliveries has one slot per delivery, so index ends at
                        // shipment.Deliveries.Count.
                        changedDeliveries[index++] = delivery.DeliveryData;
                    }
                    break;
            // FillDeliveryUpdateStructures replaces the delivery, item, container and mass product
            // arrays through ref. The shipment and its own container and mass product arrays are
            // passed as well.
            case ShipmentActionTypeConstants.Complete:
                //offline deli
                //fill delivery data structures
                BabelSessionServiceUtil.FillDeliveryUpdateStructures(shipment.Deliveries, ref changedDeliveries, ref changedDeliveryItems, ref changedDeliveryItemContainers,
                    ref changedDeliveryItemContainersDelievered, ref containerCheckResult, shipment, ref shipmentContainer,
                    ref shipmentMassProd, ref changedDeliveryItemMassProducts, ref changedCserviceItemContainers);
                break;
        }

        //WAS call
        try
        {
            // updateR3 is sent as the flag string X when true and as an empty string when false.
            // The service writes its results and messages back into the ref arrays read below.
            sapWasSetService.SetShipment(shipment.Number, action, shipment.EndPlant,
                session.SessionId, updateR3 ? "X" : string.Empty,
                ref containerCheckResult, ref containerReturns,
                ref changedDeliveries, ref changedDeliveryItems,
                ref changedDeliveryItemContainers, ref changedDeliveryItemMassProducts,
                ref deliveryReturns, ref changedShipments,
                ref shipmentContainer, ref shipmentMassProd,
                ref shipmentReturns, ref changedDeliveryItemContainersDelievered);
        }
        #region Exception Handling
        catch (SoapCheckerException checkerException)
        {
            // A checker result of Ok is swallowed and the method goes on to read the returns. Any
            // other result is logged and shown; only Complete throws, so other actions also
            // continue below.
            if (checkerException.Result != SoapProcessCheckerResult.Ok)
            {
                logger.Error(this, "Exception: Z_MCT_SOAP_SET_SHIPMENT", checkerException);
                Task.Run(() => dialogService.QueueDialogSync(IDialogService.DialogType.Message, null, checkerException.Message));
                if (action == ShipmentActionTypeConstants.Complete)
                {
                    // Thrown from inside a catch clause, so the sibling catch below does not
                    // handle it and it reaches the caller.
                    throw new WasConnectionErrorException();
                }
            }
        }
        catch (Exception e)
        {
            // A connection error is neither logged nor shown here. For Complete a new
            // WasConnectionErrorException is thrown; every other case returns false.
            if (e is not WasConnectionErrorException)
            {
                logger.Error(this, "Exception: Z_MCT_SOAP_SET_SHIPMENT", e);
                Task.Run(() => dialogService.QueueDialogSync(IDialogService.DialogType.Message, null, e.Message));
            }
            else
            {
                if (action == ShipmentActionTypeConstants.Complete)
                {
                    throw new WasConnectionErrorException();
                }
            }
            return false;
        }
        #endregion

        //Reset WorkSchoolDayChecker result as this call leads to Workschool violation
        session.Stock.Reset();
        
        //check returns
        if (shipmentReturns.Length != 0)
        {
            // With messages suppressed, Complete only logs the returns at debug level; every other
            // combination queues them as a dialog.
            if (!displayMessages && action.Equals(ShipmentActionTypeConstants.Complete))
            {
                logger.Debug(this, StringUtil.FormatMessages(shipmentReturns));
            }
            else
            {
                Task.Run(() => dialogService.QueueDialogSync(IDialogService.DialogType.Message, null, StringUtil.FormatMessages(shipmentReturns)));
            }
            // If HandleBrokenSession returns false for the first shipment return, Complete shows
            // the delivery returns when displayMessages is false and then throws, while other
            // actions return false.
            if (!BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(shipmentReturns[0], manager), session.SessionId, logger, navigator))
            {
                if (action == ShipmentActionTypeConstants.Complete)
                {
                    if (!displayMessages)
                    {
                        Task.Run(() => dialogService.QueueDialogSync(IDialogService.DialogType.Message, null, StringUtil.FormatMessages(deliveryReturns)));
                    }
                    throw new WasConnectionErrorException();
                }
                return false;
            }

            // Unlike the delivery and container returns below, any shipment return marks the call
            // as failed, even without HasErrors.
            success = false;
        }
        if (deliveryReturns.Length != 0)
        {
            if (!displayMessages && action.Equals(ShipmentActionTypeConstants.Complete))
            {
                logger.Debug(this, StringUtil.FormatMessages(deliveryReturns));
            }
            else
            {
                Task.Run(() => dialogService.QueueDialogSync(IDialogService.DialogType.Message, null, StringUtil.FormatMessages(deliveryReturns)));
            }
            // Delivery and container returns fail the call only when HasErrors reports true; other
            // messages are shown or logged but leave success unchanged.
            if (HasErrors(deliveryReturns))
            {
                success = false;
            }
        }
        if (containerReturns.Length != 0)
        {
            if (!displayMessages && action.Equals(ShipmentActionTypeConstants.Complete))
            {
                logger.Debug(this, StringUtil.FormatMessages(containerReturns));
            }
            else
            {
                Task.Run(() => dialogService.QueueDialogSync(IDialogService.DialogType.Message, null, StringUtil.FormatMessages(containerReturns)));
            }
            if (HasErrors(containerReturns))
            {
                success = false;
            }
        }

        // Runs even when success is false. For deliveries with IsStock or IsStockCC, each item's
        // ordered quantity is set to its actual quantity, so an item with 3 ordered and 5 actual
        // ends with 5 ordered.
        if (action.Equals(ShipmentActionTypeConstants.Delivery))
        {
            //set delivery to created delivered
            foreach (Delivery delivery in shipment.Deliveries)
            {
                if (delivery.IsStockCC || delivery.IsStock)
                {
                    foreach (DeliveryItem item in delivery.Items)
                    {
                        
                            item.QuantityOrdered = item.QuantityActual;
                        
                    }
                }
            }
        }

        // For Complete, the e-sign upload runs before the cylinder image upload, whatever success
        // is, once no exception or early return stopped the method.
        if (action.Equals(ShipmentActionTypeConstants.Complete))
        {
            CompleteESignUpload(shipment.Deliveries);
            BabelSessionServiceUtil.CompleteCylinderImageUpload(shipment.Deliveries, logger, manager, dialogService, imageManager, imagesBackupManager.Value, sapTransactionService, session, navigator, hardwareType.Value);
        }
        
        return success;
    }

    /// <summary>
    /// Set new shipment data report
    /// </summary>
    /// <param name="delivery">~delivery which partners shall be updated</param>
    /// <param name="action">action to be performed</param>
    private bool SetDelivery(Delivery delivery, string action, bool updateR3, bool displayMessages)
    {
        // Wraps the one delivery into a list and passes true for displayDeliveryNumber, so a
        // created number is announced.
        var list = new List<Delivery>
        {
            delivery
        };
        return SetDeliveries(list, action, updateR3, true, displayMessages);
    }

    /// <summary>
    /// Set new shipment data report
    /// </summary>
    /// <param name="list">~list of deliveries which have changed</param>
    /// <param name="action">action to be performed</param>
    protected bool SetDeliveries(List<Delivery> list, string action, bool updateR3, bool displayDeliveryNumber, bool displayMessages)
    {
        // Sends a list of deliveries to Z_MCT_SOAP_SET_DELIVERY in one call. The list must hold at
        // least one delivery, since the debug log below reads list[0].
        bool success = true;

        var checkResult = new SapWas.ZMCT_S_CONCONTENT_BC[0];
        var changedMassProducts = new SapWas.ZMCT_S_DELIVERYITEM_MASSPROD[0];
        var containerReturns = new SapWas.BAPIRET2[0];
        var deliveryReturns = new SapWas.BAPIRET2[0];
        var shipmentNumber = string.Empty;
        var deliveryNumber = string.Empty;
        // Pre-filled with each delivery's data in list order; the 03 and Complete cases overwrite
        // it.
        var changedDeliveries = new SapWas.ZMCT_S_DELIVERY[list.Count];
        var textlines = new SapWas.ZMCT_S_TEXTLINE[0];
        var noOfChangedDeliveryItems = 0;
        Vallalor.Babel.BO.DeliveryHeaderText headerText = null;

        // Shipment number, delivery number and header text keep the values of the last delivery in
        // the list, and only those are sent as scalar parameters. The item count sums over all
        // deliveries, so 2 and 3 items give 5.
        for (var i = 0; i < list.Count; i++)
        {
            shipmentNumber = list[i].ShipmentNumber;
            deliveryNumber = list[i].Number;
            changedDeliveries[i] = list[i].DeliveryData;
            noOfChangedDeliveryItems += list[i].Items.Count;
            headerText = list[i].HeaderText;
        }
        
        // Header text lines come from the last delivery only.
        textlines = BabelSessionServiceUtil.GetDeliveryHeaderTextLines(headerText);

        var changedDeliveryItems = new SapWas.ZMCT_S_DELIVERYITEM[0];
        var changedDeliveryItemContainers = new SapWas.ZMCT_S_DELIVERYITEM_CONTAINER[0];
        var changedDeliveryItemContainersDelivered = new SapWas.ZMCT_S_DELIVERYITEM_CONTAINER[0];
        var shipmentContainer = new SapWas.ZMCT_S_SHIPMENT_CONTAINER[0];
        var shipmentMassProd = new SapWas.ZMCT_S_MATNR_MASSPROD_QUAN[0];
        var changedCserviceItemContainers = new SapWas.ZMCT_S_CSERVICE_ITEM_CONTAINER[0];
        var barcodeOfflineLock = new SapWas.ZMCT_S_BARCODE_OFFLINE_LOCK[0];

        // Collects the deliveries handed to FillDeliveryUpdateStructures in the Complete case.
        var changedDelvieries = new List<Delivery>();
        var changedDeliveryItemContainersList = new List<SapWas.ZMCT_S_DELIVERYITEM_CONTAINER>();
        var changedDeliveryItemList = new List<SapWas.ZMCT_S_DELIVERYITEM>();
        var changedDeliveryItemMassProducts = new List<SapWas.ZMCT_S_DELIVERYITEM_MASSPROD>();
        

        // actionLocal is the code sent to the service and used by most checks after the call.
        // action keeps the caller's code for the Complete exception and broken-session paths.
        var actionLocal = action;
        switch (action)
        {
            case DeliveryActionTypeConstants.PickData://01
                var idx = 0;
                // Sized to all items of all deliveries and filled in list order, one slot per
                // item.
                changedDeliveryItems = new SapWas.ZMCT_S_DELIVERYITEM[noOfChangedDeliveryItems];
                foreach (Delivery delivery in list)
                {
                    foreach (DeliveryItem item in delivery.Items)
                    {
                        changedDeliveryItems[idx] = item.DeliveryItemData;

                        //add changed containers
                        for (var i = 0; i < item.PickedContainerCount; i++)
                        {
                            Vallalor.Babel.BO.IContainer container = item.GetPickedContainer(i);
                            var ct = new SapWas.ZMCT_S_DELIVERYITEM_CONTAINER
                                {
                                    BARCODE = container.Barcode,
                                    DELIVERY_NUMBER = delivery.Number,
                                    ITEM_NUMBER = item.ItemNumber
                                };
                            // Only containers implementing IBatchable carry a batch number; for
                            // the rest BATCH is left unset.
                            if (container is Vallalor.Babel.BO.IBatchable batchable)
                            {
                                ct.BATCH = batchable.BatchNumber;
                            }
                            changedDeliveryItemContainersList.Add(ct);
                        }

                        //add changed mass products
                        foreach (Vallalor.Babel.BO.IUntracked massProd in item.Untracked)
                        {
                            var mp = new SapWas.ZMCT_S_DELIVERYITEM_MASSPROD
                                {
                                    DELIVERY_NUMBER = delivery.Number,
                                    ITEM_NUMBER = item.ItemNumber,
                                    QUANTITY_PICKED = massProd.Quantity
                                };
                            // QUANTITY_DELIVERED is filled only for deliveries with IsNew set;
                            // existing ones send only the picked quantity.
                            if (delivery.IsNew)
                            {
                                mp.QUANTITY_DELIVERED = massProd.Quantity;
                            }
                            mp.UNIT = massProd.Product.SalesUnit;
                            mp.BATCHNUMBER = massProd.BatchNumber;
                            changedDeliveryItemMassProducts.Add(mp);
                        }
                        idx++;
                    }
                }
                changedDeliveryItemContainers = changedDeliveryItemContainersList.ToArray();
                changedMassProducts = changedDeliveryItemMassProducts.ToArray();
                break;
            case DeliveryActionTypeConstants.Delivery://10
                // Sent under the PickData code, which also makes the delivery number handling
                // after the call run.
                actionLocal = DeliveryActionTypeConstants.PickData;
                //add changed delivery items with changes in containers count (empty/full) or delivered quantity
                foreach (Delivery delivery in list)
                {
                    foreach (DeliveryItem item in delivery.Items)
                    {
                        // Non-container products send their delivered quantity as the actual
                        // quantity, written into the item's DeliveryItemData; container products
                        // keep theirs.
                        if (!item.Product.IsContainerProduct)
                        {
                            item.DeliveryItemData.QUANTITY_ACTUAL = item.QuantityDelivered;
                        }
                        //if delivered quantity != 0 or changed from 0 to quantity
                        if (item.QuantityDelivered != decimal.Zero || item.QuantityOrdered != decimal.Zero)
                        {
                            changedDeliveryItemList.Add(item.DeliveryItemData); 
                        }

                        //delivered containers
                        for (var i = 0; i < item.DeliveredContainerCount; i++)
                        {
                            var container = item.GetDeliveredContainer(i);
                            var ct = new SapWas.ZMCT_S_DELIVERYITEM_CONTAINER
                                {
                                    BARCODE = container.Barcode,
                                    DELIVERY_NUMBER = delivery.Number,
                                    ITEM_NUMBER = item.ItemNumber
                                };
                            if (container is Vallalor.Babel.BO.IBatchable batchable)
                            {
                                ct.BATCH = batchable.BatchNumber;
                            }

                            changedDeliveryItemContainersList.Add(ct);
                        }


                        //addchanged mass products
                        foreach (Vallalor.Babel.BO.IUntracked massProd in item.Untracked)
                        {
                            // Both the picked quantity and, for new deliveries, the delivered
                            // quantity come from QuantityDelivered.
                            var mp = new SapWas.ZMCT_S_DELIVERYITEM_MASSPROD
                                {
                                    DELIVERY_NUMBER = delivery.Number,
                                    ITEM_NUMBER = item.ItemNumber,
                                    QUANTITY_PICKED = massProd.QuantityDelivered
                                };
                            if (delivery.IsNew)
                            {
                                mp.QUANTITY_DELIVERED = massProd.QuantityDelivered;
                            }
                            mp.UNIT = massProd.Product.SalesUnit;
                            mp.BATCHNUMBER = massProd.BatchNumber;

                            changedDeliveryItemMassProducts.Add(mp);
                        }
                    }
                }
                changedDeliveryItems = changedDeliveryItemList.ToArray();
                changedDeliveryItemContainers = changedDeliveryItemContainersList.ToArray();
                changedMassProducts = changedDeliveryItemMassProducts.ToArray();
                break;

            // Built like action 10, but only for items with IsStock set, and the actual quantity
            // is overwritten only for mass products; the code sent is PickData.
            case "09":
                actionLocal = DeliveryActionTypeConstants.PickData;

                foreach (Delivery delivery in list)
                {
                    foreach (DeliveryItem item in delivery.Items)
                    {
                        if (item.IsStock)
                        {
                            if (item.Product.IsMassproduct)
                            {
                                item.DeliveryItemData.QUANTITY_ACTUAL = item.QuantityDelivered;
                            }
                            //if delivered quantity != 0 or changed from 0 to quantity
                            if (item.QuantityDelivered != decimal.Zero || item.QuantityOrdered != decimal.Zero)
                            {
                                changedDeliveryItemList.Add(item.DeliveryItemData); 
                            }

                            //delivered containers
                            for (var i = 0; i < item.DeliveredContainerCount; i++)
                            {
                                var container = item.GetDeliveredContainer(i);
                                var ct = new SapWas.ZMCT_S_DELIVERYITEM_CONTAINER
                                    {
                                        BARCODE = container.Barcode,
                                        DELIVERY_NUMBER = delivery.Number,
                                        ITEM_NUMBER = item.ItemNumber
                                    };
                                if (container is Vallalor.Babel.BO.IBatchable batchable)
                                {
                                    ct.BATCH = batchable.BatchNumber;
                                }

                                changedDeliveryItemContainersList.Add(ct);
                            }


                            //addchanged mass products
                            foreach (Vallalor.Babel.BO.IUntracked massProd in item.Untracked)
                            {
                                var mp = new SapWas.ZMCT_S_DELIVERYITEM_MASSPROD
                                    {
                                        DELIVERY_NUMBER = delivery.Number,
                                        ITEM_NUMBER = item.ItemNumber,
                                        QUANTITY_PICKED = massProd.QuantityDelivered
                                    };
                                if (delivery.IsNew)
                                {
                                    mp.QUANTITY_DELIVERED = massProd.QuantityDelivered;
                                }
                                mp.UNIT = massProd.Product.SalesUnit;
                                mp.BATCHNUMBER = massProd.BatchNumber;

                                changedDeliveryItemMassProducts.Add(mp);
                            }
                        }
                    }
                }
                changedDeliveryItems = changedDeliveryItemList.ToArray();
                changedDeliveryItemContainers = changedDeliveryItemContainersList.ToArray();
                changedMassProducts = changedDeliveryItemMassProducts.ToArray();
                break;

            // Sends every item of every delivery, with no containers or mass products, and keeps
            // 07 as the code sent.
            case "07":
                //all delivery items
                changedDeliveryItems = new SapWas.ZMCT_S_DELIVERYITEM[noOfChangedDeliveryItems];
                idx = 0;
                foreach (Delivery delivery in list)
                {
                    foreach (DeliveryItem item in delivery.Items)
                    {
                        changedDeliveryItems[idx] = item.DeliveryItemData;
                        idx++;
                    }
                }
                break;
            case ShipmentActionTypeConstants.Delivery://03
                    // Read once before the loop, so when ONLINEDELI_USE_WADAT is off, every
                    // delivery in the list gets the same date.
                    var currentDate = StringUtil.GetSapDateString(DateTime.Now);
                    idx = 0;
                    foreach (Delivery delivery in list)
                    {
                        if (session.User.ParameterActive("ONLINEDELI_USE_WADAT"))
                        {
                            delivery.DeliveryDate = GetDeliveryWadat(delivery);
                        }
                        else
                        {
                            delivery.DeliveryDate = currentDate;
                        }
                        // Replaces the entry stored at the top of the method with the data taken
                        // after the date was set.
                        changedDeliveries[idx++] = delivery.DeliveryData;
                    }
                    break;
            case ShipmentActionTypeConstants.Complete:
                    foreach (Delivery delivery in list)
                    {
                        // A single new delivery switches the code sent for the whole list to 04.
                        if (delivery.IsNew)
                        {
                            actionLocal = "04";
                        }
                        changedDelvieries.Add(delivery);
                    }
                    
                // Replaces the prepared arrays through ref with the data built from all deliveries
                // in the list; no shipment is passed.
                BabelSessionServiceUtil.FillDeliveryUpdateStructures(changedDelvieries, ref changedDeliveries, ref changedDeliveryItems,
                    ref changedDeliveryItemContainers,ref changedDeliveryItemContainersDelivered, ref checkResult, null, ref shipmentContainer,
                    ref shipmentMassProd, ref changedMassProducts, ref changedCserviceItemContainers);
                // If nothing is left to send, the service is not called and the method reports
                // success.
                if (changedDeliveries.Length == 0)
                {
                    return true;
                }
                
                break;
        }
        try
        {
            logger.Debug(this,
                $"Z_MCT_SOAP_SET_DELIVERY (number[0] {list[0].Number}, action {actionLocal})");
            // The ref arrays come back holding what the service wrote, and the checks below read
            // those values rather than the ones built above.
            sapWasSetService.SetDelivery(deliveryNumber, actionLocal, "Z_MCT_SOAP_SET_DELIVERY",
                session.SessionId, shipmentNumber, updateR3 ? "X" : string.Empty,
                ref checkResult, ref barcodeOfflineLock, ref containerReturns,
                ref changedCserviceItemContainers, ref changedDeliveries, ref changedDeliveryItems,
                ref changedDeliveryItemContainers, ref changedMassProducts,
                ref deliveryReturns, ref textlines,
                ref changedDeliveryItemContainersDelivered);
        }
        #region Exception Handling
        catch (SoapCheckerException checkerException)
        {
            // Unlike SetShipment, a non-Ok checker result returns false here, even for Complete;
            // an Ok result continues to the return checks.
            if (checkerException.Result != SoapProcessCheckerResult.Ok)
            {
                logger.Error(this, "Exception: Z_MCT_SOAP_SET_DELIVERY", checkerException);
                Task.Run(() => dialogService.QueueDialogSync(IDialogService.DialogType.Message, null, checkerException.Message));
                return false;
            }
        }
        catch (Exception e)
        {
            // Connection errors are not logged or shown; only a caller's Complete action throws
            // them on, and everything else returns false.
            if (e is not WasConnectionErrorException)
            {
                logger.Error(this, "Exception: Z_MCT_SOAP_SET_DELIVERY", e);
                Task.Run(() => dialogService.QueueDialogSync(IDialogService.DialogType.Message, null, e.Message));
            }
            else
            {
                if (action == ShipmentActionTypeConstants.Complete)
                {
                    throw new WasConnectionErrorException();
                }
            }
            return false;
        }
        #endregion

        //Reset WorkSchoolDayChecker result as this call leads to Workschool violation
        session.Stock?.Reset();
        
        //check returns
        if (deliveryReturns.Length != 0)
        {
            // This tests actionLocal, so a Complete call that held a new delivery, now sent as 04,
            // shows its messages even when displayMessages is false.
            if (!displayMessages && actionLocal.Equals(ShipmentActionTypeConstants.Complete))
            {
                logger.Debug(this, StringUtil.FormatMessages(deliveryReturns));
            }
            else
            {
                Task.Run(() => dialogService.QueueDialogSync(IDialogService.DialogType.Message, null, StringUtil.FormatMessages(deliveryReturns), null, null, false, "fenvovan_truck_cylinders_fast"));
            }
            // If HandleBrokenSession returns false for the first message, the caller's Complete
            // shows the returns when displayMessages is false and throws; other actions return
            // false.
            if (!BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(deliveryReturns[0], manager), session.SessionId, logger, navigator))
            {
                if (action == ShipmentActionTypeConstants.Complete)
                {
                    if (!displayMessages)
                    {
                        Task.Run(() => dialogService.QueueDialogSync(IDialogService.DialogType.Message, null, StringUtil.FormatMessages(deliveryReturns)));
                    }
                    throw new WasConnectionErrorException();
                }
                return false;
            }

            if (HasErrors(deliveryReturns))
            {
                success = false;
            }
        }
        if (containerReturns.Length != 0)
        {
            if (!displayMessages && actionLocal.Equals(ShipmentActionTypeConstants.Complete))
            {
                logger.Debug(this, StringUtil.FormatMessages(containerReturns));
            }
            else
            {
                Task.Run(() => dialogService.QueueDialogSync(IDialogService.DialogType.Message, null, StringUtil.FormatMessages(containerReturns)));
            }
            if (HasErrors(containerReturns))
            {
                success = false;
            }
        }
        // Reached for 01, 09 and 10 and for Complete lists that held a new delivery. It picks the
        // assigned delivery numbers out of the rows the service returned.
        if (actionLocal.Equals("04") ||
                   actionLocal.Equals(DeliveryActionTypeConstants.PickData))
        {
            //check return data for delivery number
            var validDeliveries = new List<SapWas.ZMCT_S_DELIVERY>();
            foreach (SapWas.ZMCT_S_DELIVERY delivery in changedDeliveries)
            {
                //fixes problem with delivery number asigned by was (empty return delivery number)
                var checker = sapWasSetService.SapProtocolOptions.SoapProcessChecker as SetDeliveryChecker;
                // A returned row with an empty number takes the number held by the
                // SetDeliveryChecker from the service's protocol options.
                if (string.IsNullOrEmpty(delivery.DELIVERY_NUMBER) && !string.IsNullOrEmpty(checker.DeliveryNumber))
                {
                    delivery.DELIVERY_NUMBER = checker.DeliveryNumber;
                }
                if (session.BabelIsOnline)
                {
                    // Online, for returned type 03 or 07, each new list delivery of the same type
                    // gets the returned number as CreationNumber. success is set to true here even
                    // if a return list failed the call.
                    if (delivery.DELIVERY_TYPE.Equals("03") || delivery.DELIVERY_TYPE.Equals("07"))
                    {
                        foreach (Delivery dev in list)
                        {
                            if (dev.IsNew && dev.DeliveryType.Equals(delivery.DELIVERY_TYPE) &&
                                !delivery.DELIVERY_NUMBER.Equals(string.Empty))
                            {
                                //needed for signature and upload
                                dev.CreationNumber = delivery.DELIVERY_NUMBER;
                                success = true;
                            }
                        }
                    }
                }
                if ("I".Equals(delivery.UPDATEFLAG) && !delivery.DELIVERY_NUMBER.Equals(string.Empty))
                {
                    validDeliveries.Add(delivery);

                    if (session.BabelIsOnline)
                    {
                        list[0].CreationNumber = delivery.DELIVERY_NUMBER;
                    }
                }
            }

            // Runs only when at least one valid row exists and the caller asked for the number;
            // success is forced to true here as well.
            if (validDeliveries.Count > 0 & displayDeliveryNumber)
            {
                success = true;
                if (validDeliveries.Count == 1)
                {
                    // A single number is shown in a success dialog and passed to the e-sign
                    // factory as the new delivery number.
                    Task.Run(() => dialogService.QueueDialogSync(IDialogService.DialogType.Success, validDeliveries[0].DELIVERY_NUMBER,
                        string.Format(manager.GetString("DELIVERY_CREATED"), validDeliveries[0].DELIVERY_NUMBER), null,
                        null, false, "fenvovan_truck_cylinders_fast"));
                    eSignFactory.Value.SetNewDeliveryNumber(validDeliveries[0].DELIVERY_NUMBER);
                }
                else
                {
                    // Several numbers are joined with a comma and space and the trailing separator
                    // is cut, so A and B give "A, B". The e-sign factory is not told in this case.
                    var numbers = string.Empty;
                    foreach (SapWas.ZMCT_S_DELIVERY delivery in validDeliveries)
                    {
                        if (!delivery.DELIVERY_NUMBER.Equals(string.Empty))
                        {
                            numbers += delivery.DELIVERY_NUMBER + ", ";
                        }
                    }
                    if (numbers.EndsWith(", "))
                    {
                        numbers = numbers.Substring(0, numbers.Length - ", ".Length);
                    }
                    Task.Run(() => dialogService.QueueDialogSync(IDialogService.DialogType.Success, null,
                    string.Format(manager.GetString("DELIVERIES_CREATED"), numbers)));
                }
            }
        }

        // Runs only for code 03, which keeps its code through the switch. Like SetShipment, it
        // sets ordered to actual quantity for deliveries with IsStock or IsStockCC.
        if (actionLocal.Equals(ShipmentActionTypeConstants.Delivery))
        {
            //set delivery to created delivered
            foreach (Delivery delivery in list)
            {
                if (delivery.IsStockCC || delivery.IsStock)
                {
                    foreach (DeliveryItem item in delivery.Items)
                    {
                        item.QuantityOrdered = item.QuantityActual;
                    }
                }
            }
        }

        // By operator precedence this reads as (04 and success) or Complete. The image upload
        // follows a successful 04 call, and any Complete call that held no new delivery, whatever
        // success is.
        if ((actionLocal.Equals("04")) && success || actionLocal.Equals(ShipmentActionTypeConstants.Complete))
        {
            BabelSessionServiceUtil.CompleteCylinderImageUpload(list, logger, manager, dialogService, imageManager, imagesBackupManager.Value, sapTransactionService, session, navigator, hardwareType.Value);
        }
        
        
        // success reflects the return checks, unless the delivery number handling above forced it
        // to true.
        return success;
    }

    #endregion

}
