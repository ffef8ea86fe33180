/*
 * Drives a screen for editing the master data of the pallet held in the session. Initialization
 * copies that pallet's values into bindable properties, and if the session barcode differs from
 * the pallet's, it runs a barcode-change workflow. The user then edits the fields or scans into
 * them. OK and Change Barcode both pass through CheckPallet, which writes the fields back onto the
 * pallet and validates it. OK then saves a changed pallet, may book a goods receipt for a new one,
 * may offer to map a temporary container, and navigates. Leaving for any view other than the three
 * pallet views unlocks the container, and each property setter raises change notification for the
 * view.
 */
using System;
using System.Threading.Tasks;

using Vallalor.Babel.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Exceptions;

using PellaLix.Workflow;
using Vallalor.Babel.Workflow.Operation;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;

using InjectAttribute = Vallalor.Babel.Util.InjectAttribute;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using BabelGlobalInterface.Interface;

namespace PellaLix.Action
{
    /// <summary>
    /// designed for handling action of maintenance pallet data
    /// </summary>
    public class MdmInputPalletDataAction : AContainerAction
    {
        /// <summary>
        /// The pallet being edited. It is null until InitData copies session.ScannedPallet into it,
        /// and from then on CheckPallet, ProductNoChanged and the workflows change this same object
        /// directly.
        /// </summary>
        private Pallet pallet;
        private string palletNoLabelText;
        private string barcodeLabelText;
        private string scanButtonText;
        private string changeBarcodeButtonText;
        private string containerNumber;
        private string customerNoLabelText;
        private string customerNumber;
        private bool customerVisible;
        private string materialNumber;
        private string productDescription;
        private string maxCylinderQuantity;
        private string maxQtyBottlesLabelText;
        private string messageButtonText;
        private string okButtonText;
        private string originCode;
        private string barcode;
        private string originCodeLabelText;
        private bool originCodeVisible;
        private string productDescriptionLabelText;
        private bool productEnabled;
        private string productNoLabelText;
        private string workInfoButtonText;
        /// <summary>
        /// The three focus flags decide which field BarcodeScanned fills: customer number is
        /// checked first, then container number, then material number.
        /// </summary>
        private bool customerNumberFocused;
        private bool containerNumberFocused;
        private bool materialNumberFocused;

        /// <summary>
        /// Reports to the base class that this action takes scanner input; scans then reach
        /// OnBarcodeScanned below.
        /// </summary>
        protected override bool EnableScanning => true;

        /// <summary>
        /// Receives its dependencies by injection and hands them to the base, hardware type first
        /// and config second; this class sets no state of its own here.
        /// </summary>
        [Inject]
        public MdmInputPalletDataAction(ActionConfig actionConfig,
            IHardwareType hardwareType) : base(hardwareType, actionConfig)
        {
        }

        /// <summary>
        /// Keeps the container lock while moving between the scan, change-barcode and input views,
        /// and unlocks it on any other navigation. A pallet whose ContainerId is empty has not been
        /// saved yet, so there is nothing to unlock.
        /// </summary>
        public override async void Navigate(string nextView)
        {
            if (nextView != "mdmScanContainerView" &&
                nextView != "mdmChangeBarcodeView" &&
                nextView != "mdmInputPalletDataView" &&
                pallet != null &&
                !pallet.ContainerId.Equals(string.Empty))
            {
                // The lambda calls UnlockContainer synchronously and only awaits a completed task,
                // so the spinner covers just the unlock call.
                await dialog.ShowSpinnerAndRunTaskAsync(
                async () =>
                {
                    sessionService.UnlockContainer(pallet);
                    await Task.CompletedTask;
                });
            }

            // Runs in every case, after the unlock has finished whenever one was needed.
            base.Navigate(nextView);
        }

        /// <summary>
        /// Sets the title texts and all label and button texts from the resource manager; the
        /// pallet data itself is loaded later in TasksOnInitialization.
        /// </summary>
        public override void Perform()
        {
            // Flags that the initialization tasks, which load the pallet data, must run for this
            // screen.
            requiresTasksOnInitialization = true;
            NavigationFormTitle = manager.GetString("MASTERDATA_MAINTENANCE");
            SetActionTitle();

            //  Labels-Texts:
            BarcodeLabelText = manager.GetString("BARCODE");
            PalletNoLabelText = manager.GetString("PALLETNUM");
            MaxQtyBottlesLabelText = manager.GetString("MAXCYLQTY");
            OkButtonText = manager.GetString("OK");
            ChangeBarcodeButtonText = manager.GetString("CHANGEBARCODE");
            ProductNoLabelText = manager.GetString("PRODUCTNR");
            ProductDescriptionLabelText = manager.GetString("PRODUCT");
            CustomerNoLabelText = manager.GetString("CUSTOMERNUMBER");
            OriginCodeLabelText = manager.GetString("ORIGINCODE");
            MessageButtonText = manager.GetString("MESSAGE_BUTTON");
            WorkInfoButtonText = manager.GetString("WORKINFO");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
        }

        /// <summary>
        /// Picks the title from the session pallet. An empty ContainerId means the pallet is not
        /// saved yet, so the title is the create text. A null pallet makes the ?. expression null,
        /// and null == true is false, so it gets the maintain text like any saved pallet.
        /// </summary>
        private void SetActionTitle()
        {
            var scannedPallet = session.ScannedPallet;
            if (scannedPallet?.ContainerId.Equals(string.Empty) == true)
            {
                NavigationActionText = manager.GetString("CREATE_PALLET");
            }
            else
            {
                NavigationActionText = manager.GetString("MAINTAIN_PALLET_DATA");
            }
        }

        /// <summary>
        /// Sets the flag back to true after the base initialization, whatever value the base left
        /// it with.
        /// </summary>
        protected override async Task PerformTasksOnInitializationAsync()
        {
            await base.PerformTasksOnInitializationAsync();

            requiresTasksOnInitialization = true;
        }

        /// <summary>
        /// Loads the fields first, then reconciles the barcode. If InitData found no pallet, pallet
        /// stays null and the barcode step is skipped.
        /// </summary>
        protected override async Task TasksOnInitialization()
        {
            InitData();

            // Example: the pallet holds barcode "A" and the session holds "B", so the workflow is
            // asked to change the pallet to "B".
            if (pallet != null && !pallet.Barcode.Equals(session.Barcode))
            {
                // Kept before the workflow runs so the BarcodeChangeFailedException handler can
                // restore it on the pallet, the session and the property.
                var originalBarcode = pallet.Barcode;

                try
                {
                    // Wraps the change operation, the pallet and the target barcode in a workflow
                    // and runs it synchronously through Process.
                    IWorkflowController controller = new WorkflowController(
                        new ChangeBarcode(
                            new ChangeBarcodeOperation(manager, session, sessionService, dialog, log),
                            pallet,
                            session.Barcode));
                    controller.Process();
                }
                catch (BarcodeChangeFailedException)
                {
                    // revert barcode changes (WorkflowController does not set it back)
                    pallet.Barcode = session.Barcode = Barcode = originalBarcode;
                }
                catch (Exception ex)
                {
                    // Any other exception only shows an error dialog and blocks until it is
                    // queued; the barcode is not restored in this branch.
                    dialog.QueueDialog(
                        IDialogService.DialogType.DialogError,
                        message: string.Format("unexpected excepion occurs: {0}", ex.Message)).GetAwaiter().GetResult();
                }
            }
            await Task.CompletedTask;
        }

        /// <summary>
        /// Copies the session pallet into the bindable properties and works out visibility and
        /// whether the product can be edited. With no pallet it shows an error, logs, clears the
        /// initialization flag and steps back in history before returning, so nothing below runs.
        /// </summary>
        private void InitData()
        {
            pallet = session.ScannedPallet;
            if (pallet == null)
            {
                dialog.QueueDialog(
                    IDialogService.DialogType.DialogError,
                    message: manager.GetString("ERROR_UNEXPECTED")).GetAwaiter().GetResult();
                log.Debug(this, "unexpected error: session.ScannedPallet is null");
                requiresTasksOnInitialization = false;
                navigator.HistoryStepBack();
                return;
            }

            //  ------------- Input/Editable Fields ---------------------------
            Barcode = session.Barcode;
            // Assigning through the properties raises change notifications, so the view shows the
            // pallet's values at once.
            ContainerNumber = pallet.ContainerNumb;
            MaxCylinderQuantity = pallet.MaxCylinderQuantity;
            CustomerNumber = pallet.CustomerNumber;
            OriginCode = pallet.OriginCode;

            //  ------------- Visibility ----------------------------
            OriginCodeVisible = sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.OriginCode);

            //  Bei nicht vorhandenem leeren Prod. Werden die Kunden Felder immer angezeigt
            CustomerVisible = true;
            // All four conditions must hold to hide the customer fields. Example: the pallet is
            // not customer owned, has an empty product, has a ContainerId, and the parameter is
            // off, so the fields are hidden. If any one of these fails, they stay visible.
            if (!pallet.IsCustomerOwned &&
                pallet.EmptyProduct != null &&
                !pallet.ContainerId.Equals(string.Empty) &&
                !session.User.ParameterActive(Parameter.ALLOW_CONTAINER_FENVOVAN2_CUSTOM))
            {
                //  bei Containern welche nicht in den Besitz des Kunden übergehen und 
                //  Behälterabkürzungen welche Fenvovan 2 Fenvovan bewirtschaftet sind
                //  die Felder "Kundenablage/Namenskürzel" erst garnicht anzeigen
                CustomerVisible = false;
            }

            //  --------------- ProductEnabled -------------------------------
            ProductDescription productDescription = null;
            // The product field is locked only when CanEditProduct is false and both the empty and
            // the full product exist, both have ContainerType "03" and both are container
            // products. A missing product on either side always leaves it editable.
            ProductEnabled =
                CanEditProduct(pallet) ||
                pallet.EmptyProduct == null ||
                !pallet.EmptyProduct.ContainerType.Equals("03") ||
                !pallet.EmptyProduct.IsContainerProduct ||
                pallet.FullProduct == null ||
                !pallet.FullProduct.ContainerType.Equals("03") ||
                !pallet.FullProduct.IsContainerProduct;

            //  --------------- Product Data -------------------------------
            if (pallet.EmptyProduct != null)
            {
                // Setting MaterialNumber here also passes the value to FinishInputAsync with
                // ProductNoChanged, just like user input does.
                MaterialNumber = pallet.EmptyProduct.ProductNumber;
                productDescription = pallet.EmptyProduct.GetProductDescription();
            }
            else
            {
                // Without an empty product the number falls back to MatNrEmpty, and the cleared
                // description is displayed as "---" by its setter.
                MaterialNumber = pallet.MatNrEmpty;
                ProductDescription = string.Empty;
            }
            // The description is overwritten only when the empty product returned one.
            if (productDescription != null)
            {
                ProductDescription = productDescription.Description;
            }
        }

        /// <summary>
        /// Runs the whole OK flow under a spinner. If validation fails nothing changes. If the
        /// barcode is temporary, the user goes to the barcode view without saving. Otherwise a
        /// changed pallet is saved, and afterwards the screen either asks about a temporary
        /// container or navigates back.
        /// </summary>
        public async void OkClicked()
        {
            await dialog.ShowSpinnerAndRunTaskAsync(
                async () =>
                {
                    try
                    {
                        // A false result leaves the user on this screen with the entered values
                        // still in place.
                        if (await CheckPallet())
                        {
                            // Neuer Barcode wird während der Bearbeitung hinterlegt
                            if(session.BarcodeFormatter.IsBarcodeTemporary(pallet))
                            {
                                // No save happens on this path; the pallet keeps its edits in
                                // memory for the change-barcode view.
                                Navigate("mdmChangeBarcodeView");
                            }
                            else
                            {
                                //  Fehlt zB bei Zentralbehälter da die ID ja erst nach dem Save vergeben wird ...
                                if (pallet.PropertyChanged)
                                {
                                    // Evaluated before SaveContainer, so it describes the pallet
                                    // before saving: an empty ContainerId together with
                                    // BookSapGoodsReceipt set.
                                    bool newPallet = pallet.ContainerId.Equals(string.Empty) && pallet.BookSapGoodsReceipt;

                                    // When the save fails, the return below leaves the screen as
                                    // it is, and PropertyChanged stays set so the next OK tries
                                    // the save again.
                                    if (sessionService.SaveContainer(pallet))
                                    {
                                        // Cleared so that pressing OK again without further edits
                                        // skips the save.
                                        pallet.PropertyChanged = false;
                                        if (newPallet)
                                        {
                                            try
                                            {
                                                // Books the goods receipt only for the new pallet
                                                // just saved; any exception is logged and swallowed,
                                                // and the flow continues.
                                                IWorkflowController controller =
                                                    new WorkflowController(
                                                        new ContainerMdmBookSapGoodsReceipt(
                                                            new ContainerMdmBookSapGoodsReceiptOperation(sessionService),
                                                            pallet));
                                                controller.Process();
                                            }
                                            catch
                                            {
                                                //  error should not cancel action because user is not aware of a failed booking
                                                log.Debug(this, "Exception during SAP MDM GI booking");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                                // The saved or unchanged pallet becomes the session's template
                                // container before any navigation away.
                                session.TemplateContainer = pallet;
                                // When a temporary container was scanned, a yes/no question
                                // decides the next step: yes maps it into the scanned container,
                                // and no goes back. The call blocks until the dialog has been
                                // queued.
                                if (session.ScannedTemporaryContainer is not null)
                                {
                                    string notificationText = session.ScannedTemporaryContainer.Barcode +
                                        session.ScannedContainer.Barcode + session.ScannedTemporaryContainer.Barcode;
                                    dialog.QueueDialog(
                                        IDialogService.DialogType.QuestionAction,
                                        IDialogService.DialogButtons.YesNo,
                                        manager.GetString("DIALOG_MAP_TEMPORARY_CONTAINER"), // Restbehälter in Container zuordnen?
                                        notificationText,
                                        new Func<Task>[]
                                        {
                                            async () =>
                                            {
                                                // An aborted mapping is ignored, and the user is
                                                // sent to the change-barcode view in either case.
                                                IWorkflowController controller1 = new WorkflowController(
                                                    new MapContainer(
                                                        new MapContainerOperation(session, sessionService), session.ScannedTemporaryContainer, session.ScannedContainer));
                                                try
                                                {
                                                    controller1.Process();
                                                }
                                                catch (ActionAbortedException)
                                                {
                                                    //  nothing to do
                                                }
                                                Navigate("mdmChangeBarcodeView");
                                                await Task.CompletedTask;
                                                return;
                                            },
                                            async () =>
                                            {
                                                // Declining the mapping just returns to the previous
                                                // view.
                                                NavigateBack();
                                                await Task.CompletedTask;
                                                return;
                                            }
                                        },
                                        false).GetAwaiter().GetResult();
                                    // Returns here so the plain NavigateBack below is not run as
                                    // well.
                                    return;
                                }
                                // No temporary container, so the flow is finished and the user
                                // returns to the previous view.
                                NavigateBack();
                                return;
                            }
                        }
                    }
                    catch (GotoMdmException)
                    {
                        // Ends the handler quietly whenever any step in the try throws
                        // GotoMdmException.
                        return;
                    }
                });
        }

        /// <summary>
        /// Validates the same way as OK, without a spinner and without saving, and opens the
        /// change-barcode view only when CheckPallet succeeds.
        /// </summary>
        public async void ChangeBarcodeClicked()
        {
            try
            {
                if (await CheckPallet())
                {
                    Navigate("mdmChangeBarcodeView");
                }
            }
            catch (GotoMdmException)
            {
                return;
            }
        }

        /// <summary>
        /// Messages are offered only for a pallet that already has a ContainerId; for an unsaved
        /// pallet the click does nothing.
        /// </summary>
        public void MaintainMessageClicked()
        {
            if (pallet is not null && !pallet.ContainerId.Equals(string.Empty))
            {
                Navigate("mdmContainerMessagesView");
            }
        }

        /// <summary>
        /// Looks up the product for the entered number. The description shows the product's
        /// description, or an empty value (displayed as "---") if there is none. EmptyProduct is
        /// assigned even when the lookup returns null, so an unknown number clears the pallet's
        /// empty product.
        /// </summary>
        public Task ProductNoChanged(string materialNumber)
        {
            Product product = sessionService.GetProduct(materialNumber);
            ProductDescription productDescription = null;
            if (product != null)
            {
                productDescription = product.GetProductDescription();
            }
            if (productDescription != null)
            {
                ProductDescription = productDescription.Description;
            }
            else
            {
                ProductDescription = string.Empty;
            }

            pallet.EmptyProduct = product;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Writes the editable fields back onto the pallet, maps the product, resets the barcode
        /// flag and validates for master data maintenance. It returns false only when there are
        /// errors and ErrorsHandled reports them as not handled. Example: a container number "ab12"
        /// is stored as "AB12".
        /// </summary>
        private async Task<bool> CheckPallet()
        {
            pallet.ContainerNumb = ContainerNumber.ToUpper();
            pallet.MaxCylinderQuantity = MaxCylinderQuantity;
            pallet.CustomerNumber = CustomerNumber;
            pallet.Barcode = Barcode;
            pallet.OriginCode = OriginCode;

            // Runs before validation, so whatever the mapping sets on the pallet is validated as
            // well.
            ProductUtil.Instance.FindProductMapping(MaterialNumber, pallet);

            //  Flag für Barcode-Mehrfachbuchung verwalten.
            ResetTempBCFlag(pallet);

            // The validator is chosen for the pallet object and run against the master data
            // maintenance transaction.
            IValidator validator = ValidatorFactory.instance.GetValidator(pallet);
            validator.Validate(Transactions.MasterdataMaintenance);

            if (validator.HasErrors)
            {
                // Errors are reported against the scanned deliverable when there is one, otherwise
                // against this action.
                if (!await ErrorsHandled(session.ScannedDeliverable ?? (object)this, validator.Errors, Transactions.MasterdataMaintenance, pallet))
                {
                    return false;
                }
            }

            return true;
        }

        //  SearchCustomer
        public async void SearchCustomerClicked()
        {
            // Runs the customer search workflow under a spinner, starting from the current
            // customer number and the literal "WE". An aborted search is logged and leaves
            // CustomerNumber unchanged. Otherwise CustomerNumber takes
            // session.FoundCustomerNumber.
            await dialog.ShowSpinnerAndRunTaskAsync(
                async () =>
                {
                    try
                    {
                        IWorkflowController controller = new WorkflowController(
                            new SearchCustomer(
                                new SearchCustomerOperation(manager, dialog, session, sessionService),
                                CustomerNumber, "WE"));
                        controller.Process();
                    }
                    catch (ActionAbortedException ex)
                    {
                        log.Error(this, "SearchCustomerClicked", ex);
                        return;
                    }
                    CustomerNumber = session.FoundCustomerNumber;
                    await Task.CompletedTask;
                });
        }

        /// <summary>
        /// The base always sees the scan first, and empty scans stop here without touching any
        /// field.
        /// </summary>
        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);
            if (string.IsNullOrEmpty(barcodeAsString))
                return;

            BarcodeScanned(barcodeAsString);
        }

        /// <summary>
        /// Puts the scan into the first focused field in the order customer, container, material.
        /// Material is filled only when ProductEnabled is true. Example: with only the material
        /// field focused and the product locked, the scan is ignored.
        /// </summary>
        private void BarcodeScanned(string barcode)
        {
            if (string.IsNullOrEmpty(barcode))
                return;

            if (CustomerNumberFocused)
            {
                CustomerNumber = barcode;
            }
            else if (ContainerNumberFocused)
            {
                ContainerNumber = barcode;
            }
            else if(ProductEnabled && MaterialNumberFocused)
            {
                MaterialNumber = barcode;
            }
        }

        /// <summary>
        /// Processing info is offered only for a pallet with a ContainerId.
        /// </summary>
        public void WorkInfoClicked()
        {
            if (pallet is not null && !pallet.ContainerId.Equals(string.Empty))
            {
                Navigate("mdmShowProcessingInfoView");
            }
        }

        /// <summary>
        /// Like most properties below, it raises PropertyChanged only when the value actually
        /// changes, which avoids needless view updates.
        /// </summary>
        public string PalletNoLabelText
        {
            get => palletNoLabelText;

            set
            {
                if (palletNoLabelText != value)
                {
                    palletNoLabelText = value;
                    OnPropertyChanged(nameof(PalletNoLabelText));
                }
            }
        }

        public string BarcodeLabelText
        {
            get => barcodeLabelText;

            set
            {
                if (barcodeLabelText != value)
                {
                    barcodeLabelText = value;
                    OnPropertyChanged(nameof(BarcodeLabelText));
                }
            }
        }

        /// <summary>
        /// Unlike the others, this setter raises PropertyChanged on every assignment, even when the
        /// value is the same.
        /// </summary>
        public string ScanButtonText
        {
            get => scanButtonText;

            set
            {
                scanButtonText = value;
                OnPropertyChanged(nameof(ScanButtonText));
            }
        }

        public string ChangeBarcodeButtonText
        {
            get => changeBarcodeButtonText;

            set
            {
                if (changeBarcodeButtonText != value)
                {
                    changeBarcodeButtonText = value;
                    OnPropertyChanged(nameof(ChangeBarcodeButtonText));
                }
            }
        }

        public string ContainerNumber
        {
            get => containerNumber;

            set
            {
                if (containerNumber != value)
                {
                    containerNumber = value;
                    OnPropertyChanged(nameof(ContainerNumber));
                }
            }
        }

        public string CustomerNoLabelText
        {
            get => customerNoLabelText;

            set
            {
                if (customerNoLabelText != value)
                {
                    customerNoLabelText = value;
                    OnPropertyChanged(nameof(CustomerNoLabelText));
                }
            }
        }

        public string CustomerNumber
        {
            get => customerNumber;

            set
            {
                if (customerNumber != value)
                {
                    customerNumber = value;
                    OnPropertyChanged(nameof(CustomerNumber));
                }
            }
        }

        /// <summary>
        /// Bound to the visibility of the customer fields; its value is decided in InitData.
        /// </summary>
        public bool CustomerVisible
        {
            get { return customerVisible; }
            set
            {
                if (customerVisible != value)
                {
                    customerVisible = value;
                    OnPropertyChanged(nameof(CustomerVisible));
                }
            }
        }

        /// <summary>
        /// An unchanged value returns early, so the same number does not start another lookup. A
        /// new value is announced first and then handed to FinishInputAsync with ProductNoChanged,
        /// which is not awaited here.
        /// </summary>
        public string MaterialNumber
        {
            get => materialNumber;

            set
            {
                if (materialNumber == value)
                    return;

                materialNumber = value;
                OnPropertyChanged(nameof(MaterialNumber));

                this.FinishInputAsync(value, ProductNoChanged);
            }
        }

        /// <summary>
        /// Null, empty or whitespace input is stored as "---". For example, both "" and "  " become
        /// "---", so after any assignment the getter never returns a blank.
        /// </summary>
        public string ProductDescription
        {
            get => productDescription;

            set
            {
                string newValue = string.IsNullOrWhiteSpace(value) ? "---" : value;
                if (productDescription != newValue)
                {
                    productDescription = newValue;
                    OnPropertyChanged(nameof(ProductDescription));
                }
            }
        }

        public string MaxCylinderQuantity
        {
            get => maxCylinderQuantity;

            set
            {
                if (maxCylinderQuantity != value)
                {
                    maxCylinderQuantity = value;
                    OnPropertyChanged(nameof(MaxCylinderQuantity));
                }
            }
        }

        public string MaxQtyBottlesLabelText
        {
            get => maxQtyBottlesLabelText;

            set
            {
                if (maxQtyBottlesLabelText != value)
                {
                    maxQtyBottlesLabelText = value;
                    OnPropertyChanged(nameof(MaxQtyBottlesLabelText));
                }
            }
        }

        public string MessageButtonText
        {
            get => messageButtonText;

            set
            {
                if (messageButtonText != value)
                {
                    messageButtonText = value;
                    OnPropertyChanged(nameof(MessageButtonText));
                }
            }
        }

        public string OkButtonText
        {
            get => okButtonText;

            set
            {
                if (okButtonText != value)
                {
                    okButtonText = value;
                    OnPropertyChanged(nameof(OkButtonText));
                }
            }
        }

        public string OriginCode
        {
            get => originCode;

            set
            {
                if (originCode != value)
                {
                    originCode = value;
                    OnPropertyChanged(nameof(OriginCode));
                }
            }
        }

        public string Barcode
        {
            get => barcode;

            set
            {
                if (barcode != value)
                {
                    barcode = value;
                    OnPropertyChanged(nameof(Barcode));
                }
            }
        }

        public string OriginCodeLabelText
        {
            get => originCodeLabelText;

            set
            {
                if (originCodeLabelText != value)
                {
                    originCodeLabelText = value;
                    OnPropertyChanged(nameof(OriginCodeLabelText));
                }
            }
        }

        /// <summary>
        /// Set in InitData from the screen configuration entry for the origin code.
        /// </summary>
        public bool OriginCodeVisible
        {
            get { return originCodeVisible; }
            set
            {
                if (originCodeVisible != value)
                {
                    originCodeVisible = value;
                    OnPropertyChanged(nameof(OriginCodeVisible));
                }
            }
        }

        public string ProductDescriptionLabelText
        {
            get => productDescriptionLabelText;

            set
            {
                if (productDescriptionLabelText != value)
                {
                    productDescriptionLabelText = value;
                    OnPropertyChanged(nameof(ProductDescriptionLabelText));
                }
            }
        }

        /// <summary>
        /// Decides whether the material number can be edited, and also gates scans into that field
        /// in BarcodeScanned.
        /// </summary>
        public bool ProductEnabled
        {
            get => productEnabled;

            set
            {
                if (productEnabled != value)
                {
                    productEnabled = value;
                    OnPropertyChanged(nameof(ProductEnabled));
                }
            }
        }

        public string ProductNoLabelText
        {
            get => productNoLabelText;

            set
            {
                if (productNoLabelText != value)
                {
                    productNoLabelText = value;
                    OnPropertyChanged(nameof(ProductNoLabelText));
                }
            }
        }

        public string WorkInfoButtonText
        {
            get => workInfoButtonText;

            set
            {
                if (workInfoButtonText != value)
                {
                    workInfoButtonText = value;
                    OnPropertyChanged(nameof(WorkInfoButtonText));
                }
            }
        }

        /// <summary>
        /// Expected to mirror the view's focus; BarcodeScanned reads it to route scanned values.
        /// </summary>
        public bool CustomerNumberFocused
        {
            get => customerNumberFocused;

            set
            {
                if (customerNumberFocused != value)
                {
                    customerNumberFocused = value;
                    OnPropertyChanged(nameof(CustomerNumberFocused));
                }
            }
        }

        public bool ContainerNumberFocused
        {
            get => containerNumberFocused;

            set
            {
                if (containerNumberFocused != value)
                {
                    containerNumberFocused = value;
                    OnPropertyChanged(nameof(ContainerNumberFocused));
                }
            }
        }

        public bool MaterialNumberFocused
        {
            get => materialNumberFocused;

            set
            {
                if (materialNumberFocused != value)
                {
                    materialNumberFocused = value;
                    OnPropertyChanged(nameof(MaterialNumberFocused));
                }
            }
        }
    }
}
