/*
 * Runs the toll manufacturing picking screen for the purchase order held in the session. It fills
 * the bound labels, builds a selectable product list from the order items, and reacts to scans,
 * row checks and button clicks. A scanned barcode runs a ContainerScanned workflow. A container
 * found that way is validated and picked onto the order, while an untracked product is sent on to
 * quantity entry. Other views are opened through Navigate, which sets SkipInitializationOnce; on
 * return PerformTasksOnInitializationAsync reruns the base pass, so TasksOnInitialization calls
 * InitData, which books pending input, rebuilds the list and clears the session scan fields.
 */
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
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PellaLix.Action
{
    /// <summary>
    /// Provides functionality to handle the process of the pick List in Toll Manufacturing
    /// </summary>
    public class TollPickingListAction : Abstract.AContainerAction
    {
        /// <summary>
        /// Reference to the scanned IceBin if the scan is performed on an AddUntracked operation
        /// </summary>
        private IceBin scannedIcebin;

        /// <summary>
        /// Reference to the associated purchase order.
        /// </summary>
        private PurchaseOrder processOrder;

        /// <summary>
        /// Local reference to the PickableItems associated with the purhcase order and the currently scanned icebin
        /// </summary>
        private System.Collections.Generic.List<IProductItem> items2Display;

        /// <summary>
        /// Used only by SetCollectiveView, so that the rebuilt ProductList is assigned on the main
        /// thread.
        /// </summary>
        private readonly IUIDispatcherService uIDispatcher;
        /// <summary>
        /// A 0/1 flag swapped with Interlocked in OkClicked, so a scan or click that arrives while
        /// another is being processed returns at once. OkClicked sets it back to 0 after the
        /// spinner task finishes.
        /// </summary>
        private int isOkRunning;

        /// <summary>
        /// Set while the reload after a return is the last initialization pass.
        /// </summary>
        private bool reloaded;

        /// <summary>
        /// Gets a value indicating whether scanning is enabled.
        /// </summary>
        protected override bool EnableScanning => true;

        #region Properties

        /// <summary>
        /// Label text which describes that an input is expected within the barcode input text box
        /// </summary>
        private string barcodeLabelText;
        public string BarcodeLabelText
        {
            get => barcodeLabelText;
            set
            {
                barcodeLabelText = value;
                // The string passed to OnPropertyChanged must match the property name exactly,
                // because bindings refresh by that name; the same holds for every setter below.
                OnPropertyChanged("BarcodeLabelText");
            }
        }

        /// <summary>
        /// Text of the OK button 
        /// </summary>
        private string okButtonText;
        public string OkButtonText
        {
            get => okButtonText;
            set
            {
                okButtonText = value;
                OnPropertyChanged("OkButtonText");
            }
        }

        /// <summary>
        /// Text of the ScanQR button 
        /// </summary>
        private string scanButtonText;
        public string ScanButtonText
        {
            get => scanButtonText;
            set
            {
                scanButtonText = value;
                OnPropertyChanged("ScanButtonText");
            }
        }

        /// <summary>
        /// Label of the triggered complete button
        /// </summary>
        private string completeButtonText;
        public string CompleteButtonText
        {
            get => completeButtonText;
            set
            {
                completeButtonText = value;
                OnPropertyChanged("CompleteButtonText");
            }
        }

        /// <summary>
        /// Label of the triggered batch button
        /// </summary>
        private string batchButtonText;
        public string BatchButtonText
        {
            get => batchButtonText;
            set
            {
                batchButtonText = value;
                OnPropertyChanged("BatchButtonText");
            }
        }

        /// <summary>
        /// Label of the triggered palletise button
        /// </summary>
        private string palletiseButtonText;
        public string PalletiseButtonText
        {
            get => palletiseButtonText;
            set
            {
                palletiseButtonText = value;
                OnPropertyChanged("PalletiseButtonText");
            }
        }

        /// <summary>
        /// Displayed caption for the picking process
        /// </summary>
        private string totalsText;
        public string TotalsText
        {
            get => totalsText;
            set
            {
                totalsText = value;
                OnPropertyChanged("TotalsText");
            }
        }

        /// <summary>
        /// Displayed caption for the purchase order number
        /// </summary>
        private string orderNoLabelText;
        public string OrderNoLabelText
        {
            get => orderNoLabelText;
            set
            {
                orderNoLabelText = value;
                OnPropertyChanged("OrderNoLabelText");
            }
        }

        private string orderNoValueLabelText;
        public string OrderNoValueLabelText
        {
            get => orderNoValueLabelText;
            set
            {
                orderNoValueLabelText = value;
                OnPropertyChanged("OrderNoValueLabelText");
            }
        }

        private string scannedBarcode;
        public string ScannedBarcode
        {
            get => scannedBarcode;
            // Unlike the other setters, this one goes through the base SetProperty helper instead
            // of calling OnPropertyChanged directly.
            set => SetProperty(ref scannedBarcode, value);
        }

        private bool batchButtonEnabled;
        /// <summary>
        /// Backed by batchButtonEnabled. InitData sets it from the selected item, and ItemCheck
        /// sets it when a row is checked or unchecked.
        /// </summary>
        public bool BatchButtonVisible
        {
            get => batchButtonEnabled;
            set
            {
                batchButtonEnabled = value;
                OnPropertyChanged("BatchButtonVisible");
            }
        }

        private bool palletiseButtonEnabled;
        /// <summary>
        /// Set by InitData from HasCylinders2Palletise on the current order.
        /// </summary>
        public bool PalletiseButtonVisible
        {
            get => palletiseButtonEnabled;
            set
            {
                palletiseButtonEnabled = value;
                OnPropertyChanged("PalletiseButtonVisible");
            }
        }

        private string amountText;
        /// <summary>
        /// Filled by InitPickables with the sum of DisplayedQuantityActual over all order items.
        /// </summary>
        public string AmountText
        {
            get => amountText;
            set
            {
                amountText = value;
                OnPropertyChanged("AmountText");
            }
        }

        /// <summary>
        /// Created empty so that the list exists before the first build runs in SetCollectiveView.
        /// </summary>
        private ObservableCollection<SelectableProductList> productList = new();
        /// <summary>
        /// SetCollectiveView sets this from the user's MATNR_FROM_PRODUCTLIST parameter each time
        /// the list is rebuilt; callers outside the class can only read it.
        /// </summary>
        public bool IsHandlerActive
        {
            get;
            private set;
        }

        /// <summary>
        /// SetCollectiveView replaces the whole collection on the main thread instead of editing
        /// rows, so bindings receive a single ProductList notification.
        /// </summary>
        public ObservableCollection<SelectableProductList> ProductList
        {
            get => productList;
            set
            {
                productList = value;
                OnPropertyChanged("ProductList");
            }
        }

        private bool isContinuousScan;
        public bool IsContinuousScan
        {
            get => isContinuousScan;
            set
            {
                isContinuousScan = value;
                OnPropertyChanged("IsContinuousScan");
            }
        }

        private string continuousScanLabel;
        public string ContinuousScanLabel
        {
            get => continuousScanLabel;
            set
            {
                continuousScanLabel = value;
                OnPropertyChanged("ContinuousScanLabel");
            }
        }

        #endregion

        /// <summary> 
        /// Constructor of <see cref="TollPickingListAction"/> class
        /// </summary>
        /// <param name="actionConfig">Configuration of the action</param>
        /// <param name="hardwareType">Hardware type of the device</param>
        /// <param name="uIDispatcher">Dispatcher for UI thread calls</param>
        [Vallalor.Babel.Util.Inject]
        public TollPickingListAction(Data.Objects.ActionConfig actionConfig, IHardwareType hardwareType, IUIDispatcherService uIDispatcher)
            : base(hardwareType, actionConfig)
        {
            // InitPickables clears and refills this same list on every rebuild. Dispose sets it to
            // null, and after that InitPickables returns early.
            items2Display = new System.Collections.Generic.List<IProductItem>();
            this.uIDispatcher = uIDispatcher;
        }

        #region Override

        /// <summary>
        /// Creates a new ContainerScannedOperation instance.
        /// </summary>
        protected virtual ContainerScannedOperation CreateOperation()
        {
            // This and the other virtual factories below let a subclass substitute the workflow
            // pieces used by OkClicked. All of them share this action's manager, dialog and
            // session.
            return new ContainerScannedOperation(manager, dialog, session, sessionService);
        }

        /// <summary>
        /// Creates a new ContainerScanned command.
        /// </summary>
        protected virtual ContainerScanned CreateCommand(ContainerScannedOperation op, string barcode)
        {
            // ContainerType.None matches the SelectedContainerType set in Perform. The remaining
            // flag arguments are passed as they stand.
            return new ContainerScanned(op, barcode, ContainerType.None, string.Empty, false, false, true);
        }

        /// <summary>
        /// Creates a new workflow controller for the given command.
        /// </summary>
        protected virtual Vallalor.Babel.Workflow.IWorkflowController CreateController(Vallalor.Babel.Workflow.Command.ICommand cmd)
        {
            // Only OkClicked builds its controllers through this factory. InitData and
            // CompleteClicked construct WorkflowController directly, so overriding this has no
            // effect on them.
            return new PellaLix.Workflow.WorkflowController(cmd);
        }

        /// <summary>
        /// Creates a new PickContainerOperation instance.
        /// </summary>
        protected virtual PickContainerOperation CreatePickContainerOperation()
        {
            return new PickContainerOperation(manager, dialog, session);
        }

        /// <summary>
        /// Creates a new PickContainer command instance.
        /// </summary>
        protected virtual PickContainer CreatePickContainerCommand(PickContainerOperation operation, IDeliverable deliverable, IContainer container)
        {
            // Passes the same arguments as the PickContainer that InitData builds directly for a
            // filled icebin.
            return new PickContainer(operation, deliverable, container, "01", this, false);
        }

        /// <summary>
        /// Gets a validated validator for the given cylinder.
        /// </summary>
        protected virtual IValidator GetValidatedCylinderValidator(IContainer cylinder)
        {
            var validator = ValidatorFactory.instance.GetValidator(cylinder);
            // Validation runs against the TollManufacturing transaction before the validator is
            // returned, so callers can read HasErrors and Errors right away.
            validator.Validate(Transactions.TollManufacturing);
            return validator;
        }

        /// <summary>
        /// Performs the initial operations for the TollPickingListAction.
        /// </summary>
        public override void Perform()
        {
            // Asks the base class to run TasksOnInitialization on its next initialization pass.
            requiresTasksOnInitialization = true;
            session.SelectedContainerType = Vallalor.Babel.BO.ContainerType.None;
            NavigationFormTitle = manager.GetString("TOLL_MANUFACTURING");
            NavigationActionText = manager.GetString("SCAN_CONTAINER");

            BarcodeLabelText = manager.GetString("BARCODE");
            OkButtonText = manager.GetString("OK");
            CompleteButtonText = manager.GetString("COMPLETE");
            BatchButtonText = manager.GetString("BATCH");
            PalletiseButtonText = manager.GetString("PALLETIZING");
            TotalsText = manager.GetString("QUANTITY");
            OrderNoLabelText = manager.GetString("PURCHASE_ORDER");
            ContinuousScanLabel = manager.GetString("CAMERA_SCANNER_CONTINUOUS");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");

            if (session.ScannedDeliverable != null)
            {
                // The as cast yields null when the deliverable is not a PurchaseOrder. In that
                // case the order number label is set to empty.
                processOrder = session.ScannedDeliverable as PurchaseOrder;
                OrderNoValueLabelText = processOrder != null ? processOrder.Number : string.Empty;
            }
        }

        protected override async Task PerformTasksOnInitializationAsync()
        {
            // Read before the base call so that the decision below reflects the state on entry.
            // Trace: Navigate sets the flag, the view returns, the base pass runs with skipped
            // true and reloaded false, and a second base pass then reloads the order.
            bool skipped = SkipInitializationOnce;
            await base.PerformTasksOnInitializationAsync().ConfigureAwait(false);

            // for ActionAbort
            if (skipped && !reloaded)
            {
                // This re-arms initialization and runs the base a second time, so
                // TasksOnInitialization reloads the order after returning from another view.
                // The closing spinner of that pass marks the flag again; reloaded lets that
                // mark pass once instead of starting another reload.
                reloaded = true;
                requiresTasksOnInitialization = true;
                await base.PerformTasksOnInitializationAsync().ConfigureAwait(false);
                return;
            }
            // Cleared here so that the next return from another view starts a reload again.
            reloaded = false;
        }

        /// <summary>
        /// Handling the hardware back button
        /// Ensures SkipInitializationOnce is set before navigation
        /// </summary>
        /// <param name="nextView"></param>
        public override async void Navigate(string nextView)
        {
            // Set before awaiting navigator.Call so the flag is already in place when this view is
            // initialized again. Because the method is async void, callers go on at once; that is
            // why InitData and OkClicked return explicitly right after calling Navigate.
            SkipInitializationOnce = true;
            await navigator.Call(nextView);
            return;
        }

        protected override async Task TasksOnInitialization()
        {
            InitData();

            // InitData keeps session.ScannedUntracked only when it has started navigation to
            // batch entry, so vendor evaluation waits until that view returns.
            if (session.ScannedUntracked == null)
            {
                HandleVendorEvaluation();
            }

            // All of the work above is synchronous; this await only satisfies the async signature.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Performs initial data collection for the scanned purchase order
        /// </summary>
        private void InitData()
        {
            // With no deliverable in the session, nothing is rebuilt and the session scan fields
            // are left untouched.
            if (session.ScannedDeliverable == null)
            {
                return;
            }

            // Re-read on every call so processOrder always follows the deliverable currently in
            // the session.
            processOrder = session.ScannedDeliverable as PurchaseOrder;

            if (session.ScannedUntracked != null)
            {
                try
                {
                    IUntracked untracked = session.ScannedUntracked;

                    // Returning here skips the cleanup at the end of the method. ScannedUntracked
                    // therefore stays set for the batch view, and TasksOnInitialization holds off
                    // vendor evaluation.
                    if (untracked.Product.IsBatchManaged && untracked.BatchNumber.Equals(string.Empty))
                    {
                        // we need to wait for batch input before proceeding
                        Navigate("tollEnterBatchView");
                        return;
                    }

                    // scannedIcebin is set only by OkClicked when it catches
                    // IcebinScanned4PoException. When it is null, the untracked product is added
                    // straight to the order. Otherwise the icebin is filled with the product and
                    // picked as a container.
                    if (scannedIcebin == null)
                    {
                        var workflow = new WorkflowController(
                            new AddUntracked2Deliverable(
                                new AddUntracked2DeliverableOperation(dialog, session, sessionService, manager),
                                processOrder,
                                untracked));

                        workflow.Process();
                    }
                    else
                    {
                        scannedIcebin.Status = "02"; // Lock icebin
                        scannedIcebin.Content = untracked as MassProduct;
                        scannedIcebin.ActualAmount = untracked.Quantity;
                        scannedIcebin.AmountUnit = untracked.Product.SalesUnit;

                        // Built directly rather than through CreatePickContainerCommand, with the
                        // same argument values.
                        var workflow = new WorkflowController(
                            new PickContainer(
                                new PickContainerOperation(manager, dialog, session),
                                session.ScannedDeliverable,
                                scannedIcebin,
                                "01",
                                this,
                                false));
                        workflow.Process();
                    }

                    // So the process only needs minimal adaption
                    // we show the dialog on empty filling quantity
                    if (processOrder.IncompleteItems.Count > 0 && session.ScannedUntracked != null && session.ScannedUntracked.Product != null)
                    {
                        // As at the batch check above, the return skips the cleanup, so
                        // ScannedUntracked survives the navigation.
                        Navigate("tollEnterBatchView");
                        return;
                    }
                }
                catch (ActionAbortedException)
                {
                    // SILENT
                }
                catch (ContainerNotNeededException)
                {
                    // No return follows, so the list is still rebuilt and the session fields are
                    // still cleared while the product selection view opens.
                    Navigate("tollSelectProductView");
                }
                catch (Vallalor.Babel.Exceptions.GotoMdmException)
                {
                    // SILENT
                }
                catch (Exception e)
                {
                    // After logging, control falls through, so the list is rebuilt and the session
                    // is cleaned up even when the workflow failed.
                    log.Error(this, "TollPickingListAction - InitData", e);
                }
            }

            // processOrder is null when the deliverable is not a PurchaseOrder, and then the list
            // and the buttons keep their previous state.
            if (processOrder != null)
            {
                InitPickables();
                // This needs only a batch-managed selected item. ItemCheck also requires the
                // product to be tracked and not icebin content.
                BatchButtonVisible = processOrder.SelectedItem != null && processOrder.SelectedItem.Product.IsBatchManaged;
                PalletiseButtonVisible = processOrder.HasCylinders2Palletise();
            }

            // clean up
            scannedIcebin = null;
            // Every scan field is cleared so that the next pass does not process the same scan
            // again.
            session.ScannedUntracked = null;
            session.ScannedContainer = null;
            session.ScannedBundle = null;
            session.ScannedCylinder = null;
            session.ScannedGenericContainer = null;
            session.ScannedIceBin = null;
            session.ScannedPallet = null;
            session.ScannedTemporaryContainer = null;
        }

        /// <summary>
        /// Extracts the material number out of the selected row by a user
        /// </summary>
        /// <param name="selectedMaterialNumber"></param>
        public void ColumnClick(string selectedMaterialNumber)
        {
            // Only fills the input box; nothing is processed until OkClicked runs.
            ScannedBarcode = selectedMaterialNumber;
        }

        /// <summary>
        /// Syncs the checkbox with the corresponding item inside the collection.
        /// </summary>
        /// <param name="productList"></param>
        public void ItemCheck(SelectableProductList productList, bool itemChecked)
        {
            if (productList == null || session.ScannedDeliverable == null)
            {
                return;
            }

            if (itemChecked)
            {
                // Keeps the selection single: checking a row unchecks every other row, while
                // unchecking a row leaves the others as they are.
                foreach (var item in ProductList)
                {
                    if (!ReferenceEquals(item, productList) && item.IsChecked)
                    {
                        item.IsChecked = false;
                    }
                }
            }

            // A row is matched to an order item by its headline description and its first detail
            // value, compared with the item's material number. When two items share both values,
            // the first one wins.
            var targetMaterialNumber = productList.Details?.FirstOrDefault()?.Value;
            var selectedItem = items2Display?.OfType<PurchaseOrderItem>()
                .FirstOrDefault(i => i.DisplayedDescription == productList.Headline.Value
                                  && i.DisplayedMaterialNumber == targetMaterialNumber);
            if (selectedItem == null)
            {
                return;
            }

            var product = selectedItem.Product;
            BatchButtonVisible = itemChecked && product.IsBatchManaged && product.IsTracked && !product.IsIceBinContent;
            (session.ScannedDeliverable as PurchaseOrder).SelectedItem = itemChecked ? selectedItem : null;

            if (product.IsMassproduct && itemChecked)
            {
                // For a mass product the product number is placed in the input so that pressing OK
                // scans it. In every other case the input is cleared.
                ScannedBarcode = product.ProductNumber;
            }
            else
            {
                ScannedBarcode = string.Empty;
            }
        }

        private void SetCollectiveView(System.Collections.Generic.List<IProductItem> itemList, PurchaseOrderItem currentlySelectedItem = null)
        {
            if (session.User == null)
            {
                // With no user, or later with no list configuration, ProductList keeps its
                // previous contents.
                return;
            }

            Vallalor.Babel.BO.ProductListConfig plc = session.User.GetProductListConfig(Vallalor.Babel.BO.ProductListTransaction.TollManufacturing);
            IsHandlerActive = session.User.ParameterActive("MATNR_FROM_PRODUCTLIST");

            if (plc != null)
            {
                // SortData sorts the list in place. Since this list is items2Display, the stored
                // order changes as well.
                itemList = SortData(itemList, plc);
                var productListTemp = new System.Collections.Generic.List<SelectableProductList>();

                foreach (var item in itemList)
                {
                    var entry = CreateProductListEntry(item, plc);
                    if (entry != null)
                    {
                        productListTemp.Add(entry);
                    }
                }

                // Update UI with new data.
                uIDispatcher.BeginInvokeOnMainThread(() =>
                {
                    ProductList = new ObservableCollection<SelectableProductList>(productListTemp);

                    // Restore the checkbox state for the selected item
                    if (currentlySelectedItem != null)
                    {
                        RestoreCheckboxStateInternal(currentlySelectedItem);
                    }
                });
            }
        }

        /// <summary>
        /// Creates a product list entry only when required columns are present.
        /// </summary>
        private SelectableProductList CreateProductListEntry(IProductItem item, ProductListConfig plc)
        {
            var headlineColumn = new ProductListColumn<object>(
                ProductListColumnType.Description,
                1,
                item.DisplayedDescription,
                manager.GetString("PRODUCT"));
            // When no grouped header comes back, the caller drops the item from the list entirely.
            var headline = ProductListUtil.AddToGroupedHeaders(headlineColumn);
            if (!headline.HasValue)
            {
                return null;
            }

            var entry = new SelectableProductList
            {
                Headline = headline.Value,
                IsCustomerOwned = item.IsCustomerOwned,
                Actual = item.DisplayedQuantityActual,
                Ordered = item.DisplayedQuantityOrdered,
                DisplayType = item.DisplayType,
                IsError = item.IsError
            };

            // The material column uses a fixed position, whereas the columns after it take their
            // positions from the user's configuration.
            ProductListUtil.AddToggleHeaderIfExists(entry,
                new ProductListColumn<object>(ProductListColumnType.MaterialNumber, 66, item.DisplayedMaterialNumber, manager.GetString("MATERIAL")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(entry,
                new ProductListColumn<object>(ProductListColumnType.Status, plc.Status, item.DisplayedStatus, manager.GetString("STATUS")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(entry,
                new ProductListColumn<object>(ProductListColumnType.ActualQuantity, plc.QuantityActual, item.DisplayedQuantityActual, manager.GetString("PICKED")), true, true);
            ProductListUtil.AddToggleHeaderIfExists(entry,
                new ProductListColumn<object>(ProductListColumnType.OrderedQuantity, plc.QuantityOrdered, item.DisplayedQuantityOrdered, manager.GetString("REQUIRED")), true, true);
            ProductListUtil.AddToggleHeaderIfExists(entry,
                new ProductListColumn<object>(ProductListColumnType.Volume, plc.Volume, item.DisplayedVolume, manager.GetString("DELIVERYDETAILS_LABEL_SIZE")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(entry,
                new ProductListColumn<object>(ProductListColumnType.VolumeUnit, plc.VolumeUnit, item.DisplayedVolumeUnit, manager.GetString("LABEL_UNIT")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(entry,
                new ProductListColumn<object>(ProductListColumnType.ItemType, plc.ItemType, item.DisplayedItemType, manager.GetString("ITEM_TYPE")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(entry,
                new ProductListColumn<object>(ProductListColumnType.StockType, plc.StockType, item.DisplayedStockType, manager.GetString("STOCK_TYPE")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(entry,
                new ProductListColumn<object>(ProductListColumnType.StorageLocation, plc.StorageLocation, item.DisplayedStorageLocation, manager.GetString("STORAGE_LOCATION")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(entry,
                new ProductListColumn<object>(ProductListColumnType.SalesOrder, plc.StorageLocation, item.DisplayedSalesOrder, manager.GetString("OBJECT_SD_ORDER")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(entry,
                new ProductListColumn<object>(ProductListColumnType.SalesOrderItem, plc.StorageLocation, item.DisplayedSalesOrderItem, manager.GetString("OBJECT_SD_ORDER_ITEM")), false, false);

            return entry;
        }

        /// <summary>
        /// Sorts the data according to the configured ProductListConfig.
        /// </summary>
        private System.Collections.Generic.List<IProductItem> SortData(System.Collections.Generic.List<IProductItem> itemList, ProductListConfig plc)
        {
            // A null comparer leaves the items in the order of processOrder.Items.
            var sortType = ProductItemComparerFactory.GetComparer(plc.SortingTypeInt);
            if (sortType != null)
            {
                itemList.Sort(sortType);
            }
            return itemList;
        }
        /// <summary>
        /// Initializes pickable items from the process order.
        /// </summary>
        private void InitPickables()
        {
            if (processOrder == null || items2Display == null)
            {
                return;
            }

            // The selection is captured before the list is cleared so that SetCollectiveView can
            // check its row again after the rebuild.
            var currentlySelectedItem = processOrder.SelectedItem;
            items2Display.Clear();
            decimal totalQuantity = 0;

            // The foreach casts each element to PurchaseOrderItem, so an item of any other type
            // throws InvalidCastException.
            foreach (PurchaseOrderItem item in processOrder.Items)
            {
                items2Display.Add(item);
                totalQuantity += item.DisplayedQuantityActual;
            }

            SetCollectiveView(items2Display, currentlySelectedItem);
            // decimal keeps its scale when formatted, so 12.000 would show as "12.000"; truncation
            // turns it into "12". A total of 12.5 is not whole and is shown unchanged.
            AmountText = totalQuantity == decimal.Truncate(totalQuantity)
                ? decimal.Truncate(totalQuantity).ToString()
                : totalQuantity.ToString();
        }

        /// <summary>
        /// Restores the checkbox state for a given purchase order item.
        /// </summary>
        private void RestoreCheckboxStateInternal(PurchaseOrderItem selectedItem)
        {
            // Only the first matching row is checked, because of the break.
            foreach (var productList in this.ProductList)
            {
                var targetMaterialNumber = productList.Details?.FirstOrDefault()?.Value;
                if (productList.Headline.Value == selectedItem.DisplayedDescription &&
                    targetMaterialNumber == selectedItem.DisplayedMaterialNumber)
                {
                    // Setting this will trigger ItemCheck, which will highlight the selected row
                    productList.IsChecked = true;
                    break;
                }
            }
        }

        #endregion

        #region Actions

        /// <summary>
        /// Handles the OK command when a barcode is scanned.
        /// </summary>
        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            // The base handling always runs first. An empty scan stops after it and never reaches
            // OkClicked.
            base.OnBarcodeScanned(barcodeAsString);
            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }
            OkClicked(barcodeAsString);
        }

        /// <summary>
        /// Confirms the input within the barcode input text box
        /// </summary>
        public async void OkClicked(string barcodeAsString)
        {
            if (string.IsNullOrEmpty(barcodeAsString) || session.ScannedDeliverable == null)
            {
                return;
            }

            // Exchange returns the old value. The first call sees 0 and continues with the flag at
            // 1, and a concurrent call then sees 1 and returns. A return inside the lambda leaves
            // only the lambda, so the reset below still runs.
            if (Interlocked.Exchange(ref isOkRunning, 1) == 1)
            {
                return;
            }

            await this.dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                var po = session.ScannedDeliverable as PurchaseOrder;

                try
                {
                    // The scan workflow leaves its result in session.ScannedContainer or
                    // session.ScannedUntracked, and both are read after the try. The input box is
                    // cleared only on success.
                    var scanOp = CreateOperation();
                    var cmdCSC = CreateCommand(scanOp, barcodeAsString);
                    CreateController(cmdCSC).Process();
                    ScannedBarcode = string.Empty;
                }
                catch (EmptyBarcodeException)
                {
                    return;
                }
                catch (ContainerLockedException)
                {
                    return;
                }
                catch (NoContainerFoundException)
                {
                    // Each catch returns, so a failed scan neither picks nor refreshes the list.
                    HandleNoContainerFound(barcodeAsString);
                    return;
                }
                catch (LegacyMappingException)
                {
                    // SILENT - Dialog already shown in operation
                    return;
                }
                catch (WasConnectionErrorException)
                {
                    return;
                }
                catch
                {
                    return;
                }

                // if we have pickables and a container we want to show the cylinder selection activity afterwards 
                var cont = session.ScannedContainer;
                if (cont != null)
                {
                    // Auto-select tollOrder item if there is only one PO item.
                    if (po.SelectedItem == null && !po.IsCrossCompany && session.User.ParameterActive("TOLLMA_MANDATORY_ITEM_SELECT"))
                    {
                        if (po.Items.Count == 1)
                        {
                            po.SelectedItem = po.Items[0] as PurchaseOrderItem;
                        }
                        else
                        {
                            dialog.QueueDialog(
                                IDialogService.DialogType.Warning,
                                null,
                                string.Format(manager.GetString("TOLLMA_ITEM_NOT_UNIQUE"), cont.Barcode)).GetAwaiter().GetResult();

                            return;
                        }
                    }

                    IValidator val = GetValidatedCylinderValidator(cont);

                    if (val.HasErrors)
                    {
                        try
                        {
                            // When ErrorsHandled returns false, the list is refreshed and the scan
                            // is dropped. When it returns true, picking goes ahead despite the
                            // errors.
                            if (!await ErrorsHandled(session.ScannedDeliverable, val.Errors, Transactions.TollManufacturing, cont))
                            {
                                InitData();
                                return;
                            }
                        }
                        catch (GotoMdmException)
                        {
                            return;
                        }
                    }

                    if (cont is IceBin)
                    {
                        // If icebin has already been manufactured
                        if (!po.IsCrossCompany || !cont.IsFull || !cont.LockType.Equals("03") || !cont.LockNumber.Equals(po.Number))
                        {
                            (cont as IceBin).IsFull = false;
                            (cont as IceBin).BatchNumber = string.Empty;
                            (cont as IceBin).BestBeforeDate = string.Empty;
                        }
                    }

                    try
                    {
                        var pickOp = CreatePickContainerOperation();
                        var cmd = CreatePickContainerCommand(pickOp, session.ScannedDeliverable, cont);
                        CreateController(cmd).Process();

                        // While items are still incomplete, a batch-managed container, or any
                        // batch-managed cylinder on its pallet, leads to batch entry. The return
                        // skips vendor evaluation and the refresh here; both run later through
                        // TasksOnInitialization when the view returns.
                        if ((session.ScannedDeliverable as PurchaseOrder).IncompleteItems.Count > 0)
                        {
                            Pallet pallet = null;

                            if (session.ScannedContainer.FullProduct.IsBatchManaged)
                            {
                                Navigate("tollEnterBatchView");
                                return;
                            }

                            if (session.ScannedContainer is Pallet)
                            {
                                pallet = session.ScannedContainer as Pallet;
                            }

                            // The pallet comes either from a directly scanned pallet or from the
                            // pallet that holds a scanned cylinder.
                            if (session.ScannedContainer is Cylinder && (session.ScannedContainer as Cylinder).Pallet != null)
                            {
                                pallet = (session.ScannedContainer as Cylinder).Pallet;
                            }

                            if (pallet != null)
                            {
                                foreach (Cylinder cyl in pallet.Cylinder)
                                {
                                    if (cyl.FullProduct.IsBatchManaged)
                                    {
                                        Navigate("tollEnterBatchView");
                                        return;
                                    }
                                }
                            }
                        }
                        // Vendor evaluation navigation is started before InitData refreshes the
                        // list and clears the session scan fields.
                        HandleVendorEvaluation();
                        InitData();
                    }
                    catch (PalletisedContainerScannedException ex)
                    {
                        // Only the mixed-load result moves on to palletising. Any other result just
                        // refreshes the list.
                        if (ex.Result == PalletDialogResult.MIXEDLOAD)
                        {
                            navigator.SetMark();

                            // The palletisation is created from the session pallet before
                            // navigating, so the palletising view starts with it.
                            session.Palletisation = new Palletisation(session.ScannedPallet);
                            Navigate("palletScanCylindersView");
                        }
                        else
                        {
                            InitData();
                            return;
                        }
                    }
                    catch (ContainerNotNeededException)
                    {
                        // There is no return here; the finally block still clears the input.
                        Navigate("tollSelectProductView");
                    }
                    catch (IcebinScanned4PoException ex)
                    {
                        // SVP = False only (i.e. Tracked products)
                        session.ScannedUntracked = ex.Untracked;
                        scannedIcebin = ex.Icebin;
                        Navigate("glEnterQuantityView");
                        return;
                    }
                    catch (GotoMdmException)
                    {
                        // SILENT
                        return;
                    }
                    catch
                    {
                        // SILENT - dialog already shown in operation
                    }
                    finally
                    {
                        // Runs on every exit from the try, including the returns for batch entry
                        // and quantity entry.
                        ScannedBarcode = string.Empty;
                    }
                }
                else if (session.ScannedUntracked != null)
                {
                    // The unit comes from the order before quantity entry. InitData books the
                    // product when this view returns.
                    session.ScannedUntracked.Unit = po.GetProductUnit(session.ScannedUntracked.Product);
                    Navigate("glEnterQuantityView");
                }

                await Task.CompletedTask;
            });
            Interlocked.Exchange(ref isOkRunning, 0);
        }

        /// <summary>
        /// Only invoked if product provided are filled, otherwise the process simply exits
        /// </summary>
        public async void CompleteClicked()
        {
            // There is no reentry guard here. ActionAbortedException keeps the user on this view,
            // any other exception is rethrown out of the spinner task, and success leads to order
            // number entry.
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                try
                {
                    var workflow = new WorkflowController(
                        new CompleteTollPalletisation(
                            new CompleteTollPalletisationOperation(session, sessionService),
                            session.ScannedDeliverable as Vallalor.Babel.BO.PurchaseOrder,
                            null,
                            null));
                    workflow.Process();
                }
                catch (ActionAbortedException)
                {
                    return;
                }
                catch
                {
                    throw;
                }

                Navigate("tollEnterPoNumberView");
                await Task.CompletedTask;
            });
        }

        /// <summary>
        /// Opens the process for palletising a PurchaseOrder
        /// </summary>
        public void PalletiseClicked()
        {
            Navigate("tollPalletisingView");
        }

        /// <summary>
        /// Cancels this operation
        /// </summary>
        public override async Task<bool> CancelClicked()
        {
            // Completed by the dialog callbacks: the first one sets false and the second sets
            // true. The method returns whichever value the chosen callback set.
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                // Show a dialog
                await dialog.QueueDialog(
                    IDialogService.DialogType.Question,
                    IDialogService.DialogButtons.YESNO,
                    null,
                    manager.GetString("DIALOG_CANCEL_TRANSACTION"),
                    new Func<Task>[] { new Func<Task>(async () =>
                    {
                tcs.TrySetResult(false);
                await Task.CompletedTask;
                    }),
                    new Func<Task>(async () =>
                    {
                tcs.TrySetResult(true);
                await Task.CompletedTask;
                    }) });
            });

            return await tcs.Task;
        }

        /// <summary>
        /// If UnLid does not support Notification we can trigger the maintenance of Batch Numbers by a manual click on the BatchButton
        /// </summary>
        public void BatchClicked()
        {
            if (session.ScannedDeliverable == null)
            {
                return;
            }

            var po = session.ScannedDeliverable as PurchaseOrder;
            // Unlike ItemCheck, this needs only a batch-managed selected item, not a tracked one.
            if (po.SelectedItem != null && po.SelectedItem.Product.IsBatchManaged)
            {
                Navigate("tollEnterBatchView");
            }
        }

        /// <summary>
        /// Handles the navigation based on vendor evaluation status.
        /// </summary>
        private void HandleVendorEvaluation()
        {
            // Called from TasksOnInitialization and after a successful pick. It opens the
            // evaluation view while any order item still needs an evaluation.
            if (processOrder != null && processOrder.GetNextItemRequiringVendorEvaluation() != null)
            {
                Navigate("tollEnterVendorEvaluationView");
            }
        }

        /// <summary>
        /// Cleans up resources when the action is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Each disposable row is disposed in its own try so that one failure is logged and the
            // rest still run. The outer catch logs any other failure, and base.Dispose is always
            // called.
            if (disposing)
            {
                try
                {
                    // Clean up product lists
                    if (productList != null)
                    {
                        foreach (var item in productList)
                        {
                            if (item is IDisposable disposable)
                            {
                                try
                                {
                                    disposable.Dispose();
                                }
                                catch (Exception ex)
                                {
                                    log?.Error(this, "Error disposing productList item", ex);
                                }
                            }
                        }

                        productList.Clear();
                    }

                    // Clean up collections
                    items2Display?.Clear();
                    // After this, InitPickables returns early because items2Display is null.
                    items2Display = null;

                    // Clean up references
                    scannedIcebin = null;
                    processOrder = null;
                }
                catch (Exception ex)
                {
                    log?.Error(this, "Error disposing TollPickingListAction resources", ex);
                }
            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
