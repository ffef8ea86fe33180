/*
 * Runs a toll manufacturing step that puts a purchase order's cylinders onto a scanned pallet.
 * Perform fills the screen texts. A scan goes to OnBarcodeScanned, which stores ScannedBarcode and
 * calls OkClicked. OkClicked lets one run at a time through ExecutePalletProcessing under a
 * spinner and turns known exceptions into alerts or navigation. ExecutePalletProcessing runs the
 * container-scan workflow and validates session.ScannedPallet and its cylinders. ProcessPallet
 * then offers to break a non-empty pallet and either completes palletisation or reports that the
 * pallet is too small.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Validating.Validators.Exceptions;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using System.ComponentModel;
using MvvmHelpers.Commands;
using Vallalor.Babel.Exceptions;
using System.Linq;

namespace PellaLix.Action
{
    public class TollPalletisingAction : AContainerAction
    {
        /// <summary>
        /// This is the base dialog cast to IPalletDialog by the constructor; HandlePalletDialog
        /// uses it to show the break-or-palletise choice.
        /// </summary>
        private IPalletDialog palletDialog;

        /// <summary>
        /// Holds 0 when idle and 1 while OkClicked is processing; it is an int so
        /// Interlocked.Exchange can flip it atomically.
        /// </summary>
        private int isOkRunning = 0;
        private string messageLabelText;
        private string barcodeLabelText;
        private string noButtonText;
        private string scannedBarcode;
        private string okButtonText = string.Empty;
        private bool isScanButtonVisible;
        private string scanButtonText = string.Empty;
        private bool isContinuousScan;
        private string continuousScanLabel = string.Empty;


        [Inject]
        public TollPalletisingAction(ActionConfig actionConfig, IHardwareType hardwareType) : base(hardwareType, actionConfig)
        {
            // Construction fails at once if the dialog lacks IPalletDialog, so later code never
            // meets a dialog of the wrong type.
            this.palletDialog = (dialog as IPalletDialog ?? throw new InvalidOperationException(dialog.GetType().Name + " must implement IPalletDialog"));
        }

        public override void Perform()
        {
            NavigationFormTitle = manager.GetString("TOLL_MANUFACTURING");
            NavigationActionText = manager.GetString("MODHEAD_PALLETIZE");
            MessageLabelText = manager.GetString("DIALOG_PALLETIZE_CYLINDER");
            BarcodeLabelText = manager.GetString("PALLET_BARCODE");
            NoButtonText = manager.GetString("NO");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
            OkButtonText = manager.GetString("OK");
            ContinuousScanLabel = manager.GetString("CAMERA_SCANNER_CONTINUOUS");

            // Clears any barcode from an earlier visit so ExecutePalletProcessing cannot pick up a
            // stale value.
            ScannedBarcode = string.Empty;
        }

        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);

            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }

            // ScannedBarcode must be set before OkClicked, because ExecutePalletProcessing reads
            // this property and not the argument.
            ScannedBarcode = barcodeAsString;
            OkClicked(barcodeAsString);
        }


        /// <summary>
        /// This method is async void, so callers cannot await it; the argument is only checked for
        /// emptiness, and processing uses ScannedBarcode.
        /// </summary>
        public async void OkClicked(string barcodeAsString)
        {
            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }

            // Exchange returns the previous value: for two quick scans, the first turns 0 into 1
            // and continues, the second sees 1 and is dropped rather than queued.
            if (Interlocked.Exchange(ref isOkRunning, 1) == 1)
            {
                return;
            }

            // Every exception is caught inside the lambda, so control returns here normally and
            // the guard below is released.
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                try
                {
                    // Workflow activities synchron ausgeführt
                    await ExecutePalletProcessing();

                }
                catch (LegacyMappingException)
                {
                    /* do nothing */ return;
                }
                catch (WasConnectionErrorException)
                {
                    /* do nothing */ return;
                }
                catch (WrongContainerTypeException wcte)
                {
                    HandleWrongContainerType(wcte);
                    return;
                }
                catch (EmptyBarcodeException)
                {
                    HandleEmptyBarcode();
                    return;
                }
                catch (Exception ex)
                {
                    // Takes every other exception, including NoContainerFoundException, which
                    // HandleGeneralException treats on its own.
                    HandleGeneralException(ex);
                }

                await Task.CompletedTask;
                return;
            }, null, 360000, true);


            // Releases the guard so the next scan can be processed.
            Interlocked.Exchange(ref isOkRunning, 0);
        }

        private async Task ExecutePalletProcessing()
        {
            if (string.IsNullOrEmpty(ScannedBarcode))
            {
                return;
            }


            // The scan workflow looks up the barcode as a pallet; the validation below reads
            // session.ScannedPallet and ScannedDeliverable.
            WorkflowController worker = new(new ContainerScanned(new ContainerScannedOperation(manager, dialog, session, sessionService), ScannedBarcode, ContainerType.Pallet, String.Empty, true));
            // Clearing the barcode before Process means a later run cannot reuse it, even if the
            // workflow throws.
            ScannedBarcode = string.Empty;
            worker.Process(false);


            var palletValidator = ValidatorFactory.instance.GetValidator(session.ScannedPallet);
            IncompleteChildException incompleteChildren = null;

            try
            {
                // IncompleteChildException is kept instead of rethrown so the cylinder validators
                // it carries can be checked below; other exceptions go up to OkClicked.
                palletValidator.Validate(Transactions.Palletisation);
            }
            catch (IncompleteChildException ice)
            {
                incompleteChildren = ice;
            }

            bool childErrorsHandled = true;

            // Pallet-level errors go through ErrorsHandled with Transactions.None; a false result
            // stops processing.
            if (palletValidator.HasErrors && !await ErrorsHandled(this, palletValidator.Errors, Transactions.None, session.ScannedPallet))
            {
                return; // Validation failed - abort processing.
            }

            // Wenn Kinder unvollständig sind, prüfen ob es andere Fehler gibt.
            if (incompleteChildren != null && session.ScannedPallet.Cylinder.Count > 0)
            {
                foreach (CylinderValidator validator in incompleteChildren.Validators)
                {
                    if (validator.HasErrors)
                    {
                        bool errorHandled = await ErrorsHandled(this, validator.Errors, Transactions.Palletisation, validator.Container);
                        // Using &= shows every cylinder's errors instead of stopping at the first;
                        // results true, false, true leave false and abort after the loop.
                        childErrorsHandled &= errorHandled;
                    }
                }

                if (!childErrorsHandled) // A child had unhandled validation errors - abort processing.
                {
                    return;
                }
            }

            // The as cast gives null when the deliverable is not a PurchaseOrder.
            var purchaseOrder = session.ScannedDeliverable as PurchaseOrder;
            ProcessPallet(purchaseOrder.GetCylinders2Palletise());
        }

        private void ProcessPallet(List<Cylinder> cylinders)
        {
            // int.Parse throws on a non-numeric maximum; OkClicked sends that to
            // HandleGeneralException, which logs it.
            int desiredCylinderCount = int.Parse(session.ScannedPallet.MaxCylinderQuantity);

            if (session.ScannedPallet.Cylinder.Count > 0)
            {
                // Blocks until the question is answered; the first callback runs the break-pallet
                // workflow, the second does nothing.
                dialog.QueueDialog(
                    IDialogService.DialogType.Question,
                    IDialogService.DialogButtons.YesAndNo,
                    null,
                    manager.GetString("DIALOG_BREAK_PALLET"),
                    new Func<Task>[]
                    {
                        async () =>
                        {
                            WorkflowController workflowController = new WorkflowController(
                                new BreakPallet(new BreakPalletOperation(sessionService, dialog), session.ScannedPallet, false)
                            );

                            workflowController.Process(false);

                            await Task.CompletedTask;
                            return;
                        },
                        
                        async () =>
                        {
                             await Task.CompletedTask;
                            return;
                        }
                    },
                    false
                ).GetAwaiter().GetResult();
            }


            // The count is read again here, so any change the break above made is counted.
            // Example: maximum 10, 4 on the pallet, 7 to add gives 11 > 10 and the alert; with 0
            // on the pallet, 7 fits and palletisation completes.
            if (session.ScannedPallet.Cylinder.Count + cylinders.Count > desiredCylinderCount)
            {
                string message = string.Format(manager.GetString("ERROR_PALLET_TO_SMALL"),
                    desiredCylinderCount.ToString(), session.ScannedPallet.Cylinder.Count, cylinders.Count);

                dialog.QueueDialog(IDialogService.DialogType.Alert, null, message).GetAwaiter().GetResult();
                // HandlePalletDialog is async void and not awaited, so ProcessPallet returns
                // before the user chooses.
                HandlePalletDialog();
            }
            else
            {
                CompletePalletisation(cylinders);
            }
        }

        private void CompletePalletisation(List<Cylinder> cylinders)
        {
            try
            {
                // On success the action steps back in history; ActionAbortedException leaves the
                // screen unchanged, and LoadPickableException goes to the PO number entry view.
                WorkflowController worker = new WorkflowController(
                    new CompleteTollPalletisation(new CompleteTollPalletisationOperation(session, sessionService), session.ScannedDeliverable as PurchaseOrder, session.ScannedPallet, cylinders)
                );
                worker.Process(false);
                navigator.HistoryStepBack();
            }
            catch (ActionAbortedException)
            {
                return;
            }
            catch (LoadPickableException)
            {
                Navigate("tollEnterPoNumberView");
            }
        }

        private void HandleWrongContainerType(WrongContainerTypeException wcte)
        {
            // The message shows the container type that was scanned and the localised name of the
            // expected pallet type.
            string message = string.Format(manager.GetString("WRONG_CONTAINERTYPE_SCANNED"), wcte.TypeOfContainer, manager.GetString("PALLET"));
            dialog.QueueDialog(IDialogService.DialogType.Alert, null, message).GetAwaiter().GetResult();
        }

        private void HandleEmptyBarcode()
        {
            // Only users allowed to do master-data maintenance are sent on to search for the
            // container; others get no reaction.
            if (session.User.Credentials.IsValidTransaction(Transactions.MasterdataMaintenance))
            {
                // Sets a navigation mark before leaving for the master-data views.
                navigator.SetMark();
                session.SelectedContainerType = ContainerType.Pallet;
                Navigate("mdmSearchContainerView");
            }
        }

        private void HandleGeneralException(Exception ex)
        {
            // A missing container opens the search-or-create choice for master-data users;
            // anything else is only logged, with no message to the user.
            if (ex is NoContainerFoundException && session.User.Credentials.IsValidTransaction(Transactions.MasterdataMaintenance))
            {
                navigator.SetMark();
                session.SelectedContainerType = ContainerType.Pallet;
                Navigate("mdmDecideSearchOrMdmView");
            }
            else
            {
                log.Error(this, "FillPalletisingAction - OkClicked", ex);
                return;
            }
        }

        private async void HandlePalletDialog()
        {
            var pd = await palletDialog?.QueuePalletDialog(10);

            // Results other than the two handled cases do nothing.
            switch (pd)
            {
                case PalletDialogResult.BreakPallet:
                    try
                    {
                        // Errors from breaking the pallet are logged and not shown to the user.
                        WorkflowController workflowController = new WorkflowController(new BreakPallet(new BreakPalletOperation(sessionService, dialog), session.ScannedPallet, false));
                        workflowController.Process(false);

                    }
                    catch (Exception ex)
                    {
                        log.Error(this, "FillPalletisingAction - HandlePalletDialog", ex);
                        return;
                    }
                    break;
                case PalletDialogResult.GoPalletise:
                    navigator.SetMark();
                    // A new Palletisation for the scanned pallet is stored in the session before
                    // moving on to scanning cylinders.
                    session.Palletisation = new Palletisation(session.ScannedPallet);
                    Navigate("palletScanCylindersView");
                    break;
            }
        }

        public void NoClicked()
        {
            navigator.HistoryStepBack();
        }

        /// <summary>
        /// These setters raise change notification on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public string MessageLabelText
        {
            get { return this.messageLabelText; }
            set
            {
                this.messageLabelText = value;
                OnPropertyChanged("MessageLabelText");
            }
        }

        public string BarcodeLabelText
        {
            get { return this.barcodeLabelText; }
            set
            {
                this.barcodeLabelText = value;
                OnPropertyChanged("BarcodeLabelText");
            }
        }

        public string NoButtonText
        {
            get { return this.noButtonText; }
            set
            {
                this.noButtonText = value;
                OnPropertyChanged("NoButtonText");
            }
        }

        public string ScannedBarcode
        {
            get { return scannedBarcode; }
            // Unlike the other properties, this one updates through the base SetProperty helper.
            set { this.SetProperty(ref scannedBarcode, value); }
        }
        
        public string OkButtonText
        {
            get { return this.okButtonText; }
            set
            {
                this.okButtonText = value;
                OnPropertyChanged("OkButtonText");
            }
        }

        public bool IsScanButtonVisible
        {
            get { return this.isScanButtonVisible; }
            set
            {
                this.isScanButtonVisible = value;
                OnPropertyChanged("IsScanButtonVisible");
            }
        }

        public string ScanButtonText
        {
            get { return this.scanButtonText; }
            set
            {
                this.scanButtonText = value;
                OnPropertyChanged("ScanButtonText");
            }
        }

        /// <summary>
        /// Returns true so the base class treats this action as one that takes scanner input.
        /// </summary>
        protected override bool EnableScanning => true;

        public bool IsContinuousScan
        {
            get { return this.isContinuousScan; }
            set
            {
                this.isContinuousScan = value;
                OnPropertyChanged("IsContinuousScan");
            }
        }

        public string ContinuousScanLabel
        {
            get { return this.continuousScanLabel; }
            set
            {
                this.continuousScanLabel = value;
                OnPropertyChanged("ContinuousScanLabel");
            }
        }
    }
}
