/*
 * Runs the sorting screen, where scanned barcodes are turned into containers and picked into the
 * goods movement held in the session. A barcode goes through ProcessBarcodeAsync to the
 * container-scan workflow. The container is then validated against the sorting transaction and
 * picked, and the card-view product list is rebuilt from the movement's items. The steps share
 * state through the session (ScannedDeliverable, ScannedContainer, ScannedUntracked) and through
 * bindable properties that the view observes. Perform sets the texts and flags before
 * initialization adds any pending untracked item and loads the list, and MovementClicked completes
 * the sorting and steps back.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.CardView;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using IContainer = Vallalor.Babel.BO.IContainer;

namespace PellaLix.Action
{
    /// <summary>
    /// View model for the sorting scan screen, built on the queued container action, which supplies
    /// the scan queue, ProcessScan, UpdateProductList and the queue events used here.
    /// </summary>
    public class SortScanContainersAction : AQueuedContainerAction
    {
        [Inject]
        public SortScanContainersAction(ActionConfig actionConfig, IHardwareType hardwareType,
            IUIDispatcherService dispatcherService)
            : base(hardwareType, actionConfig, dispatcherService)
        {
            // Subscribing in the constructor means every queue-full change, from the first scan
            // on, drives IsQueueProcessing and the list refresh.
            QueueFullChanged += OnQueueFullChangedHandler;
        }

        /// <summary>
        /// Both branches marshal onto the main thread because they change bound properties and the
        /// product list. When the queue stops being full, the list is rebuilt once with
        /// isInitialLoad false, because refreshes after each pick are skipped while the base is
        /// processing the queue.
        /// </summary>
        private async void OnQueueFullChangedHandler(object sender, bool isFull)
        {
            if (isFull)
            {
                await DispatcherService.BeginInvokeOnMainThreadAsync(async () =>
                {
                    IsQueueProcessing = true;
                    // The awaited completed task only gives the async lambda something to await;
                    // the work is the synchronous assignment above.
                    await Task.CompletedTask;
                });
            }
            else
            {
                await DispatcherService.BeginInvokeOnMainThreadAsync(async () =>
                {
                    IsQueueProcessing = false;
                    InitPickables(false);
                    await Task.CompletedTask;
                });
            }
        }

        /// <summary>
        /// Asks the base to run the initialization tasks without a spinner and resets the selected
        /// container type. It then picks the title and action text from the session's transaction:
        /// Sorting keeps the sorting action text, SortingReturnClaims shows the claimed-stock title
        /// with an empty action text, and any other value, including a null transaction, falls to
        /// the scrap-gas title.
        /// </summary>
        public override void Perform()
        {
            requiresTasksOnInitialization = true;
            showSpinnerOnPerformTasksInit = false;

            session.SelectedContainerType = ContainerType.None;
            // Set before the switch because the Sorting and default arms read NavigationActionText
            // back as their action text.
            NavigationActionText = session.SortingTitle;

            (string title, string actionText) = session.Transaction?.Transaction switch
            {
                // Sorting process
                Transactions.Sorting => (manager.GetString("MOVEMENT_TYPE_SORT"), NavigationActionText),

                // Return claims process
                Transactions.SortingReturnClaims => (manager.GetString("TO_CLAIMED_STOCK"), string.Empty),

                // Scrap gas
                _ => (manager.GetString("SCRAP_GAS"), NavigationActionText)
            };

            // The title and action text from the switch replace the values set above, so for
            // return claims the action text ends up empty.
            NavigationFormTitle = title;
            NavigationActionText = actionText;

            BarcodeLabelText = manager.GetString("BARCODE");
            MovementButtonText = manager.GetString("COMPLETE");
            PalletizeButtonText = manager.GetString("PALLETIZING");
            OkButtonText = manager.GetString("OK");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
            ContinuousScanLabel = manager.GetString("CAMERA_SCANNER_CONTINUOUS");
        }

        /// <summary>
        /// Sets requiresTasksOnInitialization back to true after the base run, so a later
        /// initialization still asks for TasksOnInitialization.
        /// </summary>
        protected override async Task PerformTasksOnInitializationAsync()
        {
            await base.PerformTasksOnInitializationAsync();

            requiresTasksOnInitialization = true;
        }

        /// <summary>
        /// A pending untracked item is added to the movement before the list is built, so the first
        /// list already shows it; isInitialLoad is true only on this path.
        /// </summary>
        protected override Task TasksOnInitialization()
        {
            if (session.ScannedUntracked != null)
            {
                AddProduct();
            }

            InitPickables(true);

            return base.TasksOnInitialization();
        }

        private void AddProduct()
        {
            // Only AGoodsMovement deliverables can take untracked items; with any other
            // deliverable, the pending item stays in the session.
            if (session?.ScannedDeliverable is not AGoodsMovement gm) return;
            if (session.ScannedUntracked == null) return;

            gm.AddUntracked(session.ScannedUntracked, session.ScannedUntracked.BatchNumber);
            // Clearing the session slot after adding keeps a second initialization from adding the
            // same untracked item twice.
            session.ScannedUntracked = null;
        }

        /// <summary>
        /// Hands the typed barcode to the base ProcessScan; the awaited completed task only keeps
        /// the handler async.
        /// </summary>
        public async void OkClicked(string barcodeAsString)
        {
            ProcessScan(barcodeAsString);

            await Task.CompletedTask;
        }

        protected override async Task ProcessBarcodeAsync(string barcodeAsString)
        {
            // While the base is processing the queue, barcodes run without the spinner so
            // continuous scans are not blocked between items.
            if (IsProcessingQueue)
            {
                await ProcessBarcodeWithoutSpinnerAsync(barcodeAsString);
            }
            else
            {
                // Start processing with spinner blocking Back button for first barcode
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    await ProcessBarcodeWithoutSpinnerAsync(barcodeAsString);
                });
            }
        }

        /// <summary>
        /// Process barcode without spinner for continuous queue processing
        /// </summary>
        private async Task ProcessBarcodeWithoutSpinnerAsync(string barcodeAsString)
        {
            try
            {
                // For a store-location change whose From or To equals the user's
                // SORTING_STLOC_HAWA parameter, a hardware lookup is tried first. If it yields an
                // untracked item, the screen goes straight to quantity entry and the container
                // workflow is skipped. Otherwise control falls through to the normal container
                // scan.
                if (session?.ScannedDeliverable is ChangeStoreLocMovement hawaMovement)
                {
                    if (hawaMovement.From.Equals(session.User?.GetParameterValue("SORTING_STLOC_HAWA")) || hawaMovement.To.Equals(session.User?.GetParameterValue("SORTING_STLOC_HAWA")))
                    {
                        // HandleHardwareSorting reads the ScannedBarcode property rather than
                        // barcodeAsString, and at this point the property has not yet been
                        // cleared.
                        if (HandleHardwareSorting())
                        {
                            ScannedBarcode = string.Empty;
                            Navigate("glEnterQuantityView");
                            return;
                        }
                    }
                }
                // The container-scan command runs with no container type preset. After Process
                // returns, its outcome is read back from the session's ScannedContainer,
                // ScannedDeliverable and ScannedUntracked.
                ContainerScanned cs = new(new ContainerScannedOperation(manager, dialog, session, sessionService), barcodeAsString, ContainerType.None, string.Empty, false);
                // Set scanned text box back to empty for next scan
                ScannedBarcode = string.Empty;

                IWorkflowController workflow = new WorkflowController(cs);
                workflow.Process();
            }
            catch (EmptyBarcodeException)
            {
                // Empty-barcode, legacy-mapping and connection errors all end the scan with a list
                // refresh and nothing picked.
                InitPickables(false);
                return;
            }
            catch (NoContainerFoundException)
            {
                // The base handler gets the first chance at an unknown barcode; the list is
                // refreshed only when it reports that it did not handle it.
                if (!HandleNoContainerFound(barcodeAsString))
                {
                    InitPickables(false);
                }
                return;
            }
            catch (LegacyMappingException)
            {
                InitPickables(false);
                return;
            }
            catch (WasConnectionErrorException)
            {
                InitPickables(false);
                return;
            }
            catch
            {
                // Any other exception ends the scan without a list refresh.
                return;
            }

            IContainer? container = session?.ScannedContainer;
            AGoodsMovement? deliverable = session?.ScannedDeliverable as AGoodsMovement;

            // Validate container
            if (container != null && deliverable != null)
            {
                // The factory may return no validator for a container, and in that case validation
                // is skipped and the pick goes ahead.
                IValidator? validator = ValidatorFactory.instance.GetValidator(container);
                validator?.Validate(Transactions.Sorting);

                // Handling errors
                if (validator != null && validator.HasErrors)
                {
                    try
                    {
                        // ErrorsHandled decides whether the validation errors block the pick:
                        // false stops here with a refresh. A GotoMdmException leaves without a
                        // refresh.
                        if (!await ErrorsHandled(deliverable, validator.Errors, Transactions.Sorting, container))
                        {
                            InitPickables(false);
                            return;
                        }
                    }
                    catch (GotoMdmException)
                    {
                        return;
                    }
                }

                // Perform operation
                try
                {
                    PickContainerOperation pickItemOperation = new(manager, dialog, session);
                    // Picks the container into the session's deliverable, passing this action and
                    // the literal "02" and false through unchanged.
                    await pickItemOperation.OperateAsync(container, "02", session.ScannedDeliverable, this, false);

                    // Update products list after successful scan (only if not processing queue, and don't show spinner)
                    if (!IsProcessingQueue)
                    {
                        InitPickables();
                    }
                }
                catch (PalletisedContainerScannedException pcse)
                {
                    // A palletised-container result leads to the pallet scan view only when the
                    // dialog result is None and the container is a cylinder that sits on a pallet.
                    // The navigator mark is set first so the flow can return here, and the session
                    // gets a new palletisation for that pallet. Every other result returns without
                    // navigating.
                    if (pcse.Result == PalletDialogResult.None)
                    {
                        if (container is Cylinder cyl && cyl.Pallet != null)
                        {
                            navigator.SetMark();
                            session.Palletisation = new Palletisation(container as Pallet ?? cyl.Pallet);
                            Navigate("palletScanCylindersView");
                        }
                    }
                    return;
                }
                catch (GotoMdmException)
                {
                    return;
                }
            }
            else //No valid container scanned
            {
                // With no container or no goods movement, only an untracked item can still be
                // handled. The movement must allow it, shown by an IsNone result, before quantity
                // entry opens; otherwise its error text is shown. Without a movement,
                // allowsUntracked is null and the dialog gets a null text.
                IUntracked? scannedItem = session?.ScannedUntracked;
                if (scannedItem != null)
                {
                    GMAllowsUntrackedError? allowsUntracked = deliverable?.AllowsUntracked(scannedItem);
                    if (allowsUntracked != null && allowsUntracked.IsNone)
                    {
                        Navigate("glEnterQuantityView");
                    }
                    else
                    {
                        await dialog.QueueDialog(IDialogService.DialogType.Information, null, allowsUntracked?.ErrorText);
                    }
                }
            }

            await Task.CompletedTask;
        }

        private void InitPickables(bool isInitialLoad = false)
        {
            // Passes the current deliverable's items, or null when there is no deliverable, to the
            // base UpdateProductList, which calls BuildProductList, SetProductList or
            // ClearProductList.
            List<IItem>? items = session?.ScannedDeliverable?.Items;
            UpdateProductList(items, isInitialLoad);
        }

        /// <summary>
        /// Keeps only GMItem entries. When the user has a sorting list configuration, it orders
        /// them with the comparer chosen by that configuration's sorting type; otherwise they stay
        /// in the movement's order. Entries for which CreateProductListEntry returns null are left
        /// out.
        /// </summary>
        protected override List<ProductList> BuildProductList(List<IItem> deliverableItems)
        {
            ProductListConfig? plc = session.User.GetProductListConfig(ProductListTransaction.Sorting);
            IComparer<IProductItem>? sortComparer = plc is not null ? ProductItemComparerFactory.GetComparer(plc.SortingTypeInt) : null;

            IEnumerable<GMItem> orderedcItems = deliverableItems.OfType<GMItem>();
            if (sortComparer is not null)
            {
                // OrderBy is a stable sort, so items the comparer ranks as equal keep their
                // original relative order.
                orderedcItems = orderedcItems.OrderBy(item => item, sortComparer);
            }

            // Format products list
            List<ProductList> productList = [];
            foreach (GMItem products in orderedcItems)
            {
                ProductList? item = CreateProductListEntry(products, plc);
                if (item != null)
                {
                    productList.AddRange(item);
                }
            }

            return productList;
        }

        protected override void SetProductList(List<ProductList> productList)
        {
            // Assigning a new collection raises the property change once for the whole list
            // instead of one notification per item. The palletize button is then recomputed from
            // the same movement.
            ProductList = new System.Collections.ObjectModel.ObservableCollection<ProductList>(productList);
            UpdatePalletizeButton();
        }

        protected override void ClearProductList()
        {
            // An empty list is not cleared again, but the palletize button is disabled in either
            // case.
            if (ProductList.Count > 0)
            {
                ProductList.Clear();
            }
            PalletizeButtonEnabled = false;
        }

        private void UpdatePalletizeButton()
        {
            // The button is enabled only for a goods movement that is not a scrap movement, needs
            // no sales order item input and has cylinders to palletise; any other deliverable, or
            // none, disables it.
            IGoodsMovement? movement = session.ScannedDeliverable as IGoodsMovement;
            if (movement != null)
            {
                PalletizeButtonEnabled = !(session.ScannedDeliverable is ScrapMovement)
                    && !IsSalesOrderItemInputRequired
                    && movement.HasCylinders2Palletise;
            }
            else
            {
                PalletizeButtonEnabled = false;
            }
        }

        /// <summary>
        /// When a sales order item number is still required, the user is sent to its input view and
        /// nothing is completed. Otherwise the completion runs inside ExecuteProtected and under
        /// the spinner.
        /// </summary>
        public async void MovementClicked()
        {
            // If sales order item input is required, navigate to its input view first
            if (IsSalesOrderItemInputRequired)
            {
                Navigate("sortEnterSalesOrderItemNoView");
                return;
            }

            await ExecuteProtected(nameof(MovementClicked), async () =>
            {
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    // QM_IN QM Activation: check if transaction is possible for scanned pallet and goods movement
                    string? retQAStLoc = session.User.GetParameterValue("RETEST_QA_STLOC");
                    // When the user's RETEST_QA_STLOC parameter is missing, From.Equals(null) is
                    // false and the retest warning is skipped.
                    if (session.ScannedDeliverable is ChangeStoreLocMovement storeLocMovement)
                    {
                        if ((storeLocMovement.From?.Equals(retQAStLoc) ?? false))
                        {
                            if (storeLocMovement.To?.Equals("0001") ?? false)
                            {
                                string errMsg = CompanyCodeSpecificTextUtil.instance.GetText(TextId.RetestQa, true);
                                if (!errMsg.Equals(string.Empty))
                                {
                                    // The dialog callbacks resolve the task: the first option
                                    // returns true and completion goes on, the second returns
                                    // false and the method returns before completing or stepping
                                    // back. An empty company-specific text skips the dialog.
                                    TaskCompletionSource<bool> tcs = new();
                                    await dialog.QueueDialog(IDialogService.DialogType.Warning, IDialogService.DialogButtons.Cancel, null, errMsg,
                                        new Func<Task>[] { () => { tcs.TrySetResult(true); return Task.CompletedTask; },
                                        () => { tcs.TrySetResult(false); return Task.CompletedTask; } });
                                    if (!await tcs.Task) return;
                                }
                            }
                        }
                    }

                    // A locked container returns without stepping back, leaving the user on this
                    // screen. Any other exception is caught, and the screen still steps back as
                    // after a successful completion.
                    try
                    {
                        if (session?.ScannedDeliverable is IGoodsMovement gm)
                        {
                            ((IWorkflowController)new WorkflowController(new CompleteSorting(new CompleteSortingOperation(sessionService, session), gm, null, null))).Process();
                        }
                    }
                    catch (ContainerLockedException)
                    {
                        return;
                    }
                    catch
                    {

                    }

                    navigator.HistoryStepBack();

                    await Task.CompletedTask;
                });

                return;
            });
        }

        // If false, nothing has been transferred
        private bool HandleHardwareSorting()
        {
            ((IWorkflowController)new WorkflowController(new GetHardware(new GetHardwareOperation(session, sessionService), ScannedBarcode))).Process();
            // Success is judged only by whether the GetHardware workflow left an untracked item in
            // the session.
            return session.ScannedUntracked != null;
        }

        public override async Task<bool> CancelClicked()
        {
            // Returns false at once while scans are queued or the queue is being processed.
            // Otherwise the result is true only after the user picks the second dialog option,
            // which also clears the scan queue.
            if (GetQueueCount() > 0 || IsProcessingQueue) return false;
            TaskCompletionSource<bool> tcs = new();

            await dialog.QueueDialog(IDialogService.DialogType.Warning, IDialogService.DialogButtons.Cancel,
                null, manager.GetString("DIALOG_CANCEL_TRANSACTION"),
                new Func<Task>[] { () => { tcs.TrySetResult(false); return Task.CompletedTask; },
                () => { ClearScanQueue(); tcs.TrySetResult(true); return Task.CompletedTask; } });
            return await tcs.Task;
        }

        #region Formatting for ProductList on CardView
        /// <summary>
        /// Opens the palletising view; whether that is possible is governed by
        /// PalletizeButtonEnabled.
        /// </summary>
        public async void PalletiseClicked()
        {
            Navigate("sortPalletisingView");
            await Task.CompletedTask;
        }

        /// <summary>
        /// Determines if sales order item input is required based on movement type and status.
        /// </summary>
        private bool IsSalesOrderItemInputRequired
        {
            get
            {
                // Required only for an OutOfBlockedStockMovement whose StockType is "4", whose
                // Status is "02" and which has at least one configurable item. A null value at any
                // step yields false.
                if (session.ScannedDeliverable is not OutOfBlockedStockMovement movement) return false;
                if (!(movement.StockType?.Equals("4") ?? false)) return false;
                if (!(movement.Status?.Equals("02") ?? false)) return false;
                return (movement.GetConfigurableItems()?.Count ?? 0) > 0;
            }
        }

        /// <summary>
        /// The description column becomes the grouped headline, and when no headline results, no
        /// entry is made for the item. The material number column is always added, and each
        /// configured column takes its value from the matching field of the list configuration.
        /// </summary>
        private ProductList? CreateProductListEntry(IProductItem item, ProductListConfig? plc)
        {
            KeyValuePair<string, string>? header1 = ProductListUtil.AddToGroupedHeaders(new ProductListColumn<object>(ProductListColumnType.Description, 1, item.DisplayedDescription, manager.GetString("PRODUCT")));
            if (header1 is null)
            {
                return null;
            }

            ProductList productItem = new()
            {
                Headline = header1.Value,
                IsCustomerOwned = item.IsCustomerOwned,
                Actual = item.DisplayedQuantityActual,
                Ordered = item.DisplayedQuantityOrdered,
                DisplayType = item.DisplayType,
                IsError = item.IsError,
            };

            ProductListUtil.AddToggleHeaderIfExists(productItem, new ProductListColumn<object>(ProductListColumnType.MaterialNumber, 66, item.DisplayedMaterialNumber, manager.GetString("MATERIAL")), false, false);
            // Without a sorting list configuration the entry shows no configured columns.
            if (plc is null)
            {
                return productItem;
            }
            ProductListUtil.AddToggleHeaderIfExists(productItem, new ProductListColumn<object>(ProductListColumnType.Status, plc!.Status, item.DisplayedStatus, manager.GetString("STATUS")), false, false);
            // The actual-quantity column is the only one added with both boolean flags set to
            // true.
            ProductListUtil.AddToggleHeaderIfExists(productItem, new ProductListColumn<object>(ProductListColumnType.ActualQuantity, plc!.QuantityActual, item.DisplayedQuantityActual, manager.GetString("QUANTITY")), true, true);
            ProductListUtil.AddToggleHeaderIfExists(productItem, new ProductListColumn<object>(ProductListColumnType.OrderedQuantity, plc!.QuantityOrdered, item.DisplayedQuantityOrdered, manager.GetString("DELIVERYDETAILS_LABEL_ORDERED")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(productItem, new ProductListColumn<object>(ProductListColumnType.Volume, plc!.Volume, item.DisplayedVolume, manager.GetString("DELIVERYDETAILS_LABEL_SIZE")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(productItem, new ProductListColumn<object>(ProductListColumnType.VolumeUnit, plc!.VolumeUnit, item.DisplayedVolumeUnit, manager.GetString("LABEL_UNIT")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(productItem, new ProductListColumn<object>(ProductListColumnType.ItemType, plc!.ItemType, item.DisplayedItemType, manager.GetString("ITEM_TYPE")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(productItem, new ProductListColumn<object>(ProductListColumnType.StockType, plc!.StockType, item.DisplayedStockType, manager.GetString("STOCK_TYPE")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(productItem, new ProductListColumn<object>(ProductListColumnType.SalesUnit, plc!.QuantityUnit, item.DisplayedSalesUnit, manager.GetString("UNIT")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(productItem, new ProductListColumn<object>(ProductListColumnType.StorageLocation, plc!.StorageLocation, item.DisplayedStorageLocation, manager.GetString("STORAGE_LOCATION")), false, false);
            // The sales order and sales order item columns take their configuration value from
            // plc.StorageLocation, like the storage-location column above.
            ProductListUtil.AddToggleHeaderIfExists(productItem, new ProductListColumn<object>(ProductListColumnType.SalesOrder, plc!.StorageLocation, item.DisplayedSalesOrder, manager.GetString("OBJECT_SD_ORDER")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(productItem, new ProductListColumn<object>(ProductListColumnType.SalesOrderItem, plc!.StorageLocation, item.DisplayedSalesOrderItem, manager.GetString("OBJECT_SD_ORDER_ITEM")), false, false);

            return productItem;
        }
        #endregion

        #region MoveHood
        /// <summary>
        /// Gets or sets whether the queue is currently being processed
        /// </summary>
        private bool isQueueProcessing;
        /// <summary>
        /// Bound to the view and set only by the queue-full handler, on the main thread.
        /// </summary>
        public bool IsQueueProcessing
        {
            get => isQueueProcessing;
            set => SetProperty(ref isQueueProcessing, value);
        }

        /// <summary>
        /// Gets or sets the queue processing message
        /// </summary>
        private string queueProcessingMessage = string.Empty;
        /// <summary>
        /// Uses SetProperty like the other queue properties, while the text and button properties
        /// below raise OnPropertyChanged directly on every set.
        /// </summary>
        public string QueueProcessingMessage
        {
            get => queueProcessingMessage;
            set => SetProperty(ref queueProcessingMessage, value);
        }

        /// <summary>
        /// Gets or sets the queue info text that appears during processing
        /// </summary>
        private string queueInfoText = string.Empty;
        public string QueueInfoText
        {
            get => queueInfoText;
            set => SetProperty(ref queueInfoText, value);
        }

        private int queueCount;
        /// <summary>
        /// Uses SetProperty like the other queue properties, while the text and button properties
        /// below raise OnPropertyChanged directly on every set.
        /// </summary>
        public int QueueCount
        {
            get => queueCount;
            set => SetProperty(ref queueCount, value);
        }

        private string barcodeLabelText;
        /// <summary>
        /// Set once in Perform from the resource string BARCODE.
        /// </summary>
        public string BarcodeLabelText
        {
            get => barcodeLabelText;
            set
            {
                barcodeLabelText = value;
                OnPropertyChanged();
            }
        }

        private string movementButtonText;
        public string MovementButtonText
        {
            get => movementButtonText;
            set
            {
                movementButtonText = value;
                OnPropertyChanged();
            }
        }

        private string palletizeButtonText;
        public string PalletizeButtonText
        {
            get => palletizeButtonText;
            set
            {
                palletizeButtonText = value;
                OnPropertyChanged();
            }
        }

        private string okButtonText;
        public string OkButtonText
        {
            get => okButtonText;
            set
            {
                okButtonText = value;
                OnPropertyChanged();
            }
        }

        private string scannedBarcode;
        /// <summary>
        /// Cleared after each scan so the input box is empty for the next barcode;
        /// HandleHardwareSorting reads it before that happens.
        /// </summary>
        public string ScannedBarcode
        {
            get => scannedBarcode;
            set => SetProperty(ref scannedBarcode, value);
        }

        private bool palletizeButtonEnabled;
        /// <summary>
        /// Written by UpdatePalletizeButton and ClearProductList whenever the list is replaced or
        /// emptied.
        /// </summary>
        public bool PalletizeButtonEnabled
        {
            get => palletizeButtonEnabled;
            set
            {
                palletizeButtonEnabled = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Starts as an empty collection so ClearProductList can read Count before any list has
        /// been set; SetProductList later replaces the whole instance.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<ProductList> productList = new();
        public System.Collections.ObjectModel.ObservableCollection<ProductList> ProductList
        {
            get => productList;
            set
            {
                productList = value;
                OnPropertyChanged();
            }
        }

        private string continuousScanLabel;
        /// <summary>
        /// Set once in Perform from the resource string CAMERA_SCANNER_CONTINUOUS.
        /// </summary>
        public string ContinuousScanLabel
        {
            get => continuousScanLabel;
            set
            {
                continuousScanLabel = value;
                OnPropertyChanged();
            }
        }

        private string scanButtonText;
        public string ScanButtonText
        {
            get => scanButtonText;
            set
            {
                scanButtonText = value;
                OnPropertyChanged();
            }
        }
        #endregion
    }
}
