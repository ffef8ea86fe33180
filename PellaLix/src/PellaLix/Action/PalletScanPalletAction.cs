/*
 * Starts palletising from a pallet barcode. A scan or an OK press runs the ContainerScanned
 * workflow, then reads the pallet from session.ScannedPallet and validates it for the
 * Palletisation transaction. The user settles pallet errors first and then the errors of each
 * incomplete cylinder. If all are handled, the code warns about storage location mismatches,
 * stores a new Palletisation in the session and opens the cylinder scanning view. Exceptions from
 * the scan workflow end the run with navigation, a warning or nothing. The isOkRunning flag allows
 * only one run at a time.
 */
using PellaLix.Data.Objects;
using PellaLix.Workflow;

using BabelGlobalInterface.Interface;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;


using PellaLix.Action.Abstract;

using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Validating.Validators.Exceptions;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow;

using static BabelGlobalInterface.Interface.IDialogService;

namespace PellaLix.Action
{

    public class PalletScanPalletAction : AContainerAction
    {
        /// <summary>
        /// Re-entrancy flag for OkClicked: 0 when idle and 1 while a run is active.
        /// Interlocked.Exchange swaps it atomically, so a scan or click that arrives during a run
        /// is dropped, not queued.
        /// </summary>
        private int isOkRunning;

        private string cancelButtonText;
        private string continuousScanLabel;
        private bool isContinuousScan;



        private string barcodeLabelText;

        private string scanButtonText;

        private string okButtonText;
        private string scannedBarcode;

        /// <summary>
        /// Turns on scanner input, which reaches this class through OnBarcodeScanned.
        /// </summary>
        protected override bool EnableScanning => true;

        [Vallalor.Babel.Util.Inject]
        public PalletScanPalletAction(ActionConfig actionConfig, IHardwareType hardwareType) : base(hardwareType, actionConfig)
        { }

        public override void Perform()
        {
            // Makes the base run TasksOnInitialization. The remaining lines fill the bound labels
            // from resource keys through manager.
            requiresTasksOnInitialization = true;
            NavigationFormTitle = manager.GetString("PALLETIZING");
            NavigationActionText = manager.GetString("ENTER_PALLET");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
            OkButtonText = manager.GetString("OK");
            CancelButtonText = manager.GetString("END");
            BarcodeLabelText = manager.GetString("BARCODE");
            ContinuousScanLabel = manager.GetString("CAMERA_SCANNER_CONTINUOUS");
        }


        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            // The base handler runs for every scan, including an empty one. Only a non-empty
            // barcode goes on to OkClicked, so a scan behaves like pressing OK with that barcode.
            base.OnBarcodeScanned(barcodeAsString);

            if (string.IsNullOrEmpty(barcodeAsString))
                return;

            OkClicked(barcodeAsString);
        }


        protected override async Task TasksOnInitialization()
        {
            // Releases every lock held through sessionService when the view initialises. There is
            // no async work, so it finishes at once.
            sessionService.UnlockAll();
            await Task.CompletedTask;
        }



        /// <summary>
        /// async void: callers can neither await this nor catch its exceptions. The outer finally
        /// resets the flag and clears ScannedBarcode whether the run completes, returns early or
        /// throws.
        /// </summary>
        public async void OkClicked(string barcode)
        {
            if (Interlocked.Exchange(ref isOkRunning, 1) == 1)
                return;

            try
            {
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    try
                    {
                        // Runs the container-scan workflow for this barcode with the pallet
                        // container type. Each failure arrives as one of the typed exceptions
                        // below, and every catch returns, so validation runs only after a clean
                        // scan.
                        WorkflowController wc = new(new ContainerScanned(new ContainerScannedOperation(manager, dialog, session, sessionService), barcode, ContainerType.Pallet, "X", true));

                        wc.Process(false);
                    }
                    catch (EmptyBarcodeException)
                    {
                        // An empty barcode opens the master-data container search, preset to
                        // pallets, but only for users allowed the MasterdataMaintenance
                        // transaction. Other users just return.
                        if (session.User.Credentials.IsValidTransaction(Transactions.MasterdataMaintenance))
                        {
                            session.SelectedContainerType = ContainerType.Pallet;
                            Navigate("mdmSearchContainerView");
                        }
                        return;
                    }
                    catch (NoContainerFoundException)
                    {
                        HandleNoContainerFound(barcode);
                        return;
                    }
                    catch (WrongContainerTypeException e)
                    {
                        // The warning names the type that was scanned and the expected pallet
                        // type. GetAwaiter().GetResult() blocks this task until the QueueDialog
                        // task completes.
                        dialog.QueueDialog(DialogType.WARNING, null, string.Format(manager.GetString("WRONG_CONTAINERTYPE_SCANNED"), e.TypeOfContainer, manager.GetString("PALLET"))).GetAwaiter().GetResult();
                        return;
                    }
                    catch (ContainerLockedException)
                    {
                        // Locked containers, legacy mapping errors and connection errors end the
                        // run with no dialog from this method.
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
                    catch (Exception ex)
                    {
                        // Any other exception shows a generic warning with its message.
                        dialog.QueueDialog(DialogType.WARNING, null, string.Format("unexpected excepion occurs: {0}", ex.Message)).GetAwaiter().GetResult();
                        return;
                    }

                    // Reached only when the workflow did not throw. A null pallet skips validation
                    // entirely and the run ends with no navigation.
                    var container = session.ScannedPallet;

                    if (container is not null)
                    {


                        IValidator validator = ValidatorFactory.instance.GetValidator(container);

                        // An IncompleteChildException is kept; its child validators are
                        // examined once pallet-level errors are settled. Any other exception from
                        // Validate is reported and the pallet is not accepted.
                        IncompleteChildException? incompleteChildren = null;
                        // childErrorsHandled starts true, so a pallet with no incomplete children
                        // can go ahead. validationCompleted turns false only when Validate throws
                        // something other than IncompleteChildException, and that stops the
                        // finally block from acting.
                        bool childErrorsHandled = true;
                        bool validationCompleted = true;

                        try
                        {
                            validator.Validate(Transactions.Palletisation);
                        }
                        catch (IncompleteChildException e)
                        {
                            incompleteChildren = e;
                        }
                        catch (Exception ex)
                        {
                            validationCompleted = false;
                            dialog.QueueDialog(DialogType.WARNING, null, string.Format("unexpected excepion occurs: {0}", ex.Message)).GetAwaiter().GetResult();
                        }
                        finally
                        {
                            try
                            {
                                // Pallet-level gate: it passes when validation completed and the
                                // validator has no errors, or when ErrorsHandled returns true for
                                // them. Because of short-circuiting, ErrorsHandled is awaited only
                                // when HasErrors is true.
                                if (validationCompleted && (!validator.HasErrors || await ErrorsHandled(this, validator.Errors, Transactions.Palletisation, container)))
                                {
                                    // Cylinder checks run only when an IncompleteChildException
                                    // was caught and the scanned pallet has at least one cylinder.
                                    if (incompleteChildren is not null && session.ScannedPallet.Cylinder.Count > 0)
                                    {
                                        foreach (CylinderValidator item in incompleteChildren.Validators)
                                        {
                                            if (item.HasErrors)
                                            {
                                                bool result = await ErrorsHandled(this, item.Errors, Transactions.Palletisation, item.Container);
                                                // Latches to false. Once one child returns false,
                                                // later true results cannot reset it, yet every
                                                // erroneous child still gets its own ErrorsHandled
                                                // call. Example: results true, false, true leave the
                                                // flag true, false, false.
                                                childErrorsHandled = !childErrorsHandled ? false : result;
                                            }
                                        }
                                    }

                                    if (childErrorsHandled)
                                    {
                                        // The mismatch warning is queued before the Palletisation
                                        // is created and before navigation.
                                        StorageLocationCheck(session.ScannedPallet);

                                        Palletisation palletisation = new(session.ScannedPallet);

                                        session.Palletisation = palletisation;

                                        // The cylinder scanning view opens with the new
                                        // Palletisation already stored in the session.
                                        Navigate("palletScanCylindersView");
                                    }
                                }
                            }
                            catch (GotoMdmException e)
                            {
                                // A GotoMdmException raised while handling errors is only logged,
                                // and no navigation happens. Other exceptions here escape the
                                // lambda.
                                log.Error(this, "OkClicked", e);
                            }
                        }
                    }
                    await Task.CompletedTask;
                });
            }
            finally
            {
                // Cleared after every run, so the bound barcode field starts empty for the next
                // scan.
                ScannedBarcode = string.Empty;
                Interlocked.Exchange(ref isOkRunning, 0);
            }
        }


        public override bool HandleNoContainerFound(string barcode)
        {
            // Presets the session's selected container type to pallet, then returns the base
            // handling's result.
            session.SelectedContainerType = ContainerType.Pallet;

            return base.HandleNoContainerFound(barcode);
        }

        /// <summary>
        /// Checks, if the storage locations of cylinders and the pallet are different
        /// </summary>
        private void StorageLocationCheck(Pallet pallet)
        {
            // Runs only when the user's ALERT_PALLET_STLOC_MISMATCH parameter is active. Each
            // cylinder whose StorageLoc differs from the pallet's under string Equals, which is
            // ordinal and case-sensitive, is recorded by barcode. Example: pallet "A1" with
            // cylinders at "A1" and "B2" records one entry.
            if (session.User.ParameterActive("ALERT_PALLET_STLOC_MISMATCH"))
            {
                Dictionary<string, string> mismatchingCylinders = new ();

                foreach (var item in pallet.Cylinder)
                {
                    if (!item.StorageLoc.Equals(pallet.StorageLoc))
                        mismatchingCylinders.Add(item.Barcode, item.StorageLoc);
                }

                // One warning lists all mismatching cylinders together, not one dialog per
                // cylinder.
                if (mismatchingCylinders.Count > 0)
                    dialog.QueueDialog(DialogType.WARNING, null, string.Format(manager.GetString("WARNING_PALLETIZATION_STLOC"), pallet.StorageLocText, pallet.Barcode, StringUtil.CreateBarcodeDictionaryList(mismatchingCylinders))).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Bindable texts. Each setter stores the value and raises change notification, either by a
        /// literal property name or through SetProperty.
        /// </summary>
        public string CancelButtonText
        {
            get => cancelButtonText;
            set
            {
                cancelButtonText = value; OnPropertyChanged("CancelButtonText");
            }
        }

        public string ContinuousScanLabel
        {
            get => continuousScanLabel;
            set
            {
                continuousScanLabel = value; OnPropertyChanged("ContinuousScanLabel");

            }
        }

        public bool IsContinuousScan
        {
            get => isContinuousScan;
            set
            {
                isContinuousScan = value; OnPropertyChanged("IsContinuousScan");

            }
        }

        public string BarcodeLabelText
        {
            get => barcodeLabelText;
            set
            {
                barcodeLabelText = value; OnPropertyChanged("BarcodeLabelText");

            }
        }

        public string ScanButtonText
        {
            get => scanButtonText; set
            {
                scanButtonText = value; OnPropertyChanged("ScanButtonText");
            }
        }

        public string OkButtonText
        {
            get => okButtonText;
            set => SetProperty(ref okButtonText, value);
        }

        public string ScannedBarcode
        {
            get => scannedBarcode;
            set => SetProperty(ref scannedBarcode, value);
        }
    }
}
