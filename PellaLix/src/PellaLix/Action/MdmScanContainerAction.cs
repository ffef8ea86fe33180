/*
 * Drives a barcode scan screen whose behaviour depends on the transaction held in the session.
 * Perform sets the titles, the field visibility and the session's container type for that
 * transaction. A scan or the OK button goes through BarcodeScanned, OkClicked and
 * DeterminedBarcode. DeterminedBarcode runs a container lookup workflow under a spinner, turns its
 * exceptions into navigation or dialogs, and then HandlePostProcessing validates the found
 * container and sends it to a per-transaction handler that navigates onward. State is shared
 * through the session (Barcode, ScannedContainer and its typed copies, SelectedContainerType), and
 * two Interlocked flags stop overlapping runs of the scan and OK paths.
 */
using Vallalor.Babel.BO;
using System;
using System.Threading;
using System.Threading.Tasks;
using PellaLix.Action.Abstract;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Validating.Validators.Exceptions;
using Vallalor.Babel.Transaction;
using PellaLix.Data.Objects;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;

namespace PellaLix.Action
{
    public class MdmScanContainerAction : AContainerAction
    {
        #region private variables
        /// <summary>
        /// Navigation target that HandleCylinder uses once the scanned container proves to be a
        /// Cylinder.
        /// </summary>
        private const string cylinderNavigation = "mdmShowCylinderDataView";
        /// <summary>
        /// Backing field for ReprintReason. It starts empty and the property setter turns null into
        /// empty, so reads through the property give null only if the field is assigned directly.
        /// </summary>
        private string reprintReason = string.Empty;
        /// <summary>
        /// Reentrancy flag for OkClicked: 0 means idle and 1 means running. It is an int because
        /// Interlocked.Exchange swaps it atomically and returns the previous value.
        /// </summary>
        private int isOkRunning = 0;
        /// <summary>
        /// Reentrancy flag for BarcodeScanned, used the same way as isOkRunning. Scans that arrive
        /// while it is 1 are dropped, not queued.
        /// </summary>
        private int isBarcodeScannedRunning = 0;

        #endregion

        /// <summary>
        /// Overrides the base class flag with a constant true for this screen.
        /// </summary>
        protected override bool EnableScanning
        {
            get { return true; }
        }

        #region texts
        private string barcodeLabelText;
        public string BarcodeLabelText
        {
            get { return this.barcodeLabelText; }
            set { this.SetProperty(ref this.barcodeLabelText, value); }
        }

        private string serialNumberLabelText;
        public string SerialNumberLabelText
        {
            get { return this.serialNumberLabelText; }
            set { this.SetProperty(ref this.serialNumberLabelText, value); }
        }

        private string okButtonText;
        public string OkButtonText
        {
            get { return this.okButtonText; }
            set { this.SetProperty(ref this.okButtonText, value); }
        }

        private string reprintReasonLabelText;
        public string ReprintReasonLabelText
        {
            get { return this.reprintReasonLabelText; }
            set { this.SetProperty(ref this.reprintReasonLabelText, value); }
        }
        #endregion texts

        #region Dependency properties
        private string serialNumber;
        public string SerialNumber
        {
            get { return this.serialNumber; }
            set { this.SetProperty(ref this.serialNumber, value); }
        }

        private bool serialNumberVisible;
        public bool SerialNumberVisible
        {
            get { return this.serialNumberVisible; }
            set { this.SetProperty(ref this.serialNumberVisible, value); }
        }

        /// <summary>
        /// Null is stored as empty so that the IsNullOrEmpty and Trim checks in
        /// CheckReprintReasonIfNeeded, and the clearing in DeterminedBarcode, always deal with a
        /// string.
        /// </summary>
        public string ReprintReason
        {
            get { return this.reprintReason; }
            set { this.SetProperty(ref this.reprintReason, value == null ? string.Empty : value); }
        }

        private string scannedBarcode;
        public string ScannedBarcode
        {
            get { return this.scannedBarcode; }
            set { this.SetProperty(ref this.scannedBarcode, value); }
        }

        private bool reprintReasonVisible;
        public bool ReprintReasonVisible
        {
            get { return this.reprintReasonVisible; }
            set { this.SetProperty(ref this.reprintReasonVisible, value); }
        }

        private bool isContinuousScan;
        public bool IsContinuousScan
        {
            get { return isContinuousScan; }
            set { SetProperty(ref isContinuousScan, value); }
        }

        private string scanButtonText;
        public string ScanButtonText
        {
            get { return this.scanButtonText; }
            set { this.SetProperty(ref this.scanButtonText, value); }
        }

        private string continuousScanLabel;
        public string ContinuousScanLabel
        {
            get { return this.continuousScanLabel; }
            set { this.SetProperty(ref this.continuousScanLabel, value); }
        }

        private bool isScanButtonVisible;
        /// <summary>
        /// Written out by hand rather than with SetProperty. The notification is raised only when
        /// the new value differs from the stored one.
        /// </summary>
        public bool IsScanButtonVisible
        {
            get { return this.isScanButtonVisible; }
            set
            {
                if (this.isScanButtonVisible != value)
                {
                    this.isScanButtonVisible = value;
                    this.OnPropertyChanged(nameof(this.IsScanButtonVisible));
                }
            }
        }

        private bool isReprintReasonFieldFocused;
        public bool IsReprintReasonFieldFocused
        {
            get { return this.isReprintReasonFieldFocused; }
            set { this.SetProperty(ref this.isReprintReasonFieldFocused, value); }
        }

        private bool isSerialNumberFieldFocused;
        public bool IsSerialNumberFieldFocused
        {
            get { return this.isSerialNumberFieldFocused; }
            set { this.SetProperty(ref this.isSerialNumberFieldFocused, value); }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// The base constructor takes the hardware type first, so the two injected arguments are
        /// passed in reverse order.
        /// </summary>
        [Inject]
        public MdmScanContainerAction(ActionConfig actionConfig, IHardwareType hardwareType)
            : base(hardwareType, actionConfig)
        {
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Configures the screen for the current transaction and must run before any scan is
        /// processed. SetNavigationText runs first, using the container type already selected. For
        /// the listed transactions the switch then overwrites the title, the action text and the
        /// session's container type. Example: ReduceContent gives (REDUCE_CONTENT, "", IceBin), so
        /// SelectedContainerType becomes IceBin and the action text becomes empty.
        /// </summary>
        public override void Perform()
        {
            string S(string key) => this.manager.GetString(key);

            this.requiresTasksOnInitialization = true;

            this.showSpinnerOnPerformTasksInit = false;
            var type = this.session.Transaction.Transaction;
            NavigationFormTitle = S("MASTERDATA_MAINTENANCE");
            this.SetNavigationText();
            ScanButtonText = S("SCAN_CONTAINER");

            (string title, string actionText, ContainerType type) formData;
            switch (type)
            {
                case Transactions.Analysis:
                    formData = (S("ANALYSIS"), string.Empty, ContainerType.None);
                    break;
                case Transactions.ReleasePkg:
                    formData = (S("ANALYSIS_RELEASE_PACKAGING"), S("ANALYSIS"), ContainerType.None);
                    break;
                case Transactions.Calibration:
                    formData = (S("CALIBRATION"), string.Empty, ContainerType.None);
                    break;
                case Transactions.ReprintBatchLabel:
                    formData = (S("BATCH_LABEL"), string.Empty, ContainerType.None);
                    break;
                case Transactions.ReduceContent:
                    formData = (S("REDUCE_CONTENT"), string.Empty, ContainerType.IceBin);
                    break;
                case Transactions.ContainerServices:
                    formData = (S("CONTAINER_SERVICES"), S("INDIVIDUAL_PROCESSING"), ContainerType.None);
                    break;
                default:
                    // (null, null, None), which fails the check below, so unlisted transactions
                    // keep the texts set above and the session's previously selected container
                    // type.
                    formData = (default, default, default);
                    break;
            }

            // Only when this check passes are the title, the action text and the session container
            // type taken from formData. The default branch always fails it.
            if (formData.title != null || formData.actionText != null || formData.type != ContainerType.None)
            {
                this.NavigationFormTitle = formData.title;
                this.NavigationActionText = formData.actionText;
                this.session.SelectedContainerType = formData.type;
            }

            // The serial number field appears only for Calibration when the user has the
            // CALIBRATION_SCAN_SERIAL parameter active. The same flag later controls scan routing
            // and the serial check in ProcessCalibration.
            this.SerialNumberVisible = (type == Transactions.Calibration && this.session.User.ParameterActive("CALIBRATION_SCAN_SERIAL"));
            // The reprint reason field appears only for ReprintBatchLabel. This flag also makes
            // CheckReprintReasonIfNeeded require a reason and stops scans from submitting
            // directly.
            this.ReprintReasonVisible = (type == Transactions.ReprintBatchLabel);

            this.ReprintReasonLabelText = S("REPRINT_REASON");
            this.BarcodeLabelText = S("BARCODE");
            this.OkButtonText = S("OK");
            this.SerialNumberLabelText = S("SERIAL_NUMBER");

            this.ContinuousScanLabel = S("CAMERA_SCANNER_CONTINUOUS");

            // Clears any serial number from a previous visit. ProcessCalibration compares it with
            // string.Empty and upper-cases it, so it must not be null.
            this.SerialNumber = string.Empty;
        }

        /// <summary>
        /// Maps the session's SelectedContainerType to a maintenance title for
        /// NavigationActionText. None and any unlisted value give an empty string. Called from
        /// Perform and again after the wrong-type dialog switches the type.
        /// </summary>
        private void SetNavigationText()
        {
            string S(string key) => this.manager.GetString(key);
            string title;

            switch (this.session.SelectedContainerType)
            {
                case ContainerType.Bundle:
                    title = S("MAINTAINANCE_BUNDLE");
                    break;
                case ContainerType.Cylinder:
                    title = S("MAINTAINANCE_CYLINDER");
                    break;
                case ContainerType.IceBin:
                    title = S("MAINTENANCE_ICEBIN");
                    break;
                case ContainerType.Pallet:
                    title = S("MAINTAINANCE_PALLET");
                    break;
                case ContainerType.Generic:
                    title = S("MAINTENANCE_GENERIC");
                    break;
                default:
                    title = string.Empty;
                    break;
            }

            this.NavigationActionText = title;
        }

        /// <summary>
        /// Tasks to be executed by initialization of form
        /// </summary>
        protected override async Task PerformTasksOnInitializationAsync()
        {
            // The base initialization runs first; afterwards the flag is set back to true,
            // whatever the base did with it.
            await base.PerformTasksOnInitializationAsync();

            this.requiresTasksOnInitialization = true;
        }

        ///<summary>
        ///Tasks to be executed by initialization of form
        ///</summary>
        protected override async Task TasksOnInitialization()
        {
            // Starts each visit with an empty barcode field and releases every lock the session
            // service holds, including locks left by containers scanned earlier.
            this.ScannedBarcode = string.Empty;
            this.sessionService.UnlockAll();
            await Task.CompletedTask;
        }

        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            // The base class sees every scan, including empty ones. Only non-empty barcodes go on
            // to BarcodeScanned.
            base.OnBarcodeScanned(barcodeAsString);
            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }
            this.BarcodeScanned(barcodeAsString);
        }

        /// <summary>
        /// Routes a scan by focus and field visibility. async void, so callers cannot await it, and
        /// the flag drops scans that overlap. Example with the reprint reason shown: a scan into
        /// the focused barcode field is stored and focus moves to the reason field. A later scan
        /// fills the reason and returns, so submitting needs the OK button. With no extra field
        /// shown, a focused-field scan is stored and submitted at once. With the serial number
        /// shown, a scan outside the barcode field sets SerialNumber and then falls through to
        /// submit.
        /// </summary>
        private async void BarcodeScanned(string barcode)
        {
            // Exchange sets the flag to 1 and returns its old value. An old value of 1 means
            // another scan is still being handled.
            if (Interlocked.Exchange(ref this.isBarcodeScannedRunning, 1) == 1)
            {
                return;
            }
            try
            {
                if (string.IsNullOrEmpty(barcode))
                {
                    return;
                }
                if (this.IsBarcodeFieldFocused)
                {
                    this.ScannedBarcode = barcode;
                    if (this.SerialNumberVisible)
                    {
                        this.IsSerialNumberFieldFocused = true;
                        return;
                    }
                    else if (this.ReprintReasonVisible)
                    {
                        this.IsReprintReasonFieldFocused = true;
                        return;
                    }
                }
                else if (this.SerialNumberVisible)
                {
                    this.SerialNumber = barcode;
                }
                else if (this.ReprintReasonVisible)
                {
                    this.ReprintReason = barcode;
                    return;
                }
                // Awaited, so this scan's flag stays set until the whole lookup and
                // post-processing finish.
                await this.OkClicked(barcode);
            }
            finally
            {
                // Runs on every exit, including the early returns above, so the flag cannot stay
                // stuck at 1.
                Interlocked.Exchange(ref this.isBarcodeScannedRunning, 0);
            }
        }

        /// <summary>
        /// Called if Scan button is pressed
        /// </summary>
        public async Task OkClicked(string barcodeAsString)
        {
            if (Interlocked.Exchange(ref this.isOkRunning, 1) == 1)
            {
                return;
            }
            try
            {
                await this.DeterminedBarcode(barcodeAsString);
            }
            finally
            {
                Interlocked.Exchange(ref this.isOkRunning, 0);
            }
        }

        /// <summary>
        /// Public entry that skips the reentrancy guard in OkClicked. The barcode is written to
        /// session.Barcode before anything else, so the wrong-type dialog can quote it. The finally
        /// block clears the barcode and reprint reason fields on every outcome, including a missing
        /// reason, so the operator must rescan after an error.
        /// </summary>
        public async Task DeterminedBarcode(string barcodeAsString)
        {
            string barcode;
            try
            {
                barcode = this.session.Barcode = barcodeAsString;

                // Checked before the spinner starts. A missing reason ends the call here, and the
                // finally block still clears the fields.
                if (!await this.CheckReprintReasonIfNeeded())
                {
                    return;
                }
                await this.dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    try
                    {
                        // The expected container type is IceBin only for ReduceContent and None
                        // otherwise. The last argument is false only for the Analysis transaction.
                        IWorkflowController babelController = new WorkflowController(
                                                        new ContainerScanned(
                                                            new ContainerScannedOperation(this.manager, this.dialog, this.session, this.sessionService),
                                                            barcode,
                                                            session.Transaction.Transaction.Equals(Transactions.ReduceContent) ? ContainerType.IceBin : ContainerType.None,
                                                            "X",
                                                            !session.Transaction.Transaction.Equals(Transactions.Analysis)));
                        // Runs the lookup synchronously inside the spinner task. Failures come
                        // back as the exceptions caught below, and each of them skips
                        // post-processing.
                        babelController.Process();
                    }
                    catch (EmptyBarcodeException)
                    {
                        // An empty barcode sends the operator to the container search view.
                        this.Navigate("mdmSearchContainerView");
                        return;
                    }
                    catch (NoContainerFoundException)
                    {
                        // The scanned barcode is passed on so HandleNoContainerFound can act on
                        // the value that was not found.
                        this.HandleNoContainerFound(barcode);
                        return;
                    }
                    catch (ContainerLockedException)
                    {
                        return;
                    }
                    catch (LegacyMappingException)
                    {
                        return;
                    }
                    catch (WasConnectionErrorException)
                    {
                        return;
                    }
                    catch (WrongContainerTypeException ce)
                    {
                        // Shows the type reported by the exception next to the ICEBIN text and
                        // waits synchronously for the dialog before returning.
                        this.dialog.QueueDialog(IDialogService.DialogType.Confirm, null, string.Format(this.manager.GetString("WRONG_CONTAINERTYPE_SCANNED"), ce.TypeOfContainer, this.manager.GetString("ICEBIN"))).GetAwaiter().GetResult();
                        return;
                    }
                    catch (Exception ex)
                    {
                        // Any other exception is shown with its message. The synchronous wait
                        // keeps the spinner task open until the dialog completes.
                        this.dialog.QueueDialog(IDialogService.DialogType.Confirm, null, $"Unexpected exception occurred: {ex.Message}").GetAwaiter().GetResult();
                        return;
                    }
                    // Reached only when Process threw nothing, because every catch above returns.
                    await this.HandlePostProcessing();
                    await Task.CompletedTask;
                });
            }
            finally
            {
                this.ScannedBarcode = string.Empty;
                this.ReprintReason = string.Empty;
            }
        }

        /// <summary>
        /// Returns true when no reason is required. Otherwise a null, empty or whitespace-only
        /// reason fails: for example "   " trims to empty, shows ERROR_ENTER_REPRINT_REASON and
        /// returns false.
        /// </summary>
        private async Task<bool> CheckReprintReasonIfNeeded()
        {
            if (this.ReprintReasonVisible)
            {
                if (string.IsNullOrEmpty(this.ReprintReason) || this.ReprintReason.Trim().Equals(string.Empty))
                {
                    await this.dialog.QueueDialog(IDialogService.DialogType.Confirm, null, this.manager.GetString("ERROR_ENTER_REPRINT_REASON"));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// For ReduceContent, a found ice bin becomes ScannedContainer so it takes the container
        /// path. A container takes precedence over an untracked item. If neither is set in the
        /// session, nothing happens.
        /// </summary>
        private async Task HandlePostProcessing()
        {
            if (this.session.Transaction.Transaction.Equals(Transactions.ReduceContent) && this.session.ScannedIceBin != null)
            {
                this.session.ScannedContainer = this.session.ScannedIceBin;
            }

            if (this.session.ScannedContainer != null)
            {
                if (!await this.ShouldProceedWithContainer())
                {
                    return;
                }
                this.ProcessTransaction();
            }
            else if (this.session.ScannedUntracked != null)
            {
                this.ProcessUntrackedAnalysis();
            }
        }

        /// <summary>
        /// ContainerServices skips the masterdata validation here because ProcessContainerServices
        /// validates the container for its own transaction. For the others, a GotoMdmException
        /// raised by CheckContainer becomes false, which stops processing.
        /// </summary>
        private async Task<bool> ShouldProceedWithContainer()
        {
            if (this.session.Transaction.Transaction.Equals(Transactions.ContainerServices))
            {
                return true;
            }

            try
            {
                return await this.CheckContainer(this.session.ScannedContainer);
            }
            catch (GotoMdmException)
            {
                return false;
            }
        }

        /// <summary>
        /// Analysis and ReleasePkg share one handler. Any transaction not listed falls to the
        /// masterdata path, which picks a handler by the selected container type.
        /// </summary>
        private void ProcessTransaction()
        {
            switch (this.session.Transaction.Transaction)
            {
                case Transactions.Analysis:
                    this.ProcessAnalysis();
                    break;
                case Transactions.ReleasePkg:
                    this.ProcessAnalysis();
                    break;
                case Transactions.Calibration:
                    this.ProcessCalibration();
                    break;
                case Transactions.ReprintBatchLabel:
                    this.ProcessBatchLabel();
                    break;
                case Transactions.ReduceContent:
                    this.ProcessReduceContent();
                    break;
                case Transactions.ContainerServices:
                    this.ProcessContainerServices();
                    break;
                default: 
                    this.ProcessMdm();
                    break;
            }
        }

        /// <summary>
        /// Clears session.Analysing before the untracked-batch workflow. If the workflow aborts,
        /// the screen stays put; otherwise it goes to the batch analysis view.
        /// </summary>
        private void ProcessUntrackedAnalysis()
        {
            try
            {
                session.Analysing = null;
                IWorkflowController babelController =
                    new WorkflowController(
                        new AnalysisGetBatchUntracked(new AnalysisGetBatchUntrackedOperation(this.manager, this.session, this.dialog, this.sessionService)));
                babelController.Process();
            }
            catch (ActionAbortedException)
            {
                return;
            }

            this.Navigate("analysisBatchMainView");
        }

        /// <summary>
        /// The five Handle methods share one pattern. If the scanned container is the selected
        /// type, they store the typed reference in the session and open that type's input view.
        /// Otherwise they offer WrongContainerScanned. Example: Pallet selected and a Cylinder
        /// scanned leads to the wrong-type dialog.
        /// </summary>
        private void HandleBundle()
        {
            if (this.session.ScannedContainer is Bundle)
            {
                this.session.ScannedBundle = this.session.ScannedContainer as Bundle;
                this.Navigate("mdmInputBundleDataView");
                return;
            }
            this.WrongContainerScanned();
        }

        private void HandleCylinder()
        {
            if (this.session.ScannedContainer is Cylinder)
            {
                this.session.ScannedCylinder = this.session.ScannedContainer as Cylinder;
                this.Navigate(cylinderNavigation);
                return;
            }
            this.WrongContainerScanned();
        }

        private void HandleIceBin()
        {
            if (this.session.ScannedContainer is IceBin)
            {
                this.session.ScannedIceBin = this.session.ScannedContainer as IceBin;
                this.Navigate("mdmInputIcebinDataView");
                return;
            }
            this.WrongContainerScanned();
        }

        private void HandlePallet()
        {
            if (this.session.ScannedContainer is Pallet)
            {
                this.session.ScannedPallet = this.session.ScannedContainer as Pallet;
                this.Navigate("mdmInputPalletDataView");
                return;
            }
            this.WrongContainerScanned();
        }

        private void HandleGenericContainer()
        {
            if (this.session.ScannedContainer is GenericContainer)
            {
                this.session.ScannedGenericContainer = this.session.ScannedContainer as GenericContainer;
                this.Navigate("mdmInputGenericDataView");
                return;
            }
            this.WrongContainerScanned();
        }

        /// <summary>
        /// Processes selected container
        /// </summary>
        private void ProcessMdm()
        {
            switch (this.session.SelectedContainerType)
            {
                case ContainerType.Bundle:
                    this.HandleBundle();
                    break;
                case ContainerType.Cylinder:
                    this.HandleCylinder();
                    break;
                case ContainerType.IceBin:
                    this.HandleIceBin();
                    break;
                case ContainerType.Pallet:
                    this.HandlePallet();
                    break;
                case ContainerType.Generic:
                    this.HandleGenericContainer();
                    break;
            }
        }

        /// <summary>
        /// Processes selected container for analysis transaction
        /// </summary>
        private void ProcessAnalysis()
        {
            try
            {
                session.Analysing = null;
                IWorkflowController babelController =
                    new WorkflowController(
                        new AnalysisGetBatchContainer(new AnalysisGetBatchContainerOperation(this.manager, this.dialog, this.session, this.sessionService)));
                babelController.Process();
            }
            catch (ActionAbortedException)
            {
                return;
            }

            switch (this.session.Analysing.Product.Analysis)
            {
                case Analysis.IndividualAnalyses:
                    this.Navigate("analysisIndividualMainView");
                    break;
                case Analysis.AcceptanceOfProducts:
                case Analysis.StorageAcceptance:
                case Analysis.ExportAnalysis:
                    this.Navigate("analysisBatchMainView");
                    break;
            }
        }
        /// <summary>
        /// Processes selected container for calibration transaction
        /// </summary>
        private async void ProcessCalibration()
        {
            if ((!(this.session.ScannedContainer is IBatchable)) ||
                 this.session.ScannedContainer.IsEmpty || (this.session.ScannedContainer.FullProduct.IsBatchManaged && (((IBatchable)this.session.ScannedContainer).BatchNumber.Equals(string.Empty))))
            {
                await this.dialog.QueueDialog(IDialogService.DialogType.Confirm, null, String.Format(this.manager.GetString("ERROR_CONTAINER_NOT_FOR_CALIBRATION"), this.session.ScannedContainer.Barcode));
                this.sessionService.UnlockContainer(this.session.ScannedContainer);
                return;
            }

            if (this.SerialNumberVisible && this.SerialNumber.Equals(string.Empty))
            {
                await this.dialog.QueueDialog(IDialogService.DialogType.Confirm, null, String.Format(this.manager.GetString("ERROR_NO_SERIAL_NUMBER_FOR_CALIBRATION"), this.session.ScannedContainer.Barcode));
                this.sessionService.UnlockContainer(this.session.ScannedContainer);
                return;
            }

            // The serial is upper-cased before completion; when the field is hidden it is the
            // empty string set in Perform. Success goes to application selection. Failure unlocks
            // the container and stays on this screen.
            if (this.sessionService.CompleteCalibration(this.session.ScannedContainer, this.SerialNumber.ToUpper()))
            {
                this.Navigate("glSelectApplicationView");
                return;
            }
            this.sessionService.UnlockContainer(this.session.ScannedContainer);
        }

        /// <summary>
        /// The container is unlocked whether or not the batch label completes. Only on success does
        /// the navigator step back in its history.
        /// </summary>
        private void ProcessBatchLabel()
        {
            bool ok = this.sessionService.CompleteBatchLabel(this.session.ScannedContainer, this.ReprintReason);
            this.sessionService.UnlockContainer(this.session.ScannedContainer);
            if (!ok)
            {
                return;
            }
            this.navigator.HistoryStepBack();
        }

        /// <summary>
        /// Uses session.ScannedIceBin, which HandlePostProcessing made the scanned container. A bin
        /// that is not full gets a wrong-state error (EMPTY against FULL) and is unlocked.
        /// Otherwise the untracked item is set from the result of Clone on the bin's content, not
        /// the Content reference itself, before the quantity entry view.
        /// </summary>
        protected async void ProcessReduceContent()
        {
            if (!this.session.ScannedIceBin.IsFull)
            {
                await this.dialog.QueueDialog(IDialogService.DialogType.Confirm, this.session.ScannedContainer.Barcode,
                    string.Format(this.manager.GetString("ERROR_WRONG_CONTAINER_STATE"), this.manager.GetString("EMPTY"), this.manager.GetString("FULL")));
                this.sessionService.UnlockContainer(this.session.ScannedIceBin);
                return;
            }
            this.session.ScannedUntracked = this.session.ScannedIceBin.Content.Clone() as IUntracked;
            this.Navigate("glEnterQuantityView");
        }

        /// <summary>
        /// Validates for ContainerServices first. If ErrorsHandled returns false or throws
        /// GotoMdmException, processing stops. Pallets are refused only after validation. The
        /// session's container services are reset before the workflow fills them. Any exception
        /// from the workflow keeps the operator here; otherwise the individual container services
        /// view opens.
        /// </summary>
        private async void ProcessContainerServices()
        {
            IValidator validator = ValidatorFactory.instance.GetValidator(this.session.ScannedContainer);
            validator.Validate(Transactions.ContainerServices);

            if (validator.HasErrors)
            {
                try
                {
                    if (!await this.ErrorsHandled(this, validator.Errors, Transactions.ContainerServices, this.session.ScannedContainer))
                    {
                        return;
                    }
                }
                catch (GotoMdmException)
                {
                    return;
                }
            }

            if (this.session.ScannedContainer is Pallet)
            {
                await this.dialog.QueueDialog(IDialogService.DialogType.Confirm, null, this.manager.GetString("PALLET_NOT_PROCESSABLE"));
                return;
            }

            this.session.ContainerServices.Reset();

            IWorkflowController babelController =
                new WorkflowController(
                    new GetContainerServices(new GetContainerServicesOperation(this.session, this.sessionService), this.session.ScannedContainer, this.session.ContainerServices));
            try
            {
                babelController.Process();
            }
            catch
            {
                return;
            }
            this.Navigate("containerServicesIndividualView");
        }

        /// <summary>
        /// Validates for MasterdataMaintenance. If there are errors, the result of ErrorsHandled is
        /// returned; with no errors the result is true. GotoMdmException always propagates to
        /// ShouldProceedWithContainer. An IncompleteChildException has each child cylinder's errors
        /// handled in turn, ignores their results and then returns true. Any other exception shows
        /// ERROR_UNEXPECTED and returns false.
        /// </summary>
        private async Task<bool> CheckContainer(IContainer iContainer)
        {
            IValidator validator = ValidatorFactory.instance.GetValidator(iContainer);
            try
            {
                validator.Validate(Transactions.MasterdataMaintenance);
                if (validator.HasErrors)
                {
                    return await this.ErrorsHandled(this, validator.Errors, Transactions.MasterdataMaintenance, iContainer);
                }
            }
            catch (GotoMdmException)
            {
                // Rethrown before the general catch below can swallow it, so the caller can treat
                // it as a stop signal.
                throw;
            }
            catch (IncompleteChildException ex)
            {
                foreach (CylinderValidator cyl in ex.Validators)
                {
                    IContainer container = cyl.Container;
                    try
                    {
                        await this.ErrorsHandled(this, cyl.Errors, Transactions.MasterdataMaintenance, container);
                    }
                    catch (GotoMdmException)
                    {
                        throw;
                    }
                }
            }
            catch (Exception)
            {
                await this.dialog.QueueDialog(IDialogService.DialogType.Confirm, null, this.manager.GetString("ERROR_UNEXPECTED"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handles scan of wrong container type
        /// </summary>
        private void WrongContainerScanned()
        {

            // Button callbacks for the Yes/No question. The first handles Yes and the second
            // handles No.
            var buttons = new Func<Task>[]{
                    async () =>
                    {
                        IContainer c = this.session.ScannedContainer;
                        // Prefers the barcode field and otherwise falls back to the container's
                        // own barcode, trying Bundle, Cylinder, GenericContainer, IceBin and
                        // Pallet in that order. It is null if the container is none of these.
                        string barcodeStr = !string.IsNullOrEmpty(this.ScannedBarcode) ? this.ScannedBarcode :
                                           (c as Bundle)?.Barcode ?? (c as Cylinder)?.Barcode ??
                                           (c as GenericContainer)?.Barcode ?? (c as IceBin)?.Barcode ??
                                           (c as Pallet)?.Barcode;

                        // Switches the selected type to the container's actual type, so the rerun
                        // below reaches the matching Handle method instead of this dialog again.
                        if (c is Bundle bundle)
                        {
                            this.session.SelectedContainerType = ContainerType.Bundle;
                            this.session.ScannedBundle = bundle;
                        }
                        else if (c is Cylinder cylinder)
                        {
                            this.session.SelectedContainerType = ContainerType.Cylinder;
                            this.session.ScannedCylinder = cylinder;
                        }
                        else if (c is GenericContainer generic)
                        {
                            this.session.SelectedContainerType = ContainerType.Generic;
                            this.session.ScannedGenericContainer = generic;
                        }
                        else if (c is IceBin icebin)
                        {
                            this.session.SelectedContainerType = ContainerType.IceBin;
                            this.session.ScannedIceBin = icebin;
                        }
                        else if (c is Pallet pallet)
                        {
                            this.session.SelectedContainerType = ContainerType.Pallet;
                            this.session.ScannedPallet = pallet;
                        }

                        // Not awaited, so SetNavigationText runs straight away with the new type
                        // while the rerun continues on its own.
                        this.DeterminedBarcode(barcodeStr);
                        this.SetNavigationText();
                        await Task.CompletedTask;
                    },
                    async () =>
                    {
                        // Answering No releases the container lock and leaves the screen where it
                        // is.
                        this.sessionService.UnlockContainer(this.session.ScannedContainer);
                        await Task.CompletedTask;
                    }
                };
            // The message quotes session.Barcode, which DeterminedBarcode set. The call blocks
            // until the dialog completes.
            this.dialog.QueueDialog(IDialogService.DialogType.Question, IDialogService.DialogButtons.YesNo, null, string.Format(this.manager.GetString("ERROR_WRONG_TYPE_SCANNED"), this.session.Barcode), buttons).GetAwaiter().GetResult();
        }
        #endregion
    }
}
