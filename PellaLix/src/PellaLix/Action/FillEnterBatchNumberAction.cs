/*
 * Gets a batch number for session.FillBatch and then either opens label printing or completes the
 * filling. On initialization a batch-managed fill whose user has the AUTO_BATCH_CREATOR parameter
 * fetches an automatic batch number and submits it at once, or steps back if none comes. A fill
 * that is not batch-managed submits the fixed value "EIGEN_FERT". A batch-managed fill without
 * that parameter waits for the user to type or scan a number and press OK. OkClicked stores the
 * number upper-cased, then either navigates to printing or runs CompleteFilling, clears FillBatch
 * and returns to the start view.
 */
using System;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using System.Threading.Tasks;

namespace PellaLix.Action
{
    public class FillEnterBatchNumberAction : AAction
    {
        protected override bool EnableScanning => true;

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

        string batchNumber;
        public string BatchNumber
        {
            get => batchNumber;
            set
            {
                SetProperty(ref batchNumber, value);
            }
        }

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
        public FillEnterBatchNumberAction(ActionConfig actionConfig) : base(actionConfig)
        {
        }

        public override void Perform()
        {
            requiresTasksOnInitialization = true;
            NavigationFormTitle = manager.GetString("FILLING");
            NavigationActionText = manager.GetString("SCAN_CYLINDER");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
            OkButtonText = manager.GetString("OK");
            BarcodeLabelText = manager.GetString("MEDICAL_BATCH_NUMBER");
        }

        protected override async Task TasksOnInitialization()
        {
            // Without a fill batch or a user nothing is submitted automatically.
            if(session.FillBatch == null || session.User == null)
            {
                return;
            }

            if (session.FillBatch.IsBatchManaged)
            {
                // If this parameter is empty, initialization does nothing more and the batch
                // number is left to the user.
                if (session.User != null && !session.User.GetParameterValue("AUTO_BATCH_CREATOR").Equals(string.Empty))
                {
                    BatchNumber = sessionService.GetAutoBatch();
                    log.Debug(this, "FillEnterBatchNumberAction BatchNumber: " + BatchNumber);

                    if (!string.IsNullOrEmpty(BatchNumber))
                    {
                        OkClicked();
                    }
                    else
                    {
                        // An empty automatic batch number returns to the previous view instead of
                        // submitting.
                        navigator.HistoryStepBack();
                    }
                    await Task.CompletedTask;
                }
            }
            else
            {
                // A fill that is not batch-managed is submitted with this fixed value and no user
                // input.
                BatchNumber = "EIGEN_FERT";
                OkClicked();
                await Task.CompletedTask;
            }
        }

        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);

            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }

            // A scan only fills the field; the user still confirms with OK.
            BatchNumber = barcodeAsString;
        }

        public async void OkClicked()
        {
            // A null BatchNumber is ignored; a blank one is caught inside the spinner task.
            if(BatchNumber == null || session.FillBatch == null || session.User == null)
            {
                return;
            }

            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                // A whitespace-only number does nothing: the spinner closes with no navigation.
                if (!BatchNumber.Trim().Equals(string.Empty))
                {
                    // Example: "ab12" is stored as "AB12", and the input field is then cleared.
                    session.FillBatch.BatchNumber = BatchNumber.ToUpper();
                    BatchNumber = string.Empty;

                    // When a batch label printer is configured, completion is not run here; the
                    // printing view takes over.
                    if (!session.User.GetParameterValue("BATCHLABEL_PRINTER").Equals(string.Empty))
                    {
                        Navigate("fillPrintLabelsView");
                    }
                    else
                    {
                        try
                        {
                            // COMPLETE_FILLING
                            var controller = new WorkflowController(new CompleteFilling(new CompleteFillingOperation(sessionService), session.FillBatch));
                            controller.Process(false);

                            // FillBatch is cleared only after CompleteFilling has succeeded.
                            session.FillBatch = null;

                            Navigate("fillInputStationProductView"); // Go back to start
                        }
                        catch (ActionAbortedException)
                        {
                            // An aborted action shows the localized completion error; any other
                            // exception is logged and shows its own message. In both cases the
                            // view steps back and FillBatch is kept.
                            dialog.QueueDialog(IDialogService.DialogType.Error, null, manager.GetString("ERROR_COMPLETE_FILLING")).GetAwaiter().GetResult();
                            navigator.HistoryStepBack();
                        }
                        catch (Exception ex)
                        {
                            log.Error(this, "FillEnterBatchNumberAction - OkClicked", ex);
                            dialog.QueueDialog(IDialogService.DialogType.Error, null, ex.Message).GetAwaiter().GetResult();
                            navigator.HistoryStepBack();
                        }
                    }
                }

                await Task.CompletedTask;

            }
            , timeoutMilliseconds: 360000);
        }
    }
}
