/*
 * Puts the cylinders of the current fill batch that are not yet on a pallet onto a scanned pallet,
 * then closes the batch or moves to the next step. A scan or OK runs the barcode through the
 * ContainerScanned workflow, after which the code works on session.ScannedPallet. The pallet is
 * checked against reuse in the batch, palletisation validation, the batch's storage location and
 * its maximum cylinder quantity before the cylinders are added. The private Navigate picks the
 * next view both after palletising and after No. Some scan failures send users with the master
 * data right to maintenance views.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Process;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Validating.Validators.Exceptions;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace PellaLix.Action
{
    public class FillPalletisingAction : AContainerAction
    {
        /// <summary>
        /// The inherited dialog service cast once to reach the pallet dialog; the cast throws at
        /// construction if that service is not an IPalletDialog.
        /// </summary>
        private IPalletDialog palletDialog;
        /// <summary>
        /// Re-entry guard for OkClicked, 1 while a run is active; reset in its finally block.
        /// </summary>
        private int isOkRunning;

        protected override bool EnableScanning
        {
            get
            {
                return true;
            }
        }

        [Inject]
        public FillPalletisingAction(
          ActionConfig actionConfig, IHardwareType hardwareType)
          : base(hardwareType, actionConfig)
        {
            this.palletDialog = (IPalletDialog)this.dialog;
        }


        /// <summary>
        /// With no unpalletised cylinders left the user is sent back. When FillBatch is null the
        /// comparison is null == 0, which is false, so the screen is set up anyway.
        /// </summary>
        public override void Perform()
        {
            if (session.FillBatch?.UnpalletizedCylinder.Count == 0)
            {
                navigator.HistoryStepBack();
                return;
            }

            NavigationFormTitle = manager.GetString("FILLING");
            NavigationActionText = manager.GetString("MODHEAD_PALLETIZE");
            MessageLabelText = manager.GetString("DIALOG_PALLETIZE_CYLINDER");
            BarcodeLabelText = manager.GetString("PALLET_BARCODE");
            OkButtonText = manager.GetString("OK");
            NoButtonText = manager.GetString("NO");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
            ContinuousScanLabel = manager.GetString("CAMERA_SCANNER_CONTINUOUS");
            ScannedBarcode = string.Empty;
        }

        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);

            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }

            this.OkClicked(barcodeAsString);
        }

        /// <summary>
        /// Early returns inside the try still pass through the finally, so the guard is released
        /// and the barcode field cleared on every path, including a missing user, batch or barcode.
        /// </summary>
        public async void OkClicked(string barcodeAsString)
        {
            if (System.Threading.Interlocked.Exchange(ref this.isOkRunning, 1) == 1)
            {
                return;
            }

            try
            {
                if (this.session.User == null || this.session.FillBatch == null || string.IsNullOrEmpty(barcodeAsString))
                {
                    return;
                }

                await this.dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    try
                    {
                        // Looks the barcode up as a pallet; the code after the catches reads the
                        // result from session.ScannedPallet.
                        Vallalor.Babel.Workflow.IWorkflowController containerScannedController = new WorkflowController(new ContainerScanned(new ContainerScannedOperation(this.manager, this.dialog, this.session, this.sessionService), barcodeAsString, ContainerType.Pallet, string.Empty, true));
                        containerScannedController.Process(false);
                    }
                    catch (LegacyMappingException)
                    {
                        // Legacy mapping and connection errors end the attempt without a message
                        // from this method.
                        return;
                    }
                    catch (WasConnectionErrorException)
                    {
                        return;
                    }
                    catch (WrongContainerTypeException ex)
                    {
                        // The localised wrong-type text has the scanned container's type appended
                        // and is formatted with the localised word for pallet.
                        string message = string.Format(this.manager.GetString("WRONG_CONTAINERTYPE_SCANNED") + ex.TypeOfContainer, (object)this.manager.GetString("PALLET"));
                        this.dialog.QueueDialog(IDialogService.DialogType.Error, (string)null, message, (string[])null, (Func<Task>[])null, false).GetAwaiter().GetResult();
                        return;
                    }
                    catch (EmptyBarcodeException)
                    {
                        // Users with the MasterdataMaintenance right go to the container search,
                        // after the navigator is marked and the expected type set to Pallet;
                        // others just stop here.
                        if (this.session.User.Credentials.IsValidTransaction(Transactions.MasterdataMaintenance))
                        {
                            this.navigator.SetMark();
                            this.session.SelectedContainerType = ContainerType.Pallet;
                            this.Navigate("mdmSearchContainerView");
                        }
                        return;
                    }
                    catch (Exception ex)
                    {
                        // NoContainerFoundException is picked out of the general catch and leads
                        // permitted users to the search-or-maintenance view; any other exception
                        // is logged.
                        if (ex is NoContainerFoundException)
                        {
                            if (this.session.User.Credentials.IsValidTransaction(Transactions.MasterdataMaintenance))
                            {
                                this.navigator.SetMark();
                                this.session.SelectedContainerType = ContainerType.Pallet;
                                this.Navigate("mdmDecideSearchOrMdmView");
                            }
                            return;
                        }

                        log.Error((object)this, "FillPalletisingAction - OkClicked", ex, nameof(OkClicked), 133);
                        return;
                    }

                    if (this.session.FillBatch.PalletAlreadyInUse(this.session.ScannedPallet))
                    {
                        string message = string.Format(this.manager.GetString("ERROR_PALLET_ALREADY_USED"), (object)this.session.ScannedPallet.Barcode);
                        this.dialog.QueueDialog(IDialogService.DialogType.Error, (string)null, message, (string[])null, (Func<Task>[])null, false).GetAwaiter().GetResult();
                        return;
                    }

                    IValidator validator = ValidatorFactory.instance.GetValidator(this.session.ScannedPallet);
                    // Cylinder problems arrive as IncompleteChildException; it is kept so the
                    // pallet's own errors are handled first and the cylinders' after.
                    IncompleteChildException childException = null;
                    bool valid = true;

                    try
                    {
                        validator.Validate(Transactions.Palletisation);
                    }
                    catch (IncompleteChildException ex)
                    {
                        childException = ex;
                    }

                    try
                    {
                        // ErrorsHandled returning false means the pallet's errors were not
                        // resolved, which ends the attempt.
                        if (validator.HasErrors && !await this.ErrorsHandled(this, validator.Errors, Transactions.Palletisation, this.session.ScannedPallet))
                        {
                            return;
                        }

                        if (childException != null && this.session.ScannedPallet.Cylinder.Count > 0)
                        {
                            // Each cylinder validator with errors goes to ErrorsHandled, even
                            // after an earlier one failed, because handled is computed before
                            // being combined with valid; a single unhandled cylinder stops the
                            // attempt.
                            foreach (CylinderValidator cylinderValidator in childException.Validators)
                            {
                                if (cylinderValidator.HasErrors)
                                {
                                    bool handled = await this.ErrorsHandled(this, cylinderValidator.Errors, Transactions.Palletisation, cylinderValidator.Container);
                                    valid = valid && handled;
                                }
                            }
                        }

                        if (!valid)
                        {
                            return;
                        }
                    }
                    catch (GotoMdmException)
                    {
                        return;
                    }

                    // MaxCylinderQuantity is text, parsed here for the capacity check below.
                    int num = int.Parse(this.session.ScannedPallet.MaxCylinderQuantity);

                    // A pallet outside the batch's storage location is refused; the error names
                    // the pallet, its storage location text and the requested number, and the
                    // pallet is unlocked before returning.
                    if (this.session.ScannedPallet.StorageLoc != this.session.FillBatch.StorageLocation.Number)
                    {
                        string message1 = string.Format(this.manager.GetString("ERROR_WRONG_STORAGE_LOCATION"), (object)this.session.ScannedPallet.Barcode, (object)this.session.ScannedPallet.StorageLocText) + " " + string.Format(this.manager.GetString("REQUESTED_IS"), (object)this.session.FillBatch.StorageLocation.Number);
                        this.dialog.QueueDialog(IDialogService.DialogType.Error, (string)null, message1, (string[])null, (Func<Task>[])null, false).GetAwaiter().GetResult();
                        this.sessionService.UnlockContainer(this.session.ScannedPallet);
                        return;
                    }

                    // A pallet already carrying cylinders may be broken first: Yes runs
                    // BreakPallet, No keeps them. The dialog is waited on synchronously, so the
                    // capacity check reads the cylinder count after that choice.
                    if (this.session.ScannedPallet.Cylinder.Count > 0)
                    {
                        this.dialog.QueueDialog(IDialogService.DialogType.YesNo, IDialogService.DialogButtons.YesNo, (string)null, this.manager.GetString("DIALOG_BREAK_PALLET"), new Func<Task>[2]
                        {
                            async () =>
                            {
                                Vallalor.Babel.Workflow.IWorkflowController breakPalletController = new WorkflowController(new BreakPallet(new BreakPalletOperation(this.sessionService, this.dialog), session.ScannedPallet, false));
                                breakPalletController.Process(false);
                                await Task.CompletedTask;
                            },
                            async () => await Task.CompletedTask
                        }, false).GetAwaiter().GetResult();
                    }

                    List<IBatchable> unpalletizedCylinder = this.session.FillBatch.UnpalletizedCylinder;
                    // Cylinders already on the pallet count against its capacity. Example: maximum
                    // 10, 4 on the pallet and 7 unpalletised gives 11 > 10, so the error shows 10,
                    // 4 and 7 and the pallet dialog opens; with 3 on the pallet the sum is 10 and
                    // passes.
                    if (this.session.ScannedPallet.Cylinder.Count + unpalletizedCylinder.Count > num)
                    {
                        string message = string.Format(this.manager.GetString("ERROR_PALLET_TO_SMALL"), (object)num.ToString(), (object)this.session.ScannedPallet.Cylinder.Count.ToString(), (object)unpalletizedCylinder.Count.ToString());
                        this.dialog.QueueDialog(IDialogService.DialogType.Error, (string)null, message, (string[])null, (Func<Task>[])null, false).GetAwaiter().GetResult();
                        this.ShowPalletDialog();
                        return;
                    }

                    // The foreach casts each IBatchable entry to Cylinder as it adds it to the
                    // pallet.
                    foreach (Cylinder cylinder in unpalletizedCylinder)
                    {
                        this.session.ScannedPallet.Cylinder.Add(cylinder);
                    }

                    // Once loaded, the same routing as for No decides the next view.
                    this.Navigate();
                    await Task.CompletedTask;
                }, (string)null, 360000, true);
            }
            finally
            {
                this.ScannedBarcode = string.Empty;
                System.Threading.Interlocked.Exchange(ref this.isOkRunning, 0);
            }
        }

        /// <summary>
        /// Choice offered when the pallet is too small. Break runs BreakPallet and only logs a
        /// failure, leaving the user here; Scan marks the navigator, starts a Palletisation for the
        /// scanned pallet and opens the cylinder scan view. Any other result does nothing.
        /// </summary>
        private void ShowPalletDialog()
        {
            switch (this.palletDialog.QueuePalletDialog((byte)10, (string)null).GetAwaiter().GetResult())
            {
                case PalletDialogResult.Break:
                    try
                    {
                        Vallalor.Babel.Workflow.IWorkflowController breakPalletController = new WorkflowController(new BreakPallet(new BreakPalletOperation(this.sessionService, this.dialog), session.ScannedPallet, false));
                        breakPalletController.Process(false);
                    }
                    catch (Exception e)
                    {
                        log.Error((object)this, "FillPalletisingAction - OkClicked", e, nameof(ShowPalletDialog), 281);
                    }
                    break;
                case PalletDialogResult.Scan:
                    this.navigator.SetMark();
                    this.session.Palletisation = new Palletisation(this.session.ScannedPallet);
                    this.Navigate("palletScanCylindersView");
                    break;
            }
        }

        /// <summary>
        /// Declines palletising: the cylinders stay unpalletised and only Navigate runs, wrapped by
        /// ExecuteProtected under the name NoPalletizing.
        /// </summary>
        public async void NoClicked()
        {
            await ExecuteProtected("NoPalletizing", async () => {
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    this.Navigate();
                    await Task.CompletedTask;
                }, (string)null, 360000, true);
            });
        }

        /// <summary>
        /// Next view after palletising or declining. An unfinished batch steps back in history, a
        /// batch-managed or split-validated batch goes to batch number entry, and any other is
        /// completed with CompleteFilling. session.FillBatch is cleared only after a successful
        /// completion.
        /// </summary>
        private void Navigate()
        {
            if (this.session.FillBatch == null)
            {
                return;
            }

            if (!this.session.FillBatch.IsCompleted)
            {
                this.navigator.HistoryStepBack();
                return;
            }

            if (this.session.FillBatch.IsBatchManagedOrSplitValidation)
            {
                this.Navigate("fillEnterBatchNumberView");
                return;
            }

            try
            {
                CompleteFilling completeFilling = new CompleteFilling(new CompleteFillingOperation(this.sessionService), this.session.FillBatch);
                Vallalor.Babel.Workflow.IWorkflowController completeFillingController = new WorkflowController(completeFilling);
                completeFillingController.Process(false);
                this.session.FillBatch = null;
                this.Navigate("fillInputStationProductView");
                return;
            }
            catch (ActionAbortedException)
            {
                // An aborted completion keeps the batch in the session and reopens this
                // palletising view after the error.
                this.dialog.QueueDialog(IDialogService.DialogType.Error, (string)null, this.manager.GetString("ERROR_COMPLETE_FILLING"), (string[])null, (Func<Task>[])null, false).GetAwaiter().GetResult();
                this.Navigate("fillPalletisingView");
                return;
            }
        }

        private string scanButtonText;
        public string ScanButtonText
        {
            get => scanButtonText;
            set
            {
                scanButtonText = value;
                OnPropertyChanged();
            }
        }

        private string okButtonText;
        public string OkButtonText
        {
            get => okButtonText;
            set
            {
                okButtonText = value;
                OnPropertyChanged();
            }
        }

        private string noButtonText;
        public string NoButtonText
        {
            get => noButtonText;
            set
            {
                noButtonText = value;
                OnPropertyChanged();
            }
        }

        private string messageLabelText;
        public string MessageLabelText
        {
            get => messageLabelText;
            set
            {
                messageLabelText = value;
                OnPropertyChanged();
            }
        }

        private string barcodeLabelText;
        public string BarcodeLabelText
        {
            get => barcodeLabelText;
            set
            {
                barcodeLabelText = value;
                OnPropertyChanged();
            }
        }

        private string continuousScanLabel;
        public string ContinuousScanLabel
        {
            get => continuousScanLabel;
            set
            {
                continuousScanLabel = value;
                OnPropertyChanged();
            }
        }

        private string scannedBarcode;
        public string ScannedBarcode
        {
            get => scannedBarcode;
            set => SetProperty(ref scannedBarcode, value);
        }
    }
}
