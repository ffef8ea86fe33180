/*
 * Lets the user scan or type a document number, shows the matching offline ticket as tour and
 * delivery blocks, and then starts loading or unloading. AddClicked runs the ScanForOfflineTicket
 * workflow and hands it InitDataSafe as a callback. That callback rebuilds DeliveryBlocks on the
 * main thread from session.ScannedOfflineTicket. OkClicked picks the Unloading workflow or the
 * LoadOfflineTicket workflow from session.Transaction and then navigates. CancelClicked confirms
 * with the user and drops the offline ticket. AddClicked, OkClicked and CancelClicked all share
 * one busy gate, so only one of them runs at a time.
 */
using static BabelGlobalInterface.Interface.IDialogService;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.ImageManager;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using System.Collections.ObjectModel;
using BabelGlobalInterface.Interface;
using PellaLix.Workflow;
using System.Linq;

namespace PellaLix.Action
{
    /// <summary>
    /// An immutable table row. InitPickables gives a shipment's tour row false, its child
    /// deliveries true, and standalone deliveries false.
    /// </summary>
    public class DeliveryRowViewModel
    {
        public string Label { get; }
        public string Value { get; }
        public bool IsShipmentDelivery { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryRowViewModel"/> class
        /// representing a row in a delivery table.
        /// </summary>
        /// <param name="label">
        /// The label of the row, typically used to describe the type of delivery (e.g., "Tour", "Deliveries").
        /// </param>
        /// <param name="value">
        /// The value associated with the row, such as the delivery number or identifier.
        /// </param>
        /// <param name="isShipmentDelivery">
        /// Indicates whether the delivery belongs to a shipment (true) or is a standalone delivery (false).
        /// </param>
        public DeliveryRowViewModel(string label, string value, bool isShipmentDelivery = false)
        {
            Label = label;
            Value = value;
            IsShipmentDelivery = isShipmentDelivery;
        }
    }
    /// <summary>
    /// One block per shipment, holding its tour row followed by its deliveries, or one block per
    /// standalone delivery. The rows are copied into a new collection.
    /// </summary>
    public class DeliveryBlockViewModel
    {
        public ObservableCollection<DeliveryRowViewModel> Rows { get; }
        public DeliveryBlockViewModel(IEnumerable<DeliveryRowViewModel> rows)
        {
            Rows = new ObservableCollection<DeliveryRowViewModel>(rows);
        }
    }

    public class LoadEnterSapDocNumberAction : AContainerAction
    {
        /// <summary>
        /// The persistence connection and the two image services are passed on to the
        /// LoadOfflineTicket and DropOfflineTicket operations.
        /// </summary>
        private readonly IPersistenceConnection persistenceConnection;
        private readonly IImagesBackupManager imagesBackupManager;
        private readonly IImageManager imageManager;
        private readonly IUIDispatcherService uIDispatcher;

        // Binding fields 
        private ObservableCollection<DeliveryBlockViewModel> deliveryBlocks = new ObservableCollection<DeliveryBlockViewModel>();

        #region Member fields 
        private string number;
        private string loadedLabelText;
        private string deliveryTourNumberLabelText;
        private string tourNodeText;
        private string deliveryNodeText;
        private string addButtonText;
        private string okButtonText;
        private string deliveryCount;
        private string scanButtonText;
        #endregion

        #region Helper fields 
        /// <summary>
        /// Set to 0 when free and 1 while AddClicked, OkClicked or CancelClicked is running.
        /// </summary>
        private int busyGate = 0;
        /// <summary>
        /// Returns true only for the caller that switches the gate from 0 to 1. Every successful
        /// TryEnter below is paired with Exit in a finally block.
        /// </summary>
        private bool TryEnter() => Interlocked.Exchange(ref busyGate, 1) == 0;
        private void Exit() => Interlocked.Exchange(ref busyGate, 0);

        #endregion

        protected override bool EnableScanning
        {
            get 
            {
                return true;
            }
        }

        #region Constructors
        [Inject]
        public LoadEnterSapDocNumberAction(ActionConfig actionConfig, IHardwareType hardwareType, IPersistenceConnection persistenceConnection, IImagesBackupManager imagesBackupManager, IImageManager imageManager, IUIDispatcherService uIDispatcher) : base(hardwareType, actionConfig)
        {
            this.persistenceConnection = persistenceConnection;
            this.imagesBackupManager = imagesBackupManager;
            this.imageManager = imageManager;
            this.uIDispatcher = uIDispatcher;
        }
        #endregion

        #region IAction Methods
        /// <summary>
        /// Turns on TasksOnInitialization without its spinner, sets the captions, and picks the
        /// title: LoadVehicle gets the load title, and every other transaction gets the unloading
        /// title.
        /// </summary>
        public override void Perform()
        {
            requiresTasksOnInitialization = true;
            showSpinnerOnPerformTasksInit = false;

            NavigationActionText = manager.GetString("COLLECTION_CUSTOMERDETAILS_LABEL_DE") + "/" + manager.GetString("MODHEAD_ENTER_TOUR");
            LoadedLabelText = manager.GetString("DELIVERY_INFO");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
            DeliveryTourNumberLabelText = manager.GetString("COLLECTION_CUSTOMERDETAILS_LABEL_DE") + "/" + manager.GetString("TOURNUMBER");
            TourNodeText = manager.GetString("TOUR");
            DeliveryNodeText = manager.GetString("DELIVERY");
            AddButtonText = manager.GetString("ADD");
            OkButtonText = manager.GetString("COMPLETE");
            if (session.Transaction.Transaction == Transactions.LoadVehicle)
            {
                NavigationFormTitle = manager.GetString("MODHEAD_LOAD_VEHICLE");
            }
            else
            {
                NavigationFormTitle = manager.GetString("UNLOADING");
            }
        }

        /// <summary>
        /// Releases all locks through sessionService when the screen initializes.
        /// </summary>
        protected override async Task TasksOnInitialization()
        {
            sessionService.UnlockAll();
            await Task.CompletedTask;
        }

        /// <summary>
        /// Passed to ScanForOfflineTicketOperation as a callback. It posts work to the main thread
        /// without waiting for it. The shipment, if any, comes first, followed by every non-null
        /// delivery of the scanned ticket.
        /// </summary>
        private void InitDataSafe() 
        {
            uIDispatcher.BeginInvokeOnMainThread(() =>
            {
                var offlineTicket = session.ScannedOfflineTicket;
                var pickables = new List<IDeliverable>();

                if (offlineTicket.Shipment != null)
                {
                    pickables.Add(offlineTicket.Shipment);
                }

                if (offlineTicket.Deliveries != null)
                {
                    foreach (var delivery in offlineTicket.Deliveries)
                    {
                        if (delivery != null)
                        {
                            pickables.Add(delivery);
                        }
                    }
                }
                this.InitPickables(pickables);
            });
        }

        /// <summary>
        /// Number is set so the scanned text appears in the field, and AddClicked clears it again
        /// when it finishes.
        /// </summary>
        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);

            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }

            Number = barcodeAsString;
            AddClicked(barcodeAsString);
        }

        /// <summary>
        /// Ignored while another gated action is running. Any exception from the scan workflow is
        /// logged and swallowed, so the user gets no error from this method.
        /// </summary>
        public async void AddClicked(string number)
        {
            if (!TryEnter())
            {
                return;
            }

            try
            {
                if (string.IsNullOrEmpty(number))
                {
                    return;
                }
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    try
                    {
                        // The last argument is true only when the current transaction is
                        // Unloading.
                        var command = new ScanForOfflineTicket(new ScanForOfflineTicketOperation(manager, dialog, session, sessionService, InitDataSafe),
                                                               number, session.Transaction.Transaction.Equals(Transactions.Unloading));
                        new WorkflowController(command).Process(false);
                    }
                    catch (Exception ex)
                    {
                        log.Error(this, "LoadEnterSapDocNumberAction: ScanForOfflineTicketOperation failed", ex);
                    }
                    await Task.CompletedTask;
                });
            }
            finally
            {
                // Runs on every path, including the empty-input return, so the input field is
                // always cleared and the gate always reopened.
                Number = string.Empty;
                Exit();
            }
        }

        /// <summary>
        /// Unloading runs the Unloading workflow and navigates to container scanning only if it
        /// succeeds. Any other transaction loads the offline ticket. A user abort leads to the
        /// login view, and every other exception is swallowed without navigating.
        /// </summary>
        public async void OkClicked()
        {
            if (!TryEnter())
            {
                return;
            }

            try
            {
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    if (session.Transaction.Transaction.Equals(Transactions.Unloading))
                    {
                        try
                        {
                            new WorkflowController(new Unloading(
                                new UnloadingOperation(manager, dialog, session, sessionService)
                            )).Process();
                            Navigate("unloadScanContainersView");
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        try
                        {
                            new WorkflowController(new LoadOfflineTicket(new LoadOfflineTicketOperation(manager, session, dialog, persistenceConnection, sessionService))).Process();
                            // The offline flag is set only after LoadOfflineTicket has processed
                            // without an exception.
                            session.BabelIsOnline = false;
                            // A ticket with a shipment goes to the performance data view, and one
                            // without goes to delivery number entry.
                            if (session.ScannedOfflineTicket.HasShipment)
                            {
                                Navigate("deliveryStartPerformanceDataView");
                            }
                            else
                            {
                                Navigate("deliveryEnterDeliveryNumberView");
                            }
                        }
                        catch (Vallalor.Babel.Workflow.Operation.Exceptions.ActionAbortedException ex)
                        {
                            log.Debug(this, "LoadEnterSapDocNumberAction: LoadOfflineTicketOperation aborted by user" + ex.Message);
                            Navigate("glLoginView");
                        }
                        catch
                        {
                        }

                    }

                    await Task.CompletedTask;
                });
            }
            finally
            {
                Exit();
            }
        }

        /// <summary>
        /// If another gated action is running, this returns true at once and shows no dialog.
        /// Otherwise the confirmation dialog runs inside a spinner whose timeout is 360000 ms, that
        /// is six minutes.
        /// </summary>
        public override async Task<bool> CancelClicked()
        {
            if (!TryEnter())
            {
                return await Task.FromResult(true);
            }

            try
            {
                TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
                await dialog.ShowSpinnerAndRunTaskAsync(
                    async () =>
                    {
                        await dialog.QueueDialog(DialogType.MessageAndInteractiveButtons, DialogButtons.YesNo, null, manager.GetString("DIALOG_CANCEL_TRANSACTION"),
                        new Func<Task>[] {
                    async () =>
                    {
                        try
                        {
                            // The first callback drops the scanned offline ticket. A failure is
                            // logged, and the result is still set to false, so cancellation
                            // proceeds.
                            new WorkflowController(new DropOfflineTicket(new DropOfflineTicketOperation(imagesBackupManager, imageManager, log, persistenceConnection, sessionService), session.ScannedOfflineTicket, false)).Process(false);
                        }
                        catch (Exception ex)
                        {
                            log.Error(this, "LoadEnterSapDocNumberAction: ResetOfflineTicketOperation failed", ex);
                        }
                        tcs.TrySetResult(false);
                        await Task.CompletedTask;
                    },
                    async () =>
                    {
                        tcs.TrySetResult(true);
                        await Task.CompletedTask;
                    } },false);

                    }, timeoutMilliseconds: 360000);

                // The gate stays closed until a callback sets this result, because the finally
                // block runs only after this await.
                return await tcs.Task;
            }
            finally
            {
                Exit();
            }
        }


        /// <summary>
        /// Always replaces DeliveryBlocks with a new collection and resets DeliveryCount to "0"
        /// first. A null or empty input therefore shows an empty table.
        /// </summary>
        private void InitPickables<T>(List<T> listItems)
            where T : IDeliverable
        {
            DeliveryBlocks = new ObservableCollection<DeliveryBlockViewModel>();
            DeliveryCount = "0";

            if (listItems == null || listItems.Count == 0)
            {
                return;
            }

            foreach (var item in listItems)
            {
                if (item is Shipment shipment)
                {
                    var rows = new List<DeliveryRowViewModel>
                    {
                        new DeliveryRowViewModel(TourNodeText, shipment.Number, false)
                    };
                    foreach (var delivery in shipment.Deliveries)
                    {
                        rows.Add(new DeliveryRowViewModel(DeliveryNodeText, delivery.Number, true));
                    }

                    DeliveryBlocks.Add(new DeliveryBlockViewModel(rows));
                }
                else
                {
                    var rows = new List<DeliveryRowViewModel>
                    {
                        new DeliveryRowViewModel(DeliveryNodeText, item.Number, false)
                    };
                    DeliveryBlocks.Add(new DeliveryBlockViewModel(rows));
                }
            }
            // Counts rows labelled with DeliveryNodeText across all blocks. For example, a
            // shipment with 2 deliveries plus 1 standalone delivery gives 2 blocks and a count of
            // 3, because the tour row is not counted.
            int number = DeliveryBlocks.Sum(b => b.Rows.Count(r => r.Label == DeliveryNodeText));

            DeliveryCount = number.ToString();
        }
        #endregion


        public string Number
        {
            get { return number; }
            set
            {
                // Number goes through SetProperty, while the caption setters below raise
                // PropertyChanged on every assignment.
                SetProperty(ref number, value);
            }
        }

        public string LoadedLabelText
        {
            get { return loadedLabelText; }
            set
            {
                loadedLabelText = value;
                OnPropertyChanged("LoadedLabelText");
            }
        }

        public string DeliveryTourNumberLabelText
        {
            get { return deliveryTourNumberLabelText; }
            set
            {
                deliveryTourNumberLabelText = value;
                OnPropertyChanged("DeliveryTourNumberLabelText");
            }

        }

        public string TourNodeText
        {
            get { return tourNodeText; }
            set
            {
                tourNodeText = value;
                OnPropertyChanged("TourNodeText");
            }
        }

        public string DeliveryNodeText
        {
            get { return deliveryNodeText; }
            set
            {
                deliveryNodeText = value;
                OnPropertyChanged("DeliveryNodeText");
            }
        }

        public string AddButtonText
        {
            get { return addButtonText; }
            set
            {
                addButtonText = value;
                OnPropertyChanged("AddButtonText");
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


        public string DeliveryCount
        {
            get { return deliveryCount; }
            set
            {
                deliveryCount = value;
                OnPropertyChanged("DeliveryCount");
            }
        }
        public string ScanButtonText
        {
            get { return scanButtonText; }
            set
            {
                scanButtonText = value;
                OnPropertyChanged("ScanButtonText");
            }
        }

        /// <summary>
        /// InitPickables assigns a fresh collection on each rebuild, and this setter notifies the
        /// binding of the swap.
        /// </summary>
        public ObservableCollection<DeliveryBlockViewModel> DeliveryBlocks
        {
            get { return deliveryBlocks; }
            set
            {
                deliveryBlocks = value;
                OnPropertyChanged("DeliveryBlocks");
            }
        }
    }
}
