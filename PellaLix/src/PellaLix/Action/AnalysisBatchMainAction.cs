/*
 * Drives the batch analysis screen, working on the shared session.Analysing object throughout.
 * Perform fills the localized labels and button texts, and TasksOnInitialization starts InitData,
 * which either offers a company-specific confirmation when dew point and analysis value are both
 * already set, or copies batch data and valid barcodes into the bound properties. The pass and
 * fail handlers run inside ExecuteProtected and a spinner. They either store a result code and
 * complete the analysis through a CompleteAnalysis command run by a WorkflowController and go back
 * to container scanning, or route to a follow-up view: QM value entry, invalid container or not
 * passed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;

namespace PellaLix.Action
{
    /// <summary>
    /// Screen model for the batch analysis view; the base class supplies session, manager, dialog,
    /// log, sessionService and Navigate.
    /// </summary>
    public class AnalysisBatchMainAction : AAnalyseMainAction
    {
        // ***********************************************************************
        // Main Action Methods
        // ***********************************************************************

        public ObservableCollection<KeyValuePair<string, string>> ContainerCollection { get; set; } = new ObservableCollection<KeyValuePair<string, string>>();

        /// <summary>
        /// Used to marshal changes to ContainerCollection onto the main thread, because the
        /// collection is bound to the view.
        /// </summary>
        private IUIDispatcherService uIDispatcher;

        [Inject]
        public AnalysisBatchMainAction(ActionConfig actionConfig, IHardwareType hardwareType, IUIDispatcherService uIDispatcher)
            : base(hardwareType, actionConfig)
        {
            this.uIDispatcher = uIDispatcher;
            // Enables the initialization hook; TasksOnInitialization below is what loads the batch
            // data.
            requiresTasksOnInitialization = true;
        }

        public override void Perform()
        {
            // navigation
            NavigationFormTitle = manager.GetString("ANALYSIS");
            // A packaging release uses its own action text; every other analysis gets the batch
            // analysis text.
            NavigationActionText = session.Analysing.IsPackagingRelease ? // ist für Verpackungsanalyse
                manager.GetString("ANALYSIS_RELEASE_PACKAGING") : // Freigabe Verpackung
                manager.GetString("ANALYZE_BATCH"); // Analysenwerte aufnehmen

            BarcodeColumnText = manager.GetString("BARCODE");
            ProductLabelText = manager.GetString("PRODUCT");
            FillingStationLabelText = manager.GetString("STATIONNR");
            UserLabelText = manager.GetString("USER");
            ChargeLabelText = manager.GetString("BATCH");
            ChargeSizeLabelText = manager.GetString("BATCH_SIZE");
            // Three-way choice: with QM active the text is plain OK, because values are entered
            // afterwards; otherwise packaging releases get the packaging OK text and all other
            // analyses the passed text.
            AnalysisSuccessfulButtonText = session.Analysing.QmActive ? // QM aktiv
                manager.GetString("OK") : // OK
                (session.Analysing.IsPackagingRelease ? // ist für Verpackungsanalyse
                    manager.GetString("ANALYSIS_PACKAGING_OK") : // OK
                    manager.GetString("ANALYSIS_PASSED")); // bestanden
            AnalysisNotSuccessfulButtonText = session.Analysing.IsPackagingRelease ? // ist für Verpackungsanalyse
                manager.GetString("ANALYSIS_PACKAGING_NOK") : // NOK
                manager.GetString("ANALYSIS_FAILED"); // nicht bestanden
            // With QM active there is no fail button; the outcome is decided later from the
            // entered QM values.
            AnalysisNotSuccessfulButtonVisible = !session.Analysing.QmActive;
        }

        protected override async Task TasksOnInitialization()
        {
            // InitData is async void and is not awaited, so it returns at its first await and the
            // base initialization goes on while the spinner task may still be running.
            InitData();

            await base.TasksOnInitialization();
        }

        private async void InitData()
        {
            // Without an analysis in the session nothing is loaded and the bound fields keep their
            // previous values.
            if (session.Analysing == null)
                return;
            
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                // Both dew point and analysis value already set means the values came in
                // beforehand, so the user is offered a direct pass instead of the data screen.
                if (!string.IsNullOrEmpty(session.Analysing.DewPoint) && !string.IsNullOrEmpty(session.Analysing.AnalysisValue)) {
                    // The confirmation text comes from the company-code-specific text table; an
                    // empty result means no confirmation is configured for this company code.
                    string message = CompanyCodeSpecificTextUtil.instance.GetText(TextId.Analysis, true);
                    if (!message.Equals(string.Empty)) {
                        // Button order matters: the first callback (OK) passes the analysis at
                        // once. The second (Cancel) clears both values and reruns InitData, which
                        // then takes the else branch and fills the screen. GetResult blocks until
                        // the dialog task finishes.
                        dialog.QueueDialog(IDialogService.DialogType.Info, IDialogService.DialogButtons.OKCancel, null,
                            message,
                            new Func<Task>[] {
                                async () => { AnalysisSuccessfulClicked(); await Task.CompletedTask; },
                                async () => { session.Analysing.DewPoint = session.Analysing.AnalysisValue = string.Empty; InitData(); await Task.CompletedTask; }
                            }).GetAwaiter().GetResult();
                    } else {
                        // Without a configured text both values are cleared and InitData is run
                        // again. Because both are now empty, the second run fills the screen
                        // instead of recursing again.
                        session.Analysing.DewPoint = session.Analysing.AnalysisValue = string.Empty;
                        InitData();
                    }
                } else {
                    try {
                        Vallalor.Babel.Process.Analysing analysing = session.Analysing;
                        ProductDescriptionText = analysing.ProductDescription;
                        // Filling station and user are shown only for a filling station batch
                        // analysis; for every other analysis type both are hidden.
                        FillingStationVisible = UserVisible = analysing.Analysis == Analysis.FillingStationBatchAnalysis;
                        FillingStationValue = analysing.FillingStation;
                        UserText = session.Analysing.User;
                        BatchNumber = analysing.BatchNumber;
                        BatchSize = analysing.BatchSize;
                        
                        // Builds the barcode list from the analysis' valid barcodes; the rest of
                        // the screen is already filled at this point.
                        InitContainerList(analysing.ValidBarcodes);
                    } catch (Exception ex) {
                        // An error is only logged, so the screen stays partly filled up to the
                        // failing step and no dialog is shown.
                        log.Error(this, "AnalysisBatchMainAction - InitData", ex, "InitData", 118);
                    }
                }
                await Task.CompletedTask;
            });
        }

        /// <summary>
        /// Replaces the bound container list with the given barcodes. The whole body runs later on
        /// the main thread, not at the time of the call.
        /// </summary>
        private void InitContainerList(ICollection<string> validBarcodes)
        {
            uIDispatcher.BeginInvokeOnMainThread(() =>
            {
                // Cleared first so that barcodes from an earlier batch disappear even when the new
                // list is null or empty.
                ContainerCollection.Clear();
                
                if (validBarcodes == null || !validBarcodes.Any())
                    return;
                
                // The column header is set only when there is at least one barcode; with an empty
                // list the header keeps its previous value.
                this.HeaderText = this.BarcodeColumnText ?? string.Empty;

                // Blank entries are dropped and duplicates are kept once in first-seen order. For
                // example {"A", "A", " ", "B"} gives the entries A and B, each with an empty
                // value.
                foreach (var barcode in validBarcodes.Where(b => !string.IsNullOrWhiteSpace(b)).Distinct())
                {
                    ContainerCollection.Add(new KeyValuePair<string, string>(barcode, string.Empty));
                }
            });
        }

        /// <summary>
        /// Handles the pass button and the OK of the confirmation dialog in InitData; it is async
        /// void, so callers do not wait for it.
        /// </summary>
        public async void AnalysisSuccessfulClicked()
        {
            await ExecuteProtected("AnalysisSuccessful", async () =>
            {
                if (session.Analysing == null)
                    return;
                
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    // With QM active the result is not completed here; the user is sent to a QM
                    // view instead.
                    if (session.Analysing.QmActive) {
                        // if at least one characteristic is set by data-export-. reset QM-alert system
                        if (session.Analysing.HasAutomaticallySetChars) {
                            // Characteristics filled by a data export lead to the invalid
                            // container view instead of manual value entry.
                            Navigate("analysisSetInvalidContainerView");
                        } else {
                            Navigate("analysisEnterValuesQmView");
                        }
                    } else {
                        try 
                        {
                            // Result code by case: a packaging release gives "06", otherwise a
                            // batch-managed product gives "05", and any other product gives "01".
                            // Packaging is checked first, so a batch-managed packaging release
                            // still gets "06".
                            session.Analysing.AnalysisResult = session.Analysing.IsPackagingRelease ? "06" : session.Analysing.Product.IsBatchManaged ? "05" : "01"; // Analysenergebnis ' MDE: Release Verpackung ' AMA: Analyse bestanden
                            CompleteAnalysis aal = new CompleteAnalysis(new CompleteAnalysisOperation(sessionService), session.Analysing);
                            IWorkflowController workflowController = new WorkflowController(aal);
                            // Runs the completion command synchronously inside the spinner task;
                            // any exception it throws is caught just below.
                            workflowController.Process(false);
                        } catch (Exception ex) {
                            log.Error(this, "AnalysisBatchMainAction - AnalysisSuccessfulClicked", ex, "AnalysisSuccessfulClicked", 187);
                            // On failure the error is logged and the view stays open, with
                            // AnalysisResult already set on the session.
                            return;
                        }
                        Navigate("mdmScanContainerView");
                    }
                    await Task.CompletedTask;
                });
            });
        }

        /// <summary>
        /// Handles the fail button, which Perform hides while QM is active.
        /// </summary>
        public async void AnalysisNotSuccessfulClicked()
        {
            await ExecuteProtected("AnalysisNotSuccessful", async () =>
            {
                if (session.Analysing == null)
                    return;
                
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    // Only packaging releases are completed here; all other failed analyses go on
                    // to the downgrade flow without a result being stored.
                    if (session.Analysing.IsPackagingRelease) { // ist für Verpackungsanalyse
                        try 
                        {
                            // Failed packaging release result code, stored on the session before
                            // the completion command reads it.
                            session.Analysing.AnalysisResult = "03"; // Analysenergebnis Status BA_STATUS_ANALYSIS_NOK
                            CompleteAnalysis aal = new CompleteAnalysis(new CompleteAnalysisOperation(sessionService), session.Analysing);
                            IWorkflowController workflowController = new WorkflowController(aal);
                            workflowController.Process(false);
                        } catch (Exception ex) {
                            log.Error(this, "AnalysisBatchMainAction - AnalysisNotSuccessfulClicked", ex, "AnalysisNotSuccessfulClicked", 213);
                            return;
                        }
                        // Reached only when the completion command did not throw; the analysis
                        // stays in the session for the next screen.
                        Navigate("mdmScanContainerView");
                    }
                    else
                    {
                        // Analysis not passed -> Downgrading
                        Navigate("analysisNotPassedView");
                    }
                    // Every handler body is synchronous; this await only satisfies the async
                    // lambda signature.
                    await Task.CompletedTask;
                });
            });
        }

        // ***********************************************************************
        // View Bindings
        // ***********************************************************************

        public string BarcodeColumnText
        {
            // Like every view-binding property below, stores the value and raises PropertyChanged
            // with its own name so the bound view refreshes; no property compares old and new
            // value first, so each set notifies.
            get { return barcodeColumnText; }
            set
            {
                barcodeColumnText = value;
                OnPropertyChanged("BarcodeColumnText");
            }
        }
        private string barcodeColumnText;

        public string ProductLabelText
        {
            get { return productLabelText; }
            set
            {
                productLabelText = value;
                OnPropertyChanged("ProductLabelText");
            }
        }
        private string productLabelText;

        public string FillingStationLabelText
        {
            get { return fillingStationLabelText; }
            set
            {
                fillingStationLabelText = value;
                OnPropertyChanged("FillingStationLabelText");
            }
        }
        private string fillingStationLabelText;

        public string FillingStationValue
        {
            get { return fillingStationValue; }
            set
            {
                // Filled in InitData from the analysis' filling station; visible only when
                // FillingStationVisible is true.
                fillingStationValue = value;
                OnPropertyChanged("FillingStationValue");
            }
        }
        private string fillingStationValue;

        public string UserLabelText
        {
            get { return userLabelText; }
            set
            {
                userLabelText = value;
                OnPropertyChanged("UserLabelText");
            }
        }
        private string userLabelText;

        public string ChargeLabelText
        {
            get { return chargeLabelText; }
            set
            {
                chargeLabelText = value;
                OnPropertyChanged("ChargeLabelText");
            }
        }
        private string chargeLabelText;

        public string ChargeSizeLabelText
        {
            get { return chargeSizeLabelText; }
            set
            {
                chargeSizeLabelText = value;
                OnPropertyChanged("ChargeSizeLabelText");
            }
        }
        private string chargeSizeLabelText;

        public string AnalysisSuccessfulButtonText
        {
            get { return analysisSuccessfulButtonText; }
            set
            {
                analysisSuccessfulButtonText = value;
                OnPropertyChanged("AnalysisSuccessfulButtonText");
            }
        }
        private string analysisSuccessfulButtonText;

        public string AnalysisNotSuccessfulButtonText
        {
            get { return analysisNotSuccessfulButtonText; }
            set
            {
                analysisNotSuccessfulButtonText = value;
                OnPropertyChanged("AnalysisNotSuccessfulButtonText");
            }
        }
        private string analysisNotSuccessfulButtonText;

        public bool AnalysisNotSuccessfulButtonVisible
        {
            get { return analysisNotSuccessfulButtonVisible; }
            set
            {
                analysisNotSuccessfulButtonVisible = value;
                OnPropertyChanged("AnalysisNotSuccessfulButtonVisible");
            }
        }
        private bool analysisNotSuccessfulButtonVisible;

        public bool FillingStationVisible
        {
            get { return fillingStationVisible; }
            set
            {
                fillingStationVisible = value;
                OnPropertyChanged("FillingStationVisible");
            }
        }
        private bool fillingStationVisible;

        public bool UserVisible
        {
            get { return userVisible; }
            set
            {
                userVisible = value;
                OnPropertyChanged("UserVisible");
            }
        }
        private bool userVisible;

        public string BatchNumber
        {
            get { return batchNumber; }
            set
            {
                batchNumber = value;
                OnPropertyChanged("BatchNumber");
            }
        }
        private string batchNumber;

        public string BatchSize
        {
            get { return batchSize; }
            set
            {
                // Batch size is kept as the string delivered by the analysis object.
                batchSize = value;
                OnPropertyChanged("BatchSize");
            }
        }
        private string batchSize;

        public string ProductDescriptionText
        {
            get { return productDescriptionText; }
            set
            {
                productDescriptionText = value;
                OnPropertyChanged("ProductDescriptionText");
            }
        }
        private string productDescriptionText;

        public string FillingStationText
        {
            get { return fillingStationText; }
            set
            {
                fillingStationText = value;
                OnPropertyChanged("FillingStationText");
            }
        }
        private string fillingStationText;

        public string UserText
        {
            get { return userText; }
            set
            {
                userText = value;
                OnPropertyChanged("UserText");
            }
        }
        private string userText;

        public string HeaderText
        {
            get { return headerText; }
            set
            {
                // Set by InitContainerList from BarcodeColumnText, falling back to an empty string
                // when that text is null.
                headerText = value;
                OnPropertyChanged("HeaderText");
            }
        }
        private string headerText;
    }
}
