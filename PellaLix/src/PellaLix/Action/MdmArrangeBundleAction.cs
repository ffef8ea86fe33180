/*
 * Drives a masterdata-maintenance screen that adds scanned cylinders to the bundle held in
 * session.BundleArrangement. Perform fills the localized labels and calls InitData, which copies
 * the bundle number, the product descriptions and the cylinder count into bindable properties.
 * Each scan goes from OnBarcodeScanned to OkClicked. OkClicked runs a container lookup workflow,
 * validates the cylinder that the lookup leaves in session.ScannedCylinder, runs the arrange
 * workflow with that cylinder and the bundle, and then calls InitData again so the view shows the
 * session's current bundle. The isOkRunning flag lets only one OkClicked run at a time, and
 * session.Barcode is put back after each run.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace PellaLix.Action
{
    public class MdmArrangeBundleAction : AContainerAction
    {

        /// <summary>
        /// Bundle being arranged. InitData reloads it from session.BundleArrangement, and it is
        /// passed both to ErrorsHandled and to the arrange workflow; it is null when the session
        /// holds no bundle.
        /// </summary>
        private Bundle bundle;

        protected override bool EnableScanning => true;
        /// <summary>
        /// 0 when idle and 1 while OkClicked runs. It is set and cleared with Interlocked.Exchange,
        /// so a second scan during a run is dropped rather than queued.
        /// </summary>
        private int isOkRunning;

        [Inject]
        public MdmArrangeBundleAction(ActionConfig actionConfig, IHardwareType hardwareType) : base(hardwareType, actionConfig) {}

        /// <summary>
        /// Sets the label texts and empty defaults before InitData, so a session without a bundle
        /// still shows blank descriptions and a count of "0".
        /// </summary>
        public override void Perform()
        {
            NavigationActionText = manager.GetString("PALLETIZING_SCAN_CYLINDER_MODULE");
            NavigationFormTitle = manager.GetString("MASTERDATA_MAINTENANCE");

            BarcodeLabelText = manager.GetString("BARCODE");
            OverviewLabelText = manager.GetString("DISPLAY_BUNDLE_MODULE");
            ProductBundleLabelText = manager.GetString("PRODUCT_BUNDLE");
            ProductBottlesLabelText = manager.GetString("PRODUCT_CYLINDER");
            MaxQtyBottlesLabelText = manager.GetString("MAXCYLQTY");
            QtyBottlesLabelText = manager.GetString("CYLQTY");
            FinishButtonText = manager.GetString("FINISH");
            OkButtonText = manager.GetString("OK");

            BundleDescription = string.Empty;
            BottleDescription = string.Empty;
            QtyBottles = "0";
            Barcode = string.Empty;
            ContinuousScanLabel = manager.GetString("CAMERA_SCANNER_CONTINUOUS");

            InitData();
        }

        private void InitData()
        {
            // Clears the previous bundle and its descriptions before the session is read again, so
            // old text does not stay when the new bundle lacks product data.
            bundle = null;
            BundleDescription = BottleDescription = string.Empty;
            // The maximum quantity row is hidden on every reload.
            MaxQtyBottlesVisible = false;
            bundle = session.BundleArrangement;
            if (bundle != null)
            {
                // Example: a bundle whose ContainerNumb is 4711 shows the localized overview text
                // followed by " 4711".
                OverviewLabelText = manager.GetString("DISPLAY_BUNDLE_MODULE") + " " + bundle.ContainerNumb;

                // This variable is reused for the cylinder lookup below. BundleDescription stays
                // empty when the bundle has no EmptyProduct or that product has no description.
                ProductDescription productDescription = null;
                if (bundle.EmptyProduct != null)
                {
                    productDescription = bundle.EmptyProduct.GetProductDescription();
                }
                if (productDescription != null)
                {
                    BundleDescription = productDescription.Description;
                }
                // take the first element and use its productdescription for the bottle
                if (bundle.Cylinder.Count > 0)
                {
                    // Only this cylinder is read, so a bundle holding mixed products shows the
                    // description of whichever cylinder is at index 0.
                    var cyl = bundle.Cylinder[0];
                    if(cyl.EmptyProduct != null) {
                        productDescription = cyl.EmptyProduct.GetProductDescription();
                        if (productDescription != null)
                        {
                            BottleDescription = productDescription.Description;
                        }
                    }
                }

                // The count is the list size; for example, three cylinders give "3". It is only
                // updated when a bundle exists.
                QtyBottles = bundle.Cylinder.Count.ToString();
            }
        }

        protected override void OnBarcodeScanned(string barcodeAsString)
        {

            // The base handler runs first, even for empty input. Null or empty scans then stop
            // here and never start the lookup.
            base.OnBarcodeScanned(barcodeAsString);
            if (string.IsNullOrEmpty(barcodeAsString)) return;
            
            OkClicked(barcodeAsString);
        }

        /// <summary>
        /// This method is async void, so callers cannot await it. Lookup, validation, arrangement
        /// and view reload all run inside one spinner task, with 360000 passed to the spinner call.
        /// </summary>
        public async void OkClicked(string barcodeAsString)
        {
            // Exchange returns the previous value. A 1 means another run is in progress, so this
            // call leaves at once without touching a flag it does not own.
            if (Interlocked.Exchange(ref isOkRunning, 1) == 1) return;
            // The lookup sets session.Barcode to the scan. It is put back below, because the bundle
            // view takes a different session barcode as a barcode change when it shows again.
            string bundleBarcode = session.Barcode;
            // The finally block runs after the spinner task ends, including the early returns
            // inside it. It clears the entry field and releases the flag.
            try
            {
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    try
                    {
                        // ContainerScanned looks the barcode up as a cylinder. The code below
                        // reads the result from session.ScannedCylinder, not from the controller.
                        IWorkflowController eventController = new WorkflowController(new ContainerScanned(new ContainerScannedOperation(manager, dialog, session, sessionService), barcodeAsString, ContainerType.Cylinder, "X", true));
                        eventController.Process();
                    }
                    catch(EmptyBarcodeException)
                    {
                        // Each lookup failure ends the task before InitData, so the view keeps its
                        // current bundle data. Only a missing container, a wrong container type
                        // and unexpected exceptions show an error dialog; the other failures
                        // return silently.
                        return;
                    }
                    catch(NoContainerFoundException nex)
                    {
                        await dialog.QueueDialog(IDialogService.DialogType.Error, null, string.Format(manager.GetString("OFFLINE_ERROR_NO_CONTAINER_FOR_BARCODE"), barcodeAsString));
                        return;
                    }
                    catch (WrongContainerTypeException wex)
                    {
                        // Example: scanning a container of another type puts that type and the
                        // localized cylinder name into the error text.
                        await dialog.QueueDialog(IDialogService.DialogType.Error, null, string.Format(manager.GetString("WRONG_CONTAINERTYPE_SCANNED"), wex.TypeOfContainer, manager.GetString("CYLINDER")));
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
                    catch (WasConnectionErrorException) { return; }
                    catch (Exception ex)
                    {
                        await dialog.QueueDialog(IDialogService.DialogType.Error, null, string.Format("unexpected excepion occurs: {0}", ex.Message));
                        return;
                    }
                    
                    // If the lookup left no cylinder, validation and arrangement are skipped, but
                    // InitData still reloads the view.
                    Cylinder cylinder = session.ScannedCylinder;
                    if(cylinder != null)
                    {
                        IValidator v = Vallalor.Babel.Validating.ValidatorFactory.instance.GetValidator(cylinder);
                        v.Validate(Vallalor.Babel.Transaction.Transactions.MasterdataMaintenance);
                        try
                        {
                            // ErrorsHandled is only awaited when the validator reports errors. If
                            // it returns false, the cylinder is not arranged, yet control still
                            // falls through to InitData. A GotoMdmException from it returns
                            // without InitData.
                            if (v.HasErrors && !(await ErrorsHandled(bundle, v.Errors, Vallalor.Babel.Transaction.Transactions.MasterdataMaintenance, cylinder)))
                            {
                                // nothing we can do
                            }
                            else
                            {
                                try
                                {
                                    // A failure of the arrange workflow is only logged. No dialog
                                    // is shown, and InitData still runs afterwards.
                                    IWorkflowController eventController = new WorkflowController(new MdmArrangeBundleOk(new MdmArrangeBundleOkOperation(manager, dialog, session, sessionService, log), cylinder, bundle));
                                    eventController.Process();
                                }
                                catch (Exception ex)
                                {
                                    log.Error(this, "MdmArrangeBundleAction - OkClicked", ex);
                                }
                            }
                        }
                        catch(GotoMdmException gex)
                        {
                            // do nothing, just try again :)
                            return;
                        }
                    }

                    // reset view instead of closing - get new bundle
                    InitData();

                    await Task.CompletedTask;
                }, null, 360000);
            } finally
            {
                // The entry field is emptied after every attempt, whether it succeeded or not.
                Barcode = string.Empty;
                session.Barcode = bundleBarcode;
                // The flag is released last, after session.Barcode has been restored, so a new
                // scan cannot start while the session still holds the previous scan.
                Interlocked.Exchange(ref isOkRunning, 0);
            }
        }

        #region Properties

        /// <summary>
        /// Bindable view properties. Each setter compares first, so the view is only notified on a
        /// real change.
        /// </summary>
        public string Barcode
        {
            get { return barcode; }
            set
            {
                if (barcode != value)
                {
                    barcode = value;
                    OnPropertyChanged("Barcode");
                }
            }
        }
        public string BarcodeLabelText
        {
            get { return barcodeLabelText; }
            set
            {
                if (barcodeLabelText != value)
                {
                    barcodeLabelText = value;
                    OnPropertyChanged("BarcodeLabelText");
                }
            }
        }
        public string BottleDescription
        {
            get { return bottleDescription; }
            set
            {
                if (bottleDescription != value)
                {
                    bottleDescription = value;
                    OnPropertyChanged("BottleDescription");
                }
            }
        }
        public string BundleDescription
        {
            get { return bundleDescription; }
            set
            {
                if (bundleDescription != value)
                {
                    bundleDescription = value;
                    OnPropertyChanged("BundleDescription");
                }
            }
        }
        /// <summary>
        /// Unlike the other setters, this one notifies even when the value is unchanged.
        /// </summary>
        public string ContinuousScanLabel
        {
            get { return continuousScanLabel; }
            set
            {
                continuousScanLabel = value;
                OnPropertyChanged("ContinuousScanLabel");
            }
        }
        public string FinishButtonText
        {
            get { return finishButtonText; }
            set
            {
                if (finishButtonText != value)
                {
                    finishButtonText = value;
                    OnPropertyChanged("FinishButtonText");
                }
            }
        }
        public string MaxQtyBottlesLabelText
        {
            get { return maxQtyBottlesLabelText; }
            set
            {
                if (maxQtyBottlesLabelText != value)
                {
                    maxQtyBottlesLabelText = value;
                    OnPropertyChanged("MaxQtyBottlesLabelText");
                }
            }
        }
        public bool MaxQtyBottlesVisible
        {
            get { return maxQtyBottlesVisible; }
            set
            {
                if (maxQtyBottlesVisible != value)
                {
                    maxQtyBottlesVisible = value;
                    OnPropertyChanged("MaxQtyBottlesVisible");
                }
            }
        }
        public string OkButtonText
        {
            get { return okButtonText; }
            set
            {
                if (okButtonText != value)
                {
                    okButtonText = value;
                    OnPropertyChanged("OkButtonText");
                }
            }
        }
        public string OverviewLabelText
        {
            get { return overviewLabelText; }
            set
            {
                if (overviewLabelText != value)
                {
                    overviewLabelText = value;
                    OnPropertyChanged("OverviewLabelText");
                }
            }
        }
        public string ProductBottlesLabelText
        {
            get { return productBottlesLabelText; }
            set
            {
                if (productBottlesLabelText != value)
                {
                    productBottlesLabelText = value;
                    OnPropertyChanged("ProductBottlesLabelText");
                }
            }
        }
        public string ProductBundleLabelText
        {
            get { return productBundleLabelText; }
            set
            {
                if (productBundleLabelText != value)
                {
                    productBundleLabelText = value;
                    OnPropertyChanged("ProductBundleLabelText");
                }
            }
        }
        /// <summary>
        /// Holds text, not a number; InitData writes the cylinder count here as a string.
        /// </summary>
        public string QtyBottles
        {
            get { return qtyBottles; }
            set
            {
                if (qtyBottles != value)
                {
                    qtyBottles = value;
                    OnPropertyChanged("QtyBottles");
                }
            }
        }
        public string QtyBottlesLabelText
        {
            get { return qtyBottlesLabelText; }
            set
            {
                if (qtyBottlesLabelText != value)
                {
                    qtyBottlesLabelText = value;
                    OnPropertyChanged("QtyBottlesLabelText");
                }
            }
        }
        /// <summary>
        /// Backing fields for the bindable properties above.
        /// </summary>
        private string barcode;
        private string barcodeLabelText;
        private string bottleDescription;
        private string bundleDescription;
        private string continuousScanLabel;
        private string finishButtonText;
        private string maxQtyBottlesLabelText;
        private bool maxQtyBottlesVisible;
        private string okButtonText;
        private string overviewLabelText;
        private string productBottlesLabelText;
        private string productBundleLabelText;
        private string qtyBottles;
        private string qtyBottlesLabelText;

        #endregion
    }
}
