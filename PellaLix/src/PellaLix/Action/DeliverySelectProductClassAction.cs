/*
 * Drives the delivery screen where the user picks a container class, a customer-owned flag and a
 * product number, and resolves them to a tracked product stored in session.SelectedProduct.
 * Perform sets the texts and restores earlier search parameters, and TasksOnInitialization then
 * resets the controls and evaluates any product already in the session on the main thread. Class
 * buttons, the customer checkbox, and typed or scanned numbers all lead to ProductChanged, which
 * looks up the product, swaps it for its full or empty counterpart through the session's
 * ProductMapper, and enables OK only when class, ownership and tracking match. OkClicked falls
 * back to an unknown product when nothing valid was matched, runs the callback received in
 * OnNavigatedTo and steps back, while the search button opens a search view with a registered
 * callback that refreshes the product number. ContainerClassPicker pairs a ContainerClass with its
 * localized name for the class picker.
 */
using Autofac;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using static BabelGlobalInterface.Interface.IDialogService;

namespace PellaLix.Action
{
    /// <summary>
    /// containerType, validProductSelected and session.SelectedProduct are the state shared by
    /// ProductChanged, OkClicked and SearchButtonClicked; the view-model properties at the bottom
    /// raise change notifications for the bound page.
    /// </summary>
    public class DeliverySelectProductClassAction : Abstract.AContainerAction, INavigationAware
    {
        /// <summary>
        /// Set true only by ProductChanged when a product passes the ownership, type and tracking
        /// checks; SetComponentVisibility clears it. OkClicked builds an unknown product when it is
        /// false.
        /// </summary>
        private bool validProductSelected;
        /// <summary>
        /// A 0 or 1 flag swapped atomically by OkClicked, so a second OK, for example a scan
        /// arriving while the first OK is still running, returns at once instead of navigating
        /// twice.
        /// </summary>
        private int isOkRunning;
        private readonly IUIDispatcherService uIDispatcher;
        private readonly ICallbackRegistry callback;
        /// <summary>
        /// Action received through OnNavigatedTo under the callbackId parameter; OkClicked invokes
        /// it, if present, before stepping back.
        /// </summary>
        private System.Action? updatePage;
        /// <summary>
        /// Scanning is on for this action; each scan reaches OnBarcodeScanned below.
        /// </summary>
        protected override bool EnableScanning => true;

        [Inject]
        public DeliverySelectProductClassAction(Data.Objects.ActionConfig actionConfig, IHardwareType hardwareType, IUIDispatcherService uIDispatcher, ICallbackRegistry callback) : base(hardwareType, actionConfig)
        {
            this.uIDispatcher = uIDispatcher;
            this.callback = callback;
            requiresTasksOnInitialization = true;
        }

        public override void Perform()
        {
            if (session.BabelIsOnline)
            {
                NavigationFormTitle = manager.GetString("ONLINEDELIVERY");
            }
            else
            {
                NavigationFormTitle = manager.GetString("OFFLINEDELIVERY");
            }

            Description = string.Empty;

            Barcode = session.Barcode;
            OkButtonText = manager.GetString("OK");
            CancelButtonText = manager.GetString("END");
            BottleLabelText = manager.GetString("CYLINDER");
            BundleLabelText = manager.GetString("BUNDLE");
            IceBoxLabelText = manager.GetString("ICEBIN");
            PalletLabelText = manager.GetString("PALLET");
            BatchNumberLabelText = manager.GetString("MANUFBATCH");
            GenericContainerLabelText = manager.GetString("GENERIC_CONTAINER");
            CustomerPropertyLabelText = manager.GetString("LABEL_CUSTOMER_PRODUCT");
            BarcodeLabelText = manager.GetString("BARCODE");
            SearchButtonText = manager.GetString("SEARCH");
            ProductNoLabelText = manager.GetString("PRODUCTNR");
            ContainerTypeLabel = manager.GetString("CONTAINER_TYPE");
            BatchVisible = false;
            ValuationVisible = false;
            ProductNumberVisible = true;
            // Pallet and generic classes are offered only when a full container is not needed,
            // that is, outside the two claim transactions.
            PalletGenericVisible = !NeedsFull;
            // An already selected product keeps its number in the field; otherwise the field
            // starts empty.
            if (session.SelectedProduct == null)
            {
                ProductNumber = string.Empty;
            }
            // When stored search parameters exist, the class and customer flag are restored from
            // them; otherwise the picker defaults to Cylinder, matching the "01" default of
            // containerType.
            if (session.ActualProductSearchParameter != null)
            {
                SetProductSearchParameter(session.ActualProductSearchParameter);
            }
            else
            {
                SelectProductClass = new ContainerClassPicker(manager) { Id = ContainerClass.Cylinder };
                CustomerPropertyIsChecked = false;
            }
        }

        protected override async Task TasksOnInitialization()
        {
            // Both steps set bound properties, so they run on the main thread.
            // SetComponentVisibility comes first because it resets OK, batch, description and
            // validity, which InitData and ProductChanged then set again.
            await uIDispatcher.BeginInvokeOnMainThreadAsync(() =>
            {
                SetComponentVisibility();
                InitData();
                return Task.CompletedTask;
            });
            await base.TasksOnInitialization();
        }

        /// <summary>
        /// Copies the session product's number into the field and shows either the batch or the
        /// valuation input; batch-managed wins when a product is both. The ProductChanged call at
        /// the end evaluates the current input after the picker has been rebuilt.
        /// </summary>
        protected void InitData()
        {
            if (session.SelectedProduct != null)
            {
                ProductNumber = session.SelectedProduct.ProductNumber;
                BatchNumber = string.Empty;
                InhouseChecked = true;
                if (session.SelectedProduct.IsBatchManaged)
                {
                    BatchVisible = true;
                }
                else if (session.SelectedProduct.IsSplitValuation)
                {
                    ValuationVisible = true;
                }
                else
                {
                    ValuationVisible = false;
                    BatchVisible = false;
                }
            }
            else
            {
                ProductNumber = string.Empty;
            }

            // Rebuilds the class list with every ContainerClass value and keeps the current class selected.
            InitPickerBasedOnParameters();
            ProductChanged();
        }

        /// <summary>
        /// Restores picker, container type and customer flag from a stored search. Pallet or
        /// generic parameters can't be shown while PalletGenericVisible is false, so they fall back
        /// to Cylinder and return before MapContainerType2ButtonClick, leaving containerType
        /// unchanged.
        /// </summary>
        private void SetProductSearchParameter(ProductSearchParameter searchParameter)
        {
            ContainerClass containerClass = ContainerType2ContainerClass(searchParameter.ContainerType);
            if (containerClass.Equals(ContainerClass.Pallet) || containerClass.Equals(ContainerClass.Generic))
            {
                if (PalletGenericVisible == false)
                {
                    SelectProductClass = new ContainerClassPicker(manager) { Id = ContainerClass.Cylinder };
                    CustomerPropertyIsChecked = searchParameter.CustomerOwned;
                    return;
                }
            }
            ContainerClassPicker picker = new ContainerClassPicker(manager) { Id = containerClass };
            SelectProductClass = picker;
            SelectProductClass = picker;
            // Runs the matching button handler so containerType follows the picker and the product
            // is evaluated again.
            MapContainerType2ButtonClick();
            CustomerPropertyIsChecked = searchParameter.CustomerOwned;
        }

        /// <summary>
        /// Replays the button press that belongs to the picker's class; a class outside the five
        /// cases changes nothing.
        /// </summary>
        public void MapContainerType2ButtonClick()
        {
            switch (SelectProductClass.Id)
            {
                case ContainerClass.Bundle:
                    BundleButtonActivated();
                    break;
                case ContainerClass.Cylinder:
                    BottleButtonActivated();
                    break;
                case ContainerClass.Generic:
                    GenericButtonActivated();
                    break;
                case ContainerClass.IceBin:
                    IceBoxButtonActivated();
                    break;
                case ContainerClass.Pallet:
                    PalletButtonActivated();
                    break;
            }
        }

        /// <summary>
        /// Runs on the main thread through the search callback and copies the product chosen in the
        /// search view into ProductNumber; a null selection leaves the field as it is.
        /// </summary>
        public void SetProductProductAfterSearch()
        {
            Product? product = session.SelectedProduct;
            if (product != null)
            {
                ProductNumber = product.ProductNumber;
            }
        }

        /// <summary>
        /// Maps the two-digit container type codes used by containerType and ProductSearchParameter
        /// to classes; for example "03" gives Pallet, and any unknown code gives Cylinder.
        /// </summary>
        private ContainerClass ContainerType2ContainerClass(string containerType)
        {
            switch (containerType)
            {
                case "02":
                    return ContainerClass.Bundle;
                case "01":
                    return ContainerClass.Cylinder;
                case "05":
                    return ContainerClass.Generic;
                case "04":
                    return ContainerClass.IceBin;
                case "03":
                    return ContainerClass.Pallet;
                default:
                    return ContainerClass.Cylinder;
            }
        }

        /// <summary>
        /// Each class button stores its type code in containerType, the same codes
        /// ContainerType2ContainerClass reads, and re-evaluates the product, because ProductChanged
        /// only accepts a product whose ContainerType equals that code.
        /// </summary>
        public void BottleButtonActivated()
        {
            containerType = "01";
            ProductChanged();
        }

        public void BundleButtonActivated()
        {
            containerType = "02";
            ProductChanged();
        }

        protected void PalletButtonActivated()
        {
            containerType = "03";
            ProductChanged();
        }

        public void IceBoxButtonActivated()
        {
            containerType = "04";
            ProductChanged();
        }

        public void GenericButtonActivated()
        {
            containerType = "05";
            ProductChanged();
        }

        /// <summary>
        /// The customer-owned flag is part of the match in ProductChanged, so toggling it
        /// re-evaluates the product.
        /// </summary>
        public void PropertyOfCustomerClicked()
        {
            ProductChanged();
        }

        /// <summary>
        /// Runs under the dialog spinner and does nothing unless OkEnabled. With the batch input
        /// shown and blank it asks for a batch and stays. Otherwise it keeps a validated product or
        /// replaces it with an unknown product built from containerType and the customer flag,
        /// stays if that gives null, then stores the batch, notifies the caller and steps back.
        /// </summary>
        public async void OkClicked(string productNumber)
        {
            // Exchange returns the old value: the first caller sees 0 and proceeds, and any caller
            // arriving before the finally block resets the flag sees 1 and leaves.
            if (Interlocked.Exchange(ref isOkRunning, 1) == 1)
            {
                return;
            }

            try
            {
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    if (OkEnabled)
                    {
                        if (BatchVisible && BatchNumber.Trim().Equals(string.Empty))
                        {
                            await dialog.QueueDialog(DialogType.OkOnly, null, manager.GetString("ENTER_BATCH"));
                        }
                        else
                        {
                            if (!validProductSelected)
                            {
                                session.SelectedProduct = Product.GetUnknownProduct(session, sessionService, manager, containerType, CustomerPropertyIsChecked);

                                if (session.SelectedProduct == null)
                                {
                                    // This return only leaves the spinner lambda; the finally
                                    // block still clears the flag.
                                    return;
                                }
                            }
                            session.BatchNumber = BatchNumber;
                            // The caller's callback and the empty-containers refresh both run
                            // before HistoryStepBack, so they already see the new
                            // session.SelectedProduct and session.BatchNumber.
                            updatePage?.Invoke();
                            SetUpdateActionOnBackNavigation();
                            navigator.HistoryStepBack();
                        }
                    }
                });
            }
            finally
            {
                Interlocked.Exchange(ref isOkRunning, 0);
            }
        }

        /// <summary>
        /// Resolves DeliveryEmptyContainersAction from the application container and asks it to
        /// update when it is navigated back to. Any exception, including a failed resolution, is
        /// swallowed so that OK still navigates back.
        /// </summary>
        private static void SetUpdateActionOnBackNavigation()
        {
            try
            {
                DeliveryEmptyContainersAction? ma = DIRegistration.Container.Resolve<DeliveryEmptyContainersAction>();
                ma?.UpdateOnBackNavigation();
            }
            catch (Exception)
            {
                // If there's no resolution available
            }
        }

        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);
            // Empty scans are ignored. Otherwise the scan acts as a typed product number followed
            // by an OK press; OkClicked still requires OkEnabled, which ProductChanged sets.
            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }
            ProductNumber = barcodeAsString;
            OkClicked(barcodeAsString);
        }


        public override async Task<bool> CancelClicked()
        {
            // Clears the selection so no product is carried back, then returns false through an
            // already completed task.
            session.SelectedProduct = null;
            TaskCompletionSource<bool> task = new TaskCompletionSource<bool>();
            task.TrySetResult(false);
            return await task.Task;
        }

        public void SearchButtonClicked()
        {
            // The third argument is true only when a full container is needed and the type is not
            // "04", the IceBin code. Perform reads this parameter back through
            // SetProductSearchParameter.
            session.ActualProductSearchParameter = new ProductSearchParameter(containerType, CustomerPropertyIsChecked, NeedsFull && containerType.Equals("04") == false);
            NavigateToDeliverySearchProduct();
        }

        private async void NavigateToDeliverySearchProduct()
        {

            // The registry holds only a weak reference to this action, so the callback does not
            // keep it alive; if the action has been collected, the callback does nothing.
            var weakThis = new WeakReference<DeliverySelectProductClassAction>(this);
            string id = callback.Register(() =>
            {
                if (!weakThis.TryGetTarget(out DeliverySelectProductClassAction self))
                {
                    return;
                }

                self.RefreshProductAsync();
            });

            // The search view receives the registration id as callbackId, and the registered
            // callback then refreshes ProductNumber from session.SelectedProduct.
            await navigator.Call("deliverySearchProductView", new Dictionary<string, object>
            {
                ["callbackId"] = id
            });
        }

        /// <summary>
        /// Marshals the update onto the main thread because it sets bound properties; the returned
        /// task completes without waiting for that dispatch.
        /// </summary>
        private async Task RefreshProductAsync()
        {
            uIDispatcher.BeginInvokeOnMainThread(() =>
            {
                SetProductProductAfterSearch();
            });
            await Task.CompletedTask;
        }

        /// <summary>
        /// Resolves the typed number to a product and decides whether OK is enabled. Every early
        /// exit sets Description to the dash that marks no usable product.
        /// </summary>
        public void ProductChanged()
        {
            if (session.User == null || string.IsNullOrWhiteSpace(ProductNumber))
            {
                Description = "--";
                return;
            }

            Product? product = sessionService.GetProduct(ProductNumber);

            if (product == null)
            {
                // An unknown number clears the selection and resets OK, batch, valuation and
                // validProductSelected through SetComponentVisibility.
                session.SelectedProduct = null;
                SetComponentVisibility();
                Description = "--";
                return;
            }

            Product? corresponding = GetCorrespondingOrSelf(product);
            // During a claim, a configurable product that is not an ice bin may go on without a
            // counterpart.
            bool okToGetEmpty = NeedsFull && product.IsConfigurable && product.IsIceBin == false;

            // Delivery - Full container needs corresponding empty to be ok to proceed
            if (corresponding == null && okToGetEmpty == false)
            {
                // The product is still stored in the session, but OkEnabled and
                // validProductSelected are not changed here.
                session.SelectedProduct = product;
                Description = "--";
                return;
            }

            // Precedence reads as (NeedsFull != IsFull) || IsIceBin. Example: outside a claim
            // NeedsFull is false, so scanning a full product F that maps to empty E selects E,
            // while scanning E itself selects E. Ice bins take corresponding, which
            // GetCorrespondingOrSelf returns as the product itself.
            Product? selectedProduct = NeedsFull != product.IsFull || product.IsIceBin ? corresponding : product;
            session.SelectedProduct = selectedProduct;
            // Reached for example in a claim with a configurable empty product that has no full
            // counterpart: okToGetEmpty lets it past the check above, but the counterpart chosen
            // here is null.
            if (selectedProduct == null)
            {
                Description = "--";
                return;
            }

            // OK is enabled only when ownership, container type code and tracking all match; when
            // they don't, Description, OkEnabled and validProductSelected keep their earlier
            // values.
            if (selectedProduct.IsCustomerOwned == CustomerPropertyIsChecked &&
                containerType.Equals(selectedProduct.ContainerType) &&
                selectedProduct.IsTracked == true)
            {
                // Shows the selected product's number in the field, for example E after scanning
                // F; the setter then passes the new number on to FinishInputAsync.
                if (!string.Equals(ProductNumber, selectedProduct.ProductNumber, StringComparison.Ordinal))
                {
                    ProductNumber = selectedProduct.ProductNumber;
                }
                Description = selectedProduct.GetProductDescription().Description;
                OkEnabled = true;
                validProductSelected = true;

                // Need to ask for batch?
                if (NeedsFull)
                {
                    // Batch input takes precedence over valuation; OkClicked then refuses to leave
                    // while the batch is blank.
                    if (selectedProduct.IsBatchManaged == true)
                    {
                        BatchVisible = true;
                        return;
                    }
                    if (selectedProduct.IsSplitValuation)
                    {
                        ValuationVisible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Pallets and ice bins are their own counterpart. Other products are mapped full to empty
        /// or empty to full through session.ProductMapper, which must be set; an empty mapping or a
        /// failed lookup gives null.
        /// </summary>
        private Product? GetCorrespondingOrSelf(Product product)
        {
            if (product.IsPallet || product.IsIceBin)
            {
                return product;
            }

            ProductMapper productMapper = session.ProductMapper!;

            string correspondingProduct = product.IsFull ? productMapper.GetEmpty(product.ProductNumber) : productMapper.GetFull(product.ProductNumber);

            if (!string.IsNullOrEmpty(correspondingProduct))
            {
                return sessionService.GetProduct(correspondingProduct);
            }

            return null;
        }

        /// <summary>
        /// Resets description, batch, OK, valuation and validity before a new evaluation;
        /// session.User must be set.
        /// </summary>
        private void SetComponentVisibility()
        {
            Description = string.Empty;
            BatchNumber = string.Empty;
            OkEnabled = false;
            BatchVisible = false;
            ValuationVisible = false;
            validProductSelected = false;

            // Check parameter for input container article number
            if (session.User!.ParameterActive("SEPARATE_UNKNOWN_CONTAINER") && !NeedsFull)
            {
                // With SEPARATE_UNKNOWN_CONTAINER active outside a claim, the number field is
                // hidden and OK is enabled at once, so OK with validProductSelected false stores
                // an unknown product of the chosen class.
                ProductNumberVisible = false;
                OkEnabled = true;
            }
        }

        // Check whether the user is doing an input or an output. We need this in order to decide, whether the user
        // may select an empty or a full container.
        // true  => Output - we need a full container
        // false => Input - we need an empty container
        private bool NeedsFull
        {
            get
            {
                // Requires session.Transaction to be set; every transaction other than the two
                // claims counts as input.
                return (session.Transaction!.Transaction == Vallalor.Babel.Transaction.Transactions.OnlineDeliveryClaim ||
                        session.Transaction!.Transaction == Vallalor.Babel.Transaction.Transactions.OfflineDeliveryClaim);
            }
        }

        private void InitPickerBasedOnParameters()
        {
            // The class is read before Clear so it can be selected again among the new entries;
            // with no spinner collection the selection becomes null.
            ContainerClass? currentClass = SelectProductClass?.Id;
            SelectProductClassSpinner?.Clear();
            // Values come in the enum's declared value order. The current class stays selected;
            // otherwise the first one becomes the default selection.
            foreach (var enumValue in Enum.GetValues(typeof(ContainerClass)))
            {
                SelectProductClassSpinner?.Add(new ContainerClassPicker(manager) { Id = (ContainerClass)enumValue });
            }
            SelectProductClass = SelectProductClassSpinner?.FirstOrDefault(p => p.Id == currentClass) ?? SelectProductClassSpinner?.FirstOrDefault();
        }

        #region ViewModel
        private string barcode;
        public string Barcode
        {
            get { return barcode; }
            set { barcode = value; OnPropertyChanged(nameof(Barcode)); }
        }
        private string barcodeLabelText;
        public string BarcodeLabelText
        {
            get { return barcodeLabelText; }
            set
            {
                barcodeLabelText = value;
                OnPropertyChanged(nameof(BarcodeLabelText));
            }
        }
        private string batchNumber;
        public string BatchNumber
        {
            get { return batchNumber; }
            set { batchNumber = value; OnPropertyChanged(nameof(BatchNumber)); }
        }

        private string batchNumberLabelText;
        public string BatchNumberLabelText
        {
            get { return batchNumberLabelText; }
            set
            {
                batchNumberLabelText = value;
                OnPropertyChanged(nameof(BatchNumberLabelText));
            }
        }
        private bool batchVisible;
        public bool BatchVisible
        {
            get { return batchVisible; }
            set { batchVisible = value; OnPropertyChanged(nameof(BatchVisible)); }
        }
        private string bottleLabelText;
        public string BottleLabelText
        {
            get { return bottleLabelText; }
            set
            {
                bottleLabelText = value;
                OnPropertyChanged(nameof(BottleLabelText));
            }
        }
        private string bundleLabelText;
        public string BundleLabelText
        {
            get { return bundleLabelText; }
            set
            {
                bundleLabelText = value;
                OnPropertyChanged(nameof(BundleLabelText));
            }
        }
        private string? cancelButtonText;
        public string? CancelButtonText
        {
            get { return cancelButtonText; }
            set
            {
                cancelButtonText = value;
                OnPropertyChanged(nameof(CancelButtonText));
            }
        }
        /// <summary>
        /// Current container type code; "01" maps to Cylinder, the same default Perform gives the
        /// picker. The class buttons change it, and SearchButtonClicked and OkClicked pass it on.
        /// </summary>
        private string containerType = "01";

        private string containerTypeLabel;
        public string ContainerTypeLabel
        {
            get { return containerTypeLabel; }
            set
            {
                containerTypeLabel = value;
                OnPropertyChanged(nameof(ContainerTypeLabel));
            }
        }
        private bool customerPropertyIsChecked;
        public bool CustomerPropertyIsChecked
        {
            get { return customerPropertyIsChecked; }
            set { customerPropertyIsChecked = value; OnPropertyChanged(nameof(CustomerPropertyIsChecked)); }
        }
        private string customerPropertyLabelText;
        public string CustomerPropertyLabelText
        {
            get { return customerPropertyLabelText; }
            set
            {
                customerPropertyLabelText = value;
                OnPropertyChanged(nameof(CustomerPropertyLabelText));
            }
        }
        private string description;
        public string Description
        {
            get { return description; }
            set { description = value; OnPropertyChanged(nameof(Description)); }
        }
        private string genericContainerLabelText;
        public string GenericContainerLabelText
        {
            get { return genericContainerLabelText; }
            set
            {
                genericContainerLabelText = value;
                OnPropertyChanged(nameof(GenericContainerLabelText));
            }
        }
        private string iceBoxLabelText;
        public string IceBoxLabelText
        {
            get { return iceBoxLabelText; }
            set
            {
                iceBoxLabelText = value;
                OnPropertyChanged(nameof(IceBoxLabelText));
            }
        }
        private bool inhouseChecked;
        public bool InhouseChecked
        {
            get { return inhouseChecked; }
            set { inhouseChecked = value; OnPropertyChanged(nameof(InhouseChecked)); }
        }
        private string okButtonText;
        public string OkButtonText
        {
            get { return okButtonText; }
            set
            {
                okButtonText = value;
                OnPropertyChanged(nameof(OkButtonText));
            }
        }
        private bool okEnabled;
        public bool OkEnabled
        {
            get { return okEnabled; }
            set { okEnabled = value; OnPropertyChanged(nameof(OkEnabled)); }
        }
        private bool palletGenericVisible;
        public bool PalletGenericVisible
        {
            get { return palletGenericVisible; }
            set
            {
                palletGenericVisible = value; OnPropertyChanged(nameof(PalletGenericVisible));
            }
        }
        private string palletLabelText;
        public string PalletLabelText
        {
            get { return palletLabelText; }
            set
            {
                palletLabelText = value;
                OnPropertyChanged(nameof(PalletLabelText));
            }
        }
        private string productNoLabelText;
        public string ProductNoLabelText
        {
            get { return productNoLabelText; }
            set
            {
                productNoLabelText = value;
                OnPropertyChanged(nameof(ProductNoLabelText));
            }
        }
        private string productNumber;

        public string ProductNumber
        {
            get
            {
                return productNumber;
            }
            set
            {
                // Only a real change goes on: the value is mirrored into the barcode field and
                // handed to FinishInputAsync with HandleProductNumberChanged as its handler.
                if (productNumber != value)
                {
                    productNumber = value;
                    SetProperty(ref barcode, value);
                    FinishInputAsync(value, HandleProductNumberChanged, 1);
                }
            }
        }

        /// <summary>
        /// Evaluates the product for a non-null number and skips null values.
        /// </summary>
        private Task HandleProductNumberChanged(string productNumber)
        {
            if (productNumber != null)
            {
                ProductChanged();
            }

            return Task.CompletedTask;
        }

        private bool productNumberVisible;
        public bool ProductNumberVisible
        {
            get { return productNumberVisible; }
            set
            {
                productNumberVisible = value;
                OnPropertyChanged(nameof(ProductNumberVisible));
            }
        }
        private string searchButtonText;
        public string? SearchButtonText
        {
            get { return searchButtonText; }
            set
            {
                searchButtonText = value;
                OnPropertyChanged(nameof(SearchButtonText));
            }
        }
        private bool valuationVisible;
        public bool ValuationVisible
        {
            get { return valuationVisible; }
            set { valuationVisible = value; OnPropertyChanged(nameof(ValuationVisible)); }
        }
        private ContainerClassPicker selectProductClass;
        private ObservableCollection<ContainerClassPicker> selectProductClassSpinner = new ObservableCollection<ContainerClassPicker>();

        public ContainerClassPicker? SelectProductClass
        {
            get
            {
                return selectProductClass;
            }
            set
            {
                selectProductClass = value;
                OnPropertyChanged(nameof(SelectProductClass));
            }
        }
        public ObservableCollection<ContainerClassPicker>? SelectProductClassSpinner
        {
            get
            {
                return selectProductClassSpinner;
            }
            set
            {
                // Raises change notification only when a different collection instance is
                // assigned.
                if (selectProductClassSpinner != value)
                {
                    selectProductClassSpinner = value;
                    OnPropertyChanged(nameof(SelectProductClassSpinner));
                }
            }
        }
        #endregion

        /// <summary>
        /// Takes the callbackId passed by the navigating page and, when the registry yields an
        /// action for it, keeps that action in updatePage for OkClicked.
        /// </summary>
        public void OnNavigatedTo(IDictionary<string, object> parameters)
        {
            if (parameters.TryGetValue("callbackId", out object? value) &&
                value is string callbackId &&
                callback.TryConsume(callbackId, out var action))
            {
                updatePage = action;
            }
        }
    }
    /// <summary>
    /// Entry of the class picker. Name is set only through the Id setter, so it stays null until Id
    /// is assigned; the resource manager comes in through the constructor, so an object initializer
    /// setting Id already has it.
    /// </summary>
    public class ContainerClassPicker
    {
        private readonly IBabelResourceManager resourceManager;
        private ContainerClass id;

        public ContainerClass Id
        {
            get { return id; }
            set
            {
                id = value;
                string containerTypename;
                switch (id)
                {
                    case ContainerClass.Cylinder:
                        containerTypename = resourceManager.GetString("CYLINDER");
                        break;
                    case ContainerClass.Bundle:
                        containerTypename = resourceManager.GetString("BUNDLE");
                        break;
                    case ContainerClass.IceBin:
                        containerTypename = resourceManager.GetString("ICEBIN");
                        break;
                    case ContainerClass.Pallet:
                        containerTypename = resourceManager.GetString("PALLET");
                        break;
                    case ContainerClass.Generic:
                        containerTypename = resourceManager.GetString("GENERIC_CONTAINER");
                        break;
                    default:
                        // Values outside the five handled classes get an empty name.
                        containerTypename = string.Empty;
                        break;
                }
                Name = containerTypename;
            }
        }
        public string Name { get; private set; }

        public ContainerClassPicker(IBabelResourceManager resourceManager)
        {
            this.resourceManager = resourceManager;
        }
    }
}
