/*
 * Runs a scan screen that delivers containers against the session's selected claim. Each confirmed
 * scan enters OkClicked, which lets only one call run at a time, runs the work under a spinner and
 * branches on BarcodeMode. In barcode mode the barcode is resolved to a container, checked when
 * online, and then either delivered at once or the screen switches to waiting for a claim label
 * scan. In label mode the label is stored and the container remembered from the earlier scan is
 * delivered. For an unrecognised barcode, unknownContainerScanned is set so that InitData builds a
 * container from the selected product and asks the user how to go on. The fields claimData,
 * unknownContainer and BarcodeMode carry state from a barcode scan to the label scan that follows
 * it.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;


namespace PellaLix.Action
{
    public class DeliveryClaimedContainersAction : AQueuedDeliverHandlerAction
    {
        /// <summary>
        /// Registry that turns a refresh delegate into an id, which is passed to the product
        /// selection view so that view can trigger a refresh on this action.
        /// </summary>
        private readonly ICallbackRegistry callback;
        /// <summary>
        /// Created fresh on every barcode-mode scan and completed by the following label scan;
        /// HandleNonBarcodeMode throws if it is still null, so a label scan must follow a barcode
        /// scan.
        /// </summary>
        private ClaimData claimData;
        /// <summary>
        /// Computed once in Perform from the selected claim and user; when false, no container ever
        /// needs a claim label scan.
        /// </summary>
        private bool setClaimLabel;
        /// <summary>
        /// Container built in InitData for a barcode with no match; cleared after direct delivery,
        /// but kept when a label scan is still needed, as a fallback in HandleNonBarcodeMode.
        /// </summary>
        private IContainer unknownContainer;
        /// <summary>
        /// Set by HandleNoContainerFoundException and reset by InitData after its spinner task
        /// finishes.
        /// </summary>
        private bool unknownContainerScanned;
        /// <summary>
        /// 0 or 1, swapped atomically so a second OkClicked call made while one is running returns
        /// at once.
        /// </summary>
        private int isOkClickedRunningLocal = 0;

        #region ViewModelProperties

        private bool barcodeMode;
        private string changeProductButtonText;
        private bool productButtonVisible;
        private string printButtonText;
        private bool printEnabled;
        private bool productListFullSize;
        private string productDescription;
        private string saveButtonText;
        private string continuousScanLabel;

        /// <summary>
        /// Expecting a container barcode (true) or a claim label (false); the setter also shows or
        /// hides the change-product button to match.
        /// </summary>
        public bool BarcodeMode
        {
            get { return barcodeMode; }
            set
            {
                barcodeMode = value;
                ProductButtonVisible = value;
                OnPropertyChanged(nameof(this.BarcodeMode));
            }
        }

        public string ChangeProductButtonText
        {
            get { return changeProductButtonText; }
            set
            {
                changeProductButtonText = value;
                OnPropertyChanged(nameof(this.ChangeProductButtonText));
            }
        }

        public bool ProductButtonVisible
        {
            get { return productButtonVisible; }
            set
            {
                productButtonVisible = value;
                OnPropertyChanged(nameof(this.ProductButtonVisible));
            }
        }

        public string PrintButtonText
        {
            get { return printButtonText; }
            set
            {
                printButtonText = value;
                OnPropertyChanged(nameof(this.PrintButtonText));
            }
        }

        public bool PrintEnabled
        {
            get { return printEnabled; }
            set
            {
                printEnabled = value;
                OnPropertyChanged(nameof(this.PrintEnabled));
            }
        }

        public bool ProductListFullSize
        {
            get { return productListFullSize; }
            set
            {
                productListFullSize = value;
                OnPropertyChanged(nameof(this.ProductListFullSize));
            }
        }

        public string ProductDescription
        {
            get { return productDescription; }
            set
            {
                productDescription = value;
                OnPropertyChanged(nameof(this.ProductDescription));
            }
        }

        public string SaveButtonText
        {
            get { return saveButtonText; }
            set
            {
                saveButtonText = value;
                OnPropertyChanged(nameof(this.SaveButtonText));
            }
        }

        public string ContinuousScanLabel
        {
            get { return continuousScanLabel; }
            set
            {
                continuousScanLabel = value;
                OnPropertyChanged(nameof(this.ContinuousScanLabel));
            }
        }
        #endregion

        protected override bool EnableScanning => true;

        protected override bool SupportsScanQueueDuringSpinner => true;

        /// <summary>
        /// Fixes the base transaction to DeliveryClaim; the key listener and event aggregator are
        /// optional and passed through as given.
        /// </summary>
        [InjectAttribute]
        public DeliveryClaimedContainersAction(
            DeliverHandlerDependencies dependencies,
            IUIDispatcherService uIDispatcherService,
            ICallbackRegistry callback,
            IKeyListener keyListener = null,
            IEventAggregator eventAggregator = null)
            : base(
                  dependencies,
                  ProductListTransaction.DeliveryClaim,
                  uIDispatcherService,
                  keyListener,
                  eventAggregator)
        {
            this.callback = callback;
        }

        public override void Perform()
        {
            // These three values are set before base.Perform runs; setClaimLabel is then read on
            // every later scan.
            this.requiresTasksOnInitialization = true;
            this.DeliveryItemType = DeliveryItemType.Claim;
            this.setClaimLabel = this.session.SelectedClaim.RequiresClaimLabel(this.session.User);
            base.Perform();

            this.NavigationFormTitle = manager.GetString("ONLINEDELIVERY");
            this.NavigationActionText = manager.GetString("MODHEAD_CLAIMS_SCAN");
            this.BarcodeMode = true;

            session.SelectedClaim.Add2UndoTransaction();

            this.SaveButtonText = manager.GetString("LABEL_BUTTON_COMPLETE");
            this.ChangeProductButtonText = manager.GetString("CHANGE_CONTAINER_PRODUCT");
            this.PrintButtonText = manager.GetString("CUSTOMERDETAILS_BUTTON_PRINT");
            this.ScanButtonText = manager.GetString("SCAN_CONTAINER");
            this.ContinuousScanLabel = manager.GetString("CAMERA_SCANNER_CONTINUOUS");
            this.ScannedBarcode = string.Empty;
            // Printing is off for stock, stock CC, GM and claim deliveries; for example, a
            // delivery with IsClaim true gets PrintEnabled false.
            this.PrintEnabled = !(session.SelectedDelivery.IsStock || session.SelectedDelivery.IsStockCC || session.SelectedDelivery.IsGmDelivery || session.SelectedDelivery.IsClaim);
            this.ProductListFullSize = false;
        }

        protected override async Task TasksOnInitialization()
        {
            // InitData is async void, so this method finishes without waiting for InitData's
            // spinner work.
            InitData();
            await Task.CompletedTask;
        }

        /// <summary>
        /// Returns true when the exception has been dealt with here; false tells OkClicked to
        /// rethrow it. A LegacyMappingException is absorbed without a message, and an invalid
        /// barcode is logged and shown in a queued OK dialog.
        /// </summary>
        protected override async Task<bool> HandleScanException(Exception ex, string barcode)
        {
            if (ex is NoContainerFoundException)
            {
                HandleNoContainerFoundException();
                return true;
            }
            if (ex is LegacyMappingException)
            {
                return true;
            }
            if (ex is InvalidBarcodeException invalidBarcodeException)
            {
                log.Error(this, "DeliveryClaimedContainersAction - HandleScanException", invalidBarcodeException);
                await dialog.QueueDialog(IDialogService.DialogType.OK, message: invalidBarcodeException.Message);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Because the method is async void, callers continue as soon as the spinner task first
        /// yields; resetting unknownContainerScanned and calling base.InitData happen only after
        /// that task completes.
        /// </summary>
        override protected async void InitData()
        {
            // The button shows only while a product is selected, whatever BarcodeMode last set it
            // to.
            ProductButtonVisible = session.SelectedProduct != null;
            if (unknownContainerScanned)
            {
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    if (this.session.SelectedProduct != null)
                    {
                        // For a full selected product, product is the selection and emptyProduct
                        // is the empty counterpart fetched through the mapper; otherwise
                        // emptyProduct is the selection and product comes from the same GetEmpty
                        // lookup.
                        ProductMapper productMapper = this.session.ProductMapper;
                        Product product = this.session.SelectedProduct.IsFull ? this.session.SelectedProduct :
                            this.sessionService.GetProduct(productMapper.GetEmpty(this.session.SelectedProduct.ProductNumber));
                        Product emptyProduct = this.session.SelectedProduct.IsFull ?
                            this.sessionService.GetProduct(productMapper.GetEmpty(this.session.SelectedProduct.ProductNumber)) :
                            this.session.SelectedProduct;
                        // If the lookup finds nothing, both arguments to GetContainer end up as
                        // the empty product.
                        if (product == null)
                        {
                            product = emptyProduct;
                        }

                        this.unknownContainer = ContainerCreator.GetContainer(product, emptyProduct, this.session.Barcode, this.session.SelectedClaim, true);
                        // Batch and split-valuation products take the session's batch number; the
                        // cast expects the created container to implement IBatchable.
                        if (this.session.SelectedProduct.IsBatchOrSplitValuation)
                        {
                            ((IBatchable)this.unknownContainer).BatchNumber = this.session.BatchNumber;
                        }

                        // False clears the selected product and Product keeps it; both return to
                        // product selection with the dialog marked as shown. Every other result
                        // continues with delivery.
                        ConditionState conditionState = await ShowNoContainerFoundDialog(unknownContainer);
                        if (conditionState == ConditionState.False || conditionState == ConditionState.Product)
                        {
                            if (conditionState == ConditionState.False)
                            {
                                this.session.SelectedProduct = null;
                            }

                            unknownContainerDialogShown = true;
                            base.Navigate("deliverySelectProductClassView");
                            return;
                        }
                        else
                        {
                            // When a label is needed, unknownContainer is left set so the
                            // following label scan can deliver it through HandleNonBarcodeMode.
                            if (setClaimLabel && !ContainerIsAlreadyProcessed(unknownContainer))
                            {
                                this.BarcodeMode = false;
                                this.BarcodeLabelText = this.manager.GetString("RETURNCLAIMS_CLAIMSCAN_LABEL");
                            }
                            else
                            {
                                try
                                {
                                    ICommand command = new DeliverContainer(
                                        new DeliverContainerOperation(manager, session, dialog),
                                        this.session.SelectedClaim, unknownContainer, DeliveryItemType.Claim, this);
                                    IWorkflowController controller = new WorkflowController(command);
                                    // Any failure is only logged, and the finally block drops the
                                    // container so a later scan cannot deliver it a second time.
                                    controller.Process(false);
                                }
                                catch (Exception ex)
                                {
                                    log.Error(this, "DeliveryClaimedContainersAction - InitData", ex);
                                }
                                finally
                                {
                                    unknownContainer = null;
                                }
                            }
                        }
                    }
                    await Task.CompletedTask;
                });
            }
            unknownContainerScanned = false;
            base.InitData();
        }

        public override async Task OkClicked(string barcodeAsString)
        {
            // A call that finds the flag already at 1 returns without scanning.
            if (Interlocked.Exchange(ref isOkClickedRunningLocal, 1) == 1)
            {
                return;
            }
            try
            {
                // An empty barcode returns early; the outer finally still clears the busy flag.
                if (string.IsNullOrEmpty(barcodeAsString))
                {
                    return;
                }
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    try
                    {
                        // The handlers below read ScannedBarcode; the barcodeAsString argument is
                        // only tested for emptiness and passed on to HandleScanException.
                        if (barcodeMode)
                        {
                            await HandleBarcodeMode();
                        }
                        else
                        {
                            HandleNonBarcodeMode();
                        }
                    }
                    catch (NoContainerFoundException ex)
                    {
                        // Each of these three scan exceptions goes to HandleScanException and is
                        // rethrown only if that method does not handle it; a rethrow skips the
                        // input reset further down.
                        var handled = await HandleScanException(ex, barcodeAsString);
                        if (!handled)
                        {
                            throw;
                        }
                    }
                    catch (LegacyMappingException ex)
                    {
                        var handled = await HandleScanException(ex, barcodeAsString);
                        if (!handled)
                        {
                            throw;
                        }
                    }
                    catch (InvalidBarcodeException ex)
                    {
                        var handled = await HandleScanException(ex, barcodeAsString);
                        if (!handled)
                        {
                            throw;
                        }
                    }
                    catch (WasConnectionErrorException)
                    {
                        // no op
                    }
                    catch (Exception ex)
                    {
                        log.Error(this, "DeliveryClaimedContainersAction - OkClicked", ex);
                    }
                    this.InitView4Input();
                    await Task.CompletedTask;
                });
            }
            finally
            {
                // Cleared in finally so an exception or early return does not block all later
                // scans.
                Interlocked.Exchange(ref isOkClickedRunningLocal, 0);
            }
        }

        private async Task HandleBarcodeMode()
        {
            if (string.IsNullOrEmpty(this.ScannedBarcode))
            {
                return;
            }

            // Replaces any ClaimData left over from an earlier scan that never received its label.
            claimData = new ClaimData();
            claimData.Barcode = this.ScannedBarcode;
            // Resolves the barcode into session.ScannedContainer or session.ScannedUntracked;
            // exceptions from this workflow reach the catch blocks in OkClicked.
            ICommand scanCommand = new ContainerScanned(
                new ContainerScannedOperation(this.manager, this.dialog, this.session, this.sessionService),
                this.ScannedBarcode, ContainerType.None, string.Empty, false);
            IWorkflowController scanController = new WorkflowController(scanCommand);
            scanController.Process(false);

            // Validation runs only online and only for a tracked container; a false result ends
            // the scan without delivering anything.
            if (this.session.BabelIsOnline && this.session.ScannedContainer != null)
            {
                if (!await TryValidateClaimContainerAsync())
                {
                    return;
                }
            }

            // Example: with setClaimLabel true and an unprocessed IBatchable container,
            // BarcodeMode becomes false and the label prompt is shown, so the next scan goes to
            // HandleNonBarcodeMode.
            this.BarcodeMode = !this.RequiresClaimLabel(this.session.ScannedContainer);

            if (this.BarcodeMode)
            {
                HandleBarcodeModeDeliverContainer();
            }
            else
            {
                this.BarcodeLabelText = manager.GetString("RETURNCLAIMS_CLAIMSCAN_LABEL");
            }
        }

        /// <summary>
        /// Delivers the container from the previous barcode scan now that its claim label has been
        /// scanned.
        /// </summary>
        private void HandleNonBarcodeMode()
        {
            if (string.IsNullOrEmpty(this.ScannedBarcode))
            {
                return;
            }

            // The screen goes back to barcode mode before the checks below, so a failed label scan
            // still leaves it ready for a container barcode.
            this.BarcodeLabelText = this.manager.GetString("BARCODE");
            this.BarcodeMode = true;
            if (claimData == null)
            {
                throw new NullReferenceException("ClaimData is null");
            }

            claimData.ClaimLabel = this.ScannedBarcode;
            if (session.ScannedContainer == null && this.unknownContainer == null)
            {
                throw new NullReferenceException("session.ScannedContainer is null");
            }

            // A container resolved from the scan takes priority over one built for an unknown
            // barcode.
            IContainer container = this.session.ScannedContainer ?? this.unknownContainer;
            if (container != null)
            {
                try
                {
                    ICommand command = new DeliverContainer(
                        new DeliverContainerOperation(this.manager, this.session, this.dialog),
                        this.session.SelectedClaim, container, DeliveryItemType.Claim, this);
                    IWorkflowController controller = CreateWorkflowController(command);
                    controller.Process(false);
                    // The scanned label is copied onto the container only after the delivery
                    // workflow has run without throwing.
                    if (container is IBatchable batchable)
                    {
                        batchable.ClaimLabel = claimData.ClaimLabel;
                    }
                }
                catch (PalletisedContainerScannedException ex)
                {
                    HandlePalletisedContainerScanned(ex);
                }
                catch (GotoMdmException)
                {
                    // Returns without calling InitData.
                    return;
                }
            }
            else if (session.ScannedUntracked != null)
            {
                this.Navigate("glEnterQuantityView");
                return;
            }
            // Refreshes the screen after a delivery or a handled pallet result.
            this.InitData();
        }

        /// <summary>
        /// Handles a barcode that matched no container. With no product selected it queues a
        /// message naming the barcode and opens product selection; otherwise InitData builds a
        /// container from the selected product.
        /// </summary>
        private void HandleNoContainerFoundException()
        {
            if (string.IsNullOrEmpty(this.ScannedBarcode))
            {
                return;
            }

            unknownContainerScanned = true;
            if (this.session.SelectedProduct == null)
            {
                // The dialog task is not awaited, so navigation starts while the message is still
                // queued.
                this.dialog.QueueDialog(IDialogService.DialogType.OK, message: string.Format(this.manager.GetString("OFFLINE_ERROR_NO_CONTAINER_FOR_BARCODE"), this.ScannedBarcode));
                unknownContainerDialogShown = true;
                this.NavigateToDeliverySelectProductClass();
                return;
            }
            this.InitData();
            // Runs once InitData's spinner work first yields, not after it has finished.
            this.ScannedBarcode = string.Empty;
        }

        /// <summary>
        /// The callback holds only a weak reference, so the registry does not keep this action
        /// alive; if it has been collected, the callback does nothing.
        /// </summary>
        private async void NavigateToDeliverySelectProductClass()
        {
            var weakThis = new WeakReference<DeliveryClaimedContainersAction>(this);
            var callbackId = callback.Register(() =>
            {
                if (!weakThis.TryGetTarget(out var action))
                {
                    return;
                }
                // The returned task is not awaited by the callback.
                action.RefreshAsync();
            });
            await navigator.Call("deliverySelectProductClassView",
                new Dictionary<string, object>
                {
                    ["callbackId"] = callbackId
                });
        }

        private async Task RefreshAsync()
        {
            this.InitData();
            await Task.CompletedTask;
        }

        /// <summary>
        /// Returns true when the validator reports no errors; otherwise ErrorsHandled decides. A
        /// false result clears the input, and a GotoMdmException also gives false.
        /// </summary>
        private async Task<bool> TryValidateClaimContainerAsync()
        {
            IValidator validator = ValidatorFactory.instance.GetValidator(this.session.ScannedContainer);
            validator.Validate(Transactions.OnlineDeliveryClaim);
            if (!validator.HasErrors)
            {
                return true;
            }

            try
            {
                // The claim, the errors, the transaction and the scanned container are all passed
                // so ErrorsHandled can decide whether the scan may go on.
                bool result = await ErrorsHandled(
                    this.session.SelectedClaim, validator.Errors, Transactions.OnlineDeliveryClaim, this.session.ScannedContainer);
                if (!result)
                {
                    InitView4Input();
                }
                return result;
            }
            catch (GotoMdmException)
            {
                // no op
                return false;
            }
        }

        /// <summary>
        /// Delivers a container that needs no label, or sends an untracked item to quantity entry.
        /// </summary>
        private void HandleBarcodeModeDeliverContainer()
        {
            if (this.session.ScannedContainer != null)
            {
                try
                {
                    IContainer container = this.session.ScannedContainer;
                    ICommand command = new DeliverContainer(
                        new DeliverContainerOperation(this.manager, this.session, this.dialog),
                        this.session.SelectedClaim, container, DeliveryItemType.Claim, this);
                    IWorkflowController controller = CreateWorkflowController(command);
                    controller.Process(false);
                }
                catch (PalletisedContainerScannedException ex)
                {
                    HandlePalletisedContainerScanned(ex);
                }
                catch (GotoMdmException)
                {
                    return;
                }
            }
            else if (session.ScannedUntracked != null)
            {
                // An untracked product that is neither full nor Ersa is rejected: the message
                // names its number and description, the untracked item is cleared, and the input
                // is reset.
                if (!session.ScannedUntracked.Product.IsFull && !session.ScannedUntracked.Product.IsErsa)
                {
                    string message = string.Format(manager.GetString("ERROR_CLAIM_PRODUCT_IS_EMPTY"), session.ScannedUntracked.Product.ProductNumber, session.ScannedUntracked.Product.GetProductDescription().Description);
                    // Blocks until the queued dialog call completes.
                    dialog.QueueDialog(IDialogService.DialogType.OK, message: message).GetAwaiter().GetResult();
                    session.ScannedUntracked = null;
                    InitView4Input();
                }
                else
                {
                    Navigate("glEnterQuantityView");
                }
                // Returns before InitData, both after a rejection and before navigating to
                // quantity entry.
                return;
            }
            this.InitData();
        }

        /// <summary>
        /// Only a SCAN_CYLINDERS result does anything; any other result returns without navigating.
        /// </summary>
        private void HandlePalletisedContainerScanned(PalletisedContainerScannedException ex)
        {
            if (ex.Result == PalletDialogResult.SCAN_CYLINDERS)
            {
                // The navigator mark is set before the pallet checks, so it is set even when no
                // pallet is found.
                this.navigator.SetMark();
                if (session.ScannedContainer != null)
                {
                    // The pallet is either the scanned container itself or the pallet holding a
                    // scanned cylinder; any other container type gives null.
                    Pallet pallet = (session.ScannedContainer as Pallet) ?? (session.ScannedContainer as Cylinder)?.Pallet;
                    if (pallet != null)
                    {
                        this.session.Palletisation = new Palletisation(pallet);
                        this.Navigate("palletScanCylindersView");
                    }
                    else
                    {
                        log.Debug(this, "HandlePalletisedContainerScanned: No valid Pallet found in ScannedContainer.");
                    }
                }
                else
                {
                    log.Debug(this, "HandlePalletisedContainerScanned: ScannedContainer is null.");
                }
            }
        }

        public void SelectProductClicked()
        {
            // Clears the session barcode before navigating, so the product chosen there is not
            // tied to the last scanned barcode.
            session.Barcode = string.Empty;
            this.Navigate("deliverySelectProductClassView");
        }

        public void PrintClicked()
        {
            // The selected claim becomes the document to print before the language choice screen
            // opens.
            session.Delivery4Printing = session.SelectedClaim;
            this.Navigate("deliverySelectPrintLanguageView");
        }

        private void InitView4Input()
        {
            this.ScannedBarcode = string.Empty;
        }

        /// <summary>
        /// True only when labels are required here, the container implements IBatchable so it can
        /// take a label, and it has not been processed already; null gives false.
        /// </summary>
        private bool RequiresClaimLabel(IContainer container)
        {
            if (container == null)
            {
                return false;
            }
            return this.setClaimLabel && container is IBatchable claimLabelable && !ContainerIsAlreadyProcessed(container);
        }
    }

    /// <summary>
    /// Holds one scanned barcode together with the claim label scanned after it; ClaimLabel is
    /// stored in the claimNumber field.
    /// </summary>
    class ClaimData
    {
        private string barcode;
        private string claimNumber;

        public string Barcode
        {
            get { return this.barcode; }
            set { this.barcode = value; }
        }

        public string ClaimLabel
        {
            get { return this.claimNumber; }
            set { this.claimNumber = value; }
        }
    }
}
