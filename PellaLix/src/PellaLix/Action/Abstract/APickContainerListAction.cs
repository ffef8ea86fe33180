/*
 * Runs the picking screen for a scanned shipment or delivery: it lists the items to pick, handles
 * container barcode scans and completes or cancels the picking. InitPickables is the central
 * rebuild step. It first adds any pending untracked scan to the deliverable, then picks which
 * deliverable to show, filters its items by the protected status value, and hands them to
 * InitColumnsData. FillProductListAsync then sorts the items and builds the rows on a background
 * thread, and swaps them into ProductList on the main thread. A scan runs OnBarcodeScanned, then
 * OkClicked (the ContainerScanned workflow and validation), then InitContainer (the PickContainer
 * workflow), and ends with another InitPickables. All steps share state through session, mainly
 * ScannedDeliverable, DeliveryToProcess, ScannedContainer and ScannedUntracked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PellaLix.Data.CardView;
using Vallalor.Babel.BO;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Navigation;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using MvvmHelpers;
using Autofac;
using IContainer = Vallalor.Babel.BO.IContainer;
using Vallalor.Babel.BO.Util;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;

namespace PellaLix.Action.Abstract
{
    /// <summary>
    /// Base for picking list views; the status field decides which items are listed and which view
    /// SwitchContainerClicked opens.
    /// </summary>
    public abstract class APickContainerListAction : AContainerAction
    {
        /// <summary>
        /// Compared against each item's Status in InitPickables and InitDeliveryItemList, and
        /// against "02" in SwitchContainerClicked, which calls Equals on it and so needs it to be
        /// non-null.
        /// </summary>
        protected string status;
        /// <summary>
        /// Reentrancy flag for OkClicked, 0 when idle and 1 while a scan is processed; an int
        /// because Interlocked.Exchange has no bool overload.
        /// </summary>
        private int isOkRunning;

        private IUIDispatcherService uIDispatcherService;
        /// <summary>
        /// Registry for the refresh callback that NavigateToGlEnterQuantityView hands to the
        /// quantity view.
        /// </summary>
        private readonly ICallbackRegistry callback;

        private string okButtonText;
        private string continuousScanLabel;
        private string barcodeLabelText;
        private string completeButtonText;
        private string headerTextButtonText;

        private string scannedBarcode;
        private bool headerTextEnabled;
        private string deliverableLabel;
        private string deliverableValue;
        private bool isHandlerPickablesActive;
        /// <summary>
        /// Created up front so bindings never see null; FillProductListAsync keeps this instance
        /// and refills it with ReplaceRange.
        /// </summary>
        private ObservableRangeCollection<ProductList> productList = new ObservableRangeCollection<ProductList>();
        String scannedQuantityValueLabelText;
        private string scanButtonText;

        protected APickContainerListAction(Vallalor.Babel.Interface.IHardwareType hardwareType, IUIDispatcherService uIDispatcherService, Data.Objects.ActionConfig actionConfig, ICallbackRegistry callback) : base(hardwareType, actionConfig)
        {
            this.uIDispatcherService = uIDispatcherService;
            this.callback = callback;
        }

        protected override bool EnableScanning => true;

        /// <summary>
        /// Clears any container type chosen earlier and loads the localized labels; SetActionText
        /// reads Deliverable, so a deliverable must already be in session.
        /// </summary>
        public override void Perform()
        {
            session.SelectedContainerType = Vallalor.Babel.BO.ContainerType.None;

            OkButtonText = manager.GetString("OK");
            ContinuousScanLabel = manager.GetString("CAMERA_SCANNER_CONTINUOUS");
            BarcodeLabelText = manager.GetString("BARCODE");
            CompleteButtonText = manager.GetString("COMPLETE");
            HeaderTextButtonText = manager.GetString("DELIVERY_HEADER_TEXT");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");

            SetActionText();
        }

        /// <summary>
        /// The rebuild runs synchronously; awaiting the completed task only satisfies the async
        /// signature.
        /// </summary>
        protected override async Task TasksOnInitialization()
        {
            InitPickables();
            await Task.CompletedTask;
        }

        /// <summary>
        /// Only copies the tapped material number into the bound barcode field; nothing is
        /// processed until OkClicked runs.
        /// </summary>
        public void ColumnClick(string selectedMaterialNumber)
        {
            ScannedBarcode = selectedMaterialNumber;
        }


        /// <summary>
        /// Declared async void, so callers such as InitPickables return before the list is filled.
        /// If no picking list config exists, the method returns early and the previous rows stay on
        /// screen.
        /// </summary>
        protected virtual async void InitColumnsData(List<IProductItem> productItems)
        {
            if (session.User != null)
            {
                IsHandlerPickablesActive = session.User.ParameterActive("MATNR_FROM_PRODUCTLIST");
            }

            // session.User is dereferenced here even when the check above skipped it.
            var plc = session.User.GetProductListConfig(ProductListTransaction.Picking);

            if (plc is null)
                return;

            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                await FillProductListAsync(productItems, plc);
            });
        }

        /// <summary>
        /// Builds all rows off the UI thread and publishes them in one step. The
        /// Progress&lt;int&gt; is created before Task.Run, so its callbacks run on the
        /// synchronization context current at that point, if there is one.
        /// </summary>
        private async Task FillProductListAsync(List<IProductItem> productItems, ProductListConfig plc)
        {
            // Fortschritt berechnen / melden
            IProgress<int> progress = new Progress<int>(pct =>
            {
                dialog.UpdateSpinnerMessage($"{pct} %");
            });
            progress.Report(0);

            var result = await Task.Run(() => {
                var total = productItems.Count;
                var lastReportedPct = -1;
                var localResult = new List<ProductList>();

                // Sorting happens in place on the caller's list, using the comparer chosen by the
                // config's sorting type; with no comparer the original order is kept.
                var comparer = ProductItemComparerFactory.GetComparer(plc.SortingTypeInt);
                if (comparer != null)
                    productItems.Sort(comparer);
                

                for (int i = 0; i < total; i++)
                {
                    var item = productItems[i];
                    // Items for which CreateProductListEntry returns null are dropped and get no
                    // row.
                    var entry = CreateProductListEntry(item, plc);
                    if (entry != null)
                        localResult.Add(entry);

                    // Integer percentage after each item. With 3 items the values are 33, 66 and
                    // 100. An empty list never enters the loop, so there is no division by zero.
                    var pct = (i + 1) * 100 / total;
                    // Reports only when the whole percentage changes. With 1000 items that gives
                    // at most 101 updates (0 to 100) instead of 1000.
                    if (pct != lastReportedPct)
                    {
                        lastReportedPct = pct;
                        progress.Report(pct);
                    }
                }

                return localResult;
            }).ConfigureAwait(false);

            // After ConfigureAwait(false) the method may continue on a pool thread, which is why
            // the collection update below goes through the dispatcher.
            var buffer = result;

            // am Ende 100% anzeigen
            progress.Report(100);

            await uIDispatcherService.BeginInvokeOnMainThreadAsync(() =>
            {
                ProductList.ReplaceRange(buffer); // 1x NotifyCollectionChanged
                return Task.CompletedTask;
            });

        }


        /// <summary>
        /// Builds one row for an item, or returns null when ProductListUtil gives no headline for
        /// the description column. The description and material columns use fixed values (1 and
        /// 66). All other columns take their value from the picking config.
        /// </summary>
        public virtual ProductList CreateProductListEntry(IProductItem item, ProductListConfig plc)
        {
            var headline = ProductListUtil.AddToGroupedHeaders(new ProductListColumn<object>(ProductListColumnType.Description, 1, item.DisplayedDescription, manager.GetString("PRODUCT")));

            if(headline is null)
                return null;

            var entry = new ProductList
            {
                Headline = headline.Value,
                IsCustomerOwned = item.IsCustomerOwned,
                Actual = item.DisplayedQuantityActual,
                Ordered = item.DisplayedQuantityOrdered,
                DisplayType = item.DisplayType,
                IsError = item.IsError
            };

            ProductListUtil.AddToggleHeaderIfExists(entry, new ProductListColumn<object>(ProductListColumnType.MaterialNumber, 66, item.DisplayedMaterialNumber, manager.GetString("MATERIAL")));
            ProductListUtil.AddToggleHeaderIfExists(entry, new ProductListColumn<object>(ProductListColumnType.Status, plc.Status, item.DisplayedStatus, manager.GetString("STATUS")));
            // The two quantity columns pass two extra true flags to AddToggleHeaderIfExists,
            // unlike the other columns.
            ProductListUtil.AddToggleHeaderIfExists(entry, new ProductListColumn<object>(ProductListColumnType.ActualQuantity, plc.QuantityActual, item.DisplayedQuantityActual, manager.GetString("PICKED")), true, true);
            ProductListUtil.AddToggleHeaderIfExists(entry, new ProductListColumn<object>(ProductListColumnType.OrderedQuantity, plc.QuantityOrdered, item.DisplayedQuantityOrdered, manager.GetString("REQUIRED")), true, true);
            ProductListUtil.AddToggleHeaderIfExists(entry, new ProductListColumn<object>(ProductListColumnType.Volume, plc.Volume, item.DisplayedVolume, manager.GetString("DELIVERYDETAILS_LABEL_SIZE")));
            ProductListUtil.AddToggleHeaderIfExists(entry, new ProductListColumn<object>(ProductListColumnType.VolumeUnit, plc.VolumeUnit, item.DisplayedVolumeUnit, manager.GetString("LABEL_UNIT")));
            ProductListUtil.AddToggleHeaderIfExists(entry, new ProductListColumn<object>(ProductListColumnType.ItemType, plc.ItemType, item.DisplayedItemType, manager.GetString("ITEM_TYPE")));
            ProductListUtil.AddToggleHeaderIfExists(entry, new ProductListColumn<object>(ProductListColumnType.StockType, plc.StockType, item.DisplayedStockType, manager.GetString("STOCK_TYPE")));
            ProductListUtil.AddToggleHeaderIfExists(entry, new ProductListColumn<object>(ProductListColumnType.StorageLocation, plc.StorageLocation, item.DisplayedStorageLocation, manager.GetString("STORAGE_LOCATION")));
            ProductListUtil.AddToggleHeaderIfExists(entry, new ProductListColumn<object>(ProductListColumnType.SalesOrder, plc.StorageLocation, item.DisplayedSalesOrder, manager.GetString("OBJECT_SD_ORDER")));
            ProductListUtil.AddToggleHeaderIfExists(entry, new ProductListColumn<object>(ProductListColumnType.SalesOrderItem, plc.StorageLocation, item.DisplayedSalesOrderItem, manager.GetString("OBJECT_SD_ORDER_ITEM")));


            return entry;
        }

        /// <summary>
        /// Rebuilds the list from session state. It runs after initialization, after every handled
        /// or failed scan, and after completing a delivery of a shipment.
        /// </summary>
        private void InitPickables()
        {
            // Runs first, so a pending untracked scan is already in the deliverable before its
            // items are read.
            HandleMassProducts();

            // For a shipment, the next unprocessed delivery is chosen once; while
            // DeliveryToProcess is set, later rebuilds keep showing that delivery's items.
            if (session.ScannedDeliverable is Shipment)
            {
                var shipment = session.ScannedDeliverable as Shipment;

                if (session.DeliveryToProcess is null)
                {
                    session.DeliveryToProcess = shipment.GetNextDelivery2Process();

                    if (session.DeliveryToProcess != null)
                    {
                        // The already-picked prompt and the header text appear only when a new
                        // delivery is chosen, not on every rebuild.
                        if (session.DeliveryToProcess.IsPicked)
                        {
                            ShowAlreadyPickedDialog(session.DeliveryToProcess);
                        }

                        ShowDeliveryHeaderText();
                    }
                }

                // Still null means GetNextDelivery2Process found none, so the shipment's own item
                // collection is listed instead.
                if (session.DeliveryToProcess is null)
                {
                    var columnsData = new List<IProductItem>();

                    // PickingProcess makes sure the already-picked prompt for the shipment shows
                    // only once, not on each rebuild.
                    if (shipment.IsPicked && !shipment.PickingProcess)
                    {
                        shipment.PickingProcess = true;
                        ShowAlreadyPickedDialog(shipment);
                    }

                    // Each entry value is cast to QuantityCacheItem. The status comes from the
                    // product master when GetProduct finds the material, and otherwise from the
                    // cached item.
                    foreach (DictionaryEntry entry in ((Shipment)session.ScannedDeliverable).ItemCollection.Items)
                    {
                        var entryValue = entry.Value as QuantityCacheItem;
                        var product = sessionService.GetProduct(entryValue.MatNr);
                        var itemStatus = product != null ? new Status(product) : entryValue.Status;
                        if (itemStatus.Equals(status))
                        {
                            // Only tracked or untracked products, or materials with no known
                            // product, are listed.
                            if (product is null || product.IsTracked || product.IsUntracked)
                            {
                                columnsData.Add(entryValue);
                            }
                        }
                    }
                    InitColumnsData(columnsData);
                }
                else
                {
                    InitDeliveryItemList(session.DeliveryToProcess.Items);
                }
            }
            else if (session.ScannedDeliverable is Delivery)
            {
                // PickingProcess is set to true after the list is built. Later rebuilds of the
                // same delivery therefore skip the already-picked prompt and the header text.
                if (!(session.ScannedDeliverable as Delivery).PickingProcess)
                {
                    if ((session.ScannedDeliverable as Delivery).IsPicked)
                    {
                        ShowAlreadyPickedDialog(session.ScannedDeliverable);
                    }

                    ShowDeliveryHeaderText();
                }

                InitDeliveryItemList(((Delivery)session.ScannedDeliverable).Items);
                (session.ScannedDeliverable as Delivery).PickingProcess = true;
              
            }

            // Called again because Deliverable may have switched to another delivery of the
            // shipment above.
            SetActionText();
            HeaderTextEnabled = IsDeliveryHeaderTextAvailable;
        }

       


        /// <summary>
        /// Adds a pending untracked (mass) product scan to the current delivery, or to the scanned
        /// deliverable. Full or Ersa products pass "02" to the command and all others pass "01".
        /// </summary>
        private void HandleMassProducts()
        {
            if(session.ScannedUntracked != null)
            {
                try
                {
                    var deliverable = session.DeliveryToProcess ?? session.ScannedDeliverable;

                    IWorkflowController workflow = new WorkflowController(new Vallalor.Babel.Workflow.Command.AddUntracked2Deliverable(new Vallalor.Babel.Workflow.Operation.AddUntracked2DeliverableOperation(dialog, session, sessionService, manager), deliverable, session.ScannedUntracked, session.ScannedUntracked.Product.IsFull || session.ScannedUntracked.Product.IsErsa ? "02" : "01"));
                    workflow.Process();
                }
                catch (ActionAbortedException) { }
                catch (Exception ex) { log.Error(this, "APickContainerListAction - HandleMassProducts", ex); }
            }
        }

        /// <summary>
        /// Empty scans are ignored after the base class has handled them; any other value is
        /// processed exactly like a manual OK.
        /// </summary>
        protected override void OnBarcodeScanned(String barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);

            if (String.IsNullOrEmpty(barcodeAsString))
                return;

            OkClicked(barcodeAsString);
        }

        /// <summary>
        /// If a scan is already being processed, the Interlocked exchange returns 1 and this call
        /// drops its barcode. The finally block opens the gate again whatever the outcome.
        /// </summary>
        public async void OkClicked(string barcodeAsString)
        {
            if (Interlocked.Exchange(ref isOkRunning, 1) == 1)
                return;

            try
            {
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    try
                    {
                        var operation = new ContainerScannedOperation(manager, dialog, session, sessionService);
                        // The final argument is true when the user parameter
                        // ALLOW_UNTRACKED_TRACKED_EMPTY returns any non-empty value.
                        IWorkflowController workflow = new WorkflowController(new Vallalor.Babel.Workflow.Command.ContainerScanned(operation, barcodeAsString, Vallalor.Babel.BO.ContainerType.None, String.Empty, false, !session.User.GetParameterValue("ALLOW_UNTRACKED_TRACKED_EMPTY").Equals(string.Empty)));
                        // Cleared before Process, so the input field is empty even if the workflow
                        // throws.
                        ScannedBarcode = string.Empty;
                        workflow.Process();
                    }
                    catch (EmptyBarcodeException)
                    {
                        InitPickables();
                        return;
                    }
                    catch (WasConnectionErrorException)
                    {
                        InitPickables();
                        return;
                    }
                    catch (NoContainerFoundException)
                    {
                        // HandleNoContainerFound gets the first chance to deal with the unknown
                        // barcode; the list is rebuilt only when it returns false.
                        if (!HandleNoContainerFound(barcodeAsString))
                            InitPickables();
                        return;
                    }
                    catch
                    {
                        InitPickables();
                        return;
                    }

                    // A successful workflow leaves its result in session, either as a container or
                    // as an untracked product.
                    var container = session.ScannedContainer;
                    if (container != null)
                    {
                        if (container.StockType.Equals("2"))
                        {
                            bool validated = false;

                            // A container with stock type "2" is accepted only for a delivery that
                            // is stock, stock CC or component. It is rejected when no delivery is
                            // being processed or the delivery is none of these.
                            if (session.DeliveryToProcess is null)
                                validated = true;
                            else if (!session.DeliveryToProcess.IsStock && !session.DeliveryToProcess.IsStockCC && !session.DeliveryToProcess.IsComponent)
                                validated = true;

                            if (validated)
                            {
                                dialog.QueueDialog(IDialogService.DialogType.SYMBOL_INFO, message: manager.GetString("ERROR_CONTAINER_NEEDS_QUALITIY_INSPECTION")).GetAwaiter().GetResult(); // Damaged goods do not pass validation
                                InitPickables();
                                return;
                            }
                        }

                        // Validation errors go to ErrorsHandled for the current deliverable. False
                        // rebuilds the list and drops the container. GotoMdmException leaves
                        // without a rebuild.
                        var containerValidator = ValidatorFactory.instance.GetValidator(container);
                        containerValidator.Validate(Transactions.Picking);
                        if (containerValidator.HasErrors)
                        {
                            try
                            {
                                var deliverable = session.DeliveryToProcess ?? session.ScannedDeliverable;
                                if (!await ErrorsHandled(deliverable, containerValidator.Errors, Transactions.Picking, container))
                                {
                                    InitPickables();
                                    return;
                                }
                            }
                            catch (GotoMdmException)
                            {
                                return;
                            }
                        }
                        // Only a container that passed both checks reaches the picking workflow.
                        InitContainer(container);
                    }
                    else if (session.ScannedUntracked != null)
                    {
                        // An untracked product needs a quantity, which is entered on a separate
                        // view; that view's callback rebuilds this list.
                        await NavigateToGlEnterQuantityView();
                    }

                    await Task.CompletedTask;
                }, timeoutMilliseconds: 360000);
            }
            finally
            {
                Interlocked.Exchange(ref isOkRunning, 0);
                ScannedBarcode = string.Empty;
            }
        }


        /// <summary>
        /// Reports the picking to the backend when the user holds the CompletePicking transaction
        /// (online); offline it only warns that nothing was saved. Completing one delivery of a
        /// shipment stays on this screen and moves on to the next delivery. Any other completion
        /// clears DeliveryToProcess and steps back.
        /// </summary>
        protected async void CompleteClicked()
        {
            bool online = session.User.Credentials.IsValidTransaction(Transactions.CompletePicking);

            if (session.ScannedDeliverable is Shipment)
            {          
                if(session.DeliveryToProcess is null)
                {
                    // When a whole shipment is completed online and PickShipment fails, the list
                    // is rebuilt and the user stays here.
                    if (online && !sessionService.PickShipment((Shipment)session.ScannedDeliverable))
                    {
                        InitPickables();
                        return;
                    }
                }
                else
                {
                    // Offline, the delivery is still marked picked locally and added to
                    // ProcessedDeliveries. An online failure leaves the delivery selected and the
                    // list unchanged.
                    if ((online && sessionService.PickDelivery(session.DeliveryToProcess)) || !online)
                    {
                        session.DeliveryToProcess.SetPicked();
                            (session.ScannedDeliverable as Shipment).ProcessedDeliveries.Add(session.DeliveryToProcess);
                        // Clearing the delivery lets InitPickables choose the next unprocessed
                        // delivery of the shipment.
                        session.DeliveryToProcess = null;
                        InitPickables();
                    }
                    if (!online)
                        dialog.QueueDialog(IDialogService.DialogType.SYMBOL_WARNING, message: manager.GetString("WARNING_PICKING_NOT_SAVED")).GetAwaiter().GetResult();
                    return;
                }
            }
            else if (session.ScannedDeliverable is Delivery)
            {
                if (online && !sessionService.PickDelivery((Delivery)session.ScannedDeliverable))
                {
                    InitPickables();
                    return;
                }
            }
            if (!online)
                dialog.QueueDialog(IDialogService.DialogType.SYMBOL_WARNING, message: manager.GetString("WARNING_PICKING_NOT_SAVED")).GetAwaiter().GetResult();

            // Reached after a shipment or delivery is completed, whether online or offline.
            session.DeliveryToProcess = null;
            navigator.HistoryStepBack();
            await Task.CompletedTask;
        }


        public void SwitchContainerClicked()
        {
            // Status "02" switches to the empty-container list and any other status to the
            // full-container list.
            if (status.Equals("02"))
                Navigate("pickEmptyContainerListView");
            else
                Navigate("pickFullContainerListView");
        }


        /// <summary>
        /// Runs the PickContainer workflow against DeliveryToProcess when it is set, and otherwise
        /// against the scanned deliverable. Success rebuilds the list, and some outcomes come back
        /// as exceptions that choose the next view.
        /// </summary>
        private void InitContainer(IContainer container)
        {

            try
            {
                var operation = new PickContainerOperation(manager, dialog, session);
                Vallalor.Babel.Workflow.Command.PickContainer pickContainer = null;
                if (session.DeliveryToProcess is null)
                {
                    pickContainer = new Vallalor.Babel.Workflow.Command.PickContainer(operation, session.ScannedDeliverable, container, status, this, false);
                }
                else
                {
                    pickContainer = new Vallalor.Babel.Workflow.Command.PickContainer(operation, session.DeliveryToProcess, container, status, this, false);
                }

                IWorkflowController workflow = new WorkflowController(pickContainer);
                workflow.Process();

                InitPickables();
            }
            catch (PalletisedContainerScannedException ex)
            {
                // Only ReturnCylindersNormally leaves for pallet scanning. A cylinder contributes
                // its pallet and a pallet is used itself; SetMark records the navigation point
                // before leaving.
                if (ex.Result == PalletDialogResult.ReturnCylindersNormally)
                {
                    navigator.SetMark();
                    var pallet = container is Cylinder ? (container as Cylinder).Pallet : container as Pallet;
                    session.Palletisation = new Palletisation(pallet);

                    Navigate("palletScanCylindersView");
                }
                else
                {
                    InitPickables();
                }
            }
            catch (ContainerNotNeededException)
            {
                // The scanned container is not needed for any listed item, so the product is
                // chosen manually; coming back rebuilds the list.
                requiresTasksOnInitialization = true;
                Navigate("pickSelectProductView");
            }
            catch (GotoMdmException)
            {
                return;
            }
            catch (Exception ex)
            {
                log.Error(this, "APickContainerList - InitContainer", ex);
            }
        }

        /// <summary>
        /// Asks whether to cancel. Yes, the first callback, clears DeliveryToProcess and returns
        /// false; No returns true. The result comes only from one of the two callbacks.
        /// </summary>
        public async override Task<bool> CancelClicked()
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

            await dialog.QueueDialog(IDialogService.DialogType.SYMBOL_QUESTION, IDialogService.DialogButtons.YESNO, null, manager.GetString("DIALOG_CANCEL_TRANSACTION"), new Func<Task>[]
            {
                async () => 
                {
                    session.DeliveryToProcess = null;
                    tcs.TrySetResult(false);
                    await Task.CompletedTask;
                },
                async () => 
                {
                    tcs.TrySetResult(true);
                    await Task.CompletedTask;
                }
            });

            return await tcs.Task;
        }


        /// <summary>
        /// Warns that a deliverable is already picked and may reset its picking. A delivery with
        /// nothing picked is skipped, while shipments are always handled. If
        /// ALERT_DELIVERABLE_PICKED is active, the user answers yes or no and the call blocks until
        /// the dialog closes; otherwise the reset happens without asking.
        /// </summary>
        private void ShowAlreadyPickedDialog(IDeliverable deliverable)
        {
            var delivery = deliverable as Delivery;
            if (delivery != null && !delivery.HasAnythingPicked)
                return;


            var message = string.Format(manager.GetString("ERROR_DELIVERY_OR_SHIPMENT_ALREADY_PICKED"), deliverable.Number);
            bool userChoseReset = false;
            if (session.User.ParameterActive("ALERT_DELIVERABLE_PICKED"))
            {
                dialog.QueueDialog(IDialogService.DialogType.SYMBOL_QUESTION, IDialogService.DialogButtons.YESNO, null, message, new Func<Task>[]
                {
                    async () => 
                    {
                        userChoseReset = true;
                        await Task.CompletedTask;
                    },
                    async () => 
                    {
                        userChoseReset = false;
                        await Task.CompletedTask;
                    }
                }).GetAwaiter().GetResult();
            }
            else
            {
                userChoseReset = true;
            }
            if (!userChoseReset)
                return;

            var shipment = deliverable as Shipment;
            if (shipment != null)
            {
                shipment.ClearPicking();
                return;
            }

            var delivery2 = deliverable as Delivery;
            if (delivery2 != null)
            {
                delivery2.ClearPicking();
                return;
            }
        }

        /// <summary>
        /// foreach casts every item explicitly to DeliveryItem, so the list may hold only
        /// DeliveryItems. An item is listed when its status matches, or when its product is neither
        /// full nor empty. Returns, claims and offline or online service products are always left
        /// out.
        /// </summary>
        private void InitDeliveryItemList(List<IItem> items)
        {
            var columnsData = new List<IProductItem>();

            foreach (DeliveryItem item in items)
            {
                var itemStatus = item.Product != null ? new Status(item.Product) : new Status(item.Status);
                if (itemStatus.Equals(status) ||
                    (item.Product != null && !(item.Product.IsFull || item.Product.IsEmpty)))
                {
                    if (!item.IsAnyReturn)
                    {
                        if (!item.IsClaim)
                        {
                            if (item.Product is null || (!item.Product.IsServiceOffline && !item.Product.IsServiceOnline))
                            {
                                columnsData.Add(item);
                            }
                        }
                    }
                }
            }
            InitColumnsData(columnsData);
        }

        /// <summary>
        /// For a shipment the label is "TOUR" plus the number, and otherwise the delivery number
        /// label plus the number. In the shipment branch DeliveryToProcess is null, so
        /// ScannedDeliverable.Number equals Deliverable.Number.
        /// </summary>
        private void SetActionText()
        {
            if (Deliverable is Shipment)
            {
                NavigationActionText = manager.GetString("TOUR") + " " + session.ScannedDeliverable.Number;
                DeliverableLabel = manager.GetString("TOUR");
            }
            else
            {
                NavigationActionText = manager.GetString("DELIVERY_LABEL_DELIVERYNUMBER") + " " + Deliverable.Number;
                DeliverableLabel = manager.GetString("DELIVERY_LABEL_DELIVERYNUMBER");
            }
            DeliverableValue = Deliverable.Number;
        }

        /// <summary>
        /// Shows the header text with the deliverable number appended and blocks until the dialog
        /// closes; empty text shows nothing.
        /// </summary>
        public void ShowDeliveryHeaderText()
        {
            var text = ActualDeliveryHeaderText;
            if (!String.IsNullOrEmpty(text))
            {
                dialog.QueueDialog(IDialogService.DialogType.SYMBOL_INFO, message: text + Deliverable.Number).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Header text in the current UI language, where a culture such as de-DE gives "DE". A
        /// shipment with no current delivery yields an empty string.
        /// </summary>
        protected String ActualDeliveryHeaderText
        {
            get
            {
                var deliverable = session.DeliveryToProcess is null ? session.ScannedDeliverable : session.DeliveryToProcess;
                if (deliverable is Delivery)
                    return (deliverable as Delivery).GetHeaderText(cultureInfo.TwoLetterISOLanguageName.ToUpper());
                return string.Empty;
            }
        }

        /// <summary>
        /// Used to enable the header text button after each rebuild.
        /// </summary>
        protected bool IsDeliveryHeaderTextAvailable
        {
            get
            {
                return !ActualDeliveryHeaderText.Equals(string.Empty);
            }
        }

        /// <summary>
        /// The delivery of the shipment currently being processed, if any, and otherwise the
        /// scanned shipment or delivery.
        /// </summary>
        protected IDeliverable Deliverable
        {
            get
            {
                return session.DeliveryToProcess is null ? session.ScannedDeliverable : session.DeliveryToProcess;
            }
        }

        /// <summary>
        /// Rebuilds the list under a spinner; used by the callback that the quantity view invokes.
        /// </summary>
        public async Task RefreshAsync()
        {
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                InitPickables();
                await Task.CompletedTask;
            });
        }

        public async Task NavigateToGlEnterQuantityView()
        {
            // The weak reference keeps the registry from holding this action alive; if it has
            // already been collected, the callback does nothing.
            var weakThis = new WeakReference<APickContainerListAction>(this);

            var callbackId = callback.Register(() =>
            {
                if (!weakThis.TryGetTarget(out var self)) return;
                // RefreshAsync is started and not awaited, so the callback returns before the
                // rebuild finishes.
                self.RefreshAsync(); 
            });

            // The quantity view receives the callback id as a navigation parameter so it can
            // trigger the refresh.
            await navigator.Call("glEnterQuantityView", new Dictionary<string,object>(){{"callbackId", callbackId} });
        }

        /// <summary>
        /// These label setters raise PropertyChanged on every assignment, even when the value is
        /// the same.
        /// </summary>
        public string OkButtonText
        {
            get { return okButtonText; }
            set
            {
                okButtonText = value;
                OnPropertyChanged("OkButtonText");
            }
        }

        public string ContinuousScanLabel
        {
            get { return continuousScanLabel; }
            set
            {
                continuousScanLabel = value;
                OnPropertyChanged("ContinuousScanLabel");
            }
        }

        public string BarcodeLabelText
        {
            get { return barcodeLabelText; }
            set
            {
                barcodeLabelText = value;
                OnPropertyChanged("BarcodeLabelText");
            }
        }
        public string CompleteButtonText
        {
            get { return completeButtonText; }
            set
            {
                completeButtonText = value;
                OnPropertyChanged("CompleteButtonText");
            }
        }

        public string HeaderTextButtonText
        {
            get { return headerTextButtonText; }
            set
            {
                headerTextButtonText = value;
                OnPropertyChanged("HeaderTextButtonText");
            }
        }
        /// <summary>
        /// SetProperty from MvvmHelpers stores the value and raises PropertyChanged only when the
        /// value actually changes.
        /// </summary>
        public string ScannedBarcode
        {
            get { return scannedBarcode; }
            set
            {
                SetProperty(ref scannedBarcode, value);
            }
        }
        public bool HeaderTextEnabled
        {
            get
            {
                return headerTextEnabled;
            }
            set
            {
                headerTextEnabled = value;
                OnPropertyChanged("HeaderTextEnabled");
            }
        }
        public string DeliverableLabel
        {
            get { return deliverableLabel; }
            set
            {
                deliverableLabel = value;
                OnPropertyChanged("DeliverableLabel");
            }
        }
        public string DeliverableValue
        {
            get { return deliverableValue; }
            set
            {
                deliverableValue = value;
                OnPropertyChanged("DeliverableValue");
            }
        }
        public bool IsHandlerPickablesActive
        {
            get { return isHandlerPickablesActive; }
            set
            {
                isHandlerPickablesActive = value;
                OnPropertyChanged("IsHandlerPickablesActive");
            }
        }
        /// <summary>
        /// Assigning a new collection rebinds the whole list; FillProductListAsync avoids this by
        /// refilling the existing instance.
        /// </summary>
        public ObservableRangeCollection<ProductList> ProductList
        {
            get { return productList; }
            set
            {
                productList = value;
                OnPropertyChanged("ProductList");
            }
        }

        public string ScannedQuantityValueLabelText
        {
            get { return scannedQuantityValueLabelText; }
            set 
            {
                scannedQuantityValueLabelText = value; 
                OnPropertyChanged("ScannedQuantityValueLabelText"); 
            }
        }

        public string ScanButtonText
        {
            get
            {
                return scanButtonText;
            }
            set
            {
                scanButtonText = value;
                OnPropertyChanged("ScanButtonText");
            }
        }
    }
}
