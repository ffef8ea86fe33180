/*
 * Backs the masterdata maintenance screen for a generic container, taken from
 * session.ScannedGenericContainer. Initialization first applies a pending barcode change when
 * session.Barcode differs from the container's barcode, then copies the container into bindable
 * properties. The user edits material, container, origin and customer numbers by typing or by
 * scanning into the focused field. OK copies the fields back, validates, saves, can book a goods
 * receipt and can map a temporary container. The genericContainer field is the state these steps
 * share, and Navigate unlocks it when the user leaves the three mdm views.
 */
using System;
using PellaLix.Action.Abstract;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Validating.Validators;
using Autofac;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.BO;
using System.Threading.Tasks;
using PellaLix.Data.Objects;
using Vallalor.Babel.Workflow.Command;
using PellaLix.Workflow;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.Workflow.Operation;

namespace PellaLix.Action
{
    /// <summary>
    /// Localized label texts are loaded in Perform, and the editable values are loaded in InitData
    /// on each initialization.
    /// </summary>
    public class MdmInputGenericDataAction : AContainerAction
    {
        #region fields

        /// <summary>
        /// Container being edited, replaced by session.ScannedGenericContainer on every InitData.
        /// It is null before the first initialization, and CheckGenericContainer and ProductChanged
        /// use it without a check, so they rely on InitData having set it.
        /// </summary>
        private GenericContainer genericContainer;

        /// <summary>
        /// The three focus flags only decide which field a scanned barcode is written to in
        /// BarcodeScanned.
        /// </summary>
        private bool containerNumberFocused;

        private bool customerNumberFocused;

        private bool materialNumberFocused;
        
        private string workInfoButtonText;

        private string productNoLabelText;

        private string productLabelText;

        private bool productEnabled;

        private bool originCodeVisible;

        private string originCodeLabelText;

        private string originCode;

        private string okButtonText;

        private string messageButtonText;
        
        private string materialNumber;

        private bool customerVisible;

        private string customerNumberLabelText;

        private string customerNumber;

        private string containerNumbLabelText;

        private string containerNumb;

        private string changeBarcodeButtonText;

        private string barcodeNoLabelText;

        private string barcode;

        private string productDescription;

        private string scanButtonText;

        protected override bool EnableScanning => true;
        #endregion

        /// <summary>
        /// The constructor passes both arguments to the base, with hardwareType first, and does
        /// nothing else.
        /// </summary>
        [InjectAttribute]
        public MdmInputGenericDataAction(ActionConfig actionConfig, Vallalor.Babel.Interface.IHardwareType hardwareType)
            : base(hardwareType, actionConfig)
        {
        }

        /// <summary>
        /// The lock is kept only for the three listed mdm views. Navigating anywhere else unlocks
        /// the container first, including mdmContainerMessagesView and mdmShowProcessingInfoView,
        /// which the message and work info buttons open.
        /// </summary>
        public override void Navigate(string nextView)
        {
            if (nextView != "mdmScanContainerView" && nextView != "mdmChangeBarcodeView" && nextView != "mdmInputGenericDataView")
            {
                // An empty ContainerId marks a container that has not been saved yet, and such a
                // container is never unlocked. SetActionTitle uses the same test to choose its
                // title.
                if (genericContainer != null && !genericContainer.ContainerId.Equals(string.Empty))
                {
                    sessionService.UnlockContainer(genericContainer);
                }
            }
            // Base navigation runs in every case, after any unlock.
            base.Navigate(nextView);
        }

        /// <summary>
        /// Sets the action title and fills every button and label text from manager. No container
        /// data is read here.
        /// </summary>
        public override void Perform()
        {
            // InitData sets this flag to false when there is no container, and
            // PerformTasksOnInitializationAsync sets it back to true.
            requiresTasksOnInitialization = true;
            SetActionTitle();
            NavigationFormTitle = manager.GetString("MASTERDATA_MAINTENANCE");
            OkButtonText = manager.GetString("OK");
            ChangeBarcodeButtonText = manager.GetString("CHANGEBARCODE");
            BarcodeNoLabelText = manager.GetString("BARCODE");
            ProductLabelText = manager.GetString("PRODUCT");
            ProductNoLabelText = manager.GetString("PRODUCTNR");
            ContainerNumbLabelText = manager.GetString("OWNERNR");
            OriginCodeLabelText = manager.GetString("ORIGINCODE");
            CustomerNumberLabelText = manager.GetString("CUSTOMERNUMBER");
            MessageButtonText = manager.GetString("MESSAGE_BUTTON");
            WorkInfoButtonText = manager.GetString("WORKINFO");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
        }

        /// <summary>
        /// A container with an empty ContainerId gets the create title. Any other case, including a
        /// null container, gets the maintain title.
        /// </summary>
        private void SetActionTitle()
        {
            GenericContainer scannedGenericContainer = session.ScannedGenericContainer;
            if (scannedGenericContainer != null && scannedGenericContainer.ContainerId.Equals(string.Empty))
            {
                NavigationActionText = manager.GetString("CREATE_GENERIC");
            }
            else
            {
                NavigationActionText = manager.GetString("MAINTAIN_GENERIC");
            }
        }

        /// <summary>
        /// genericContainer still holds the value from the previous InitData, so on the first
        /// initialization it is null and the barcode step is skipped. Example: the container
        /// barcode is "A" and session.Barcode is "B", so ChangeBarcode runs with "B". If it throws
        /// BarcodeChangeFailedException, the container, the session and the Barcode property all go
        /// back to "A".
        /// </summary>
        protected override async Task TasksOnInitialization()
        {
            if (genericContainer != null && !genericContainer.Barcode.Equals(session.Barcode))
            {
                // Kept so the barcode can be restored if the change fails.
                string tempBarcode = genericContainer.Barcode;
                try
                {
                    ((IWorkflowController)new WorkflowController(
                        new ChangeBarcode(new ChangeBarcodeOperation(manager, session, sessionService, dialog, log), genericContainer,
                            session.Barcode))).Process(false);
                }
                catch (BarcodeChangeFailedException)
                {
                    // The chained assignment writes the old barcode to all three places at once.
                    genericContainer.Barcode = session.Barcode = Barcode = tempBarcode;
                }
                catch (Exception e)
                {
                    // Any other failure only shows an error dialog and waits for it synchronously.
                    // InitData still runs afterwards.
                    dialog.QueueDialog(IDialogService.DialogType.Error, null, $"unexpected excepion occurs: {e.Message}").GetAwaiter().GetResult();
                }
            }
            // Reloads the container from the session, so the screen shows the state after the
            // barcode change.
            InitData();
            // The method contains no real asynchronous work and completes synchronously.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Whatever value requiresTasksOnInitialization had during the base run, it is true
        /// afterwards.
        /// </summary>
        protected override async Task PerformTasksOnInitializationAsync()
        {
            await base.PerformTasksOnInitializationAsync();
            requiresTasksOnInitialization = true;
        }

        private void InitData()
        {
            // The container is re-read from the session on every initialization, not cached across
            // screens.
            genericContainer = session.ScannedGenericContainer;
            if (genericContainer != null)
            {
                Barcode = session.Barcode;
                Product emptyProduct = genericContainer.EmptyProduct;
                ProductDescription emptyProductDescription = null;
                // The setter turns this empty string into "---", so the description shows "---"
                // when no product description is found.
                ProductDescription = string.Empty;
                // The product field is editable when CanEditProduct allows it, or unless both the
                // empty and the full product exist, have ContainerType "05" and are container
                // products. Example: EmptyProduct is null, so the field is enabled. Both products
                // are "05" container products and CanEditProduct is false, so it is disabled.
                ProductEnabled = CanEditProduct(genericContainer) || (genericContainer.EmptyProduct == null || !genericContainer.EmptyProduct.ContainerType.Equals("05") || !genericContainer.EmptyProduct.IsContainerProduct || genericContainer.FullProduct == null || !genericContainer.FullProduct.ContainerType.Equals("05") || !genericContainer.FullProduct.IsContainerProduct);
                if (emptyProduct != null)
                {
                    emptyProductDescription = emptyProduct.GetProductDescription();
                }
                if (emptyProductDescription != null)
                {
                    ProductDescription = emptyProductDescription.Description;
                }
                // Whether the origin code shows comes from the mdm screen configuration, not from
                // the container.
                OriginCodeVisible = sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.OriginCode);
                MaterialNumber = genericContainer.MatNrEmpty;
                ContainerNumb = genericContainer.ContainerNumb;
                OriginCode = genericContainer.OriginCode;
                CustomerNumber = genericContainer.CustomerNumber;
                // The default is visible, and only the condition below hides the field.
                CustomerVisible = true;
                // The customer field is hidden only for an existing, not customer-owned container
                // that has an empty product, and only when the user lacks
                // ALLOW_CONTAINER_FENVOVAN2_CUSTOM. New containers always show it.
                if (!genericContainer.IsCustomerOwned && genericContainer.EmptyProduct != null && (!genericContainer.ContainerId.Equals(string.Empty) && !session.User.ParameterActive("ALLOW_CONTAINER_FENVOVAN2_CUSTOM")))
                {
                    CustomerVisible = false;
                }
                // This sets the same session.Barcode value a second time, so it raises no extra
                // change notification.
                Barcode = session.Barcode;
            }
            else
            {
                // Without a container the screen cannot work. It shows an error, logs, stops
                // further initialization tasks and steps back in history.
                dialog.QueueDialog(IDialogService.DialogType.Error, null, manager.GetString("ERROR_UNEXPECTED")).GetAwaiter().GetResult();
                log.Debug(this, "unexpected error: session.ScannedGenericContainer is null");
                requiresTasksOnInitialization = false;
                navigator.HistoryStepBack();
            }
        }

        /// <summary>
        /// The base handling runs first. Null or empty scans end here, before any field is touched.
        /// </summary>
        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);
            if (string.IsNullOrEmpty(barcodeAsString))
                return;
            BarcodeScanned(barcodeAsString);
        }

        #region implementation

        #region PublicMethods

        /// <summary>
        /// Only the first focused field is filled, checked in this order: customer, container, then
        /// material. Material is filled only while ProductEnabled is true. Example: customer and
        /// container are both focused, so the scan goes to CustomerNumber. If nothing is focused,
        /// the scan is dropped.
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
                ContainerNumb = barcode;
            }
            else if (ProductEnabled && MaterialNumberFocused)
            {
                // Setting MaterialNumber also starts the product lookup through its setter.
                MaterialNumber = barcode;
            }
        }

        /// <summary>
        /// Runs under the spinner. It ends on the same screen when validation fails, the save fails
        /// or a GotoMdmException is thrown.
        /// </summary>
        public async void OkClicked()
        {
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                try
                {
                    if (await CheckGenericContainer())
                    {
                        // A temporary barcode must be replaced first, so the flow goes to the
                        // change barcode view without saving.
                        if (session.BarcodeFormatter.IsBarcodeTemporary(genericContainer))
                        {
                            Navigate("mdmChangeBarcodeView");
                        }
                        else
                        {
                            if (genericContainer.PropertyChanged)
                            {
                                // Captured before SaveContainer. Only a container without a
                                // ContainerId that has BookSapGoodsReceipt set is booked.
                                bool booking = genericContainer.ContainerId.Equals(string.Empty) && genericContainer.BookSapGoodsReceipt;
                                if (sessionService.SaveContainer(genericContainer))
                                {
                                    // Cleared only after a successful save, so pressing OK again
                                    // without edits does not save again.
                                    genericContainer.PropertyChanged = false;
                                    if (booking)
                                    {
                                        // A failed booking is only logged at debug level. The save
                                        // stands and the flow continues.
                                        try
                                        {
                                            ((IWorkflowController)new WorkflowController(new ContainerMdmBookSapGoodsReceipt(new ContainerMdmBookSapGoodsReceiptOperation(sessionService), genericContainer))).Process();
                                        }
                                        catch
                                        {
                                            log.Debug(this, "Exception during SAP MDM GI booking");
                                        }
                                    }
                                }
                                else
                                {
                                    // When the save fails, no template is set and the screen stays
                                    // open.
                                    return;
                                }
                            }
                            // Set whether or not anything was saved.
                            session.TemplateContainer = genericContainer;
                            if (session.ScannedTemporaryContainer != null)
                            {
                                // The text is filled with the temporary container's barcode first
                                // and the scanned container's barcode second.
                                string dialogText = string.Format(manager.GetString("DIALOG_MAP_TEMPORARY_CONTAINER"), session.ScannedTemporaryContainer.Barcode, session.ScannedContainer.Barcode);
                                dialog.QueueDialog(IDialogService.DialogType.Question, IDialogService.DialogButtons.YesNo, session.ScannedTemporaryContainer.Barcode, dialogText, new Func<Task>[]
                                {
                                    async () =>
                                    {
                                        // The Yes answer maps the temporary container onto the
                                        // scanned container. An ActionAbortedException keeps the
                                        // user here, and success leads to the change barcode view.
                                        IWorkflowController workflowController = new WorkflowController(new MapContainer(new MapContainerOperation(session, sessionService), session.ScannedTemporaryContainer, session.ScannedContainer));
                                        try
                                        {
                                            workflowController.Process(false);
                                        }
                                        catch (ActionAbortedException)
                                        {
                                            return;
                                        }
                                        Navigate("mdmChangeBarcodeView");
                                        await Task.CompletedTask;
                                    },
                                    async () =>
                                    {
                                        // The No answer skips the mapping and only navigates back.
                                        NavigateBack();
                                        await Task.CompletedTask;
                                        return;
                                    }
                                }).GetAwaiter().GetResult();
                            }
                            else
                            {
                                NavigateBack();
                            }
                        }
                    }
                }
                catch (GotoMdmException)
                {
                }
            });
        }

        /// <summary>
        /// Unlike OkClicked, this runs on a pool thread without a spinner and does not save. It
        /// validates and then opens the change barcode view. A GotoMdmException is logged as an
        /// error instead of being swallowed.
        /// </summary>
        public async void ChangeBarcodeClicked()
        {
            await Task.Run(async () =>
            {
                try
                {
                    if (await CheckGenericContainer())
                    {
                        Navigate("mdmChangeBarcodeView");
                    }
                }
                catch (GotoMdmException e)
                {
                    log.Error(this, "ChangeBarcodeClicked", e);
                }
            });
        }
        #endregion

        #region EventHandler

        /// <summary>
        /// Callback given to FinishInputAsync by the MaterialNumber setter. The lookup uses the
        /// current MaterialNumber property, and the argument only serves for the null check. An
        /// unknown number gives the description "---" and sets EmptyProduct to null.
        /// </summary>
        private Task ProductChanged(string materialNumber)
        {
            if (materialNumber == null)
            {
                return Task.CompletedTask;
            }
            string text = string.Empty;
            Product product = sessionService.GetProduct(MaterialNumber);
            if (product != null)
            {
                ProductDescription productDescription = product.GetProductDescription();
                if (productDescription != null)
                {
                    text = productDescription.Description;
                }
            }
            ProductDescription = text;
            // The container's empty product follows every lookup, including a failed one that sets
            // it to null.
            genericContainer.EmptyProduct = product;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Copies the screen values into the container, then validates them for
        /// MasterdataMaintenance. It returns true when there are no errors, and otherwise returns
        /// whatever ErrorsHandled decides.
        /// </summary>
        private async Task<bool> CheckGenericContainer()
        {
            ProductUtil.Instance.FindProductMapping(MaterialNumber, genericContainer);
            // ContainerNumb must not be null here. The value is stored in upper case, so "ab12" is
            // saved as "AB12".
            genericContainer.ContainerNumb = ContainerNumb.ToUpper();
            genericContainer.OriginCode = OriginCode;
            genericContainer.Barcode = Barcode;
            genericContainer.CustomerNumber = CustomerNumber;
            ResetTempBCFlag(genericContainer);
            IValidator validator = ValidatorFactory.instance.GetValidator(genericContainer);
            validator.Validate(Vallalor.Babel.Transaction.Transactions.MasterdataMaintenance);
            if (validator.HasErrors)
            {
                // The error context is the scanned deliverable, or this action when there is none.
                if (!(await ErrorsHandled(session.ScannedDeliverable ?? ((object)this), validator.Errors, Vallalor.Babel.Transaction.Transactions.MasterdataMaintenance, genericContainer)))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Only an already saved container has messages to maintain. Because this target is not one
        /// of the three mdm views, Navigate unlocks the container first.
        /// </summary>
        public async void MaintainMessageClicked()
        {
            await Task.Run(delegate
            {
                if (genericContainer != null && !genericContainer.ContainerId.Equals(string.Empty))
                {
                    Navigate("mdmContainerMessagesView");
                }
            });
        }
        /// <summary>
        /// Runs under the spinner. An aborted search leaves CustomerNumber unchanged. Otherwise
        /// CustomerNumber takes session.FoundCustomerNumber, which the search workflow leaves in
        /// the session.
        /// </summary>
        public async void SearchCustomerClicked()
        {
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                try
                {
                    SearchCustomer searchCustomer = new SearchCustomer(new SearchCustomerOperation(manager, dialog, session, sessionService), CustomerNumber, "WE");
                    ((IWorkflowController)new WorkflowController(searchCustomer)).Process();
                }
                catch (ActionAbortedException)
                {
                    return;
                }
                CustomerNumber = session.FoundCustomerNumber;
                await Task.CompletedTask;
            });
        }

        /// <summary>
        /// Like the message button, this works only for a saved container and unlocks it on
        /// navigation.
        /// </summary>
        public async void WorkInfoClicked()
        {
            await Task.Run(delegate
            {
                if (genericContainer != null && !genericContainer.ContainerId.Equals(string.Empty))
                {
                    Navigate("mdmShowProcessingInfoView");
                }
            });
        }
        #endregion

        #region properties
        /*Focus-Properties*/

        public bool ContainerNumberFocused
        {
            get => containerNumberFocused;
            // The focus setters raise PropertyChanged on every set, even when the value does not
            // change, unlike the other properties below.
            set
            {
                containerNumberFocused = value;
                OnPropertyChanged("ContainerNumberFocused");
            }
        }

        public bool CustomerNumberFocused
        {
            get => customerNumberFocused;
            set
            {
                customerNumberFocused = value;
                OnPropertyChanged("CustomerNumberFocused");
            }
        }

        public bool MaterialNumberFocused
        {
            get => materialNumberFocused;
            set
            {
                materialNumberFocused = value;
                OnPropertyChanged("MaterialNumberFocused");
            }
        }

        public string WorkInfoButtonText
        {
            get => workInfoButtonText;

            // This and the remaining text and value properties raise PropertyChanged only when the
            // new value differs from the stored one.
            set
            {
                if (workInfoButtonText != value)
                {
                    workInfoButtonText = value;
                    OnPropertyChanged("WorkInfoButtonText");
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
                    OnPropertyChanged("ProductNoLabelText");
                }
            }
        }

        public string ProductLabelText
        {
            get => productLabelText;

            set
            {
                if (productLabelText != value)
                {
                    productLabelText = value;
                    OnPropertyChanged("ProductLabelText");
                }
            }
        }

        public bool ProductEnabled
        {
            get => productEnabled;

            set
            {
                if (productEnabled != value)
                {
                    productEnabled = value;
                    OnPropertyChanged("ProductEnabled");
                }
            }
        }

        public bool OriginCodeVisible
        {
            get => originCodeVisible;

            set
            {
                if (originCodeVisible != value)
                {
                    originCodeVisible = value;
                    OnPropertyChanged("OriginCodeVisible");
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
                    OnPropertyChanged("OriginCodeLabelText");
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
                    OnPropertyChanged("OriginCode");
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
                    OnPropertyChanged("OkButtonText");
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
                    OnPropertyChanged("MessageButtonText");
                }
            }
        }

        public string MaterialNumber
        {
            get => materialNumber;

            set
            {
                if (materialNumber != value)
                {
                    materialNumber = value;
                    OnPropertyChanged("MaterialNumber");
                    // Each real change also passes the new value to FinishInputAsync with
                    // ProductChanged, which refreshes the description and EmptyProduct. The call
                    // is not awaited here.
                    this.FinishInputAsync(value, ProductChanged, 1);
                }
            }
        }

        public bool CustomerVisible
        {
            get => customerVisible;

            set
            {
                if (customerVisible != value)
                {
                    customerVisible = value;
                    OnPropertyChanged("CustomerVisible");
                }
            }
        }

        public string CustomerNumberLabelText
        {
            get => customerNumberLabelText;

            set
            {
                if (customerNumberLabelText != value)
                {
                    customerNumberLabelText = value;
                    OnPropertyChanged("CustomerNumberLabelText");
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
                    OnPropertyChanged("CustomerNumber");
                }
            }
        }

        public string ContainerNumbLabelText
        {
            get => containerNumbLabelText;

            set
            {
                if (containerNumbLabelText != value)
                {
                    containerNumbLabelText = value;
                    OnPropertyChanged("ContainerNumbLabelText");
                }
            }
        }

        public string ContainerNumb
        {
            get => containerNumb;

            set
            {
                if (containerNumb != value)
                {
                    containerNumb = value;
                    OnPropertyChanged("ContainerNumb");
                }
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
                    OnPropertyChanged("ChangeBarcodeButtonText");
                }
            }
        }

        public string BarcodeNoLabelText
        {
            get => barcodeNoLabelText;

            set
            {
                if (barcodeNoLabelText != value)
                {
                    barcodeNoLabelText = value;
                    OnPropertyChanged("BarcodeNoLabelText");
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
                    OnPropertyChanged("Barcode");
                }
            }
        }

        public string ProductDescription
        {
            get => productDescription;

            set
            {
                // Null, empty or blank input is stored as "---", so the description is never blank
                // after a set. Example: "  " becomes "---", while "Pallet" is stored unchanged.
                string value2 = (string.IsNullOrWhiteSpace(value) ? "---" : value);
                if (productDescription != value2)
                {
                    productDescription = value2;
                    OnPropertyChanged("ProductDescription");
                }
            }
        }

        public string ScanButtonText
        {
            get => scanButtonText;

            set
            {
                if (scanButtonText != value)
                {
                    scanButtonText = value;
                    OnPropertyChanged("ScanButtonText");
                }
            }
        }

        #endregion
    }
}
