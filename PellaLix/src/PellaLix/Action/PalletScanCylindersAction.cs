/*
 * Drives the screen where cylinders are scanned onto the pallet held by the session's
 * Palletisation. A scanned or typed barcode goes through OkClicked, which runs a ContainerScanned
 * workflow, reads the cylinder from session.ScannedCylinder and validates it for palletisation. It
 * then settles conflicts with another pallet, a delivery being processed or the current filling
 * batch, and adds the cylinder to the palletisation. After every attempt InitPickables rebuilds
 * the quantity label and the product card list from the palletisation items. FinishClicked saves
 * the pallet and returns to a navigation mark or the pallet scan view, ResolveClicked breaks the
 * pallet, and an interlocked flag drops scans that arrive while one is running.
 */
namespace PellaLix.Action
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Vallalor.Babel.BO;
    using Vallalor.Babel.Exceptions;
    using Vallalor.Babel.Interface;
    using Vallalor.Babel.Transaction;
    using Vallalor.Babel.Validating;
    using Vallalor.Babel.Validating.Validators;
    using Vallalor.Babel.Workflow;
    using Vallalor.Babel.Workflow.Command;
    using Vallalor.Babel.Workflow.Operation;
    using Vallalor.Babel.Workflow.Operation.Exceptions;
    using Vallalor.Babel.Util;
    using BabelGlobalInterface.Interface;
    using PellaLix.Action.Abstract;
    using PellaLix.Data.CardView;
    using PellaLix.Workflow;
    using PellaLix.Data.Objects;

    /// <summary>
    /// This is the action class for PalletScanCylindersAction.
    /// </summary>
    public class PalletScanCylindersAction : AContainerAction
    {
        /// <summary>
        /// Reentrancy flag for OkClicked: 0 means idle and 1 means a run is in progress; it is an
        /// int so Interlocked.Exchange can swap it atomically.
        /// </summary>
        private int isOkRunning = 0;

        [Inject]
        public PalletScanCylindersAction(ActionConfig actionConfig, IHardwareType hardwareType)
            : base(hardwareType, actionConfig)
        {
        }

        /// <inheritdoc/>
        protected override bool EnableScanning { get => true; }

        /// <summary>
        /// Going back to the pallet scan view first calls UnlockAll on the session service, then
        /// navigates through the base class; other targets go straight to the base.
        /// </summary>
        public override void Navigate(string nextView)
        {
            if (nextView == "palletScanPalletView")
            {
                this.sessionService.UnlockAll();
            }

            base.Navigate(nextView);
        }

        private string continuousScanLabel;

        private string scanButtonText;

        /// <summary>
        /// Holds the barcode entry text; OkClicked clears it at the end of every run and again on a
        /// legacy mapping error.
        /// </summary>
        private string scannedBarcode;

        private string okButtonText;

        private string finishButtonText;

        private string resolveButtonText;

        private string qtyValueLabelText;

        private string qtyLabelText;

        private string palletBarcodeText;

        private string palletBarcodeLabelText;

        private string containernumberText;

        private string containernumberLabelText;

        private string barcodeLabelText;

        /// <summary>
        /// Starts as an empty collection so the view never binds to null; InitPickables later
        /// replaces it with a new collection instead of adding items one by one.
        /// </summary>
        private ObservableCollection<ProductList> palletisationList = new ObservableCollection<ProductList>();

        /// <summary>
        /// Gets or sets the ContinuousScanLabel
        /// </summary>
        public string ContinuousScanLabel
        {
            get
            {
                return this.continuousScanLabel;
            }

            set
            {
                this.continuousScanLabel = value;
                this.OnPropertyChanged("ContinuousScanLabel");
            }
        }

        /// <summary>
        /// Gets or sets the ScanButtonText
        /// </summary>
        public string ScanButtonText
        {
            get
            {
                return this.scanButtonText;
            }

            set
            {
                this.scanButtonText = value;
                this.OnPropertyChanged("ScanButtonText");
            }
        }

        /// <summary>
        /// Gets or sets the ScannedBarcode
        /// </summary>
        public string ScannedBarcode
        {
            get
            {
                return this.scannedBarcode;
            }

            set
            {
                this.SetProperty(ref this.scannedBarcode, value);
            }
        }

        /// <summary>
        /// Gets or sets the OkButtonText
        /// </summary>
        public string OkButtonText
        {
            get
            {
                return this.okButtonText;
            }

            set
            {
                this.okButtonText = value;
                this.OnPropertyChanged("OkButtonText");
            }
        }

        /// <summary>
        /// Gets or sets the FinishButtonText
        /// </summary>
        public string FinishButtonText
        {
            get
            {
                return this.finishButtonText;
            }

            set
            {
                this.finishButtonText = value;
                this.OnPropertyChanged("FinishButtonText");
            }
        }

        /// <summary>
        /// Gets or sets the ResolveButtonText
        /// </summary>
        public string ResolveButtonText
        {
            get
            {
                return this.resolveButtonText;
            }

            set
            {
                this.resolveButtonText = value;
                this.OnPropertyChanged("ResolveButtonText");
            }
        }

        /// <summary>
        /// Gets or sets the QtyValueLabelText
        /// </summary>
        public string QtyValueLabelText
        {
            get
            {
                return this.qtyValueLabelText;
            }

            set
            {
                this.qtyValueLabelText = value;
                this.OnPropertyChanged("QtyValueLabelText");
            }
        }

        /// <summary>
        /// Gets or sets the QtyLabelText
        /// </summary>
        public string QtyLabelText
        {
            get
            {
                return this.qtyLabelText;
            }

            set
            {
                this.qtyLabelText = value;
                this.OnPropertyChanged("QtyLabelText");
            }
        }

        /// <summary>
        /// Gets or sets the PalletBarcodeText
        /// </summary>
        public string PalletBarcodeText
        {
            get
            {
                return this.palletBarcodeText;
            }

            set
            {
                this.palletBarcodeText = value;
                this.OnPropertyChanged("PalletBarcodeText");
            }
        }

        /// <summary>
        /// Gets or sets the PalletBarcodeLabelText
        /// </summary>
        public string PalletBarcodeLabelText
        {
            get
            {
                return this.palletBarcodeLabelText;
            }

            set
            {
                this.palletBarcodeLabelText = value;
                this.OnPropertyChanged("PalletBarcodeLabelText");
            }
        }

        /// <summary>
        /// Gets or sets the ContainernumberText
        /// </summary>
        public string ContainernumberText
        {
            get
            {
                return this.containernumberText;
            }

            set
            {
                this.containernumberText = value;
                this.OnPropertyChanged("ContainernumberText");
            }
        }

        /// <summary>
        /// Gets or sets the ContainernumberLabelText
        /// </summary>
        public string ContainernumberLabelText
        {
            get
            {
                return this.containernumberLabelText;
            }

            set
            {
                this.containernumberLabelText = value;
                this.OnPropertyChanged("ContainernumberLabelText");
            }
        }

        /// <summary>
        /// Gets or sets the BarcodeLabelText
        /// </summary>
        public string BarcodeLabelText
        {
            get
            {
                return this.barcodeLabelText;
            }

            set
            {
                this.barcodeLabelText = value;
                this.OnPropertyChanged("BarcodeLabelText");
            }
        }

        /// <summary>
        /// Gets or sets the PalletisationList
        /// </summary>
        public ObservableCollection<ProductList> PalletisationList
        {
            get
            {
                return this.palletisationList;
            }

            set
            {
                this.palletisationList = value;
                this.OnPropertyChanged("PalletisationList");
            }
        }

        /// <summary>
        /// Performs the action
        /// </summary>
        public override void Perform()
        {
            // Requests that TasksOnInitialization run for this action, which is where the card
            // list and quantity are first filled.
            this.requiresTasksOnInitialization = true;

            this.NavigationFormTitle = this.manager.GetString("PALLETIZING");

            this.NavigationActionText = this.manager.GetString("PALLETIZING_SCAN_CYLINDER_MODULE");

            this.OkButtonText = this.manager.GetString("OK");
            this.FinishButtonText = this.manager.GetString("FINISH");
            this.ResolveButtonText = this.manager.GetString("BREAK_PALLET");

            this.ContainernumberLabelText = this.manager.GetString("PALLETIZING_DISPLAY_PALLET_MODULE");

            // Palletisation.Pallet is read without a null check, so a palletisation with a pallet
            // must already be in the session before this screen is performed.
            Palletisation palletisation = this.session.Palletisation;

            this.ContainernumberText = palletisation.Pallet.ContainerNumb;

            this.PalletBarcodeLabelText = this.manager.GetString("BARCODE");
            this.PalletBarcodeText = palletisation.Pallet.Barcode;

            this.BarcodeLabelText = this.manager.GetString("BARCODE");
            this.QtyLabelText = this.manager.GetString("QUANTITY");

            this.ScanButtonText = this.manager.GetString("SCAN_CONTAINER");
            this.ContinuousScanLabel = this.manager.GetString("CAMERA_SCANNER_CONTINUOUS");
        }

        /// <summary>
        /// Fills the card list and quantity before the base class runs its own initialization
        /// tasks.
        /// </summary>
        protected override Task TasksOnInitialization()
        {
            this.InitPickables();
            return base.TasksOnInitialization();
        }

        /// <summary>
        /// The base class handles the scan first; an empty or null barcode is then ignored, and any
        /// other barcode takes the same path as the OK button.
        /// </summary>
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
        /// Handles a scanned or entered cylinder barcode
        /// </summary>
        public async void OkClicked(string barcodeAsString)
        {
            // Exchange stores 1 and returns the previous value; if that was already 1, another run
            // is active and this barcode is dropped, not queued. Example: two quick scans, and the
            // second sees 1 and returns at once.
            if (Interlocked.Exchange(ref this.isOkRunning, 1) == 1)
            {
                return;
            }

            try
            {
                // The whole scan handling runs inside the dialog service's spinner call, and the
                // finally block below runs only after that call completes.
                await this.dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    try
                    {
                        // gets container with scanned barcode
                        ContainerScannedOperation containerScanned = new ContainerScannedOperation(this.manager, this.dialog, this.session, this.sessionService);
                        // Resolves the barcode as a cylinder through the workflow; after it
                        // succeeds the code reads session.ScannedCylinder, and a null there ends
                        // the run with no message.
                        IWorkflowController workflowController = new WorkflowController(new ContainerScanned(containerScanned, barcodeAsString, ContainerType.Cylinder, string.Empty, true));
                        workflowController.Process(false);
                    }
                    catch (EmptyBarcodeException)
                    {
                        // An empty barcode sends users who hold the masterdata maintenance right
                        // to the container search, with a mark set so that FinishClicked can
                        // return later; other users get no reaction.
                        if (this.session.User.Credentials.IsValidTransaction(Transactions.MasterdataMaintenance))
                        {
                            this.session.SelectedContainerType = ContainerType.Cylinder;
                            this.navigator.SetMark();
                            this.Navigate("mdmSearchContainerView");
                        }

                        return;
                    }
                    catch (NoContainerFoundException excContainerFound)
                    {
                        this.log.Debug(this, "OkClicked. Barcode:" + barcodeAsString, excContainerFound);
                        // Delegates to the override of HandleNoContainerFound below, which sets
                        // the cylinder type and possibly a mark before calling the base handling.
                        this.HandleNoContainerFound(barcodeAsString);
                        return;
                    }
                    catch (WrongContainerTypeException excWrongContainer)
                    {
                        // The message names the container type that was found and the localized
                        // word for cylinder, the only type this screen accepts.
                        string message = string.Format(this.manager.GetString("WRONG_CONTAINERTYPE_SCANNED"), excWrongContainer.TypeOfContainer, this.manager.GetString("CYLINDER"));
                        this.dialog.QueueDialog(global::BabelGlobalInterface.Interface.IDialogService.DialogType.Error, null, message, null, null, false).GetAwaiter().GetResult();
                        return;
                    }
                    catch (ContainerLockedException excConLocked)
                    {
                        // Locked containers and connection errors are only logged at debug level
                        // here and show no dialog from this method.
                        this.log.Debug(this, "OkClicked", excConLocked);
                        return;
                    }
                    catch (LegacyMappingException e)
                    {
                        this.log.Debug(this, "OkClicked", e);
                        // A legacy mapping error also empties the entry field at once; the finally
                        // block clears it again.
                        this.ScannedBarcode = string.Empty;
                        return;
                    }
                    catch (WasConnectionErrorException e)
                    {
                        this.log.Debug(this, "OkClicked", e);
                        return;
                    }
                    catch (Exception e)
                    {
                        // Any other failure is logged as an error and its exception message is
                        // shown in an error dialog.
                        this.log.Error(this, "OkClicked", e);
                        this.dialog.QueueDialog(global::BabelGlobalInterface.Interface.IDialogService.DialogType.Error, null, $"unexpected excepion occurs: {e.Message}", null, null, false).GetAwaiter().GetResult();
                        return;
                    }

                    Cylinder cylinder = this.session.ScannedCylinder;
                    if (cylinder != null)
                    {
                        // Checks the cylinder against the Palletisation transaction; ErrorsHandled
                        // returning false, or throwing GotoMdmException, ends the run without
                        // adding the cylinder.
                        IValidator validator = ValidatorFactory.instance.GetValidator(cylinder);
                        validator.Validate(Transactions.Palletisation);
                        if (validator.HasErrors)
                        {
                            try
                            {
                                if (!await ErrorsHandled(this, validator.Errors, Transactions.Palletisation, cylinder))
                                {
                                    return;
                                }
                            }
                            catch (GotoMdmException)
                            {
                                return;
                            }
                        }

                        Palletisation palletisation = this.session.Palletisation;

                        // The cylinder is already on a different pallet. If ALLOW_ANY_PALLET_BREAK
                        // is active, the user can break the other pallet; if the parameter is
                        // inactive but has a value, the user can extract this cylinder from it; if
                        // the value is empty, only an error is shown.
                        if (cylinder.Pallet != null && !cylinder.Pallet.Equals(palletisation.Pallet))
                        {
                            if (this.session.User.ParameterActive("ALLOW_ANY_PALLET_BREAK"))
                            {
                                string message2 = string.Format(this.manager.GetString("ERROR_CYLINDER_ALREADY_PALLETISED"), cylinder.Barcode, cylinder.Pallet.Barcode) + " " + string.Format(this.manager.GetString("DIALOG_BREAK_OTHER_PALLET"), cylinder.Pallet.Barcode);
                                // Shared with the dialog callbacks: Yes sets it only if breaking
                                // the pallet throws, and No always sets it; it is checked after
                                // the blocking dialog call returns.
                                bool isReturn = false;
                                this.dialog.QueueDialog(global::BabelGlobalInterface.Interface.IDialogService.DialogType.Info, global::BabelGlobalInterface.Interface.IDialogService.DialogButtons.YesNo, null, message2, new Func<Task>[]
                                {
                                    async () =>
                                    {
                                        try
                                        {
                                            IWorkflowController wfController = new WorkflowController(new BreakPallet(new BreakPalletOperation(this.sessionService, this.dialog), cylinder.Pallet, false));
                                            wfController.Process(false);
                                        }
                                        catch (Exception ex)
                                        {
                                            this.log.Error(this, $"{nameof(PalletScanCylindersAction)} - break other pallet failed", ex);
                                            isReturn = true;
                                        }

                                        await System.Threading.Tasks.Task.CompletedTask;
                                    },
                                    async () =>
                                    {
                                        isReturn = true;
                                        await System.Threading.Tasks.Task.CompletedTask;
                                    },
                                }).GetAwaiter().GetResult();

                                if (isReturn)
                                {
                                    return;
                                }
                            }
                            else if (!this.session.User.GetParameterValue("ALLOW_ANY_PALLET_BREAK").Equals(string.Empty))
                            {
                                // Unlike the branch above, only this cylinder is taken off the
                                // other pallet, and the other pallet is not broken.
                                string message2 = string.Format(this.manager.GetString("ERROR_CYLINDER_ALREADY_PALLETISED"), cylinder.Barcode, cylinder.Pallet.Barcode) + " " + string.Format(this.manager.GetString("DIALOG_EXTRACT_FROM_OTHER_PALLET"), cylinder.Pallet.Barcode);
                                bool isReturn = false;
                                this.dialog.QueueDialog(global::BabelGlobalInterface.Interface.IDialogService.DialogType.Info, global::BabelGlobalInterface.Interface.IDialogService.DialogButtons.YesNo, null, message2, new Func<Task>[]
                                {
                                    async () =>
                                    {
                                        try
                                        {
                                            IWorkflowController wfController = new WorkflowController(new ExtractFromPallet(new ExtractFromPalletOperation(this.dialog, this.session, this.sessionService), cylinder.Pallet, cylinder, false));
                                            wfController.Process(false);
                                        }
                                        catch (Exception ex)
                                        {
                                            this.log.Error(this, $"{nameof(PalletScanCylindersAction)} - extract from other pallet failed", ex);
                                            isReturn = true;
                                        }

                                        await System.Threading.Tasks.Task.CompletedTask;
                                    },
                                    async () =>
                                    {
                                        isReturn = true;
                                        await System.Threading.Tasks.Task.CompletedTask;
                                    },
                                }).GetAwaiter().GetResult();

                                if (isReturn)
                                {
                                    return;
                                }
                            }
                            else
                            {
                                // With no parameter value, a cylinder on another pallet cannot be
                                // moved from this screen at all.
                                this.dialog.QueueDialog(global::BabelGlobalInterface.Interface.IDialogService.DialogType.Error, null, string.Format(this.manager.GetString("ERROR_CYLINDER_ALREADY_PALLETISED"), cylinder.Barcode, cylinder.Pallet.Barcode), null, null, false).GetAwaiter().GetResult();
                                return;
                            }
                        }

                        // Null means no delivery or document in the session already holds this
                        // cylinder; otherwise it holds the number or item id to report.
                        string deliveryId = this.CheckDeliverableProcessing(cylinder);

                        // Only blocks outside the Palletisation transaction; while palletising, a
                        // cylinder found in a deliverable is still accepted.
                        if (!this.session.Transaction.Transaction.Equals(Transactions.Palletisation) && deliveryId != null)
                        {
                            this.dialog.QueueDialog(global::BabelGlobalInterface.Interface.IDialogService.DialogType.Error, null, string.Format(this.manager.GetString("ERROR_CONTAINER_PICKED"), deliveryId), null, null, false).GetAwaiter().GetResult();
                            return;
                        }

                        // In a filling transaction, a cylinder the current fill batch already
                        // scanned cannot be put on the pallet.
                        if (this.session.Transaction.Transaction.Equals(Transactions.Filling)
                            && this.session.FillBatch != null
                            && this.session.FillBatch.ContainerAlreadyScanned(cylinder, false))
                        {
                            this.dialog.QueueDialog(global::BabelGlobalInterface.Interface.IDialogService.DialogType.Error, null, string.Format(this.manager.GetString("ERROR_CYLINDER_JUST_FILLED"), cylinder.Barcode) + cylinder.Barcode, null, null, false).GetAwaiter().GetResult();
                            return;
                        }

                        try
                        {
                            // AddCylinder signals a duplicate or a full pallet through the two
                            // exceptions caught below; the list is refreshed afterwards in every
                            // case.
                            palletisation.AddCylinder(cylinder);
                        }
                        catch (ContainerAlreadyPickedException)
                        {
                            string message = string.Format(this.manager.GetString("ERROR_CYLINDER_ALREADY_ON_PALLET"), cylinder.Barcode);

                            // The cylinder is already on this pallet: OK removes it, so scanning
                            // it twice takes it off again, and Cancel leaves it in place.
                            this.dialog.QueueDialog(global::BabelGlobalInterface.Interface.IDialogService.DialogType.Info, global::BabelGlobalInterface.Interface.IDialogService.DialogButtons.OkCancel, null, message, new Func<Task>[]
                            {
                                async () =>
                                {
                                    await System.Threading.Tasks.Task.CompletedTask;
                                    palletisation.RemoveCylinder(cylinder);
                                },
                                async () =>
                                {
                                    await System.Threading.Tasks.Task.CompletedTask;
                                },
                            }).GetAwaiter().GetResult();
                        }
                        catch (PalletIsFullException)
                        {
                            string message = this.manager.GetString("ERROR_PALLET_IS_FULL");

                            this.dialog.QueueDialog(global::BabelGlobalInterface.Interface.IDialogService.DialogType.Error, null, message, null, null, false).GetAwaiter().GetResult();
                        }

                        // Runs whether the add succeeded or not, so the quantity and cards always
                        // match the palletisation.
                        this.InitPickables();
                    }
                }, null, 360000, true);
            }
            finally
            {
                // reset scan barcode
                this.ScannedBarcode = string.Empty;
                // Sits in finally, so an exception thrown outside the inner catches, for example
                // from ErrorsHandled or a dialog, cannot leave the flag at 1 and block every later
                // scan.
                Interlocked.Exchange(ref this.isOkRunning, 0);
            }
        }

        /// <summary>
        /// Saves the pallet inside the protected spinner call; if SaveContainer returns false the
        /// screen stays open.
        /// </summary>
        public async void FinishClicked()
        {
            await this.ExecuteProtected("FinishPalletizing", async () =>
            {
                await this.dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    if (this.sessionService.SaveContainer(this.session.Palletisation.Pallet))
                    {
                        // A mark set before the masterdata search or by HandleNoContainerFound
                        // takes the user back there; without a mark, Navigate goes to the pallet
                        // scan view and so also calls UnlockAll.
                        if (this.navigator.HasReturnMark())
                        {
                            this.navigator.BackToLastMark();
                        }
                        else
                        {
                            this.Navigate("palletScanPalletView");
                        }
                    }

                    await System.Threading.Tasks.Task.CompletedTask;
                }, null, 360000, true);
            });
        }

        /// <summary>
        /// Breaks the session's pallet at once, with no confirmation, and then refreshes the
        /// quantity and cards.
        /// </summary>
        public void ResolveClicked()
        {
            this.session.Palletisation.BreakPallet();

            this.InitPickables();
        }

        /// <summary>
        /// Rebuilds the quantity label and card list from the session's palletisation; called on
        /// initialization and after every scan or pallet break.
        /// </summary>
        protected void InitPickables()
        {
            // The old cards are cleared first, so the view shows an empty list even when the
            // method returns early below.
            if (this.PalletisationList != null && this.PalletisationList.Any())
            {
                this.PalletisationList.Clear();
            }

            // The quantity is the number of cylinders on the pallet; a null palletisation, pallet
            // or cylinder list gives 0, shown as "0", and 12 cylinders give "12".
            Palletisation palletisation = this.session.Palletisation;

            // update actual quantity
            this.QtyValueLabelText = (palletisation?.Pallet?.Cylinder?.Count).GetValueOrDefault().ToString();

            // update pickables list
            List<PalletisationItem> pickables = palletisation?.PalletisationItems;
            // A missing or empty item list leaves the cleared collection in place and does not
            // replace it.
            if (pickables == null || !pickables.Any())
            {
                return;
            }

            List<ProductList> cardsList = new List<ProductList>();
            foreach (PalletisationItem pickable in pickables)
            {
                // Items for which no card can be built come back as null and are skipped.
                ProductList productListEntry = this.CreateProductListEntry(pickable);
                if (productListEntry != null)
                {
                    cardsList.Add(productListEntry);
                }
            }

            // A new collection is assigned through the property, so the view is notified once for
            // the whole list.
            this.PalletisationList = new ObservableCollection<ProductList>(cardsList);
        }

        /// <summary>
        /// Builds one product card for a palletisation item; if ProductListUtil returns no grouped
        /// headline for the description, the method returns null and the item gets no card.
        /// </summary>
        private ProductList CreateProductListEntry(PalletisationItem item)
        {
            KeyValuePair<string, string>? headline = ProductListUtil.AddToGroupedHeaders(
                new ProductListColumn<object>(ProductListColumnType.Description, 1, item.DisplayedDescription, this.manager.GetString("PRODUCT")));

            if (!headline.HasValue)
            {
                return null;
            }

            ProductList card = new ProductList()
            {
                Headline = headline.Value,
                IsCustomerOwned = item.IsCustomerOwned,
                Actual = item.DisplayedQuantityActual,
                Ordered = item.DisplayedQuantityOrdered,
                DisplayType = item.DisplayType,
                IsError = item.IsError,
            };

            // Only the actual quantity and status columns are added with both flags true; the
            // other columns pass false for both.
            ProductListUtil.AddToggleHeaderIfExists(card, new ProductListColumn<object>(ProductListColumnType.MaterialNumber, 66, item.DisplayedMaterialNumber, this.manager.GetString("MATERIAL")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(card, new ProductListColumn<object>(ProductListColumnType.ActualQuantity, 1, item.DisplayedQuantityActual, this.manager.GetString("QUANTITY")), true, true);
            ProductListUtil.AddToggleHeaderIfExists(card, new ProductListColumn<object>(ProductListColumnType.OrderedQuantity, 1, item.DisplayedQuantityOrdered, this.manager.GetString("DELIVERYDETAILS_LABEL_ORDERED")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(card, new ProductListColumn<object>(ProductListColumnType.SalesUnit, 1, item.DisplayedSalesUnit, this.manager.GetString("UNIT")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(card, new ProductListColumn<object>(ProductListColumnType.Status, 1, item.DisplayedStatus, this.manager.GetString("STATUS")), true, true);
            ProductListUtil.AddToggleHeaderIfExists(card, new ProductListColumn<object>(ProductListColumnType.Volume, 1, item.DisplayedVolume, this.manager.GetString("DELIVERYDETAILS_LABEL_SIZE")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(card, new ProductListColumn<object>(ProductListColumnType.VolumeUnit, 1, item.DisplayedVolumeUnit, this.manager.GetString("LABEL_UNIT")), false, false);

            return card;
        }

        /// <summary>
        /// Returns the reference of a deliverable that already holds the cylinder, or null.
        /// DeliveryToProcess takes priority over ScannedDeliverable.
        /// </summary>
        private string CheckDeliverableProcessing(Cylinder cylinder)
        {
            IDeliverable deliverable = this.session.DeliveryToProcess != null ? this.session.DeliveryToProcess : this.session.ScannedDeliverable;

            if (deliverable == null)
            {
                return null;
            }

            // Shipments and inventories report their document number when the cylinder is already
            // picked.
            if (deliverable is Shipment)
            {
                if ((deliverable as Shipment).ContainerIsAlreadyPicked(cylinder))
                {
                    return deliverable.Number;
                }
            }
            else if (deliverable is Inventory)
            {
                if ((deliverable as Inventory).ContainerIsAlreadyPicked(cylinder))
                {
                    return deliverable.Number;
                }
            }
            else if (deliverable is Delivery)
            {
                // For deliveries, the Picking transaction checks whether items are picked, and any
                // other transaction checks whether they are delivered; the first matching item's
                // Oid is returned instead of the delivery number.
                Transactions transaction = this.session.Transaction.Transaction;

                if (transaction.Equals(Transactions.Picking))
                {
                    foreach (DeliveryItem item in deliverable.Items)
                    {
                        if (item.ContainerIsAlreadyPicked(cylinder))
                        {
                            return item.Oid;
                        }
                    }
                }
                else
                {
                    foreach (DeliveryItem item in deliverable.Items)
                    {
                        if (item.ContainerIsAlreadyDelivered(cylinder))
                        {
                            return item.Oid;
                        }
                    }
                }
            }
            else
            {
                // Any other deliverable type reports its number as soon as one of its items has
                // the cylinder picked.
                foreach (IPickable item in deliverable.Items)
                {
                    if (item.ContainerIsAlreadyPicked(cylinder))
                    {
                        return deliverable.Number;
                    }
                }
            }

            return null;
        }

        /// <inheritdoc />
        public override bool HandleNoContainerFound(string barcode)
        {
            // The type is set to cylinder for every user, and the mark only for users with
            // masterdata maintenance, before the base class handles the unknown barcode.
            this.session.SelectedContainerType = ContainerType.Cylinder;

            if (this.session.User.Credentials.IsValidTransaction(Transactions.MasterdataMaintenance))
            {
                this.navigator.SetMark();
            }

            return base.HandleNoContainerFound(barcode);
        }
    }
}
