/*
 * Runs the unload screen, where containers are scanned against an unload deliverable held in the
 * session and the ordered and actual quantities are shown per product. A scan goes from
 * OnBarcodeScanned to OkClicked, which runs the container-scanned workflow, then the pick
 * workflow, and rebuilds ProductList through InitColumnsData. The isOkRunning flag lets only one
 * scan run at a time. CheckClicked reports missing and extra barcodes, while CompleteClicked and
 * CancelClicked ask for confirmation before finishing unloading or dropping the offline ticket
 * through LeaveProcess. An untracked product left in the session is booked when the view
 * initializes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Text;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.BO.Persistence;
using PellaLix.Action.Abstract;
using PellaLix.Workflow;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.BO.Util;
using System.Threading.Tasks;
using Vallalor.Babel.ImageManager;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.Util;
using PellaLix.Data.CardView;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;

namespace PellaLix.Action
{
   public class UnloadScanContainersAction : AContainerAction
    {
        #region Fields  
        /// <summary>
        /// Bound card list that InitColumnsData clears and refills in place; assigning through the
        /// setter replaces it and raises a change notification.
        /// </summary>
        private ObservableCollection<ProductList> productList = new ObservableCollection<ProductList>();
        /// <summary>
        /// Controls access to <see cref="OkClicked"/> to ensure only the first scanned barcode
        /// triggers processing while later scans are ignored by early exit.
        /// </summary>
        private int isOkRunning;
        /// <summary>
        /// Bound to the barcode input; OkClicked empties it before the scan workflow runs and again
        /// in its finally block.
        /// </summary>
        private string scannedBarcode;
        private string continuousScanLabel;
        private string barcodeLabelText;
        private string cancelButtonText;
        private string checkButtonText;
        private string okButtonText;
        /// <summary>
        /// These three services are used only to build the DropOfflineTicketOperation in
        /// LeaveProcess.
        /// </summary>
        private IPersistenceConnection persistenceConnection;
        private IImageManager imageManager;
        private IImagesBackupManager imagesBackupManager;

        protected override bool EnableScanning => true;
        #endregion

        [Inject]
        public UnloadScanContainersAction(ActionConfig actionConfig,IHardwareType hardwareType, IPersistenceConnection persistenceConnection, IImageManager imageManager, IImagesBackupManager imagesBackupManager)
            : base(hardwareType,actionConfig)

        {
            this.persistenceConnection = persistenceConnection;
            this.imageManager = imageManager;
            this.imagesBackupManager = imagesBackupManager;
        }

        #region Action Methods      
        
        /// <summary>
        /// Requests TasksOnInitialization so the product list and untracked booking are handled
        /// there; the remaining lines reset the selected container type to None and load localized
        /// labels.
        /// </summary>
        public override void Perform() 
        {
            requiresTasksOnInitialization = true;
            session.SelectedContainerType = ContainerType.None;
            NavigationActionText = manager.GetString("SCAN_FIRST_LABEL");
            BarcodeLabelText = manager.GetString("BARCODE");
            CheckButtonText = manager.GetString("UNLOAD_CHECK");
            CancelButtonText = manager.GetString("COMPLETE");
            OkButtonText = manager.GetString("OK");
            ContinuousScanLabel = manager.GetString("CAMERA_SCANNER_CONTINUOUS");
        }

        /// <summary>
        /// Initializes data asynchronously after the view model is ready.
        /// Untracked products are added and the list is rebuilt.
        /// </summary>
        /// <returns>Task that represents the asynchronous operation.</returns>
        protected override async Task TasksOnInitialization()
        {
            // Books an untracked product left in the session, for example after returning from the
            // quantity view, before the list is built so its quantities already show.
            if (session.ScannedUntracked != null)
            {
                AddProduct();
            }
            InitColumnsData();
            await Task.CompletedTask;
        }


        /// <summary>
        /// Adds the session's untracked product to the deliverable with code "02" when its product
        /// is full and "01" otherwise; nothing happens when no deliverable is scanned.
        /// </summary>
        private void AddProduct()
        {
            if (session.ScannedDeliverable == null)
                return;

            try
            {
                new WorkflowController(new AddUntracked2Deliverable(new AddUntracked2DeliverableOperation(dialog, session,sessionService, manager),
                                session.ScannedDeliverable, session.ScannedUntracked, session.ScannedUntracked.Product.IsFull ? "02" : "01")).Process(false);
            }
            catch(ActionAbortedException)
            {
            }
            catch (System.Exception e)
            {
                log.Error(this, "APickContainerListAction - InitPickables", e);
            }

            // Cleared after success, abort and logged error alike, so a later initialization does
            // not book the same untracked product again.
            session.ScannedUntracked = null;
        }

        #endregion

        #region Handler Methods

        /// <summary>
        /// Empty scans still reach the base handler but go no further.
        /// </summary>
        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);

            if (string.IsNullOrEmpty(barcodeAsString))
                return;

            // OkClicked is async void, so this call returns before the scan has been processed.
            OkClicked(barcodeAsString);
        }

        /// <summary>
        /// Handles a scanned unload barcode asynchronously, ensuring only one scan is accepted.
        /// </summary>
        /// <param name="barcodeAsString">Scanned barcode value.</param>
        public async void OkClicked(string barcodeAsString)
        {
            if (String.IsNullOrEmpty(barcodeAsString) || session.ScannedDeliverable == null)
            {
                return;
            }

            // Atomically sets the flag and reads its previous value; a scan arriving while another
            // runs is dropped, not queued. Example: two quick scans, the first reads 0 and
            // proceeds, the second reads 1 and returns.
            if (Interlocked.Exchange(ref isOkRunning, 1) == 1)
            {
                return;
            }

            try
            {
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                try
                {
                    // The input field is cleared before the workflow runs so it is empty for the
                    // next scan.
                    ContainerScanned containerScanned = new ContainerScanned(new ContainerScannedOperation(manager, dialog, session, sessionService), barcodeAsString, ContainerType.None, string.Empty, false);
                    ScannedBarcode = string.Empty;
                    new WorkflowController(containerScanned).Process(false);
                }
                catch (EmptyBarcodeException)
                {
                    // wenn barcode leer dann liste aktualisieren (passiert wenn man im Viewman "pick" für ein Produkt drückt)
                    InitColumnsData();
                    return;
                }
                catch (NoContainerFoundException)
                {
                    // The list is refreshed only when HandleNoContainerFound returns false.
                    if(!HandleNoContainerFound(barcodeAsString))
                        InitColumnsData();
                    return;
                }
                catch (LegacyMappingException)
                {
                    //Mapping dialog was either canceled or finished
                    InitColumnsData();
                    return;
                }
                catch (WasConnectionErrorException)
                {
                     InitColumnsData();
                    return;
                }
                catch 
                { 
                    // Any other exception ends this scan silently, with no list refresh and no log
                    // entry.
                    return; 
                }

                var container = session.ScannedContainer;

                // With a container the pick runs with code "01" and the list is refreshed; without
                // one, the only follow-up is the quantity view for a pending untracked product.
                if (container != null)
                {
                    try
                    {
                        new WorkflowController(new PickContainer(new PickContainerOperation(manager, dialog, session), session.ScannedDeliverable, container, "01", this, false)).Process(false);
                        InitColumnsData();//needed too refresh Ordered and Actual
                    }
                    catch (Exception ex)
                    {
                        log.Error(this, "UnloadScanContainersAction - OkClicked: Unexpected error", ex);
                        // ScannedBarcode ist bereits geleert in ContainerScanned, auch wenn Fehler aufgetreten sind
                    }
                }
                else
                {
                    // Workflow gestoppt, weil das untracked auf FULL gesetzt wird 
                    // und trotzdem ein Leergut übrig bleibt nach dem Abbuchen.
                    if(session.ScannedUntracked != null)
                    {
                        // Coming back from the quantity view books the untracked in TasksOnInitialization.
                        requiresTasksOnInitialization = true;
                        Navigate("glEnterQuantityView");
                        return;
                    }
                }

                await Task.CompletedTask;
                });
            }
            finally
            {
                // Runs even when the spinner task throws, so the input is always emptied and the
                // flag reset to 0, letting the next scan through.
                ScannedBarcode = string.Empty;
                Interlocked.Exchange(ref isOkRunning, 0);
            }
        }

        /// <summary>
        /// Builds the list of products involved in the unload transaction for the card view.
        /// </summary>
        private void InitColumnsData()
        {
            // Returns with the current list untouched when the deliverable, its items or the user
            // is missing; the later early returns come after the clear and leave the list empty.
            if (session?.ScannedDeliverable?.Items == null
                || session.User == null)
            return;

            ProductList.Clear();

            // Read on every rebuild, so a change to the parameter takes effect at the next
            // refresh.
            IsOnClickHandlerActive = session.User.ParameterActive("MATNR_FROM_PRODUCTLIST");

            // Only items implementing IProductItem are listed; any other items are skipped.
            var itemList = session.ScannedDeliverable.Items.OfType<IProductItem>().ToList();
            if (!itemList.Any())
                return;

            var plc = session.User.GetProductListConfig(ProductListTransaction.Unloading);
            if (plc == null)
                return;

            // A null comparer keeps the items in the deliverable's own order.
            var comparer = ProductItemComparerFactory.GetComparer(plc.SortingTypeInt);
            if (comparer != null)
                itemList.Sort(comparer);

            foreach (var item in itemList)
            {
                // Items whose entry comes back null are left out of the list.
                var listItem = CreateProductListEntry(item, plc);
                if (listItem != null)
                    ProductList.Add(listItem);
            }
        }

        /// <summary>
        /// Builds one card with the description as headline plus material number, actual and
        /// ordered quantity columns; returns null when AddToGroupedHeaders yields no headline,
        /// which makes InitColumnsData skip the item.
        /// </summary>
        public ProductList CreateProductListEntry(IProductItem item, ProductListConfig plc)
        {
            KeyValuePair<string, string>? headline = ProductListUtil.AddToGroupedHeaders(
                new ProductListColumn<object>(ProductListColumnType.Description, 1,
                                              item.DisplayedDescription, manager.GetString("PRODUCT")));
            if (headline == null)
                return null;

            var prod = new ProductList
            {
                Headline = headline.Value,
                IsCustomerOwned = item.IsCustomerOwned,
                Actual = item.DisplayedQuantityActual,
                Ordered = item.DisplayedQuantityOrdered,
                DisplayType = item.DisplayType,
                IsError = item.IsError,
            };

            // material number
            ProductListUtil.AddToggleHeaderIfExists(prod,
                new ProductListColumn<object>(ProductListColumnType.MaterialNumber, 66,
                                              item.DisplayedMaterialNumber, manager.GetString("MATERIAL")),
                                              false, false);

            // actual, ordered
            ProductListUtil.AddToggleHeaderIfExists(prod,
                new ProductListColumn<object>(ProductListColumnType.ActualQuantity, plc.QuantityActual,
                    item.DisplayedQuantityActual, manager.GetString("QUANTITY")), true, true);

            // Both quantity columns take their setting from the product list config, while the
            // material number column above uses a fixed value.
            ProductListUtil.AddToggleHeaderIfExists(prod,
                new ProductListColumn<object>(ProductListColumnType.OrderedQuantity, plc.QuantityOrdered,
                    item.DisplayedQuantityOrdered, manager.GetString("DELIVERYDETAILS_LABEL_ORDERED")), true, true);

            return prod;
        }

		/// <summary>
		/// Lists barcodes still required and extra barcodes found, each grouped under "01" and
		/// "02", which the code pairs with the empty and full messages; when nothing is missing or
		/// extra the UNLOAD_OK text is shown instead.
		/// </summary>
		public async void CheckClicked()
        {
            if (session.ScannedDeliverable == null)
                return;
            
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                StringBuilder message = new StringBuilder();

                Dictionary<string, List<string>> deficitBarcodes = (session.ScannedDeliverable as UnloadCollection).GetRequiredBarcodes();
                Dictionary<string, List<string>> extenssionBarcodes = (session.ScannedDeliverable as UnloadCollection).GetExtraloadBarcodes();

                // Each non-empty group adds one line, and only the last group gets no trailing
                // newline; e.g. two missing empty barcodes and one extra full barcode give two
                // lines.
                if (deficitBarcodes["01"].Count > 0)
                    message.Append(string.Format(manager.GetString("UNLOAD_MISSING_BARCODES_EMPTY"), StringUtil.CreateBarcodeList(deficitBarcodes["01"], false)) + "\n");
                if (deficitBarcodes["02"].Count > 0)
                    message.Append(string.Format(manager.GetString("UNLOAD_MISSING_BARCODES_FULL"), StringUtil.CreateBarcodeList(deficitBarcodes["02"], false)) + "\n");

                if (extenssionBarcodes["01"].Count > 0)
                    message.Append(string.Format(manager.GetString("UNLOAD_EXTRA_BARCODES_EMPTY"), StringUtil.CreateBarcodeList(extenssionBarcodes["01"], false)) + "\n");
                if (extenssionBarcodes["02"].Count > 0)
                    message.Append(string.Format(manager.GetString("UNLOAD_EXTRA_BARCODES_FULL"), StringUtil.CreateBarcodeList(extenssionBarcodes["02"], false)));

                if (message.Length == 0)
                    message.Append(manager.GetString("UNLOAD_OK"));

                dialog.QueueDialog(IDialogService.DialogType.INFORMATION, null, message.ToString(), null).GetAwaiter().GetResult();
                await Task.CompletedTask;
            });
        }

		/// <summary>
		/// Hands the user's choice back through tcs: false after confirming and dropping the
		/// offline ticket, true when staying on the page.
		/// </summary>
		public override async  Task<bool> CancelClicked()
        {      
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                await dialog.QueueDialog(IDialogService.DialogType.QUESTION, IDialogService.DialogButtons.OK_ABORT, null,
                        manager.GetString("DIALOG_CANCEL_TRANSACTION"), new Func<Task>[] { new Func<Task>(async () =>       // yes now delete and return to start page
                            {
                                LeaveProcess();
                                 tcs.TrySetResult(false);
                                 await Task.CompletedTask;
                            }),
                             new Func<Task>(async () =>     // no delete, continue on this page (no additional navigation action necessary)
                             {
                                 tcs.TrySetResult(true);
                                 await Task.CompletedTask;
                             }) });

            });

            // The task completes only when one of the two dialog callbacks sets a result, so the
            // caller waits for the user's answer.
            return await tcs.Task;
        }

		/// <summary>
		/// On confirmation runs the complete-unloading workflow; an abort leaves everything as is,
		/// otherwise the offline ticket is dropped and navigation steps back one entry.
		/// </summary>
		public async void CompleteClicked()
        {    
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                await dialog.QueueDialog(
                    IDialogService.DialogType.QUESTION,
                    IDialogService.DialogButtons.OK_ABORT,
                    null,
                    manager.GetString("DIALOG_FINISH_TRANSACTION"),
                    new Func<Task>[] { new Func<Task>(async () =>     // yes, finish transaction
                    {
                        IWorkflowController wfc = new WorkflowController(new CompleteUnloading(
                            new CompleteUnloadingOperation(manager, sessionService, dialog)));

                        try
                        {
                            wfc.Process(false);
                        }
                        catch (ActionAbortedException)
                        {
                            // Skips LeaveProcess and the history step back.
                            return;
                        }

                        LeaveProcess();
                        navigator.HistoryStepBack();
                        await Task.CompletedTask;
                    }),
                    new Func<Task>(async () => //no, continue with scanning
                    {
                        await Task.CompletedTask;
                    }) });
            });
        }
        #endregion

        /// <summary>
        /// Drops the session's offline ticket; a failure is only logged, so the callers go on to
        /// navigate or return their result.
        /// </summary>
        private void LeaveProcess()
        {
            try
            {
                new WorkflowController(new DropOfflineTicket(new DropOfflineTicketOperation(imagesBackupManager, imageManager, log,
                                                    persistenceConnection, sessionService), session.ScannedOfflineTicket, false)).Process(false);
            }
            catch (Exception e)
            {
                log.Error(this, "UnloadScanContainersAction: ResetOfflineTicketOperation failed", e);
            }        
        }

        #region Properties
        public string ScannedBarcode
        {
            get
            {
                return this.scannedBarcode;
            }
            set
            {
                SetProperty(ref this.scannedBarcode, value);
            }
        }

        /// <summary>
        /// This and the label setters below always raise a change notification, even when the value
        /// is unchanged.
        /// </summary>
        public string ContinuousScanLabel
        {
            get
            {
                return this.continuousScanLabel;
            }
            set
            {
                this.continuousScanLabel = value;
                OnPropertyChanged("ContinuousScanLabel");
            }
        }

        public string BarcodeLabelText
        {
            get
            {
                return barcodeLabelText;
            }
            set
            {
                barcodeLabelText = value;
                OnPropertyChanged("BarcodeLabelText");
            }
        }

        public string CancelButtonText
        {
            get
            {
                return cancelButtonText;
            }
            set
            {
                cancelButtonText = value;
                OnPropertyChanged("CancelButtonText");
            }
        }

        public string CheckButtonText
        {
            get { return checkButtonText; }
            set
            {
                checkButtonText = value;
                OnPropertyChanged("CheckButtonText");
            }
        }

        public string OkButtonText
        {
            get { return okButtonText; }
            set
            {
                okButtonText = value;
                OnPropertyChanged("OkButtonText");
            }
        }

        public ObservableCollection<ProductList> ProductList
        {
            get
            {
                return productList;
            }
            set
            {
                productList = value;
                OnPropertyChanged("ProductList");
            }
        }

        /// <summary>
        /// Set on each InitColumnsData rebuild from the MATNR_FROM_PRODUCTLIST user parameter.
        /// </summary>
        public bool IsOnClickHandlerActive {get; private set;}

        #endregion

    }
}
