/*
 * Reads inventories, shipments, deliveries and customers from SAP through sapWasGetService and
 * turns the returned record tables into business objects. Each method passes empty arrays by ref
 * to a wrapped service call (WasCall or WasCallAsync), then reads the BAPIRET2 return tables to
 * decide whether to show a dialog, let BabelSessionServiceUtil.HandleBrokenSession decide whether
 * to go on, or stop. Shipment and delivery reads follow the same steps: map the header rows, load
 * customer and storage location data, look up products for items, build containers with
 * InitContainer, and link picked containers, mass products and offline containers by delivery and
 * item numbers. Materials without a product are collected and, if the user parameter
 * ALERT_ITEM_MATERIAL_ERROR is active, reported in one dialog at the end. Most failures return
 * null, while GetCustomer throws.
 */
using Autofac;
using PellaLix.Session.Service.Extensions;
using PellaLix.Session.Util;
using BabelGlobalInterface.Interface;
using Vallalor.Babel;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.SAP;
using Vallalor.Babel.Session;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using SapWas;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using IDialogService = BabelGlobalInterface.Interface.IDialogService;
using IContainer = Vallalor.Babel.BO.IContainer;

namespace PellaLix.Session.Service
{
    public partial class BabelSessionService : IBabelSessionService, IWasCallContext
    {
        /// Method <see cref="IBabelSessionService.GetInventory(string, string, string, string, string)"/>
        public Inventory GetInventory(string number, string storageLocation, string stockType,
                                      string status, string fiscalYear)
        {
            // These empty arrays are passed by ref, so the service gets non-null buffers to fill
            // with the returned inventory items and return messages.
            ZMCT_S_INVENTORYITEM[]? inventoryItems = [];
            BAPIRET2[]? rets = [];

            // Filled from out parameters of the service call. The Inventory is built with the
            // inventory number returned here, not with the caller's number.
            string inventoryOut = "";
            string fiscalYearOut = "";

            // The lambda returns the service's integer result together with rets, so the wrapper
            // can evaluate the messages. storageLocation is also an out argument, so after the
            // call it holds the value the service returned, and that value goes into the
            // Inventory.
            WasCallResult<int> result = this.WasCall("Z_MCT_SOAP_GET_INVENTORY", () =>
            {
                return (sapWasGetService.GetInventory(status, fiscalYear, number, storageLocation,
                                                      this.session.SessionId, stockType,
                                                      ref inventoryItems, ref rets,
                                                      out fiscalYearOut, out inventoryOut,
                                                      out storageLocation), rets);
            }, showErrors: true);

            // Returns null when the wrapped call does not succeed, so callers must handle a null
            // Inventory.
            if (!result.Success)
            {
                return null;
            }

            // rc is the integer the service returned and is stored on the Inventory. The object
            // combines the returned number and storage location with the caller's stockType,
            // status and fiscalYear; fiscalYearOut is not passed on.
            var rc = result.Value;
            Inventory inventoryBO =
                new Inventory(inventoryOut, storageLocation, stockType, status, fiscalYear, rc);

            List<IItem> itemBoList = new List<IItem>();
            // Each returned row becomes one InventoryItem, in the same order. An empty table gives
            // an empty Items list rather than null.
            for (int i = 0; i < inventoryItems.Length; i++)
            {
                itemBoList.Add(new InventoryItem(inventoryItems[i]));
            }
            inventoryBO.Items = itemBoList;
            return inventoryBO;
        }

        /// Method <see cref="IBabelSessionService.GetShipment(string, string, bool)"/>
        public async Task<Shipment> GetShipment(string number, string knownContainersFlag,
                                                bool supressErrors)
        {
            // Every output table starts as an empty array, so if the service leaves one untouched
            // the loops below see zero rows instead of null.
            SapWas.ZMCT_BUNDLEDATA[] bundles = new SapWas.ZMCT_BUNDLEDATA[0];
            SapWas.ZMCT_S_CHECKRESULT[] results = new SapWas.ZMCT_S_CHECKRESULT[0];
            SapWas.ZMCT_S_CONCONTENT_BC[] contentBc = new SapWas.ZMCT_S_CONCONTENT_BC[0];
            SapWas.ZMCT_CONTAINDATA[] containerData = new SapWas.ZMCT_CONTAINDATA[0];
            SapWas.ZMCT_CYLINDDATA[] cylinder = new SapWas.ZMCT_CYLINDDATA[0];
            SapWas.ZMCT_ICEBINDATA[] iceBins = new SapWas.ZMCT_ICEBINDATA[0];
            SapWas.ZMCT_PALLETDATA[] pallets = new SapWas.ZMCT_PALLETDATA[0];
            SapWas.ZMCT_S_DELIVERY[] deliveries = new SapWas.ZMCT_S_DELIVERY[0];
            SapWas.ZMCT_S_DELIVERYITEM[] deliveryItems = new SapWas.ZMCT_S_DELIVERYITEM[0];
            SapWas.ZMCT_S_DELIVERYITEM_CON_ID[] deliveryItemContents =
                new SapWas.ZMCT_S_DELIVERYITEM_CON_ID[0];
            SapWas.ZMCT_S_DELIVERYITEM_MASSPROD[] deliveryItemMassProducts =
                new SapWas.ZMCT_S_DELIVERYITEM_MASSPROD[0];
            SapWas.ZMCT_S_CONTAINERID_RFC[] containerIdRfc =
                new SapWas.ZMCT_S_CONTAINERID_RFC[0];
            SapWas.ZMCT_S_SHIPMENT[] shipments = new SapWas.ZMCT_S_SHIPMENT[0];
            SapWas.ZMCT_S_MATNR_MASSPROD_QUAN[] matNrMassProductQtys =
                new SapWas.ZMCT_S_MATNR_MASSPROD_QUAN[0];
            SapWas.ZMCT_S_OFFLINE_CONTAINER[] offlineContainer =
                new SapWas.ZMCT_S_OFFLINE_CONTAINER[0];
            SapWas.ZMCT_S_TEXTLINE[] headerTexts = new SapWas.ZMCT_S_TEXTLINE[0];

            // The three return tables are checked separately after the call, because shipment,
            // delivery and container messages are handled differently.
            SapWas.BAPIRET2[] containerReturns = new SapWas.BAPIRET2[0];
            SapWas.BAPIRET2[] deliveryReturns = new SapWas.BAPIRET2[0];
            SapWas.BAPIRET2[] shipmentReturns = new SapWas.BAPIRET2[0];

            // Collects, without duplicates, the material numbers whose product lookup failed, for
            // the single alert at the end.
            List<string> unprocessableMat = new List<string>();
            List<DeliveryHeaderTextLine> headerTexts_list = new List<DeliveryHeaderTextLine>();

            try
            {
                // The first argument is "X" only in the Unloading transaction and empty otherwise.
                // The lambda always reports success with no messages, so SAP errors are read from
                // the ref return tables below rather than from the wrapper result.
                WasCallResult<int> result = await this.WasCallAsync("Z_MCT_SOAP_GET_SHIPMENT", () =>
                {
                    sapWasGetService.GetShipment(this.Session.Transaction.Transaction.Equals(Vallalor.Babel.Transaction.Transactions.Unloading) ? "X" : string.Empty,
                                                 knownContainersFlag,
                                                 this.session.SessionId, number, ref bundles,
                                                 ref results, ref contentBc, ref containerData,
                                                 ref containerReturns,
                                                 ref cylinder, ref deliveries,
                                                 ref deliveryItems, ref deliveryItemContents,
                                                 ref deliveryItemMassProducts,
                                                 ref deliveryReturns, ref headerTexts,
                                                 ref iceBins, ref offlineContainer,
                                                 ref pallets, ref shipments, ref containerIdRfc,
                                                 ref matNrMassProductQtys,
                                                 ref shipmentReturns);
                    return Task.FromResult<(int, BAPIRET2[])>(new(0, new BAPIRET2[0]));
                }, true, false, _ => false);

                // Only an exception captured by the wrapper stops the read here. A call that ran
                // but produced return messages goes on to the checks below.
                if (result.ExceptionField != null)
                {
                    return null;
                }
            }
            catch (WasConnectionErrorException)
            {
                // A connection error thrown out of the wrapper also ends the read with null
                // instead of reaching the caller.
                return null;
            }

            // Shipment messages are shown unless supressErrors is set. HandleBrokenSession then
            // decides from the first message only: false returns null, and true lets the read go
            // on with the data received.
            if (shipmentReturns.Length != 0)
            {
                if (!supressErrors)
                {
                    await this.dialogService.QueueDialog(BabelGlobalInterface.Interface.IDialogService.DialogType.Error, null,
                                                   StringUtil.FormatMessages(shipmentReturns), null);
                }
                if (!BabelSessionServiceUtil.HandleBrokenSession(
                            new ReturnParam(shipmentReturns[0], this.manager),
                            this.session.SessionId, this.logger, this.navigator))
                {
                    return null;
                }
            }

            // Delivery messages are always shown, whatever supressErrors says, and always end the
            // read with null.
            if (deliveryReturns.Length != 0)
            {
                await this.dialogService.QueueDialog(BabelGlobalInterface.Interface.IDialogService.DialogType.Error, null,
                               StringUtil.FormatMessages(deliveryReturns), null);
                return null;
            }

            // Container messages are also shown without regard to supressErrors and stop the read.
            // They are checked after delivery messages, so at most one of these two dialogs
            // appears.
            if (containerReturns.Length != 0)
            {
                await this.dialogService.QueueDialog(BabelGlobalInterface.Interface.IDialogService.DialogType.Error, null,
                               StringUtil.FormatMessages(containerReturns), null);
                return null;
            }

            // Only the first shipment row is used. Without one there is nothing to build.
            if (shipments.Length == 0)
            {
                return null;
            }

            this.logger.Debug(this, "Start: Init shipment");
            Shipment shipmentBO = new Shipment(shipments[0]);
            // The header text lines are built once from all returned lines and handed to every
            // delivery together with that delivery's number.
            headerTexts_list = this.InitDeliveryHeaderTextLines(headerTexts);
            // Each delivery gets the shipment number, its customer and its storage location data.
            // An exception from either lookup discards the whole shipment by returning null.
            foreach (var delivery in deliveries)
            {
                Delivery deliveryBO = new Delivery(delivery);
                shipmentBO.Deliveries.Add(deliveryBO);
                deliveryBO.ShipmentNumber = shipmentBO.Number;
                try
                {
                    this.InitCustomer(deliveryBO);
                    deliveryBO.StLocDeterminator = this.GetStLocData(deliveryBO);
                }
                catch (Exception)
                {
                    return null;
                }

                if (headerTexts_list.Count() > 0) { deliveryBO.HeaderText = new DeliveryHeaderText(headerTexts_list, deliveryBO.Number); }
            }

            if (deliveryItems.Length == 0)
            {
                this.logger.Debug(this, "Empty delivery item structure!");
            }
            // Each item is attached to the first delivery with the same number. The inner break
            // ends the search after that match, whether or not the item is accepted.
            foreach (var deliveryItem in deliveryItems)
            {
                bool match = false;
                foreach (var delivery in shipmentBO.Deliveries)
                {
                    if (deliveryItem.DELIVERY_NUMBER.Equals(delivery.Number))
                    {
                        match = true;

                        // The delivery's order number is taken from the VGBEL of the first
                        // matching item while it is still empty, so later items do not overwrite
                        // it.
                        if (delivery.OrderNumber == String.Empty)
                        {
                            delivery.OrderNumber = deliveryItem.VGBEL;
                        }

                        var bo = new DeliveryItem(deliveryItem);
                        // Items whose material has no product are not added to the delivery. Here,
                        // unlike in GetDelivery, an empty material number is also recorded as
                        // unprocessable.
                        bo.Product = GetProduct(bo.MatNr);
                        if (bo.Product != null)
                        {
                            // Every accepted item starts with QuantityActual set to 0.
                            bo.QuantityActual = 0;
                            delivery.Items.Add(bo);
                        }
                        else if (!unprocessableMat.Contains(bo.MatNr))
                        {
                            unprocessableMat.Add(bo.MatNr);
                            this.logger.Debug(this, "Deliveryitem not assigned to delivery because of unprocessable material");
                            this.LogDeliveryItem(deliveryItem);
                        }
                        else
                        {
                            this.logger.Debug(this, "Deliveryitem not assigned to delivery because of (already known) unprocessable material");
                            this.LogDeliveryItem(deliveryItem);
                        }
                        break;
                    }
                }

                // An item with no matching delivery stops the build. A confirm dialog offers two
                // callbacks: the first calls GetShipment again with the same arguments, and the
                // second sets retry to null. The method returns whatever retry holds once
                // QueueDialog completes, which is null unless the reload callback has already run
                // by then.
                if (!match)
                {
                    this.logger.Debug(this, "Deliveryitem not assigned to delivery because no delivery match");
                    this.LogDeliveryItem(deliveryItem);
                    Shipment retry = null;
                    await dialogService.QueueDialog(IDialogService.DialogType.Confirm, IDialogService.DialogButtons.Neutral, null, this.manager.GetString("ERROR_SERVER_SORTING"),
                                                    new Func<Task>[] {
                                                    async () =>
                                                    {
                                                        retry = await GetShipment(number,
                                                                                  knownContainersFlag,
                                                                                  supressErrors);
                                                        await Task.CompletedTask;
                                                    },
                                                    async () =>
                                                    {
                                                        retry = null;
                                                        await Task.CompletedTask;
                                                    } });
                    return retry;
                }
            }

            // Outbound items go into ItemCollection only for deliveries that neither require
            // picking on delivery level nor are already picked.
            foreach (var delivery in shipmentBO.Deliveries)
            {
                if (!(delivery.RequiresPickingOnDeliveryLevel || delivery.IsPicked))
                {
                    foreach (DeliveryItem item in delivery.Items)
                    {
                        if (item.IsOutbound)
                        {
                            // Add delivery item for list visualisation
                            shipmentBO.ItemCollection.Add(item);
                        }
                    }
                }
            }

            Dictionary<string, IContainer> containers = null;
            try
            {
                // InitContainer builds the container lookup, keyed by container id, from the
                // bundle, content, container, cylinder, ice bin, pallet and check-result tables.
                // Every later container link depends on this lookup.
                containers = this.InitContainer(ref bundles, ref contentBc, ref containerData,
                                                ref cylinder, ref iceBins, ref pallets, ref results);
            }
            catch (ProductNotFoundException ex)
            {
                // A container whose material has no product stops the read. The message shows the
                // material number and barcode taken from the exception.
                await this.dialogService.QueueDialog(IDialogService.DialogType.Error, null, string.Format(this.manager.GetString("ERROR_NO_PRODUCT_FOR_CONTAINER"), ex.MatNr, ex.Barcode));
                return null;
            }


            // Each shipment-level row of untracked mass product becomes a MassProduct with the
            // material, batch and quantity from that row, added as picked to the shipment.
            foreach (var item in matNrMassProductQtys)
            {
                MassProduct massProduct = new MassProduct(this.GetProduct(item.MATNR), item.BATCHNUMBER);
                massProduct.Quantity = item.QUANTITY;
                massProduct.BatchNumber = item.BATCHNUMBER;
                shipmentBO.AddPickedUntracked(massProduct);
            }

            // Set shipment picked containers
            foreach (var containerId in containerIdRfc)
            {
                // Container ids missing from the lookup are skipped silently. Known ones count as
                // picked on the shipment and are shown in ItemCollection.
                if (containers.ContainsKey(containerId.CONTAINERID))
                {
                    // Add picked containers to shipments
                    shipmentBO.AddPickedContainer(containers[containerId.CONTAINERID]);
                    // Add picked containers to list for showing on load/unload points etc.
                    shipmentBO.ItemCollection.Add(containers[containerId.CONTAINERID]);
                }
            }

            // Set delivery item picked containers
            foreach (var deliveryItemContent in deliveryItemContents)
            {
                // Each content row is routed by delivery number and then by item number. The
                // container is attached only in the Picking and LoadVehicle transactions; in other
                // transactions the row is matched but ignored. Both breaks end the search at the
                // first matching item and delivery.
                foreach (var delivery in shipmentBO.Deliveries)
                {
                    if (delivery.Number.Equals(deliveryItemContent.DELIVERY_NUMBER))
                    {
                        foreach (DeliveryItem deliveryItem in delivery.Items)
                        {
                            if (deliveryItem.ItemNumber.Equals(deliveryItemContent.ITEM_NUMBER))
                            {
                                if (this.session.Transaction.Transaction == Vallalor.Babel.Transaction.Transactions.Picking || this.session.Transaction.Transaction == Vallalor.Babel.Transaction.Transactions.LoadVehicle)
                                {
                                    if (containers.ContainsKey(deliveryItemContent.CONTAINERID))
                                    {
                                        deliveryItem.AddPickedContainer(containers[deliveryItemContent.CONTAINERID]);
                                    }
                                }
                                break;
                            }
                        }
                        break;
                    }
                }
            }

            // Set delivery item mass product
            foreach (var deliveryItem_massProduct in deliveryItemMassProducts)
            {
                // Mass product rows are routed the same way as container rows. They attach to the
                // first matching item of the first matching delivery, and only in Picking or
                // LoadVehicle.
                foreach (var delivery in shipmentBO.Deliveries)
                {
                    if (delivery.Number.Equals(deliveryItem_massProduct.DELIVERY_NUMBER))
                    {
                        foreach (DeliveryItem deliveryItem in delivery.Items)
                        {
                            if (deliveryItem.ItemNumber.Equals(deliveryItem_massProduct.ITEM_NUMBER))
                            {
                                if (this.session.Transaction.Transaction == Vallalor.Babel.Transaction.Transactions.Picking || this.session.Transaction.Transaction == Vallalor.Babel.Transaction.Transactions.LoadVehicle)
                                {
                                    var massProduct = new MassProduct(deliveryItem.Product, deliveryItem_massProduct);
                                    deliveryItem.AddPickedUntracked(massProduct);
                                }
                                break;
                            }
                        }
                        break;
                    }
                }
            }


            foreach (var item in offlineContainer)
            {
                // Offline containers take the user's company code. A container whose product
                // cannot be initialised is skipped.
                OfflineContainer container = new OfflineContainer(item, this.session.User.CompanyCode);

                try
                {
                    BabelSessionServiceUtil.InitProduct(container, this.session, this.persistenceConnection, this.logger);
                }
                catch (ProductNotFoundException)
                {
                    continue;
                }
                // Default: Assign them to the shipto-customer
                foreach (var delivery in shipmentBO.Deliveries)
                {
                    // Each container goes to the first delivery that fits, and one that fits none
                    // is attached nowhere. A stock delivery (IsStock or IsStockCC) fits when its
                    // first item's receiving plant equals the container's plant, so a stock
                    // delivery without items never fits. Any other delivery fits when its
                    // ShipToParty equals the container's LockNumber.
                    if (delivery.IsStock || delivery.IsStockCC)
                    {
                        if (delivery.Items.Count > 0 && ((DeliveryItem)delivery.Items[0]).ReceivingPlant.Equals(container.Plant))
                        {
                            container.SoldToParty = delivery.ShipToCustomer.KunNr;
                            delivery.ShipToCustomer.OfflineContainer.Add(container);
                            break;
                        }
                    }
                    else
                    {
                        if (delivery.ShipToParty.Equals(container.LockNumber))
                        {
                            container.SoldToParty = delivery.ShipToCustomer.KunNr;
                            delivery.ShipToCustomer.OfflineContainer.Add(container);
                            break;
                        }
                    }
                }
            }

            // The alert appears only when the user parameter is active and at least one material
            // was unprocessable. It lists those materials together with the hardware data looked
            // up for them.
            if (this.session.User.ParameterActive("ALERT_ITEM_MATERIAL_ERROR") &&
                unprocessableMat.Count > 0)
            {
                var hardware = GetHardware(unprocessableMat);
                // The dialog task is waited for synchronously, inside this async method, before
                // the shipment is returned.
                BabelSessionServiceUtil.DisplayUnprocessableMaterials(unprocessableMat, hardware, dialogService).GetAwaiter().GetResult();
            }

            this.logger.Debug(this, "End:   Init shipment");

            return shipmentBO;
        }

        /// Method <see cref="IBabelSessionService.GetDelivery(string, string, bool)"/>
        public Delivery GetDelivery(string number, string knownContainersFlag,
                                    bool supressErrors)
        {
            // Uses the same empty-table pattern as GetShipment, plus barcodesSavedForOrder. This
            // read has no shipment return table.
            ZMCT_BUNDLEDATA[] bundles = new ZMCT_BUNDLEDATA[0];
            ZMCT_S_CHECKRESULT[] results = new ZMCT_S_CHECKRESULT[0];
            ZMCT_S_CONCONTENT_BC[] contentBc = new ZMCT_S_CONCONTENT_BC[0];
            ZMCT_CONTAINDATA[] containerData = new ZMCT_CONTAINDATA[0];
            ZMCT_CYLINDDATA[] cylinder = new ZMCT_CYLINDDATA[0];
            ZMCT_ICEBINDATA[] iceBins = new ZMCT_ICEBINDATA[0];
            ZMCT_PALLETDATA[] pallets = new ZMCT_PALLETDATA[0];
            ZMCT_S_DELIVERY[] deliveries = new ZMCT_S_DELIVERY[0];
            ZMCT_S_DELIVERYITEM[]? deliveryItems = new ZMCT_S_DELIVERYITEM[0];
            ZMCT_S_OFFLINE_CONTAINER[] offlineContainer = new ZMCT_S_OFFLINE_CONTAINER[0];
            ZMCT_S_DELIVERYITEM_CON_ID[] deliveryItemContents =
                new ZMCT_S_DELIVERYITEM_CON_ID[0];
            ZMCT_S_DELIVERYITEM_MASSPROD[] deliveryItemMassProducts =
                new ZMCT_S_DELIVERYITEM_MASSPROD[0];
            ZMCT_S_TEXTLINE[] headerTexts = new ZMCT_S_TEXTLINE[0];
            ZMCT_S_CONT_IDENTIFICATION[] barcodesSavedForOrder =
                new ZMCT_S_CONT_IDENTIFICATION[0];

            BAPIRET2[] containerReturns = new BAPIRET2[0];
            BAPIRET2[] deliveryReturns = new BAPIRET2[0];

            List<string> unprocessableMat = new List<string>();

            string shipmentNumber;
            List<DeliveryHeaderTextLine> headerTexts_list = new List<DeliveryHeaderTextLine>();

            try
            {
                // The second argument is "X" for Unloading, SortingArea and SortingAreaEmpties.
                // knownContainersFlag is sent only in LoadVehicle; other transactions send an
                // empty string. The service's string result is the shipment number, paired with an
                // empty return list.
                WasCallResult<string> result = this.WasCall("Z_MCT_SOAP_GET_DELIVERY (number " + number + ")", () =>
                {
                    return (sapWasGetService.GetDelivery(number,
                                                            this.Session.Transaction.Transaction.Equals(Vallalor.Babel.Transaction.Transactions.Unloading) || this.Session.Transaction.Transaction.Equals(Vallalor.Babel.Transaction.Transactions.SortingArea) || this.Session.Transaction.Transaction.Equals(Vallalor.Babel.Transaction.Transactions.SortingAreaEmpties) ? "X" : string.Empty, // Delivery has to be queryOnly for Unloading (check is done on SAP)
                                                            this.session.Transaction.Transaction.Equals(Vallalor.Babel.Transaction.Transactions.LoadVehicle) ? knownContainersFlag : string.Empty,
                                                            this.session.SessionId,
                                                            ref barcodesSavedForOrder, ref bundles,
                                                            ref results, ref contentBc,
                                                            ref containerData, ref containerReturns,
                                                            ref cylinder, ref deliveries,
                                                            ref deliveryItems,
                                                            ref deliveryItemContents,
                                                            ref deliveryItemMassProducts,
                                                            ref deliveryReturns,
                                                            ref headerTexts, ref iceBins,
                                                            ref offlineContainer,
                                                            ref pallets), new BAPIRET2[0]);
                }, true, false, _ => false);

                // If the wrapped call does not succeed, the read ends with null.
                if (!result.Success)
                {
                    return null;
                }

                // A null shipment number becomes an empty string, so ShipmentNumber is never set
                // to null here.
                shipmentNumber = result.Value ?? string.Empty;
            }
            catch (WasConnectionErrorException)
            {
                return null;
            }

            // Delivery messages are shown unless supressErrors is set, and HandleBrokenSession
            // decides from the first message whether to go on. Container messages are looked at
            // only when there are no delivery messages. Unlike in GetShipment, they only produce a
            // dialog and never stop the read.
            if (deliveryReturns.Length != 0)
            {
                if (!supressErrors)
                {
                    this.dialogService.QueueDialog(IDialogService.DialogType.Error, null,
                                   StringUtil.FormatMessages(deliveryReturns), null).GetAwaiter().GetResult();
                }
                if (!BabelSessionServiceUtil.HandleBrokenSession(
                               new ReturnParam(deliveryReturns[0], this.manager),
                               this.session.SessionId, this.logger, this.navigator))
                {
                    return null;
                }
            }
            else if (containerReturns.Length != 0 && !supressErrors)
            {
                this.dialogService.QueueDialog(IDialogService.DialogType.Error, null,
                               StringUtil.FormatMessages(containerReturns), null).GetAwaiter().GetResult();
            }

            // Only the first delivery row is used. With none, the read returns null.
            if (deliveries.Length == 0)
            {
                return null;
            }

            this.logger.Debug(this, "Start: Init delivery");

            Delivery deliveryBO = new Delivery(deliveries[0]);
            deliveryBO.ShipmentNumber = shipmentNumber;

            if (deliveryItems.Length == 0)
            {
                this.logger.Debug(this, "Empty delivery item structure!");
            }
            foreach (var deliveryItem in deliveryItems)
            {
                // The order number is filled from the VGBEL of the first item while it is still
                // empty.
                if (deliveryBO.OrderNumber == String.Empty)
                {
                    deliveryBO.OrderNumber = deliveryItem.VGBEL;
                }
                var bo = new DeliveryItem(deliveryItem);
                // If the product lookup fails, the item is dropped. A non-empty material number
                // not seen before is recorded for the alert. An empty or repeated material number
                // is only logged, as already known, and is never reported.
                bo.Product = this.GetProduct(bo.MatNr);
                if (bo.Product != null)
                {
                    bo.QuantityActual = 0;
                    deliveryBO.Items.Add(bo);
                }
                else if (!bo.MatNr.Equals(string.Empty) && !unprocessableMat.Contains(bo.MatNr))
                {
                    unprocessableMat.Add(bo.MatNr);
                    this.logger.Debug(this, "Deliveryitem not assigned to delivery because of unprocessable material");
                    this.LogDeliveryItem(deliveryItem);
                }
                else
                {
                    this.logger.Debug(this, "Deliveryitem not assigned to delivery because of (already known) unprocessable material");
                    this.LogDeliveryItem(deliveryItem);
                }
            }

            Dictionary<string, IContainer> containers = null;
            try
            {
                // The container lookup by id must exist before the items can be linked to their
                // picked containers.
                containers = this.InitContainer(ref bundles, ref contentBc, ref containerData,
                                                ref cylinder, ref iceBins, ref pallets, ref results);
            }
            catch (ProductNotFoundException ex)
            {
                // A container whose material has no product ends the read with null after the
                // error is queued.
                this.dialogService.QueueDialog(IDialogService.DialogType.Error, null, string.Format(this.manager.GetString("ERROR_NO_PRODUCT_FOR_CONTAINER"), ex.MatNr, ex.Barcode));
                return null;
            }

            // Each accepted item collects the containers and mass products whose ITEM_NUMBER
            // matches its own. All rows belong to this one delivery, and unlike in GetShipment
            // there is no transaction check.
            foreach (DeliveryItem deliveryItem in deliveryBO.Items)
            {

                foreach (ZMCT_S_DELIVERYITEM_CON_ID deliveryItemContent in deliveryItemContents)
                {
                    if (deliveryItemContent.ITEM_NUMBER.Equals(deliveryItem.ItemNumber) &&
                        containers.ContainsKey(deliveryItemContent.CONTAINERID))
                    {
                        // A container that is already picked throws
                        // ContainerAlreadyPickedException. The exception is ignored, so a
                        // duplicate row does not abort the read.
                        try
                        {
                            deliveryItem.AddPickedContainer(containers[deliveryItemContent.CONTAINERID]);
                        }
                        catch (ContainerAlreadyPickedException) { }
                    }
                }

                foreach (ZMCT_S_DELIVERYITEM_MASSPROD deliveryItem_massProduct in deliveryItemMassProducts)
                {
                    if (deliveryItem_massProduct.ITEM_NUMBER.Equals(deliveryItem.ItemNumber))
                    {
                        deliveryItem.AddPickedUntracked(new MassProduct(deliveryItem.Product,
                                                                               deliveryItem_massProduct));
                    }
                }
            }

            // The count is taken from deliveryItemContents. Saved barcodes are applied only when
            // there are no item-container rows and at least one container was built. For example,
            // with 0 rows and 3 containers SetBarcodesSavedForOrder runs; with 2 rows it does not.
            int barcodesSavedForOrderLength = deliveryItemContents.Length;
            if (barcodesSavedForOrderLength.Equals(0) && containers.Count > 0)
            {
                deliveryBO.SetBarcodesSavedForOrder(containers, barcodesSavedForOrder);
            }

            try
            {
                // Here the customer and storage location data are loaded after the items. Any
                // exception ends the read with null.
                this.InitCustomer(deliveryBO);
                deliveryBO.StLocDeterminator = this.GetStLocData(deliveryBO);
            }
            catch (Exception)
            {
                return null;
            }

            // The header text is built from all returned lines and kept only if there is at least
            // one line.
            headerTexts_list = this.InitDeliveryHeaderTextLines(headerTexts);
            if (headerTexts_list.Count() > 0) { deliveryBO.HeaderText = new DeliveryHeaderText(headerTexts_list, deliveryBO.Number); }

            this.logger.Debug(this, "Start: Init product for offlinecontainer");
            foreach (var item in offlineContainer)
            {
                // A missing user ends the read with null, because each container needs the user's
                // company code.
                if (session.User == null)
                {
                    return null;
                }
                OfflineContainer container = new OfflineContainer(item, session.User.CompanyCode);

                try
                {
                    BabelSessionServiceUtil.InitProduct(container, this.session, this.persistenceConnection, this.logger);
                }
                catch (ProductNotFoundException)
                {
                    continue;
                }
                // Each offline container is locked to the ship-to customer's number and added to
                // that customer's list, if the list exists.
                container.LockNumber = deliveryBO.ShipToCustomer.KunNr;
                deliveryBO.ShipToCustomer.OfflineContainer?.Add(container);
            }
            this.logger.Debug(this, "End:   Init product for offlinecontainer");

            // Repeats the user check for the case where no offline containers came back and the
            // loop never ran, because the parameter check below needs the user.
            if (session.User == null)
            {
                return null;
            }

            // The same material alert as in GetShipment, also waited for synchronously.
            if (this.session.User.ParameterActive("ALERT_ITEM_MATERIAL_ERROR") &&
                unprocessableMat.Count > 0)
            {
                var hardware = GetHardware(unprocessableMat);
                BabelSessionServiceUtil.DisplayUnprocessableMaterials(unprocessableMat, hardware, this.dialogService).GetAwaiter().GetResult();
            }

            this.logger.Debug(this, "End:   Init delivery");
            return deliveryBO;
        }

        /// Method <see cref="IBabelSessionService.GetCustomer(string, string, string)"/>
        public Customer GetCustomer(string customerNumber, string spart, string lfArt)
        {
            var customerData = new ZMCT_S_CUSTOMERDATA[0];
            var customerContacts = new ZMCT_S_CUSTOMER_CONTACT[0];
            var customerKdMats = new ZMCT_S_CUSTOMER_KDMAT[0];
            var rets = new BAPIRET2[0];

            try
            {
                // The lambda always reports success with no messages, so SAP messages arrive only
                // in rets.
                var result = this.WasCall("Z_MCT_SOAP_GET_CUSTOMER", () =>
                {
                    sapWasGetService.GetCustomer(customerNumber, lfArt, this.session.SessionId,
                                                   spart, ref customerData, ref customerContacts, ref customerKdMats, ref rets);
                    return (0, new BAPIRET2[0]);
                }, false, false, _ => false);

                // A captured exception is logged, shown in a dialog and turned into
                // WasConnectionErrorException. The catch below throws a new one, so callers get
                // WasConnectionErrorException both here and when WasCall itself raises it. Unlike
                // the other reads, this method never returns null for connection problems.
                if (result.ExceptionField != null)
                {
                    this.logger.Debug(this, "Exception: Z_MCT_SOAP_GET_CUSTOMER", result.ExceptionField);
                    this.dialogService.QueueDialog(IDialogService.DialogType.Error, null,
                               result.ExceptionField.Message, null).GetAwaiter().GetResult();
                    throw new WasConnectionErrorException();
                }
            }
            catch (WasConnectionErrorException)
            {
                throw new WasConnectionErrorException();
            }

            // Any return message is always shown. If HandleBrokenSession returns false the method
            // gives null; otherwise it throws InvalidCustomerNumberException. A customer is
            // therefore built only when rets is empty.
            if (rets.Length != 0)
            {
                this.dialogService.QueueDialog(IDialogService.DialogType.Error, null,
                               StringUtil.FormatMessages(rets), null).GetAwaiter().GetResult();

                if (!BabelSessionServiceUtil.HandleBrokenSession(
                            new ReturnParam(rets[0], this.manager),
                            this.session.SessionId, this.logger, this.navigator))
                {
                    return null;
                }

                throw new InvalidCustomerNumberException(string.Empty);
            }

            // Only the first customer data row is used, and the dialog service is passed on to the
            // Customer.
            Customer customerBO = new Customer(customerData[0], this.dialogService);
            foreach (var customerContact in customerContacts)
            {
                // Contacts are filtered by spart. For example, with spart "01", a contact with
                // SPART "01" is added, while one with "02" or null is skipped. A null or empty
                // spart adds every contact.
                if ((customerContact.SPART != null &&
                     customerContact.SPART.Equals(spart)) ||
                    string.IsNullOrEmpty(spart))
                {
                    customerBO.AddContact(new CustomerContact(customerContact));
                }
            }

            foreach (var customerKdMat in customerKdMats)
            {
                // Each customer material is attached to the contact that GetContact returns for
                // "WE" and the row's KUNN2. If no such contact is found, the material is dropped.
                CustomerContact? customerContact =
                    customerBO.GetContact("WE", customerKdMat.KUNN2);
                if (customerContact != null)
                {
                    customerContact.AddCustomerMaterial(new CustomerMaterial(customerKdMat));
                }
            }


            return customerBO;
        }
    }
}
