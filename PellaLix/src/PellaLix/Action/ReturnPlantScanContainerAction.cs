/*
 * Runs the return-to-plant scan screen. Each scanned or typed barcode goes through a chain of
 * workflow controllers: resolve the container, validate one that has no ContainerId, look up its
 * last customer movement, then add it to the session's container list. The on-screen grid is then
 * rebuilt from that list. The steps share state only through the session: ContainerScanned leaves
 * its result in session.ScannedContainer for the later steps, and InitData reads
 * session.ContainerListProcess.ItemList. The isOkRunning flag keeps scans from overlapping, and
 * both Complete and Cancel replace the list with a fresh ContainerListProcess before leaving.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Process;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Validating.Validators;
using ValidatorFactory = Vallalor.Babel.Validating.ValidatorFactory;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using IWorkflowController = Vallalor.Babel.Workflow.IWorkflowController;
using Vallalor.Babel.Transaction;
using PellaLix.Workflow;
using IContainer = Vallalor.Babel.BO.IContainer;

namespace PellaLix.Action
{
    public class ReturnPlantScanContainerAction : AContainerAction
    {
        [Inject]
        public ReturnPlantScanContainerAction(ActionConfig actionConfig, IHardwareType hardwareType, IUIDispatcherService uIDispatcherService)
        : base(hardwareType, actionConfig)
        {
            requiresTasksOnInitialization = true;
            showSpinnerOnPerformTasksInit = false;
            this.uIDispatcherService = uIDispatcherService;
        }

        protected override bool EnableScanning => true;

        /// <summary>
        /// Zero when idle and one while OkClicked is processing a barcode; it is an int so that
        /// Interlocked.Exchange can test and set it in one atomic step, and OkClicked's finally
        /// block sets it back to zero.
        /// </summary>
        private int isOkRunning;

        /// <summary>
        /// Holds one inner collection per container, each with two label/value rows (barcode and
        /// return plant); InitData replaces the whole collection instead of changing it in place.
        /// </summary>
        private ObservableCollection<ObservableCollection<KeyValuePair<string, string>>> groupedData =
            new ObservableCollection<ObservableCollection<KeyValuePair<string, string>>>();


        #region UIStuff

        private readonly IUIDispatcherService uIDispatcherService;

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

        private bool isScanButtonVisible;

        public bool IsScanButtonVisible
        {
            get => isScanButtonVisible;
            set
            {
                // Unlike the other setters here, this one raises a change notification only when
                // the value actually differs.
                if (isScanButtonVisible != value)
                {
                    isScanButtonVisible = value;
                    OnPropertyChanged(nameof(IsScanButtonVisible));
                }
            }
        }

        private string barcodeLabelText;

        public string BarcodeLabelText
        {
            get => barcodeLabelText;
            set
            {
                barcodeLabelText = value;
                OnPropertyChanged("BarcodeLabelText");
            }
        }

        private string scannedBarcode;

        public string ScannedBarcode
        {
            get => scannedBarcode;
            // OkClicked's finally block resets this to empty after every attempt, which clears the
            // entry field.
            set => SetProperty(ref scannedBarcode, value);
        }

        public ObservableCollection<ObservableCollection<KeyValuePair<string, string>>> GroupedData
        {
            get => groupedData;
            set
            {
                groupedData = value;
                OnPropertyChanged(nameof(GroupedData));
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

        #endregion

        public override void Perform()
        {
            NavigationActionText = manager.GetString("SCAN_CONTAINER");
            NavigationFormTitle = manager.GetString("CONTAINER_RETURN_PLANT");
            // Reset to None, matching the ContainerType.None that OkClicked passes to the
            // ContainerScanned step.
            session.SelectedContainerType = ContainerType.None;
            OkButtonText = manager.GetString("OK");
            CompleteButtonText = manager.GetString("COMPLETE");
            BarcodeLabelText = manager.GetString("BARCODE");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
            ContinuousScanLabel = manager.GetString("CAMERA_SCANNER_CONTINUOUS");
        }

        protected override async Task TasksOnInitialization()
        {
            // Filling the grid before the base initialization lets containers already in the
            // session list show up when the screen opens.
            InitData();
            await base.TasksOnInitialization();
        }

        /// <summary>
        /// Turns each list item into two rows, barcode and displayed return plant, using empty text
        /// when the item or its value is null; for example, two items give two groups of two rows,
        /// and an empty list gives an empty grid. Only the final assignment to GroupedData is
        /// posted to the main thread, and because BeginInvoke queues it, the grid may not be
        /// updated yet when this method returns.
        /// </summary>
        private void InitData()
        {
            var items = session.ContainerListProcess.ItemList;
            var barcodeLabel = manager.GetString("BARCODE");
            var returnPlantLabel = manager.GetString("CONTAINER_RETURN_PLANT");

            // 1) Build the 2-column frames
            var frames = new List<List<KeyValuePair<string, string>>>(items.Count);
            foreach (var item in items)
            {
                var frame = new List<KeyValuePair<string, string>>(2);
                frame.AddRange(new[]
                {
                    new KeyValuePair<string,string>(barcodeLabel,    item?.Barcode              ?? string.Empty),
                    new KeyValuePair<string,string>(returnPlantLabel, item?.DisplayedReturnPlant ?? string.Empty)
                });
                frames.Add(frame);
            }

            // 2) Project into an ObservableCollection<ObservableCollection<Pair>>
            var observableGroups = new ObservableCollection<ObservableCollection<KeyValuePair<string, string>>>(
                frames.Select(frame => new ObservableCollection<KeyValuePair<string, string>>(frame))
            );

            // 3) Assign on the UI thread
            uIDispatcherService.BeginInvokeOnMainThread(
                () => { GroupedData = observableGroups; });
        }

        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            // The base handling runs first; an empty scan then stops here, and any other scan
            // takes the same path as the OK button.
            base.OnBarcodeScanned(barcodeAsString);
            if (string.IsNullOrEmpty(barcodeAsString))
                return;
            OkClicked(barcodeAsString);
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or see its exceptions; it is reached
        /// from the OK button and from OnBarcodeScanned.
        /// </summary>
        public async void OkClicked(string barcodeAsString)
        {
            // Exchange stores one and returns the old value, so a call that arrives while another
            // is still running sees one and is dropped, not queued. The empty-barcode return below
            // still passes through the finally block.
            if (System.Threading.Interlocked.Exchange(ref isOkRunning, 1) == 1)
                return;
            try
            {
                if (string.IsNullOrEmpty(barcodeAsString))
                    return;

                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    try
                    {
                        // Process the scanned barcode.
                        var workflowController = new WorkflowController(
                            new ContainerScanned(new ContainerScannedOperation(manager, dialog, session, sessionService),
                                barcodeAsString, ContainerType.None, string.Empty, false));
                        // Resolves the barcode into session.ScannedContainer, which the next line
                        // reads; exceptions from this step and the later steps are handled by the
                        // catch blocks below.
                        workflowController.Process(false);

                        IContainer cntr = session.ScannedContainer;

                        // An empty ContainerId sends the container through MasterdataMaintenance
                        // validation. If there are errors that ErrorsHandled does not resolve, the
                        // grid is refreshed and nothing is added. On GotoMdmException the method
                        // returns without a refresh.
                        if (cntr.ContainerId.Equals(string.Empty))
                        {
                            IValidator valTemp = ValidatorFactory.instance.GetValidator(cntr);
                            try
                            {
                                valTemp.Validate(Transactions.MasterdataMaintenance);

                                if (valTemp.HasErrors && !await ErrorsHandled(this, valTemp.Errors, Transactions.MasterdataMaintenance, cntr))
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


                        // The operation is kept in a variable so that its LastCustomerMovement can
                        // be read after the controller has processed it.
                        var getLastCustomerMovementOperation = new GetLastCustomerMovementOperation(sessionService);
                        var workflowController2 = new WorkflowController(
                            new GetLastCustomerMovement(getLastCustomerMovementOperation, cntr.Barcode, false, true,
                                true));
                        workflowController2.Process(false);

                        // Gives the container the end plant of its last customer movement, or "?"
                        // when there is no movement or its Endplant is empty; for example, an
                        // Endplant of "A1" is passed as "A1".
                        var addContainerController = new WorkflowController(new ContainerListAddContainer(
                            new ContainerListAddContainerOperation(manager, session, sessionService, dialog),
                            session.ScannedContainer,
                            (getLastCustomerMovementOperation.LastCustomerMovement == null ||
                             getLastCustomerMovementOperation.LastCustomerMovement.Endplant.Equals(
                                 string.Empty))
                                ? "?"
                                : getLastCustomerMovementOperation.LastCustomerMovement.Endplant));
                        addContainerController.Process(false);

                        // Rebuilds the grid only after a successful add; the catch paths below
                        // leave it as it was.
                        InitData();
                    }
                    catch (EmptyBarcodeException)
                    {
                    }
                    catch (NoContainerFoundException)
                    {
                        // NoContainerFoundException is the one case handed to a handler. The other
                        // three listed exceptions are swallowed without a message, and any other
                        // exception is only logged.
                        HandleNoContainerFound(barcodeAsString);
                        return;
                    }
                    catch (LegacyMappingException)
                    {
                    }
                    catch (WasConnectionErrorException)
                    {
                    }
                    catch (System.Exception ex)
                    {
                        log.Error(this, "ContainerListScanContainerAction - OkClicked", ex);
                    }

                    await Task.CompletedTask;
                });
            }
            finally
            {
                // Runs on every exit, including the early returns, so the entry field is always
                // cleared and the guard always released.
                ScannedBarcode = string.Empty;
                System.Threading.Interlocked.Exchange(ref isOkRunning, 0);
            }
        }

        public void CompleteClicked()
        {
            // Replacing the process discards the collected list before going back, so the next
            // visit starts empty.
            session.ContainerListProcess = new ContainerListProcess();

            navigator.HistoryStepBack();
        }

        public override async Task<bool> CancelClicked()
        {
            // Clears the collected list the same way as CompleteClicked before the base cancel
            // runs.
            session.ContainerListProcess = new ContainerListProcess();

            return await base.CancelClicked();
        }
    }
}
