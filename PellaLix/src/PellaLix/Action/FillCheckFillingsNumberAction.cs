/*
 * Drives the fill counter check screen. A scanned or entered barcode runs the ContainerScanned
 * workflow, validates the resulting session.ScannedContainer for the CheckFilling transaction, and
 * adds it to session.CheckFillingProcess through CheckFillingAddContainer. InitData rebuilds
 * GroupedData from the process's ItemList after initialization, after each addition or refused
 * validation, and after a reset. ResetClicked asks for confirmation and then sets the counter of
 * the already filled containers to defaultCounter. CancelClicked asks for confirmation and, on
 * confirmation, swaps in a fresh CheckFillingProcess. The isOkRunning flag keeps two OkClicked
 * runs from overlapping.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Vallalor.Babel.BO;
using Vallalor.Babel.Data;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Process;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.Transaction;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;


namespace PellaLix.Action
{
    public class FillCheckFillingsNumberAction : AContainerAction
    {
        /// <summary>
        /// This value goes to SetFillCounter on reset; nothing here changes it, so a reset writes
        /// 0.
        /// </summary>
        private int defaultCounter = 0;
        private IUIDispatcherService uIDispatcherService;

        protected override bool EnableScanning => true;

        /// <summary>
        /// Each inner collection is one item's display block: its barcode paired with an empty
        /// value, then the localized counter label paired with DisplayedFillCounter.
        /// </summary>
        private ObservableCollection<ObservableCollection<KeyValuePair<string, string>>> groupedData = new ObservableCollection<ObservableCollection<KeyValuePair<string, string>>>();
        public ObservableCollection<ObservableCollection<KeyValuePair<string, string>>> GroupedData
        {
            get => groupedData;
            set
            {
                groupedData = value;
                OnPropertyChanged("GroupedData");
            }
        }

        /// <summary>
        /// 0 means idle and 1 means an OkClicked run is in progress; it is only changed through
        /// Interlocked.Exchange.
        /// </summary>
        private int isOkRunning = 0;
        string okButtonText;
        public string OkButtonText
        {
            get => okButtonText;
            set
            {
                okButtonText = value;
                OnPropertyChanged("OkButtonText");
            }
        }

        string resetButtonText;
        public string ResetButtonText
        {
            get => resetButtonText;
            set
            {
                resetButtonText = value;
                OnPropertyChanged("ResetButtonText");
            }
        }

        string barcodeLabelText;
        public string BarcodeLabelText
        {
            get => barcodeLabelText;
            set
            {
                barcodeLabelText = value;
                OnPropertyChanged("BarcodeLabelText");
            }
        }

        string fillCounterHeaderText;
        public string FillCounterHeaderText
        {
            get => fillCounterHeaderText;
            set
            {
                fillCounterHeaderText = value;
                OnPropertyChanged("FillCounterHeaderText");
            }
        }

        string scannedBarcode;

        public string ScannedBarcode
        {
            get {
                return scannedBarcode;
            }
            set
            {
                SetProperty(ref scannedBarcode, value);
            }
        }

        bool resetEnabled;

        public bool ResetEnabled
        {
            get => resetEnabled;
            set
            {
                resetEnabled = value;
                OnPropertyChanged("ResetEnabled");
            }
        }

        string continuousScanLabel;
        public string ContinuousScanLabel
        {
            get => continuousScanLabel;
            set
            {
                continuousScanLabel = value;
                OnPropertyChanged("ContinuousScanLabel");
            }
        }

        string scanButtonText;
        public string ScanButtonText
        {
            get => scanButtonText;
            set
            {
                scanButtonText = value;
                OnPropertyChanged("ScanButtonText");
            }
        }

        [Inject]
        public FillCheckFillingsNumberAction(ActionConfig actionConfig, IHardwareType hardwareType, IUIDispatcherService uIDispatcherService) : base(hardwareType, actionConfig)
        {
            this.uIDispatcherService = uIDispatcherService;
            // Unlike the other actions here, the initialization flag is set in the constructor
            // rather than in Perform.
            requiresTasksOnInitialization = true;
        }


        public override void Navigate(string nextView)
        {
            base.Navigate(nextView);           
        }

        public override void Perform()
        {
            NavigationFormTitle = manager.GetString("CONTAINER_FILLING_COUNTER");
            NavigationActionText = manager.GetString("CONTAINER_LIST");
            OkButtonText = manager.GetString("OK");
            ResetButtonText = manager.GetString("FILLING_RESET_COUNTER");
            BarcodeLabelText = manager.GetString("BARCODE");
            FillCounterHeaderText = manager.GetString("FILLING_COUNTER");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
            ContinuousScanLabel = manager.GetString("CAMERA_SCANNER_CONTINUOUS");
        }

        protected override Task TasksOnInitialization()
        {
            InitData();
            // InitData starts InitPickables, which is async void, so the base task is returned
            // without waiting for the rows to be added.
            return base.TasksOnInitialization();
        }

        private void InitData()
        {
            var list = session.CheckFillingProcess.ItemList;
            InitPickables(list);
            // Whether the reset button is enabled comes from CanReset on the check-filling
            // process.
            ResetEnabled = session.CheckFillingProcess.CanReset;
        }
        /// <summary>
        /// Because this is async void, callers cannot await it; rows appear one after another as
        /// the dispatcher processes them.
        /// </summary>
        private async void InitPickables(ICollection<CheckFillingItem> list)
        {          
            // Existing rows are cleared first, so repeated InitData calls do not duplicate items.
            if (GroupedData?.Any() == true)
            {
                GroupedData?.Clear();
            }

            foreach (var item in list)
            {
                // Example: an item with displayed barcode "X1" and counter "3" gives the rows
                // ("X1", "") and (localized FILLING_COUNTER, "3").
                var rows = new ObservableCollection<KeyValuePair<string, string>>()
                {
                    new KeyValuePair<string, string>(item.DisplayedBarcode, ""),
                    new KeyValuePair<string, string>(manager.GetString("FILLING_COUNTER"), item.DisplayedFillCounter)
                };               

                // queue UI update
                uIDispatcherService.BeginInvokeOnMainThread(() => {                   
                    // The adds are queued to the main thread, so they run there in item order.
                    GroupedData?.Add(rows);
                }); ;

                // Yielding after each item gives control back between items instead of building
                // every row in one go.
                await Task.Yield(); // allow UI to process
            }           
        }

        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            // The base handling always runs first; an empty scan then stops here.
            base.OnBarcodeScanned(barcodeAsString);         

            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }

            OkClicked(barcodeAsString);
        }

        public async void OkClicked(string barcodeAsString)
        {
       
            // Exchange returns the previous value; if it was already 1, this call is dropped
            // rather than queued.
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
                        // Create and process the workflow command
                        var command = new ContainerScanned(
                            new ContainerScannedOperation(manager, dialog, session, sessionService),
                            barcodeAsString,
                            ContainerType.None,
                            "X",
                            true
                        );

                        IWorkflowController controller = new WorkflowController(command);
                        controller.Process(false);
                        // The container is read back from the session, where the ContainerScanned
                        // workflow left it; batchableContainer is null when it does not implement
                        // IBatchable.
                        IContainer container = session.ScannedContainer;
                        IBatchable batchableContainer = session.ScannedContainer as IBatchable;
                        IValidator validator = ValidatorFactory.instance.GetValidator(container);
                        
                        try
                        {
                            validator.Validate(Transactions.CheckFilling);
                            var hasErrors = validator.HasErrors;

                            // Validation uses the CheckFilling transaction, but the errors are
                            // handed to ErrorsHandled with MasterdataMaintenance. If that returns
                            // false, the display is refreshed and the container is not added; if
                            // it returns true, the container is added anyway.
                            if (hasErrors && !await ErrorsHandled(this,validator.Errors, Transactions.MasterdataMaintenance, container))
                            {
                                InitData();
                                return;
                            }
                        }
                        catch
                        {                            
                            // An exception during validation or error handling ends the run
                            // silently, skipping both the add and SetScanner(false).
                            return;
                        }

                        controller = new WorkflowController(new CheckFillingAddContainer(new CheckFillingAddContainerOperation(manager, session, dialog, sessionService), batchableContainer));
                        controller.Process(false);
                        InitData();
                    }
                    catch (EmptyBarcodeException)
                    {
                        // do nothing 
                    }
                    catch (NoContainerFoundException)
                    {
                        // When HandleNoContainerFound returns true, the run ends here and
                        // SetScanner(false) is skipped.
                        if (HandleNoContainerFound(barcodeAsString))
                        {
                            return; // exit and fetch Kvp anew to prevent double handling
                        }
                    }
                    catch(LegacyMappingException)
                    {
                        // do nothing
                    }
                    catch (WasConnectionErrorException)
                    {
                    }
                    catch (Exception ex)
                    {
                        log.Error(this, "FillCheckFillingsNumberAction - OkClicked", ex);
                    }

                    // The scanner is turned off after a successful add and after any exception
                    // caught above, but not after the early returns.
                    SetScanner(false);

                    await Task.CompletedTask;
                }
                , timeoutMilliseconds: 360000);
            }
            finally
            {
                // The finally block clears the input field and releases the guard even when the
                // spinner task throws.
                ScannedBarcode = string.Empty;
                Interlocked.Exchange(ref isOkRunning, 0);
            }
        }

        public async void ResetClicked()
        {
            await ExecuteProtected("ResetFillCounter", async () =>
            {
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    try
                    {
                        // The first callback does the reset and the second does nothing; GetResult
                        // blocks inside the spinner task until the dialog finishes.
                        dialog.QueueDialog(IDialogService.DialogType.Question, IDialogService.DialogButtons.OkCancel, null, manager.GetString("DIALOG_RESET_FILL_COUNTER"),
                        new Func<Task>[]
                        {
                            async () =>
                            {
                                // Only containers that are already filled get their counter set to
                                // defaultCounter.
                                var alreadyFilledContainers = session.CheckFillingProcess.GetAlreadyFilledContainers();
                                IWorkflowController controller = new WorkflowController(new SetFillCounter(new SetFillCounterOperation(sessionService), alreadyFilledContainers, defaultCounter));
                                controller.Process(false);
                                // The process is refreshed before InitData, so the rebuilt rows
                                // show the new counters.
                                session.CheckFillingProcess.RefreshAfterReset();
                                InitData();

                                await Task.CompletedTask;
                            },
                            async () =>
                            {
                                await Task.CompletedTask;
                            }
                        }).GetAwaiter().GetResult();
                    }
                    catch (Exception ex)
                    {
                        log.Error(this, "FillCheckFillingsNumberAction - OkClicked", ex);
                    }

                    await Task.CompletedTask;
                }
                , timeoutMilliseconds: 360000);
            });
        }

        public async override Task<bool> CancelClicked()
        {   
            // The completion source carries the dialog's choice into the return value: false after
            // a confirmed cancel, which discards the process and clears the rows, and true when
            // the user declines. If neither callback runs, the returned task never completes.
            var tcs = new TaskCompletionSource<bool>();
            await dialog.QueueDialog(IDialogService.DialogType.Question, IDialogService.DialogButtons.OkCancel, null, manager.GetString("DIALOG_CANCEL_TRANSACTION_FILLCOUNTER"),
            new Func<Task>[]
            {
                async () =>
                {
                    session.CheckFillingProcess = new CheckFillingProcess();
                    
                    GroupedData?.Clear();
                    tcs.TrySetResult(false);

                    await Task.CompletedTask;

                }
                ,
                async () =>
                {
                    tcs.TrySetResult(true);
                    await Task.CompletedTask;
                }
            });

            return await tcs.Task;
        }
    }
}
