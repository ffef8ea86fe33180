/*
 * Runs the stocktaking scan screen for the inventory held in session.ScannedDeliverable. A scanned
 * or typed barcode goes through OkClicked, which runs a ContainerScanned workflow to resolve it
 * into session.ScannedContainer or session.ScannedUntracked. A container is validated against the
 * stocktaking transaction and then booked through a PickContainer workflow. An untracked product
 * whose material is on the inventory sends the user to the quantity screen, and
 * TasksOnInitialization books that quantity when the screen comes back. InitData rebuilds
 * InventoryList and the scanned count, InitPickables remembers which rows are new until
 * MarkAsViewed, and AssignClicked sends the finished inventory.
 */
using Autofac;
using PellaLix.Action.Abstract;
using PellaLix.Data.CardView;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Validating.ErrorHandler;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IContainer = Vallalor.Babel.BO.IContainer;

namespace PellaLix.Action
{
    public class InventoryScanContainerAction : AContainerAction, IContainerAction
    {
        protected override bool EnableScanning => true;
        /// <summary>
        /// 0 while idle and 1 while OkClicked runs; Interlocked.Exchange swaps in 1, and any call
        /// that sees the old value 1 returns at once, so a second scan during a running workflow is
        /// dropped rather than queued.
        /// </summary>
        private int isOkRunning = 0;
        /// <summary>
        /// Raised through NewEntriesVersion each time MarkAsViewed removes a key, so a bound view
        /// has a property to watch before it asks IsNewEntry again.
        /// </summary>
        private int newEntriesVersion;
        /// <summary>
        /// Headline values of rows that were absent from the previous list build and have not been
        /// marked viewed; each rebuild prunes it to headlines still in the list.
        /// </summary>
        private readonly HashSet<string> newEntryKeys = new HashSet<string>();

        /// <summary>
        /// InitPickables clears and refills this same instance rather than assigning a new
        /// collection, so bindings to it stay attached.
        /// </summary>
        private ObservableRangeCollection<ProductList> inventoryList = new ObservableRangeCollection<ProductList>();
        public ObservableRangeCollection<ProductList> InventoryList
        {
            get => inventoryList;
            set
            {
                inventoryList = value;
                OnPropertyChanged(nameof(InventoryList));
            }
        }

        private string scannedQuantityValueLabelText;
        public string ScannedQuantityValueLabelText
        {
            get => scannedQuantityValueLabelText;
            set
            {
                scannedQuantityValueLabelText = value;
                OnPropertyChanged(nameof(ScannedQuantityValueLabelText));
            }
        }

        private string continuousScanLabel;
        public string ContinuousScanLabel
        {
            get => continuousScanLabel;
            set
            {
                continuousScanLabel = value;
                OnPropertyChanged(nameof(ContinuousScanLabel));
            }
        }

        private string scanButtonText;
        public string ScanButtonText
        {
            get => scanButtonText;
            set
            {
                scanButtonText = value;
                OnPropertyChanged(nameof(ScanButtonText));
            }
        }

        private string scannedQuantityLabelText;
        public string ScannedQuantityLabelText
        {
            get => scannedQuantityLabelText;
            set
            {
                scannedQuantityLabelText = value;
                OnPropertyChanged(nameof(ScannedQuantityLabelText));
            }
        }

        private string scannedBarcode;
        public string ScannedBarcode
        {
            get => scannedBarcode;
            // Unlike the other properties, SetProperty raises no change when the value is
            // unchanged; OkClicked clears it before each workflow run.
            set => SetProperty(ref scannedBarcode, value);
        }

        private string assignButtonText;
        public string AssignButtonText
        {
            get => assignButtonText;
            set
            {
                assignButtonText = value;
                OnPropertyChanged(nameof(AssignButtonText));
            }
        }

        private string okButtonText;
        public string OkButtonText
        {
            get => okButtonText;
            set
            {
                okButtonText = value;
                OnPropertyChanged(nameof(OkButtonText));
            }
        }

        private string barcodeLabelText;
        public string BarcodeLabelText
        {
            get => barcodeLabelText;
            set
            {
                barcodeLabelText = value;
                OnPropertyChanged(nameof(BarcodeLabelText));
            }
        }

        [Inject]
        public InventoryScanContainerAction(ActionConfig actionConfig, IHardwareType hardwareType) : base(hardwareType, actionConfig)

        {
            // Asks for TasksOnInitialization to run, which is where a quantity entered on the
            // quantity screen gets booked.
            this.requiresTasksOnInitialization = true;
        }

        public override void Perform()
        {
            // Without a scanned deliverable the labels are left as they were and the container
            // type is not reset.
            if (session.ScannedDeliverable == null)
            {
                return;
            }

            session.SelectedContainerType = ContainerType.None;
            NavigationFormTitle = manager.GetString("MOVEMENT_TYPE_INVENTORY");
            NavigationActionText = manager.GetString("STOCKTAKING") + " " + session.ScannedDeliverable.Number;
            BarcodeLabelText = manager.GetString("BARCODE");
            ContinuousScanLabel = manager.GetString("CAMERA_SCANNER_CONTINUOUS");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
            OkButtonText = manager.GetString("OK");
            AssignButtonText = manager.GetString("ASSIGN");
            ScannedQuantityLabelText = manager.GetString("QUANTITY") + ":";
            ScannedQuantityValueLabelText = string.Empty;
        }

        protected override async Task TasksOnInitialization()
        {
            // ScannedUntracked is still set only when the user came back from the quantity screen;
            // otherwise initialization changes nothing.
            if (session.ScannedUntracked != null)
            {
                this.AddProduct(session.ScannedUntracked as MassProduct);
                this.InitData();
            }
            await Task.CompletedTask;
        }

        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);

            // Empty scans stop after the base handling; any other barcode is handled exactly like
            // one typed into the field.
            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }

            OkClicked(barcodeAsString);
        }

        /// <summary>
        /// Adds the mass product's quantity to the first inventory item whose MatNr and Batch equal
        /// the session's untracked product and batch numbers, or shows an information dialog when
        /// none matches. Returns early, leaving ScannedUntracked set, when massProduct is null, its
        /// quantity is 0 or the deliverable is not an Inventory; otherwise ScannedUntracked is
        /// cleared so a later initialization cannot book the same quantity twice.
        /// </summary>
        private void AddProduct(MassProduct massProduct)
        {
            if (session.ScannedDeliverable == null)
            {
                return;
            }

            Inventory inventory = session.ScannedDeliverable as Inventory;
            if (massProduct == null || massProduct.Quantity == 0 || inventory == null)
            {
                return;
            }
            // CurrentItem holds the search result, so it is reset first; otherwise an item left
            // from an earlier step could receive the quantity.
            inventory.CurrentItem = null;

            foreach (InventoryItem inventoryItem in inventory.Items)
            {
                if (inventoryItem.MatNr.Equals(session.ScannedUntracked.ProductNumber)
                    && inventoryItem.Batch.Equals(session.ScannedUntracked.BatchNumber))
                {
                    inventory.CurrentItem = inventoryItem;
                    break;
                }
            }

            if (inventory.CurrentItem != null)
            {
                inventory.CurrentItem.AddMassproductQuantity(massProduct.Quantity);
            }
            else
            {
                string message = string.Format(manager.GetString("ERROR_MASSPRODUCT_NOT_NECCESSARY_INVENTORY"), session.ScannedUntracked.ProductNumber, session.ScannedUntracked.BatchNumber);
                // GetAwaiter().GetResult() blocks this synchronous method until the queued dialog
                // task completes.
                dialog.QueueDialog(IDialogService.DialogType.Information, null, message).GetAwaiter().GetResult();
            }

            session.ScannedUntracked = null;
            inventory.CurrentItem = null;
        }

        public async void OkClicked(string barcodeAsString)
        {
            // Re-entry guard; the finally block below releases it on every exit path, including
            // the early return for empty input.
            if ((Interlocked.Exchange(ref isOkRunning, 1) == 1))
            {
                return;
            }
            try
            {
                if (string.IsNullOrEmpty(barcodeAsString) || session.ScannedDeliverable == null)
                {
                    return;
                }

                // The whole scan, validation and pick sequence runs under the spinner with a
                // 360000 ms (six minute) timeout.
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    IWorkflowController controller;
                    try
                    {
                        ContainerScanned containerScanned =
                            new ContainerScanned(new ContainerScannedOperation(this.manager, this.dialog, this.session, sessionService), barcodeAsString, ContainerType.None, string.Empty, false);

                        // The input field is cleared before processing so the next scan starts
                        // empty whatever the outcome.
                        ScannedBarcode = string.Empty;
                        controller = CreateWorkflowController(containerScanned);
                        // Process either leaves the result in session.ScannedContainer or
                        // session.ScannedUntracked or throws one of the exceptions caught below.
                        controller.Process();
                    }
                    catch (EmptyBarcodeException)
                    {
                        this.InitData();
                        return;
                    }
                    catch (NoContainerFoundException)
                    {
                        // Every failure ends this run; for an unknown container
                        // HandleNoContainerFound gets the barcode first, and the list is refreshed
                        // only when that returns false.
                        if (!HandleNoContainerFound(barcodeAsString))
                        {
                            this.InitData();
                        }
                        return;
                    }
                    catch (LegacyMappingException)
                    {
                        this.InitData();
                        return;
                    }
                    catch (WasConnectionErrorException)
                    {
                        this.InitData();
                        return;
                    }
                    catch
                    {
                        this.InitData();
                        return;
                    }


                    IContainer container = session.ScannedContainer;
                    Inventory inventory = session.ScannedDeliverable as Inventory;
                    // Starts from the inventory's configured error and is replaced below only when
                    // validation found errors that the handler resolved.
                    InventoryError inventoryError = inventory.GetCofiguredError();

                    if (container != null)
                    {
                        IValidator validator = ValidatorFactory.instance.GetValidator(container);
                        // Validation is always against the StockTaking transaction, and the
                        // handler is chosen for the deliverable and that transaction.
                        validator.Validate(Transactions.StockTaking);
                        if (validator.HasErrors)
                        {
                            IValidationErrorHandler errorHandler = ErrorHandlerFactory.Instance.GetHandler(session.ScannedDeliverable, Transactions.StockTaking);
                            try
                            {
                                // Handle throws HandleValidationErrorException when the errors
                                // stop the scan; for IncompleteClientData the user is sent to
                                // master data, and a GotoMdmException from that ends the run
                                // without refreshing the list.
                                await errorHandler.Handle(container, validator.Errors);
                            }
                            catch (HandleValidationErrorException ex)
                            {
                                if (ex.Error == ValidatingError.IncompleteClientData)
                                {
                                    try
                                    {
                                        GotoMDM(container);
                                    }
                                    catch (GotoMdmException)
                                    {
                                        return;
                                    }
                                }

                                this.InitData();
                                return;
                            }
                            // When Handle returns normally, the handler's InventoryError, read
                            // through InventoryErrorHandler, is stored on the inventory before
                            // picking.
                            inventoryError = (errorHandler as InventoryErrorHandler).InventoryError;
                        }

                        try
                        {
                            inventory.Error = inventoryError;
                            PickContainer pickContainer = new PickContainer(new PickContainerOperation(this.manager, this.dialog, this.session), session.ScannedDeliverable, container, inventory.ContainerStatus, this, false);
                            controller = this.CreateWorkflowController(pickContainer);
                            controller.Process();
                            // The list is refreshed only after a successful pick; the
                            // palletised-container and master-data exceptions end the run with the
                            // list unchanged.
                            this.InitData();
                        }
                        catch (PalletisedContainerScannedException)
                        {
                            return;
                        }
                        catch (GotoMdmException)
                        {
                            return;
                        }
                    }
                    else if (session.ScannedUntracked != null)
                    {
                        foreach (Vallalor.Babel.BO.IItem inventoryItem in inventory.Items)
                        {
                            // Only the material number is compared here; AddProduct later matches
                            // batch as well, so a product with a different batch still reaches the
                            // quantity screen and then gets AddProduct's dialog.
                            if (((InventoryItem)inventoryItem).MatNr.Equals(session.ScannedUntracked.ProductNumber))
                            {
                                // ScannedUntracked stays set for the quantity screen and for
                                // AddProduct on initialization, re-armed for the return here.
                                this.requiresTasksOnInitialization = true;
                                Navigate("glEnterQuantityView");
                                return;
                            }
                        }

                        // No item carries this material: the message gets an empty batch, `?? ""`
                        // stands in for a missing resource string, and clearing ScannedUntracked
                        // makes sure nothing is booked.
                        string message = string.Format(manager.GetString("ERROR_MASSPRODUCT_NOT_NECCESSARY_INVENTORY") ?? "", session.ScannedUntracked.ProductNumber, string.Empty);
                        dialog.QueueDialog(IDialogService.DialogType.Information, null, message).GetAwaiter().GetResult();

                        session.ScannedUntracked = null;
                    }
                    await Task.CompletedTask;
                }, timeoutMilliseconds: 360000);
            }
            finally
            {
                // Runs after the spinner task ends, on normal completion, early return or
                // exception alike.
                Interlocked.Exchange(ref isOkRunning, 0);
            }
        }

        /// <summary>
        /// Sums picked and incorrectly picked container counts of every item flagged Show or
        /// ShowErrors: items with 2+1 and 3+0 give "6". Without a user it returns before the list
        /// or the count label are touched.
        /// </summary>
        private void InitData()
        {
            int scannedQuantity = 0;
            List<IProductItem> items = new List<IProductItem>();
            InventoryItem item;
            foreach (Vallalor.Babel.BO.IItem inventoryItem in (session.ScannedDeliverable as Inventory).Items)
            {
                item = (InventoryItem)inventoryItem;
                if (item.Show || item.ShowErrors)
                {
                    items.Add(item);
                    scannedQuantity += item.PickedContainerCount;
                    scannedQuantity += item.PickedIncorrectContainerCount;
                }
            }
            if (session.User == null)
            {
                return;
            }
            // The list config comes from the logged-in user, so sorting and columns can differ per
            // user.
            ProductListConfig plc = session.User.GetProductListConfig(ProductListTransaction.StockTacking);
            InitPickables(items, plc);
            ScannedQuantityValueLabelText = scannedQuantity.ToString();
        }

        private void InitPickables(List<IProductItem> productList, ProductListConfig productListConfig)
        {
            if (session.User == null || productListConfig == null)
            {
                return;
            }

            // Snapshot old KEYS for next diff
            HashSet<string> oldKeys = this.InventoryList != null
                                      ? this.InventoryList.Select(p => p.Headline.Value).ToHashSet()
                                      : new HashSet<string>();

            // Clear UI
            InventoryList?.Clear();

            var productListConfigCircaGLTurtleonly = productListConfig;
            var comparer = ProductItemComparerFactory.GetComparer(productListConfigCircaGLTurtleonly.SortingTypeInt); ;

            if (comparer != null)
            {
                // With no comparer for the configured sorting type the rows keep the inventory's
                // item order.
                productList.Sort(comparer);
            }

            var builtItems = new List<ProductList>(productList.Count);

            var newKeys = new HashSet<string>();

            foreach (var item in productList)
            {
                var pl = CreateProductListEntry(item, productListConfigCircaGLTurtleonly);

                // Entries without a grouped headline are left out of the list and give no key.
                if (pl == null)
                {
                    continue;
                }

                string key = pl.Headline.Value;
                newKeys.Add(key);

                // Example: old list A,B and new list A,C adds C here; IntersectWith then drops B,
                // and A stays new only if it was still unviewed from before.
                if (!oldKeys.Contains(key))
                {
                    newEntryKeys.Add(key);
                }

                builtItems.Add(pl);
            }
            newEntryKeys.IntersectWith(newKeys);

            // ReplaceRange fills the cleared collection in one bulk change instead of one
            // notification per row.
            InventoryList.ReplaceRange(builtItems);
        }
        /// <summary>
        /// Builds one row: the headline comes from ProductListUtil.AddToGroupedHeaders and null is
        /// returned when that yields nothing; every other column is passed with its config value to
        /// AddToggleHeaderIfExists, which decides whether it is added.
        /// </summary>
        private ProductList CreateProductListEntry(IProductItem item, ProductListConfig plc)
        {
            ProductListColumn<object> plcHeadline = new ProductListColumn<object>(ProductListColumnType.Description, 1, item.DisplayedDescription, manager.GetString("PRODUCT"));
            KeyValuePair<string, string>? groupedHeadline = ProductListUtil.AddToGroupedHeaders(plcHeadline);

            if (groupedHeadline == null)
            {
                return null;
            }

            ProductList pl = new ProductList()
            {
                Headline = groupedHeadline.Value,
                IsCustomerOwned = item.IsCustomerOwned,
                Actual = item.DisplayedQuantityActual,
                Ordered = item.DisplayedQuantityOrdered,
                DisplayType = item.DisplayType,
                IsError = item.IsError
            };

            ProductListColumn<object> plcRefMatNumber = new ProductListColumn<object>(ProductListColumnType.MaterialNumber, 66, item.DisplayedMaterialNumber, manager.GetString("MATERIAL"));
            ProductListUtil.AddToggleHeaderIfExists(pl, plcRefMatNumber, false);

            ProductListColumn<object> actualQty = new ProductListColumn<object>(ProductListColumnType.ActualQuantity, plc.QuantityActual, item.DisplayedQuantityActual, manager.GetString("PICKED"));
            ProductListUtil.AddToggleHeaderIfExists(pl, actualQty, true, true);
            ProductListColumn<object> plcSalesUnit = new ProductListColumn<object>(ProductListColumnType.SalesUnit, plc.QuantityUnit, item.DisplayedSalesUnit, manager.GetString("UNIT"));
            ProductListUtil.AddToggleHeaderIfExists(pl, plcSalesUnit, false);
            ProductListColumn<object> plcStatus = new ProductListColumn<object>(ProductListColumnType.Status, plc.Status, item.DisplayedStatus, manager.GetString("STATUS"));
            ProductListUtil.AddToggleHeaderIfExists(pl, plcStatus, false);

            ProductListColumn<object> plcVolume = new ProductListColumn<object>(ProductListColumnType.Volume, plc.Volume, item.DisplayedVolume, manager.GetString("DELIVERYDETAILS_LABEL_SIZE"));
            ProductListUtil.AddToggleHeaderIfExists(pl, plcVolume, false);
            ProductListColumn<object> plcVolumeUnit = new ProductListColumn<object>(ProductListColumnType.VolumeUnit, plc.VolumeUnit, item.DisplayedVolumeUnit, manager.GetString("LABEL_UNIT"));
            ProductListUtil.AddToggleHeaderIfExists(pl, plcVolumeUnit, false);
            ProductListColumn<object> plcItemType = new ProductListColumn<object>(ProductListColumnType.ItemType, plc.ItemType, item.DisplayedItemType, manager.GetString("ITEM_TYPE"));
            ProductListUtil.AddToggleHeaderIfExists(pl, plcItemType, false);
            ProductListColumn<object> plcStockType = new ProductListColumn<object>(ProductListColumnType.StockType, plc.StockType, item.DisplayedStockType, manager.GetString("STOCK_TYPE"));
            ProductListUtil.AddToggleHeaderIfExists(pl, plcStockType, false);
            ProductListColumn<object> plcStorageLocation = new ProductListColumn<object>(ProductListColumnType.StorageLocation, plc.StorageLocation, item.DisplayedStorageLocation, manager.GetString("STORAGE_LOCATION"));
            ProductListUtil.AddToggleHeaderIfExists(pl, plcStorageLocation, false);

            ProductListColumn<object> plcSalesOrder = new ProductListColumn<object>(ProductListColumnType.SalesOrder, plc.StorageLocation, item.DisplayedSalesOrder, manager.GetString("OBJECT_SD_ORDER"));
            ProductListUtil.AddToggleHeaderIfExists(pl, plcSalesOrder, false);
            ProductListColumn<object> plcSalesOrderItem = new ProductListColumn<object>(ProductListColumnType.SalesOrderItem, plc.StorageLocation, item.DisplayedSalesOrderItem, manager.GetString("OBJECT_SD_ORDER_ITEM"));
            ProductListUtil.AddToggleHeaderIfExists(pl, plcSalesOrderItem, false);
            return pl;
        }


        public async void AssignClicked()
        {
            // SetInventory's result decides success; on false, or with no deliverable, the screen
            // stays as it is with no message.
            if (session.ScannedDeliverable != null && sessionService.SetInventory(session.ScannedDeliverable as Inventory))
            {
                await dialog.QueueDialog(IDialogService.DialogType.Information, null, manager.GetString("DATA_SEND_SUCCESSFULLY"));
                // The deliverable is cleared before navigating, so Perform and OkClicked on this
                // action do nothing until a new one is scanned.
                session.ScannedDeliverable = null;
                Navigate("inventoryEnterSapDocNumberView");
            }
        }

        public bool IsNewEntry(string headlineValue)
        {
            // Null or blank headlines are never reported as new.
            if (string.IsNullOrWhiteSpace(headlineValue)) return false;
            return newEntryKeys.Contains(headlineValue);
        }

        public int NewEntriesVersion
        {
            get => newEntriesVersion;
            private set
            {
                newEntriesVersion = value;
                OnPropertyChanged(nameof(NewEntriesVersion));
            }
        }

        public void MarkAsViewed(string headlineValue)
        {
            // The version rises only when the key was actually present, so repeated calls for the
            // same row raise no further changes.
            if (newEntryKeys.Remove(headlineValue))
            {
                NewEntriesVersion++;
            }
        } 

    }
}
