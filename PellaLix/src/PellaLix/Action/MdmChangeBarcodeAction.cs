/*
 * Runs the masterdata-maintenance barcode change for a scanned container, with an optional RFID
 * tag and temporary barcode. Perform resets the inputs, uses session.Transaction to decide whether
 * the temporary barcode option is shown, and stores session.ScannedCylinder in the cylinder field.
 * Scans only fill Barcode; ContinueClicked does the work. It writes the RFID tag if one was
 * entered, then branches on the transaction. Analysis only navigates, while Testing and
 * ContainerServices run the ChangeBarcode workflow on their container and navigate. Any other
 * transaction validates the container, maps the temporary barcode, formats the new barcode into
 * session.Barcode, steps back and calls ChangeBarcode for the stored cylinder. OnNavigatedTo picks
 * up an optional callback, which the Testing branch invokes after the test is completed.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Operation;
using System;

namespace PellaLix.Action
{
    public class MdmChangeBarcodeAction : AContainerAction, INavigationAware
    {
        /// <summary>
        /// Source of callbacks keyed by id; OnNavigatedTo consumes one entry.
        /// </summary>
        private readonly ICallbackRegistry callbackRegistry;

        /// <summary>
        /// 1 while ContinueClicked runs and 0 otherwise, so a second tap during a run is ignored.
        /// </summary>
        private int isContinueClickedRunning;
        /// <summary>
        /// Cylinder stored by Perform. ChangeBarcode compares its barcode with session.Barcode
        /// after the default branch has set it.
        /// </summary>
        private Vallalor.Babel.BO.Cylinder cylinder;

        protected override bool EnableScanning => true;

        #region Properties
        private string tempBarcode = string.Empty;
        private bool tempBarcodeVisible = false;
        private bool tempBarcodeChecked = false;

        private string rfid = string.Empty;
        /// <summary>
        /// The RFID input starts visible, and Perform sets it visible again.
        /// </summary>
        private bool rfidVisible = true;
        private bool rfidChecked = false;

        private string barcode;

        private string navigationActionText = string.Empty;
        private string scanBarcodeLabelText = string.Empty;
        private string tempBarcodeCheckBoxText = string.Empty;
        private string rfidCheckBoxText = string.Empty;
        private string continueButtonText = string.Empty;

        /// <summary>
        /// Set only by OnNavigatedTo and invoked only in the Testing branch after CompleteTesting
        /// succeeds. It stays null when no usable callback id was passed.
        /// </summary>
        private System.Action? returnCallback;

        #region Getter/Setter
        public string Barcode
        {
            get { return barcode; }
            // Uses SetProperty, unlike the other setters, which compare and raise
            // OnPropertyChanged by hand.
            set { SetProperty(ref barcode, value); }
        }
        public string TempBarcode
        {
            get { return tempBarcode; }
            set
            {
                if (tempBarcode != value)
                {
                    tempBarcode = value;
                    OnPropertyChanged("TempBarcode");
                }
            }
        }
        public string Rfid
        {
            get { return rfid; }
            set
            {
                if (rfid != value)
                {
                    rfid = value;
                    OnPropertyChanged("Rfid");
                }
            }
        }


        public bool TempBarcodeVisible
        {
            get { return tempBarcodeVisible; }
            set
            {
                if (tempBarcodeVisible != value)
                {
                    tempBarcodeVisible = value;
                    OnPropertyChanged("TempBarcodeVisible");
                }
            }
        }
        public bool TempBarcodeChecked
        {
            get { return tempBarcodeChecked; }
            set
            {
                if (tempBarcodeChecked != value)
                {
                    tempBarcodeChecked = value;
                    OnPropertyChanged("TempBarcodeChecked");
                }
            }
        }


        public bool RfidVisible
        {
            get { return rfidVisible; }
            set
            {
                if (rfidVisible != value)
                {
                    rfidVisible = value;
                    OnPropertyChanged("RfidVisible");
                }
            }
        }
        public bool RfidChecked
        {
            get { return rfidChecked; }
            set
            {
                if (rfidChecked != value)
                {
                    rfidChecked = value;
                    OnPropertyChanged("RfidChecked");
                }
            }
        }

        public string ScanBarcodeLabelText
        {
            get
            {
                return scanBarcodeLabelText;
            }
            set
            {
                if (scanBarcodeLabelText != value)
                {
                    scanBarcodeLabelText = value;
                    OnPropertyChanged("ScanBarcodeLabelText");
                }
            }
        }
        public string TempBarcodeCheckBoxText
        {
            get
            {
                return tempBarcodeCheckBoxText;
            }
            set
            {
                if (tempBarcodeCheckBoxText != value)
                {
                    tempBarcodeCheckBoxText = value;
                    OnPropertyChanged("TempBarcodeCheckBoxText");
                }
            }
        }
        public string RfidCheckBoxText
        {
            get
            {
                return rfidCheckBoxText;
            }
            set
            {
                if (rfidCheckBoxText != value)
                {
                    rfidCheckBoxText = value;
                    OnPropertyChanged("RfidCheckBoxText");
                }
            }
        }
        public string ContinueButtonText
        {
            get
            {
                return continueButtonText;
            }
            set
            {
                if (continueButtonText != value)
                {
                    continueButtonText = value;
                    OnPropertyChanged("ContinueButtonText");
                }
            }
        }
        #endregion
        #endregion

        [Inject]
        public MdmChangeBarcodeAction(ActionConfig actionConfig, IHardwareType hardwareType,
            ICallbackRegistry callbackRegistry)
            : base(hardwareType, actionConfig)
        {
            this.callbackRegistry = callbackRegistry;
        }

        public override void Perform()
        {
            Barcode = string.Empty;
            TempBarcode = string.Empty;
            Rfid = string.Empty;

            NavigationActionText = manager.GetString("BARCODE_CHANGE");
            NavigationFormTitle = manager.GetString("MASTERDATA_MAINTENANCE");

            // Example: in Analysis, Testing or ContainerServices the temporary barcode option is
            // hidden; in any other transaction it is shown. session.Transaction must be set before
            // Perform, because Equals is called on it.
            TempBarcodeVisible = !session.Transaction.Transaction.Equals(Transactions.Analysis) && !session.Transaction.Transaction.Equals(Transactions.Testing) && !session.Transaction.Transaction.Equals(Transactions.ContainerServices);
            TempBarcodeChecked = false;
            RfidVisible = true;
            RfidChecked = false;

            // Read once here. Later changes to session.ScannedCylinder are not seen by
            // ChangeBarcode.
            cylinder = session.ScannedCylinder;

            ScanBarcodeLabelText = manager.GetString("SCAN_CONTAINER");
            TempBarcodeCheckBoxText = manager.GetString("TEMPORARY_BARCODE");
            RfidCheckBoxText = manager.GetString("RFID");
            ContinueButtonText = manager.GetString("PROCEED");
        }

        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);
            if (string.IsNullOrEmpty(barcodeAsString)) return;

            // A scan only fills the field; the change itself starts when ContinueClicked is
            // called.
            Barcode = barcodeAsString;
        }

        /// <summary>
        /// This method is async void. The text passed in replaces Barcode before any checks run.
        /// </summary>
        public async void ContinueClicked(string barcodeAsString)
        {
            if (Interlocked.Exchange(ref isContinueClickedRunning, 1) == 1) return;

            Barcode = barcodeAsString;

            // barcodeMissing is true when a barcode is present. The early return therefore happens
            // only when a barcode was given and a checked RFID or temporary barcode field is
            // blank. For example, Barcode "A1" with RfidChecked true and Rfid "" stops here, while
            // an empty Barcode goes on to the spinner and gets the format error.
            bool barcodeMissing = !string.IsNullOrWhiteSpace(Barcode);
            bool rfidMissing = RfidChecked && string.IsNullOrWhiteSpace(Rfid);
            bool tempBarcodeMissing = TempBarcodeChecked && string.IsNullOrWhiteSpace(TempBarcode);

            if (barcodeMissing && (rfidMissing || tempBarcodeMissing))
            {
                // This return comes before the spinner, so the flag has to be cleared here too.
                Interlocked.Exchange(ref isContinueClickedRunning, 0);
                return;
            }

            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                // Upper-cased, trimmed copies are used for every comparison and workflow below;
                // for example, " ab12 " becomes "AB12".
                string barcode = Barcode?.ToUpper().Trim();
                string tempBarcode = TempBarcode.ToUpper().Trim();

                if (string.IsNullOrEmpty(barcode))
                {
                    // Blocks on the dialog task inside the lambda. Barcode is cleared so the next
                    // attempt starts empty.
                    dialog.QueueDialog(IDialogService.DialogType.Error, null, manager.GetString("WRONG_BARCODE_FORMAT")).GetAwaiter().GetResult();
                    Barcode = string.Empty;
                    return;
                }

                // Any non-empty RFID text is written, whether or not RfidChecked is set. In
                // Testing the tag goes to the test container, otherwise to
                // session.ScannedContainer. Any failure ends the task, so no barcode change
                // follows.
                if (!Rfid.Equals(string.Empty))
                {
                    try
                    {
                        IWorkflowController eventController = new WorkflowController(new SetRfidTag(
                            new SetRfidTagOperation(sessionService),
                            session.Transaction.Transaction.Equals(Transactions.Testing) ? session.Testing.Container.ContainerId : session.ScannedContainer.ContainerId, Rfid));
                        eventController.Process();
                    }
                    catch (ActionAbortedException)
                    { return; }
                    catch (Exception ex)
                    {
                        log.Error(this, "MdmChangeBarcodeAction - ContinueClicked", ex);
                        return;
                    }
                }

                // Only the default branch leaves this true, so ChangeBarcode runs only after that
                // branch has set session.Barcode. Early returns in that branch skip it.
                bool shouldCallChangeBarcodeAtEnd = true;

                switch (session.Transaction.Transaction)
                {
                    // Analysis changes no barcode here; it only navigates.
                    case Transactions.Analysis:
                        Navigate("analysisIndividualMainView");
                        shouldCallChangeBarcodeAtEnd = false;
                        break;
                    case Transactions.Testing:
                        // A BarcodeChangeFailedException ends the task without completing the
                        // test. Other exceptions are logged, and completion is still attempted.
                        try
                        {
                            IWorkflowController eventController = new WorkflowController(new ChangeBarcode(new ChangeBarcodeOperation(manager, session, sessionService, dialog, log), session.Testing.Container, barcode));
                            eventController.Process();
                        }
                        catch (BarcodeChangeFailedException)
                        { return; }
                        catch (Exception ex)
                        {
                            log.Error(this, "MdmChangeBarcodeAction - ContinueClicked", ex);
                        }

                        // Navigation and the callback only follow a successful completion, and
                        // CollectContainer runs before them.
                        if (sessionService.CompleteTesting(session.Testing))
                        {
                            session.Testing.CollectContainer(); // clears out everything...
                            Navigate("testContainerListView");
                            returnCallback?.Invoke();
                        }
                        shouldCallChangeBarcodeAtEnd = false;
                        break;
                    case Transactions.ContainerServices:
                        // Handles failures the same way as the Testing branch, but acts on
                        // session.ScannedContainer.
                        try
                        {
                            IWorkflowController eventController = new WorkflowController(new ChangeBarcode(new ChangeBarcodeOperation(manager, session, sessionService, dialog, log), session.ScannedContainer, barcode));
                            eventController.Process();
                        }
                        catch (BarcodeChangeFailedException)
                        { return; }
                        catch (Exception ex)
                        {
                            log.Error(this, "MdmChangeBarcodeAction - ContinueClicked", ex);
                        }

                        // Returns to a marked view if there is one; otherwise it goes one step
                        // back in the history.
                        if (navigator.HasReturnMark())
                        {
                            navigator.BackToLastMark();
                        }
                        else
                        {
                            navigator.HistoryStepBack();
                        }
                        shouldCallChangeBarcodeAtEnd = false;
                        break;
                    default:
                        // Without a scanned container, validation and mapping are skipped, and the
                        // barcode is still formatted into the session.
                        if (session.ScannedContainer != null)
                        {

                            // the temp barcode shall not apply when validating here, temp barcode will later be handled explicitly in this action
                            string tempBarcodeBackup = session.ScannedContainer.CheckResult.TempBarcodeFlag;
                            session.ScannedContainer.CheckResult.TempBarcodeFlag = string.Empty;

                            IValidator v = Vallalor.Babel.Validating.ValidatorFactory.instance.GetValidator(session.ScannedContainer);

                            try
                            {
                                v.Validate(Transactions.MasterdataMaintenance);
                            }
                            catch (Vallalor.Babel.Validating.Validators.Exceptions.IncompleteChildException)
                            {
                                // Is in fact thrown from the validation (and mostly ignored i might add), but shouldn't be a reason for stopping at all
                            }

                            // The flag is restored before ErrorsHandled, so the container gets its
                            // flag back even when the error path returns.
                            session.ScannedContainer.CheckResult.TempBarcodeFlag = tempBarcodeBackup;

                            if (v.HasErrors)
                            {
                                try
                                {
                                    // The deliverable is passed to ErrorsHandled when one exists,
                                    // otherwise this action. Unhandled errors, GotoMdmException
                                    // and any other exception all end the task before the barcode
                                    // is written.
                                    if (!await ErrorsHandled(session.ScannedDeliverable == null ? this : session.ScannedDeliverable, v.Errors, Transactions.MasterdataMaintenance, session.ScannedContainer))
                                    {
                                        // we do not care at this point - SOMETHING in the validation has failed
                                        return;
                                    }
                                }
                                catch (GotoMdmException mgex)
                                {
                                    // no else/case needed. if another validation fails, we do not get here, because that exception is thrown!
                                    return;
                                }
                                catch
                                {
                                    return;
                                }
                            }
                        }

                        // Mapping happens only when the temporary barcode is non-empty and differs
                        // from both the new barcode and the container's current barcode. For
                        // example, temp "T1" with new "AB12" and current "X9" maps T1, while a
                        // temp of "AB12" does nothing.
                        if (session.ScannedContainer != null && !tempBarcode.Equals(string.Empty) && !tempBarcode.Equals(barcode) && !tempBarcode.Equals(session.ScannedContainer.Barcode))
                        {
                            try
                            {
                                // Map the temporary barcode to the container IF this is not EXACTLY the one needed...
                                IWorkflowController eventController = new WorkflowController(new MapContainerHistory(new MapContainerHistoryOperation(sessionService), session.ScannedContainer.ContainerId, tempBarcode));
                                eventController.Process();
                            }
                            catch (ActionAbortedException)
                            { return; }
                            catch (Exception ex)
                            {
                                log.Error(this, "MdmChangeBarcodeAction - ContinueClicked", ex);
                                return;
                            }
                        }
                        // ChangeBarcode later applies this formatted session value to the stored
                        // cylinder.
                        session.Barcode = session.BarcodeFormatter.GetFormattedBarcode(barcode);
                        navigator.HistoryStepBack();
                        break;
                }

                if (shouldCallChangeBarcodeAtEnd)
                {
                    ChangeBarcode();
                }

                await Task.CompletedTask;
            }, null, 360000);

            // Cleared once the spinner task has finished, including after its early returns.
            Interlocked.Exchange(ref isContinueClickedRunning, 0);
        }

        /// <summary>
        /// Does nothing when no cylinder was stored or its barcode already equals session.Barcode.
        /// On BarcodeChangeFailedException the old barcode is written back to the session, the view
        /// and the cylinder. Other exceptions show an error dialog and leave the values as they
        /// are.
        /// </summary>
        protected void ChangeBarcode()
        {
            if (cylinder != null && !cylinder.Barcode.Equals(session.Barcode))
            {
                // Kept so the previous barcode can be put back if the workflow fails.
                string tempBarcode = cylinder.Barcode;
                try
                {
                    IWorkflowController eventController = new WorkflowController(new ChangeBarcode(new ChangeBarcodeOperation(manager, session, sessionService, dialog, log), cylinder, session.Barcode));
                    eventController.Process();
                }
                catch (BarcodeChangeFailedException)
                {
                    session.Barcode = Barcode = cylinder.Barcode = tempBarcode;
                }
                catch (Exception ex)
                {
                    dialog.QueueDialog(IDialogService.DialogType.Error, null, string.Format("unexpected excepion occurs: {0}", ex.Message)).GetAwaiter().GetResult();
                }
            }
        }

        /// <summary>
        /// Takes the callback only when the callbackId parameter is a string that the registry can
        /// consume. Otherwise any earlier returnCallback is kept.
        /// </summary>
        public void OnNavigatedTo(IDictionary<string, object> parameters)
        {

            if (parameters.TryGetValue("callbackId", out var cbIdObj) &&
                cbIdObj is string cbId &&
                callbackRegistry.TryConsume(cbId, out var cb))
            {
                returnCallback = cb;
            }
        }

    }
}
