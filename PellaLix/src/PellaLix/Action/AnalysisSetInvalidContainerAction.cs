/*
 * Lets the user mark containers of the analysed batch as invalid by scanning them, then confirm
 * those containers as scrapped. Each scan toggles one container between session.Analysing's valid
 * and invalid sets, and InitData rebuilds the two displayed lists from those sets on the main
 * thread. CompleteClicked asks for confirmation with the list of invalid barcodes, and on OK it
 * applies the invalid-container values and moves to QM value entry. The same Interlocked gate as
 * on the main analysis screen keeps scans from overlapping.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PellaLix.Action
{
    public class AnalysisSetInvalidContainerAction : AContainerAction
    {
        protected override bool EnableScanning
        {
            get { return true; }
        }

        private readonly IUIDispatcherService uIDispatcherService;
        /// <summary>
        /// 0 means idle and 1 means a scan is in progress. It is swapped atomically in OkClicked
        /// and reset in its finally block.
        /// </summary>
        private int isOkRunning;
        /// <summary>
        /// Both lists are refilled in place by InitData, so bindings keep the same collection
        /// instances.
        /// </summary>
        public ObservableCollection<KeyValuePair<string, string>> ContainerInvalidCollection { get; set; } = new();
        public ObservableCollection<KeyValuePair<string, string>> ContainerValidCollection { get; set; } = new();

        [Inject]
        public AnalysisSetInvalidContainerAction(ActionConfig actionConfig, IHardwareType hardwareType, IUIDispatcherService uIDispatcherService)
            : base(hardwareType, actionConfig)
        {
            this.uIDispatcherService = uIDispatcherService;
        }

        public override void Perform()
        {
            NavigationActionText = manager.GetString("ANALYSIS_SCAN_CONTAINER_TO_SCRAP");
            OkButtonText = manager.GetString("OK");
            CompleteButtonText = manager.GetString("PROCEED");
            BarcodeLabelText = manager.GetString("BARCODE");
            // Unlike the individual analysis screen, the lists are loaded directly from Perform.
            InitData();
        }

        protected void InitData()
        {
            HeaderValidBarcodesText = manager.GetString("ANALYSIS_VALID_BARCODES");
            HeaderInvalidBarcodesText = manager.GetString("ANALYSIS_INVALID_BARCODES");

            // Both collections are cleared before refilling, so a repeated call does not duplicate
            // entries. Each barcode becomes a key with an empty value.
            uIDispatcherService.BeginInvokeOnMainThread(() =>
            {
                ContainerValidCollection.Clear();
                ContainerInvalidCollection.Clear();

                foreach (IBatchable container in session.Analysing.ValidContainer)
                {

                    ContainerValidCollection.Add(new KeyValuePair<string, string>(container.Barcode, ""));
                }
                foreach (IBatchable container in session.Analysing.InvalidContainer)
                {
                    ContainerInvalidCollection.Add(new KeyValuePair<string, string>(container.Barcode, ""));
                }
            });
        }

        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);
            // Empty scans are ignored after the base handler has run.
            if (string.IsNullOrEmpty(barcodeAsString)) return;
            OkClicked(barcodeAsString);
        }
        public override void OnDisappearing()
        {
            // das ist notwendig, da wir unterschied durch Navigator der Schritt erneut auf defaultview hinzugefügt wird. Siehe process(Step nextStep)
            scannerService.StopScanning();
            base.OnDisappearing();
        }

        public async void OkClicked(string barcodeAsString)
        {
            if (Interlocked.Exchange(ref isOkRunning, 1) == 1) return; // Do not run OkClicked again while it is still running

            try
            {

            if (string.IsNullOrEmpty(barcodeAsString)) return;
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                // The raw scan is normalised by the session's barcode formatter before the lookup,
                // so the warning below shows the formatted barcode.
                ScannedBarcode = session.BarcodeFormatter.GetFormattedBarcode(barcodeAsString);

                // A true result means the barcode belongs to the batch and its validity was
                // toggled, so both lists are rebuilt. A barcode outside the batch changes nothing
                // and only produces a warning.
                if (session.Analysing.SwitchContainerValidity(ScannedBarcode))
                {
                    InitData();
                }
                else
                {
                    string error = string.Format(manager.GetString("ANALYSIS_ERROR_CONTAINER_NOT_IN_BATCH"), ScannedBarcode);
                    log.Debug(this, error);
                    dialog.QueueDialog(IDialogService.DialogType.Warning, null, error).GetAwaiter().GetResult();
                }
                await Task.CompletedTask;
            });

            }
            finally
            {
                ScannedBarcode = string.Empty;

                Interlocked.Exchange(ref isOkRunning, 0);
            }

        }

        public async void CompleteClicked()
        {
            await ExecuteProtected("CompleteSetInvalidContainers", async () =>
            {
                // Runs inside ExecuteProtected, and returns early when no analysis is active.
                if (session.Analysing == null) return;

                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    // With no invalid containers, the click does nothing and there is no
                    // navigation.
                    if (session.Analysing.InvalidBarcodes.Count > 0)
                    {
                        string barcodeList = manager.GetString("ANALYSIS_CONFIRM_SCRAPPED_CONTAINERS") + "\n" + StringUtil.CreateBarcodeList(session.Analysing.InvalidBarcodes, true);

                        // OK marks the containers and navigates. Cancel does nothing and leaves
                        // the user on this screen to change the selection.
                        dialog.QueueDialog(IDialogService.DialogType.Information, IDialogService.DialogButtons.OkCancel, null, barcodeList, new Func<Task>[] { new Func<Task>(async () =>
                        {
                            // The invalid-container values are applied before navigating to QM
                            // value entry.
                            session.Analysing.SetInvalidContainerValues();
                            Navigate("analysisEnterValuesQmView");
                            await Task.CompletedTask;
                        }), new Func<Task>(async () =>
                        {
                            await Task.CompletedTask;
                        }) }).GetAwaiter().GetResult(); // Modale Darstellung
                    }
                    await Task.CompletedTask;
                });
            });
        }

        #region Properties
        private string scannedBarcode;
        public string ScannedBarcode
        {
            get { return scannedBarcode; }
            set { this.SetProperty(ref scannedBarcode, value); }
        }

        private string barcodeLabelText;
        public string BarcodeLabelText
        {
            get { return barcodeLabelText; }
            set { barcodeLabelText = value; OnPropertyChanged(nameof(BarcodeLabelText)); }
        }

        private string completeButtonText;
        public string CompleteButtonText
        {
            get { return completeButtonText; }
            set { completeButtonText = value; OnPropertyChanged(nameof(CompleteButtonText)); }
        }

        private string okButtonText;
        public string OkButtonText
        {
            get { return okButtonText; }
            set { okButtonText = value; OnPropertyChanged(nameof(OkButtonText)); }
        }

        private string headerValidBarcodesText;
        public string HeaderValidBarcodesText
        {
            get { return headerValidBarcodesText; }
            set { headerValidBarcodesText = value; OnPropertyChanged(nameof(HeaderValidBarcodesText)); }
        }

        private string headerInvalidBarcodesText;
        public string HeaderInvalidBarcodesText
        {
            get { return headerInvalidBarcodesText; }
            set { headerInvalidBarcodesText = value; OnPropertyChanged(nameof(HeaderInvalidBarcodesText)); }
        }
        #endregion Properties
    }
}
