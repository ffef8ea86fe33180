/*
 * Handles the pallet scan that finishes a sorting run. A scanned barcode is resolved as a pallet
 * through a workflow, and the pallet and its cylinders are validated. The cylinders of the
 * session's goods movement are then either placed on the pallet, or the user is sent to break the
 * pallet or palletise it. OnBarcodeScanned forwards non-empty scans to OkClicked, which uses the
 * isOkRunning flag so that only one scan is processed at a time. Session state ties the steps
 * together: ScannedDeliverable supplies the cylinders, and ScannedPallet is read only after the
 * scan workflow has run.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Validating.Validators.Exceptions;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Dialog;
using static BabelGlobalInterface.Interface.IDialogService;

namespace PellaLix.Action {
    public class SortPalletisingAction : AContainerAction {

        /// <summary>
        /// The base dialog service cast to IPalletDialog; construction throws InvalidCastException
        /// if it does not implement that interface.
        /// </summary>
        private IPalletDialog palletDialog;

        protected override bool EnableScanning {
            get {
                return true;
            }
        }
        [Inject]
        public SortPalletisingAction( ActionConfig actionConfig, IHardwareType hardwareType ) : base( hardwareType, actionConfig ) {
            this.palletDialog = (IPalletDialog) this.dialog;
        }

        /// <summary>
        /// Only sets localized texts and clears the barcode field; no session state is touched
        /// here.
        /// </summary>
        public override void Perform() {
            this.NavigationFormTitle = this.manager.GetString( "SORTING" );
            this.NavigationActionText = this.manager.GetString( "MODHEAD_PALLETIZE" );
            this.MessageLabelText = this.manager.GetString( "DIALOG_PALLETIZE_CYLINDER" );
            this.BarcodeLabelText = this.manager.GetString( "PALLET_BARCODE" );
            this.NoButtonText = this.manager.GetString( "OK" );
            this.NoButtonText = this.manager.GetString( "NO" );
            this.ScanButtonText = this.manager.GetString( "SCAN_CONTAINER" );
            this.OkButtonText = this.manager.GetString( "OK" );
            this.ScannedBarcode = string.Empty;
            this.ContinuousScanLabel = this.manager.GetString( "CAMERA_SCANNER_CONTINUOUS" );
        }
        /// <summary>
        /// The base handler runs first, then blank scans are dropped before they reach OkClicked.
        /// </summary>
        protected override void OnBarcodeScanned( string barcodeAsString ) {
            base.OnBarcodeScanned( barcodeAsString );

            if ( string.IsNullOrEmpty( barcodeAsString ) ) {
                return;
            }

            this.OkClicked( barcodeAsString );
        }

        /// <summary>
        /// Being async void, callers cannot await it or observe its exceptions, so errors are
        /// handled inside the spinner task.
        /// </summary>
        public async void OkClicked( string barcodeAsString ) {

            IncompleteChildException incompleteChildren = null;
            bool childErrorsHandled = true;
            
            // There is nothing to sort without a deliverable and nothing to look up without a
            // barcode; both cases return before the running flag is taken.
            if ( base.session.ScannedDeliverable == null || string.IsNullOrWhiteSpace( barcodeAsString ) ) {
                return;
            }

            // Atomically sets the flag to 1 and returns the old value. A second call while one is
            // running sees 1 and is dropped, not queued.
            if ( Interlocked.Exchange( ref this.isOkRunning, 1 ) == 1 ) {
                return;
            }

            // A return inside this lambda leaves only the lambda, so the flag reset after it still
            // runs on those paths.
            await this.dialog.ShowSpinnerAndRunTaskAsync( async () => {

                try {
                    ContainerScannedOperation containerScannedOperation = new ContainerScannedOperation( this.manager, this.dialog, base.session, base.sessionService );

                    // The command is bound to ContainerType.Pallet. Exceptions from here on, such
                    // as WrongContainerTypeException, EmptyBarcodeException or
                    // NoContainerFoundException, land in the outer catch blocks.
                    ICommand command = new ContainerScanned( containerScannedOperation, barcodeAsString, ContainerType.Pallet, string.Empty, true );
                    IWorkflowController wc = this.CreateWorkflowController( command );

                    // Cleared before processing, so the field is empty for the next scan even if
                    // processing throws.
                    this.ScannedBarcode = string.Empty;
                    wc.Process( false );

                    IValidator validator = this.GetValidator();

                    try {
                        // IncompleteChildException is kept, not rethrown, so pallet errors are
                        // handled first and per-cylinder errors afterwards.
                        validator.Validate( Transactions.Palletisation );
                    }
                    catch ( IncompleteChildException ex ) {
                        incompleteChildren = ex;
                    }

                    {
                        try {
                            // Pallet errors go through ErrorsHandled with Transactions.None; a
                            // false result stops the run here.
                            if ( validator.HasErrors ) {
                                if ( !await ErrorsHandled( this, validator.Errors, Transactions.None, session.ScannedPallet ) ) {
                                    return;
                                }
                            }

                            // Child errors are handled only when the pallet already holds
                            // cylinders. Every validator with errors is shown, even after one
                            // fails, because the flag latches false: results true, false, true
                            // leave it false, and the run stops.
                            if ( incompleteChildren != null && base.session.ScannedPallet.Cylinder.Count > 0 ) {
                                foreach ( CylinderValidator validator2 in incompleteChildren.Validators ) {
                                    if ( validator2.HasErrors ) {
                                        bool handled = await ErrorsHandled( this, validator2.Errors, Transactions.Palletisation, validator2.Container );
                                        childErrorsHandled = !childErrorsHandled ? false : handled;
                                    }
                                }
                                if ( !childErrorsHandled ) {
                                    return;
                                }
                            }
                        }
                        catch ( GotoMdmException ) {
                            // A GotoMdmException raised during error handling ends the run without
                            // further dialogs.
                            return;
                        }

                        // int.Parse throws FormatException when MaxCylinderQuantity is not a whole
                        // number, and the outer general catch then logs it.
                        int maxQuantity = int.Parse( base.session.ScannedPallet.MaxCylinderQuantity );

                        // The as cast yields null for a deliverable that is not an AGoodsMovement.
                        // The call then throws NullReferenceException, which the outer catch also
                        // logs.
                        List<Cylinder> scannedCylinders = ( base.session.ScannedDeliverable as AGoodsMovement ).GetCylinders2Palletise();

                        // A pallet that already carries cylinders triggers a break prompt first,
                        // and the call blocks until the user answers. OK runs BreakPallet, and
                        // Cancel leaves the pallet as it is.
                        if ( base.session.ScannedPallet.Cylinder.Count > 0 ) {
                            this.dialog.QueueDialog( DialogType.MessageOKCancel, DialogButtons.OkCancel, null, this.manager.GetString( "DIALOG_BREAK_PALLET" ), new Func<Task>[] {
                                async () => {
                                    BreakPalletOperation breakOperation = new BreakPalletOperation( sessionService, dialog );
                                    command = new BreakPallet( breakOperation, base.session.ScannedPallet, false );
                                    wc = this.CreateWorkflowController( command );
                                    wc.Process( false );
                                    await Task.CompletedTask;
                                },
                                async () => {
                                    await Task.CompletedTask;
                                }
                            }, false ).GetAwaiter().GetResult();
                        }

                        // The capacity check reads the pallet's count after that prompt and adds
                        // the movement's cylinders. For example, a maximum of 10 with 4 on the
                        // pallet and 7 to add gives 11 > 10, and the message lists 10, 4 and 7 in
                        // that order.
                        if ( base.session.ScannedPallet.Cylinder.Count + scannedCylinders.Count > maxQuantity ) {
                            string msg = string.Format( manager.GetString( "ERROR_PALLET_TO_SMALL" ), maxQuantity.ToString(), base.session.ScannedPallet.Cylinder.Count.ToString(), scannedCylinders.Count.ToString() );

                            this.dialog.QueueDialog( DialogType.MessageOK, null, msg, null, null, false).GetAwaiter().GetResult();

                            // The user's choice decides the path, and every branch ends the run
                            // without completing the sorting.
                            var dlgResult = this.palletDialog.QueuePalletDialog( 10, null ).GetAwaiter().GetResult();

                            switch ( dlgResult ) {
                                // Break errors are logged, and the user stays on this screen
                                // either way.
                                case PalletDialogResult.BreakPallet: {
                                        try {
                                            BreakPalletOperation breakOperation = new BreakPalletOperation( sessionService, dialog );
                                            command = new BreakPallet( breakOperation, base.session.ScannedPallet, false );
                                            wc = this.CreateWorkflowController( command );
                                            wc.Process( false );
                                        }
                                        catch ( Exception ex ) {
                                            this.log.Error( this, "FillPalletisingAction - OkClicked", ex, "OkClicked" );
                                        }
                                        return;
                                    }
                                case PalletDialogResult.GoPalletise: {
                                        // The navigation mark is set before the session gets a
                                        // fresh Palletisation for this pallet and the palletising
                                        // view opens.
                                        this.navigator.SetMark();
                                        this.session.Palletisation = new Vallalor.Babel.BO.Palletisation( this.session.ScannedPallet );
                                        this.Navigate( "palletScanCylindersView" );
                                        return;
                                    }
                                default: {
                                        return;
                                    }
                            }
                        }
                        else {
                            try {
                                // The pallet's existing cylinders are appended, so CompleteSorting
                                // receives both the movement's cylinders and those already on the
                                // pallet.
                                foreach ( Cylinder cylinder in base.session.ScannedPallet.Cylinder ) {
                                    scannedCylinders.Add( cylinder );
                                }

                                CompleteSortingOperation sortingOperation = new CompleteSortingOperation( this.sessionService, this.session );
                                command = new CompleteSorting( sortingOperation, base.session.ScannedDeliverable as IGoodsMovement, base.session.ScannedPallet, scannedCylinders );
                                wc = this.CreateWorkflowController( command );
                                wc.Process( false );
                            }
                            catch ( ContainerLockedException ) {
                                // Locked containers and failed palletisation end the run without a
                                // message, and any other error is logged; all three keep the user
                                // on this screen.
                                return;
                            }
                            catch ( PalletisationFailedException ) {
                                return;
                            }
                            catch ( Exception ex ) {
                                this.log.Error( this, "SortPalletisingAction - OkClicked", ex, "OkClicked" );
                                return;
                            }

                            // This is reached only on success. Any exception caught just above
                            // keeps the user on this screen.
                            this.navigator.HistoryStepBack();
                        }
                    }


                }
                catch ( LegacyMappingException ) {
                }
                catch ( WasConnectionErrorException ) {
                }
                catch ( WrongContainerTypeException e ) {
                    // A wrong container type is logged and reported to the user, while the legacy
                    // mapping and connection exceptions just above are swallowed without any
                    // message.
                    this.log.Error( this, "SortPalletisingAction OkClicked", e, "OkClicked" );

                    this.dialog.QueueDialog(
                        DialogType.MessageOK, null, this.manager.GetString( "WRONG_CONTAINERTYPE_SCANNED" ), null, null, false ).GetAwaiter().GetResult();
                }
                catch ( EmptyBarcodeException ) {
                    // An empty barcode opens the container search in master data, but only for a
                    // user allowed Transactions.MasterdataMaintenance; other users get no
                    // feedback.
                    if ( base.session.User != null && base.session.User.Credentials.IsValidTransaction( Transactions.MasterdataMaintenance ) ) {
                        this.navigator.SetMark();
                        base.session.SelectedContainerType = ContainerType.Pallet;
                        this.Navigate( "mdmSearchContainerView" );
                    }
                }
                catch ( Exception ex ) {
                    // NoContainerFoundException is singled out inside the general catch, so it is
                    // not logged; permitted users go to mdmDecideSearchOrMdmView.
                    if ( ex is NoContainerFoundException ) {
                        if ( base.session.User != null && base.session.User.Credentials.IsValidTransaction( Transactions.MasterdataMaintenance ) ) {
                            this.navigator.SetMark();
                            base.session.SelectedContainerType = ContainerType.Pallet;
                            this.Navigate( "mdmDecideSearchOrMdmView" );
                        }
                    }
                    else {
                        this.log.Error( this, "FillPalletisingAction - OkClicked", ex, "OkClicked" );
                    }
                }
            } );
            // Resetting after the spinner task lets the next scan be processed.
            Interlocked.Exchange( ref this.isOkRunning, 0 );
        }

        /// <summary>
        /// Virtual, so a derived class can supply a different validator for the scanned pallet.
        /// </summary>
        protected virtual IValidator GetValidator() {
            return Vallalor.Babel.Validating.ValidatorFactory.instance.GetValidator( base.session.ScannedPallet );
        }

        protected void NoClicked() {
            this.navigator.HistoryStepBack();
        }

        /// <summary>
        /// Each text property stores the value and raises change notification by name on every set.
        /// </summary>
        public string OkButtonText {
            get => okButtonText;
            set {
                this.okButtonText = value;
                this.OnPropertyChanged( "OkButtonText" );
            }
        }

        public string MessageLabelText {
            get => messageLabelText;
            set {
                this.messageLabelText = value;
                this.OnPropertyChanged( "MessageLabelText" );
            }
        }

        public string BarcodeLabelText {
            get => barcodeLabelText;
            set {
                this.barcodeLabelText = value;
                this.OnPropertyChanged( "BarcodeLabelText" );
            }
        }

        public string NoButtonText {
            get => noButtonText;
            set {
                this.noButtonText = value;
                this.OnPropertyChanged( "NoButtonText" );
            }
        }

        /// <summary>
        /// The bound barcode field, which OkClicked clears before each scan is processed.
        /// </summary>
        public string ScannedBarcode {
            get {
                return scannedBarcode;
            }
            set {
                SetProperty( ref scannedBarcode, value );
            }
        }

        public string ScanButtonText {
            get => scanButtonText;
            set {
                this.scanButtonText = value;
                this.OnPropertyChanged( "ScanButtonText" );
            }
        }

        public string ContinuousScanLabel {
            get => continuousScanLabel;
            set {
                this.continuousScanLabel = value;
                this.OnPropertyChanged( "ContinuousScanLabel" );
            }
        }

        /// <summary>
        /// 0 when idle and 1 while OkClicked is working; it is changed only through
        /// Interlocked.Exchange.
        /// </summary>
        private int isOkRunning;

        private string okButtonText;

        private string messageLabelText;

        private string barcodeLabelText;

        private string noButtonText;

        private string scannedBarcode;

        private string scanButtonText;

        private string continuousScanLabel;
    }
}
