/*
 * Drives a barcode scanning screen that fills the current LIMS fill batch held in
 * session.LimsFillBatch. Perform sets the localized labels and order text, and
 * TasksOnInitialization rebuilds the visible barcode list on the main thread before the base
 * initialization runs. A scan passes through OnBarcodeScanned into OkClicked. OkClicked resolves
 * the barcode with the ContainerScanned workflow, validates session.ScannedContainer for the Lims
 * transaction, adds it with LimsAddContainer and then refreshes the list. CompleteClicked runs
 * CompleteLims once the batch holds containers, and CancelClicked asks the user to confirm before
 * clearing the list.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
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
using System.Collections.ObjectModel;
using static BabelGlobalInterface.Interface.IDialogService;

namespace PellaLix.Action
{
    public class LimsScanBarcodeAction : AContainerAction
    {
        #region Class member variables
        /// <summary>
        /// Holds the batch's Container list, captured by InitData. Its count feeds QtyLabelText and
        /// decides CompleteEnabled.
        /// </summary>
        private List<IBatchable> container;
        /// <summary>
        /// Set to 0 when idle and 1 while OkClicked runs. It is swapped atomically, so a second
        /// scan that arrives during a run is dropped rather than queued.
        /// </summary>
        private int isOkRunning = 0;
        private IUIDispatcherService uIDispatcher;
        private string okButtonText;
        private string completeButtonText;
        private string continuousScanLabel;
        private string scanButtonText;
        private string barcodeLabelText;
        private bool completeEnabled = false;
        private string scannedBarcode;
        /// <summary>
        /// OnBarcodeScanned ignores any scan equal to this value.
        /// </summary>
        protected string previousBarcode;
        private string salesItemLabelText;
        private string quantityValueLabelText;
        private string orderLabelText;
        private string qtyLabelText;
        private string headerText;
        #endregion
        #region Properties
        protected override bool EnableScanning
        {
            get
            {
                return true;
            }
        }
        #endregion
        #region Binding Fields

        /// <summary>
        /// Each inner collection holds exactly one pair: a position's DisplayedBarcode as the key
        /// and an empty string as the value. There is one such collection per list position that
        /// has a barcode.
        /// </summary>
        private ObservableCollection<ObservableCollection<KeyValuePair<string, string>>> barcodeList = new ObservableCollection<ObservableCollection<KeyValuePair<string, string>>>();
        #endregion

        #region Constructors
        /// <summary>
        /// Setting requiresTasksOnInitialization requests the overridden TasksOnInitialization,
        /// which loads the barcode list. The dispatcher is kept so that InitData can be marshalled
        /// onto the main thread.
        /// </summary>
        [Inject]
        public LimsScanBarcodeAction(ActionConfig actionConfig, IHardwareType hardwareType, IUIDispatcherService uIDispatcher) : base(hardwareType, actionConfig)
        {
            requiresTasksOnInitialization = true;
            this.uIDispatcher = uIDispatcher;
        }
        #endregion
        #region IAction Methods
        /// <summary>
        /// Fills every visible caption from the resource manager, then builds the order labels from
        /// the current fill batch.
        /// </summary>
        public override void Perform()
        {
            NavigationActionText = manager.GetString("SCANCYLINDER");
            NavigationFormTitle = manager.GetString("LIMS");

            OkButtonText = manager.GetString("OK");
            CompleteButtonText = manager.GetString("COMPLETE");
            BarcodeLabelText = manager.GetString("BARCODE");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
            ContinuousScanLabel = manager.GetString("CAMERA_SCANNER_CONTINUOUS");
            SetOrderLabels();
        }

        /// <summary>
        /// InitData mutates bound collections and properties, so it runs through the UI dispatcher.
        /// The dispatch is awaited, so the list is filled before base initialization continues.
        /// </summary>
        protected override async Task TasksOnInitialization()
        {
            await uIDispatcher.BeginInvokeOnMainThreadAsync(() =>
            {
                InitData();
                return Task.CompletedTask;
            });

            await base.TasksOnInitialization();
        }



        /// <summary>
        /// With a sales order, OrderLabelText becomes "&lt;process order short&gt;: PO &lt;sales
        /// order short&gt;: SO" and SalesItemLabelText shows the item. For example, PO 1000, SO 55
        /// and item 10 give the text for 1000 plus ": 55", and the item label ends in ": 10".
        /// Without a sales order, only the full process order caption and its number are shown, and
        /// the item label stays blank. Any exception, such as a missing batch, is logged and not
        /// rethrown.
        /// </summary>
        private void SetOrderLabels()
        {
            try
            {
                // Both labels are cleared first, so a failure further down leaves them blank
                // instead of showing an earlier order's text.
                SalesItemLabelText = string.Empty;
                OrderLabelText = string.Empty;
                string orderText;
                if (!string.IsNullOrEmpty(session.LimsFillBatch.Filling.SalesOrderNumber))
                {
                    var so = string.Format("{0}: {1}", manager.GetString("OBJECT_SD_ORDER_SHORT"), session.LimsFillBatch.Filling.SalesOrderNumber);
                    var item = string.Format("{0}: {1}", manager.GetString("OBJECT_SD_ORDER_ITEM"), session.LimsFillBatch.Filling.SalesItem);

                    orderText = string.Format("{0}: {1} {2}", manager.GetString("OBJECT_PROCESS_ORDER_SHORT"), session.LimsFillBatch.Filling.ProcessOrderNumber, so);

                    SalesItemLabelText = item;
                }
                else
                {
                    orderText = string.Format("{0}: {1}", manager.GetString("OBJECT_PROCESS_ORDER"), session.LimsFillBatch.Filling.ProcessOrderNumber);
                    SalesItemLabelText = string.Empty;
                }
                OrderLabelText = orderText;

            }
            catch (Exception ex)
            {
                log.Error(this, "LimsScanBarcodeAction -> SetOrderLabels(): ", ex);
            }
        }

        /// <summary>
        /// Does nothing when there is no fill batch. Otherwise it rebuilds BarcodeList from
        /// ContainerListPositions, skipping positions with an empty DisplayedBarcode. The quantity
        /// comes from Container, not from the rows shown, so the displayed amount can exceed the
        /// number of list rows when some positions have no displayed barcode.
        /// </summary>
        private void InitData()
        {
            if (session.LimsFillBatch == null)
            {
                return;
            }

            // The list is cleared before refilling, so calling InitData after each scan does not
            // duplicate rows.
            BarcodeList?.Clear();

            session.SelectedContainerType = session.LimsFillBatch.Filling.ContainerType;
            container = session.LimsFillBatch.Container;

            foreach (ContainerListPosition position in session.LimsFillBatch.ContainerListPositions)
            {
                if (string.IsNullOrEmpty(position.DisplayedBarcode) == false)
                {
                    var barcodeKeyPair = new KeyValuePair<string, string>(position.DisplayedBarcode, "");
                    ObservableCollection<KeyValuePair<string, string>> obs = new ObservableCollection<KeyValuePair<string, string>>
                    {
                        barcodeKeyPair
                    };

                    BarcodeList?.Add(obs);
                }
            }
            // HeaderText takes whatever BarcodeLabelText holds at this moment. Perform is where
            // that caption gets set.
            HeaderText = BarcodeLabelText;
            // For example, a batch with 3 containers gives "<AMOUNT>: 3". Complete is enabled only
            // when at least one container is present.
            QtyLabelText = string.Format("{0}: {1}", manager.GetString("AMOUNT"), container.Count.ToString());
            CompleteEnabled = container.Count > 0;
        }

        /// <summary>
        /// Empty scans and repeats of previousBarcode stop here. Any other barcode goes to
        /// OkClicked, which is async void and is not awaited.
        /// </summary>
        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);

            if (string.IsNullOrEmpty(barcodeAsString) || previousBarcode == barcodeAsString)
            {
                return;
            }
            OkClicked(barcodeAsString);
        }

        /// <summary>
        /// Runs one scan end to end inside a spinner: resolve, validate, add, refresh. Each handled
        /// failure ends the handler quietly, and only a fully successful pass reaches InitData.
        /// </summary>
        public async void OkClicked(string barcodeAsString)
        {
            // Avoid double container scan
            if (Interlocked.Exchange(ref isOkRunning, 1) == 1)
            {
                return;
            }

            // The early returns below sit inside this try, so the finally block resets isOkRunning
            // on every path.
            try
            {
                if (string.IsNullOrEmpty(barcodeAsString) || session.LimsFillBatch == null)
                {
                    return;
                }

                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    try
                    {
                        // Process(false) runs the scan workflow synchronously. When it succeeds,
                        // the resolved container is left in session.ScannedContainer.
                        ContainerScanned containerScannedCommand = new ContainerScanned(new ContainerScannedOperation(manager, dialog, session, sessionService), barcodeAsString, ContainerType.None, "X", true, false);
                        new WorkflowController(containerScannedCommand).Process(false);
                        if (session.ScannedContainer != null)
                        {
                            // If ErrorsHandled returns false or throws GotoMdmException, the
                            // handler leaves before LimsAddContainer, so the container is not
                            // added to the batch.
                            var validator = ValidatorFactory.instance.GetValidator(session.ScannedContainer);
                            validator.Validate(Transactions.Lims);
                            if (validator.HasErrors)
                            {
                                try
                                {
                                    if (await ErrorsHandled(this, validator.Errors, Transactions.Lims, session.ScannedContainer) == false)
                                    {
                                        return;
                                    }
                                }
                                catch (GotoMdmException)
                                {
                                    return;
                                }
                            }

                            // Adds the validated container to the current fill batch through the
                            // workflow controller.
                            LimsAddContainer limsAddContainerCommand = new LimsAddContainer(new LimsAddContainerOperation(manager, dialog, session, sessionService), session.LimsFillBatch, session.ScannedContainer);
                            new WorkflowController(limsAddContainerCommand).Process(false);
                        }
                    }

                    catch (WasConnectionErrorException)
                    {
                        return;
                    }
                    catch (ContainerLockedException)
                    {
                        return;
                    }
                    catch (EmptyBarcodeException ex)
                    {
                        // The master data search view opens only for users allowed the
                        // MasterdataMaintenance transaction. The mark is set before navigating,
                        // and the exception is logged in both cases.
                        if (session.User.Credentials.IsValidTransaction(Transactions.MasterdataMaintenance))
                        {
                            navigator.SetMark();
                            Navigate("mdmSearchContainerView");
                        }
                        log.Error(this, "LimsScanBarcodeAction - OkClicked", ex);
                        return;
                    }
                    catch (NoContainerFoundException)
                    {
                        // An unknown barcode is passed to HandleNoContainerFound together with the
                        // scanned text.
                        HandleNoContainerFound(barcodeAsString);
                        return;
                    }
                    catch (Exception ex)
                    {
                        log.Error(this, "LimsScanBarcodeAction - Unexpected Exception:", ex);
                        return;
                    }

                    // This is reached only after a scan with no exception and no early return. It
                    // refreshes the list, the amount and CompleteEnabled from the updated batch.
                    InitData();
                    await Task.CompletedTask;
                });
            }
            finally
            {
                // Release lock (even on return/exception)
                Interlocked.Exchange(ref isOkRunning, 0);
            }
        }

        /// <summary>
        /// Wrapped in ExecuteProtected under the name "CompleteLims". When the batch has no
        /// containers, the spinner task finishes without doing anything.
        /// </summary>
        public async void CompleteClicked()
        {
            await ExecuteProtected("CompleteLims", async () =>
            {
                if (session.LimsFillBatch == null)
                {
                    return;
                }

                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    if (session.LimsFillBatch.CountContainer() > 0)
                    {
                        try
                        {
                            CompleteLims cmd = new CompleteLims(new CompleteLimsOperation(sessionService), session.LimsFillBatch);
                            new WorkflowController(cmd).Process(false);
                            // The batch is cleared only after CompleteLims has processed. If
                            // completion aborts, the batch stays in session and the user is sent
                            // back to the scan view.
                            session.LimsFillBatch = null;
                            Navigate("limsEnterDataView");
                        }
                        catch (ActionAbortedException)
                        {
                            // The message dialog is waited on synchronously, so navigation starts
                            // only once QueueDialog's task has finished.
                            dialog.QueueDialog(DialogType.Message, null, manager.GetString("ERROR_COMPLETE_LIMS"), null, null, false).GetAwaiter().GetResult();
                            Navigate("limsScanBarcodeView");
                        }
                    }
                    else
                    {
                        await Task.CompletedTask;
                    }
                });
            });
        }

        /// <summary>
        /// The returned task completes only when one of the two dialog callbacks sets the
        /// completion source. The first callback clears the list and yields false, and the second
        /// yields true.
        /// </summary>
        public override async Task<bool> CancelClicked()
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            await dialog.QueueDialog(DialogType.MessageAndInteractiveButtons, DialogButtons.YesNo, null, manager.GetString("DIALOG_CANCEL_TRANSACTION"),
            new Func<Task>[] {
                        async () =>
                        {
                            LeaveProcess();
                            tcs.TrySetResult(false);
                            await Task.CompletedTask;
                        },
                        async () =>
                        {
                            tcs.TrySetResult(true);
                            await Task.CompletedTask;
                        } });
            return await tcs.Task;
        }

        /// <summary>
        /// Only the displayed list is cleared here. Session state such as LimsFillBatch is left
        /// unchanged.
        /// </summary>
        private void LeaveProcess()
        {
            BarcodeList?.Clear();
        }

        #endregion
        #region Binding Properties

        public string OkButtonText
        {
            get { return okButtonText; }
            set
            {
                // This setter, like most here, raises PropertyChanged only when the value actually
                // changes.
                if (okButtonText != value)
                {
                    okButtonText = value;
                    OnPropertyChanged("OkButtonText");
                }
            }
        }

        public string CompleteButtonText
        {
            get { return completeButtonText; }
            set
            {
                if (completeButtonText != value)
                {
                    completeButtonText = value;
                    OnPropertyChanged("CompleteButtonText");
                }
            }
        }


        public string ContinuousScanLabel
        {
            get { return continuousScanLabel; }
            set
            {
                // Unlike the guarded setters, this one raises PropertyChanged on every assignment,
                // even when the value is unchanged.
                continuousScanLabel = value;
                OnPropertyChanged("ContinuousScanLabel");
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

        public string BarcodeLabelText
        {
            get { return barcodeLabelText; }
            set
            {
                if (barcodeLabelText != value)
                {
                    barcodeLabelText = value;
                    OnPropertyChanged("BarcodeLabelText");
                }
            }
        }

        public bool CompleteEnabled
        {
            get { return completeEnabled; }
            set
            {
                if (completeEnabled != value)
                {
                    completeEnabled = value;
                    OnPropertyChanged("CompleteEnabled");
                }
            }
        }
        public string ScannedBarcode
        {
            get
            {
                return scannedBarcode;
            }
            set
            {
                CompleteEnabled = string.IsNullOrWhiteSpace(scannedBarcode) == false;
                SetProperty(ref scannedBarcode, value);
            }
        }

        public string SalesItemLabelText
        {
            get { return salesItemLabelText; }
            set
            {
                if (salesItemLabelText != value)
                {
                    salesItemLabelText = value;
                    OnPropertyChanged("SalesItemLabelText");
                }
            }
        }

        public string QuantityValueLabelText
        {
            get { return quantityValueLabelText; }
            set
            {
                if (quantityValueLabelText != value)
                {
                    quantityValueLabelText = value;
                    OnPropertyChanged("QuantityValueLabelText");
                }
            }
        }

        public string OrderLabelText
        {
            get { return orderLabelText; }
            set
            {
                if (orderLabelText != value)
                {
                    orderLabelText = value;
                    OnPropertyChanged("OrderLabelText");
                }
            }
        }

        public string QtyLabelText
        {
            get { return qtyLabelText; }
            set
            {
                if (qtyLabelText != value)
                {
                    qtyLabelText = value;
                    OnPropertyChanged("QtyLabelText");
                }
            }
        }

        public string HeaderText
        {
            get { return headerText; }
            set
            {
                headerText = value;
                OnPropertyChanged("HeaderText");
            }
        }

        /// <summary>
        /// Replacing the collection notifies bindings. InitData and LeaveProcess instead change the
        /// existing instance in place, which raises collection-change events.
        /// </summary>
        public ObservableCollection<ObservableCollection<KeyValuePair<string, string>>> BarcodeList
        {
            get { return barcodeList; }
            set
            {
                barcodeList = value;
                OnPropertyChanged("BarcodeList");
            }
        }
        #endregion
    }
}
