/*
 * Drives the analysis screen for one batch: it shows the batch's valid container barcodes, accepts
 * container scans, and ends the analysis as passed or failed. Perform fills the labels and
 * InitData loads the list, and both need session.Analysing. A scan goes to OkClicked, which runs
 * the scan workflow, checks that the scanned container is IBatchable, then runs the
 * batch-container and analyse workflows and reloads the list. The two result buttons either save a
 * result code through CompleteAnalysis or move to another view. All state lives in the shared
 * session, and the list is rebuilt from session.Analysing.ValidBarcodes after each scan.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PellaLix.Action
{
    public class AnalysisIndividualMainAction : AAnalyseMainAction
    {
        /// <summary>
        /// Re-entry gate for OkClicked: 0 means idle and 1 means a scan is being processed. It is
        /// swapped with Interlocked so that two scans arriving at once cannot both start.
        /// </summary>
        private int isOkRunning;
        protected override bool EnableScanning
        {
            get { return true; }
        }

        private readonly IUIDispatcherService uIDispatcherService;
        /// <summary>
        /// The auto-property does not raise change notifications by itself, so InitContainerList
        /// replaces the whole collection and raises PropertyChanged manually.
        /// </summary>
        public ObservableCollection<KeyValuePair<string, string>> ContainerCollection { get; set; } = new();

        [Inject]
        public AnalysisIndividualMainAction(ActionConfig actionConfig, IHardwareType hardwareType, IUIDispatcherService uIDispatcherService) : base(hardwareType, actionConfig)
        {
            // Set together with the TasksOnInitialization override below, which loads the
            // container list through InitData.
            requiresTasksOnInitialization = true;
            this.uIDispatcherService = uIDispatcherService;
        }

        public override void Perform()
        {
            // Every label below reads session.Analysing, so nothing is set when no analysis is
            // active.
            if (session.Analysing == null) return;

            session.SelectedContainerType = ContainerType.None;

            NavigationFormTitle = manager.GetString("ANALYSIS");
            NavigationActionText = manager.GetString("SCAN_FIRST_LABEL");
            BarcodeLabelText = manager.GetString("BARCODE");
            AlreadyScannedText = manager.GetString("SCANNEDCONTAINERS");
            ProductLabelText = session.Analysing.Product.GetProductDescription().Description + " (" + session.Analysing.BatchNumber + ")";
            // With QM active, the success button leads to value entry (see
            // AnalysisSuccessfulClicked), and the failure button is hidden.
            AnalysisSuccessfulButtonText = session.Analysing.QmActive ? manager.GetString("COMPLETE") : manager.GetString("ANALYSIS_PASSED");
            AnalysisNotSuccessfulButtonText = manager.GetString("ANALYSIS_FAILED");
            AnalysisNotSuccessfulButtonVisible = !session.Analysing.QmActive;
            CancelButtonText = manager.GetString("END");
            OkButtonText = manager.GetString("OK");
            ContinuousScanLabel = manager.GetString("CAMERA_SCANNER_CONTINUOUS");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
        }

        protected override Task TasksOnInitialization()
        {
            // InitData runs synchronously, so the returned task is always already complete.
            InitData();
            return Task.CompletedTask;
        }

        private void InitData()
        {
            // The first branch handles leftover analysis values. Only when both DewPoint and
            // AnalysisValue are non-empty does it stop before the list load.
            if (session.Analysing == null) return;

            // analysenwerte müssen gelöscht werden falls during analysis back gedrückt wurde
            if (!session.Analysing.DewPoint.Equals(string.Empty) && !session.Analysing.AnalysisValue.Equals(string.Empty))
            {
                string hintText = CompanyCodeSpecificTextUtil.instance.GetText(TextId.Analysis, true);
                if (!hintText.Equals(string.Empty))
                {
                    // Yes completes the analysis with the leftover values. No clears both values
                    // and calls InitData again, which then falls through to the list load.
                    // GetResult blocks until the dialog finishes.
                    dialog.QueueDialog(IDialogService.DialogType.Information, IDialogService.DialogButtons.YesNo, null, hintText, new Func<Task>[] { new Func<Task>(async () =>
                    {
                        AnalysisSuccessfulClicked();
                        await Task.CompletedTask;
                    }), new Func<Task>(async () =>
                    {
                        session.Analysing.DewPoint = session.Analysing.AnalysisValue = string.Empty;
                        InitData();
                        await Task.CompletedTask;
                    }) }).GetAwaiter().GetResult();
                }
                else
                {
                    // With no hint text configured, the values are cleared without asking. The
                    // recursive call then reaches the list load, because both fields are now
                    // empty.
                    session.Analysing.DewPoint = session.Analysing.AnalysisValue = string.Empty;
                    InitData();
                }
                return;
            }

            InitContainerList(session.Analysing.ValidBarcodes);
            // With no valid barcodes left, the screen steps back in navigation history instead of
            // showing an empty list.
            if (session.Analysing.ValidBarcodes.Count.Equals(0))
            {
                navigator.HistoryStepBack();
            }
        }

        private void InitContainerList(ICollection<string> validBarcodes)
        {
            // Blank entries and duplicates are dropped, and each barcode becomes a key with an
            // empty value. For example, ["A", "", "A", "B"] gives two items, A and B, and
            // QtyLabelText becomes "2".
            List<KeyValuePair<string, string>> items = (validBarcodes ?? Array.Empty<string>())
                .Where(b => !string.IsNullOrWhiteSpace(b))
                .Distinct()
                .Select(b => new KeyValuePair<string, string>(b, ""))
                .ToList();

            QtyLabelText = items.Count.ToString();
            HeaderText = BarcodeLabelText;

            // The collection swap is posted to the main thread because bound collections are
            // replaced there. The count labels above are set right away on the calling thread.
            uIDispatcherService.BeginInvokeOnMainThread(() =>
            {
                ContainerCollection = new ObservableCollection<KeyValuePair<string, string>>(items);
                OnPropertyChanged(nameof(ContainerCollection));
            });
        }

        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);
            // The base handler runs first even for an empty scan, and only a non-empty barcode is
            // processed.
            if (string.IsNullOrEmpty(barcodeAsString)) return;
            OkClicked(barcodeAsString);
        }

        public async void OkClicked(string barcodeAsString)
        {
            if (Interlocked.Exchange(ref isOkRunning, 1) == 1) return; // Do not run OkClicked again while it is still running

            try
            {

            // An early return here still reaches the finally block, so the gate is released and
            // ScannedBarcode is cleared.
            if (string.IsNullOrEmpty(barcodeAsString)) return;
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                try
                {
                    // Exceptions from the scan workflow are caught one by one so that execution
                    // always reaches the container check below, which reads
                    // session.ScannedContainer.
                    var cmd = new ContainerScanned(new ContainerScannedOperation(manager, dialog, session, sessionService), barcodeAsString, ContainerType.None, string.Empty, true);
                    var wfc = CreateWorkflowController(cmd);
                    wfc.Process();
                }
                catch (EmptyBarcodeException) { /* do nothing */ }
                catch (NoContainerFoundException)
                {
                    // Only NoContainerFoundException gets special handling. The other known
                    // exceptions are ignored and unknown ones are just logged.
                    HandleNoContainerFound(barcodeAsString);
                }
                catch (LegacyMappingException) { /* do nothing */ }
                catch (WasConnectionErrorException) { /* do nothing */ }
                catch (Exception ex)
                {
                    log.Error(this, "AnalysisIndividualMainAction - OkClicked", ex); // do nothing
                }
                try
                {
                    // A null ScannedContainer also fails this pattern match, so a failed lookup
                    // ends with the "not analysable" warning.
                    if (session.ScannedContainer is not IBatchable chargeable)
                    {
                        dialog.QueueDialog(IDialogService.DialogType.Warning, null,
                                manager.GetString("ANALYSIS_CONTAINER_NOT_ANALIZABLE")).GetAwaiter().GetResult();
                        ScannedBarcode = string.Empty; // <-- leeren NACH dem Anzeigen
                        return;
                    }

                    // CheckContainer (from the base class) decides whether the container may be
                    // analysed. When it returns false, the workflows are skipped and the list is
                    // simply reloaded.
                    if (await CheckContainer(chargeable))
                    {
                        try
                        {
                            var cmd = new AnalysisGetBatchContainer(new AnalysisGetBatchContainerOperation(manager, dialog, session, sessionService));
                            var wfc = CreateWorkflowController(cmd);
                            wfc.Process();

                            // Runs after the batch-container workflow. This controller is built
                            // directly with new WorkflowController rather than through
                            // CreateWorkflowController.
                            var analyzeOp = new AnalyseContainer(new AnalyseContainerOperation(manager, dialog, session), chargeable);
                            IWorkflowController analyzeWfc = new WorkflowController(analyzeOp);
                            analyzeWfc.Process();
                        }
                        catch (ActionAbortedException) { return; }
                    }
                }
                catch (GotoMdmException) { /* do nothing */ return; }
                catch (Exception ex)
                {
                    log.Error(this, "AnalysisIndividualMainAction - OkClicked", ex); // do nothing
                }
                // Reached after a normal run or a logged error, but not after
                // ActionAbortedException or GotoMdmException. The reload may navigate back if no
                // valid barcodes remain.
                InitData();
                await Task.CompletedTask;
            });

            }
            finally
            {
                // erst jetzt (danach) leeren
                ScannedBarcode = string.Empty;
                
                // Released last, after the spinner task has finished, so a scan during processing
                // is dropped rather than queued.
                Interlocked.Exchange(ref isOkRunning, 0);
            }
        }

        public async void AnalysisSuccessfulClicked()
        {
            if (session.Analysing == null) return;
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                // With QM active, nothing is saved here, and the values are entered on the next
                // view.
                if (session.Analysing.QmActive)
                {
                    Navigate("analysisEnterValuesQmView");
                }
                else
                {
                    try
                    {
                        // Packaging release takes precedence over batch management. For example,
                        // IsPackagingRelease false and IsBatchManaged true gives "05", and both
                        // false gives "01".
                        session.Analysing.AnalysisResult = session.Analysing.IsPackagingRelease ? "06" : session.Analysing.Product.IsBatchManaged ? "05" : "01";
                        var command = new CompleteAnalysis(new CompleteAnalysisOperation(sessionService), session.Analysing);
                        var controller = CreateWorkflowController(command);
                        controller.Process();
                    }
                    catch (Exception ex)
                    {
                        // The return skips navigation, so the user stays on this screen after a
                        // failed save.
                        log.Error(this, "AnalysisSuccessfulClicked", ex);
                        return;
                    }
                    // Navigation happens only when saving succeeded; the session service has shown the error.
                    Navigate("mdmScanContainerView");
                }
                await Task.CompletedTask;
            });
        }

        public async void AnalysisNotSuccessfulClicked()
        {
            if (session.Analysing == null) return;
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                // Only a packaging release saves a failure result here. Other analyses move to a
                // separate view, where the failure is handled.
                if (session.Analysing.IsPackagingRelease)
                {
                    try
                    {
                        // Fixed result code for a failed packaging release. As on the success
                        // path, navigation happens only when the save does not throw.
                        session.Analysing.AnalysisResult = "03";
                        var command = new CompleteAnalysis(new CompleteAnalysisOperation(sessionService), session.Analysing);
                        var controller = CreateWorkflowController(command);
                        controller.Process();
                    }
                    catch (Exception ex)
                    {
                        log.Error(this, "AnalysisNotSuccessfulClicked", ex);
                        return;
                    }
                    Navigate("mdmScanContainerView");
                }
                else
                {
                    Navigate("analysisNotPassedView");
                }
                await Task.CompletedTask;
            });

        }

        #region Properties

        private string barcodeLabelText;
        public string BarcodeLabelText
        {
            get { return barcodeLabelText; }
            set { barcodeLabelText = value; OnPropertyChanged(nameof(BarcodeLabelText)); }
        }

        private string alreadyScannedText;
        public string AlreadyScannedText
        {
            get { return alreadyScannedText; }
            set { alreadyScannedText = value; OnPropertyChanged(nameof(AlreadyScannedText)); }
        }

        private string productLabelText;
        public string ProductLabelText
        {
            get { return productLabelText; }
            set { productLabelText = value; OnPropertyChanged(nameof(ProductLabelText)); }
        }

        private string analysisSuccessfulButtonText;
        public string AnalysisSuccessfulButtonText
        {
            get { return analysisSuccessfulButtonText; }
            set { analysisSuccessfulButtonText = value; OnPropertyChanged(nameof(AnalysisSuccessfulButtonText)); }
        }

        private string analysisNotSuccessfulButtonText;
        public string AnalysisNotSuccessfulButtonText
        {
            get { return analysisNotSuccessfulButtonText; }
            set { analysisNotSuccessfulButtonText = value; OnPropertyChanged(nameof(AnalysisNotSuccessfulButtonText)); }
        }

        private bool analysisNotSuccessfulButtonVisible;
        public bool AnalysisNotSuccessfulButtonVisible
        {
            get { return analysisNotSuccessfulButtonVisible; }
            set { analysisNotSuccessfulButtonVisible = value; OnPropertyChanged(nameof(AnalysisNotSuccessfulButtonVisible)); }
        }

        private string cancelButtonText;
        public string CancelButtonText
        {
            get { return cancelButtonText; }
            set { cancelButtonText = value; OnPropertyChanged(nameof(CancelButtonText)); }
        }

        private string scannedBarcode;
        public string ScannedBarcode
        {
            get { return scannedBarcode; }
            set { this.SetProperty(ref scannedBarcode, value); }
        }

        private string okButtonText;
        public string OkButtonText
        {
            get { return okButtonText; }
            set { okButtonText = value; OnPropertyChanged(nameof(OkButtonText)); }
        }

        private string qtyLabelText;
        public string QtyLabelText
        {
            get { return qtyLabelText; }
            set { qtyLabelText = value; OnPropertyChanged(nameof(QtyLabelText)); }
        }

        private string headerText;
        public string HeaderText
        {
            get { return headerText; }
            set { headerText = value; OnPropertyChanged(nameof(HeaderText)); }
        }

        private string continuousScanLabel;
        public string ContinuousScanLabel
        {
            get { return continuousScanLabel; }
            set { continuousScanLabel = value; OnPropertyChanged(nameof(ContinuousScanLabel)); }
        }

        private string scanButtonText;
        public string ScanButtonText
        {
            get => scanButtonText;
            set { scanButtonText = value; OnPropertyChanged(nameof(ScanButtonText)); }
        }

        #endregion Properties
    }
}
