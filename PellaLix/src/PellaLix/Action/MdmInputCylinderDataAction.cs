/*
 * Runs a master-data screen for one scanned cylinder. The cylinder is loaded into bindable text,
 * picker and visibility properties, the user edits them or fills them by scanning, and OK writes
 * them back, validates the cylinder and saves it. TasksOnInitialization reads
 * session.ScannedCylinder and may first move that cylinder onto session.Barcode. It then calls
 * InitData, which builds the picker lists and, on the main thread, publishes them and calls
 * ApplyCylinderData to fill the fields. Perform only sets localized header, label and button texts
 * from manager. Numeric fields live as current-culture strings: SetValidDecimal formats them on
 * load, and GetValidDecimal or GetValidInteger parses them on save, where blank or unparsable text
 * becomes -1 or 0 and values over a cap throw MaxValueException.
 */
using System.Collections.ObjectModel;
using PellaLix.Action.Abstract;
using PellaLix.Data;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Util;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Interface;

namespace PellaLix.Action
{
    public class MdmInputCylinderDataAction : AContainerAction
    {
        /// <summary>
        /// Returning true opts this screen into scanning; each scan reaches the OnBarcodeScanned
        /// override further down.
        /// </summary>
        protected override bool EnableScanning => true;

        // Bindable Properties - Labels
        private Cylinder? cylinder;
        /// <summary>
        /// Backing fields for localized label texts; Perform fills all of them from manager, and
        /// each has a setter that raises OnPropertyChanged.
        /// </summary>
        private string? barcodeNoLabelText;
        private string? stampedForLabelText;
        private string? productLabelText;
        private string? productNoLabelText;
        private string? textOnCylLabelText;
        private string? containerNumberLabelText;
        private string? manufacturerLabelText;
        private string? manufCylNumberLabelText;
        private string? workingPressureLabelText;
        private string? waterCapaLabelText;
        private string? weightLabelText;
        private string? actualTareLabelText;
        private string? manufacturerDateLabelText;
        private string? testDateLabelText;
        private string? completeTareLabelText;
        private string? testPressureLabelText;
        private string? certifNumberLabelText;
        private string? manufBatchLabelText;
        private string? originCodeLabelText;
        private string? customerNoLabelText;
        private string? valveSerNumberLabelText;
        private string? porousMassLabelText;
        private string? searchCustomerButtonText;
        private string? okButtonText;
        private string? testIntervalLabelText;

        // Bindable Properties - Visibility
        private string productDescription = string.Empty;
        /// <summary>
        /// Stands in for the product description whenever ProductDescription is set to null or
        /// empty, so the field never shows blank.
        /// </summary>
        private const string placeholder = "---";
        /// <summary>
        /// Starts true because SetConfigurableVisibility consults configuration only while this is
        /// true; once it turns false, that method never turns it back on.
        /// </summary>
        private bool customerNumberVisible = true;
        /// <summary>
        /// Recomputed by SetProductEditableBasedOnConditions; BarcodeScanned writes an unfocused
        /// scan into MaterialNumber only while this is true.
        /// </summary>
        private bool productEnabled = true;
        /// <summary>
        /// Initialized to a non-null value because OkClicked and the setter compare NextImpDate
        /// directly.
        /// </summary>
        private string nextImpDate = string.Empty;

        // Attributes
        private string? barcode;
        /// <summary>
        /// Product number as typed or scanned; OkClicked compares it with cylinder.MatNrEmpty to
        /// decide whether the product mapping is rebuilt.
        /// </summary>
        private string? materialNumber;
        private string? containerNumber;
        private string? manufCylNr;
        /// <summary>
        /// From here the numeric values are held as text in the current culture; they are produced
        /// by SetValidDecimal on load and parsed back by GetValidDecimal on save.
        /// </summary>
        private string? workingPressure;
        private string? testPressure;
        private string? waterCapa;
        private string? weight;
        private string? actualTare;
        private string? completeTare;
        private string? manufDate;
        private string? certifNumber;
        private string? manufBatch;
        private string? originCode;
        private string? customerNumber;
        private string? valveSerNumber;
        /// <summary>
        /// Loaded through StringUtil.CutLeadingZeros and saved as an integer string, capped at 999
        /// by GetValidInteger.
        /// </summary>
        private string? testInterval;
        private bool manufCylNumberVisible;
        private bool textOnCylVisible;
        /// <summary>
        /// Selected porous mass; on load it falls back to the session entry stored under the
        /// string.Empty key when the cylinder's code is not in the map.
        /// </summary>
        private PorousMass? porousMass;
        /// <summary>
        /// Flag set of the optional extra-data fields; each Is...Visible property below tests one
        /// flag of it.
        /// </summary>
        private VisibleExtraData visibleExtraDatas;
        private bool valveSerNumberVisible;
        /// <summary>
        /// Holds the picker's "code name" text; OkClicked writes only the part before the first
        /// space back to cylinder.StampedFor.
        /// </summary>
        private string? stampedForPickerSelectedItem;
        private string? textOnCylPickerSelectedItem;
        /// <summary>
        /// Same convention as the stamped-for picker: GetManufacturerId keeps only the text before
        /// the first space as the manufacturer id.
        /// </summary>
        private string? manufacturerNamePickerSelectedItem;
        /// <summary>
        /// InitData uses it to move collection replacement and field loading onto the main thread.
        /// </summary>
        private IUIDispatcherService? uIDispatcherService;
        /// <summary>
        /// Flag set of the visible metric fields, read by the IsWorkingPressureVisible group of
        /// properties.
        /// </summary>
        private VisibleMetric visibleMetrics;

        // Bindable Properties - Buttons
        private string? scanButtonText;
        /// <summary>
        /// The four focus flags route a scanned barcode into a specific field; BarcodeScanned
        /// checks them in the order they are declared here.
        /// </summary>
        private bool customerNumberFocused;
        private bool certifNumberFocused;
        private bool containerNumberFocused;
        private bool valveSerNumberFocused;

        /// <summary>
        /// Gets its dependencies by injection and sets requiresTasksOnInitialization so the
        /// initialization work in TasksOnInitialization is requested.
        /// </summary>
        [Inject]
        public MdmInputCylinderDataAction(ActionConfig actionConfig, IHardwareType hardwareType,
            IUIDispatcherService uIDispatcherService) : base(hardwareType, actionConfig)
        {
            // The pickers start as empty collections, so bindings have something to show until
            // InitData replaces them.
            StampedForPickerItems = [];
            ManufacturerNamePickerItems = [];
            TextOnCylPickerItems = [];
            PorousMassCodePickerItems = [];
            this.uIDispatcherService = uIDispatcherService;
            requiresTasksOnInitialization = true;
        }

        /// <summary>
        /// Sets texts only. The header reads the cylinder field, so it reflects whichever cylinder
        /// was last loaded into this action.
        /// </summary>
        public override void Perform()
        {
            // Header Labels
            NavigationFormTitle = manager.GetString("MASTERDATA_MAINTENANCE");
            // An empty ContainerId selects the create text. A null cylinder falls through to the
            // else branch and gets the masterdata input text.
            if (cylinder != null && cylinder.ContainerId.Equals(string.Empty))
                NavigationActionText = manager.GetString("CREATE_CYLINDER");
            else
                NavigationActionText = manager.GetString("MODHEAD_MASTERDATA_INPUT");

            // Button Texts
            ScanButtonText = manager.GetString("SCAN_CONTAINER");

            // Container Data
            BarcodeNoLabelText = manager.GetString("BARCODE");
            StampedForLabelText = manager.GetString("STAMPEDFOR");

            ProductLabelText = manager.GetString("PRODUCT");

            ProductNoLabelText = manager.GetString("PRODUCTNR");
            // The TextOnCyl field is labelled with the OWNER text and the container number with
            // OWNERNR.
            TextOnCylLabelText = manager.GetString("OWNER");
            ContainerNumberLabelText = manager.GetString("OWNERNR");
            ManufacturerLabelText = manager.GetString("MANUFACTURER");
            ManufCylNumberLabelText = manager.GetString("MANUFACTURERNR");
            WorkingPressureLabelText = manager.GetString("WORKINGPRESSURE");
            WaterCapaLabelText = manager.GetString("CAPACITY");
            WeightLabelText = manager.GetString("WEIGHT");
            ActualTareLabelText = manager.GetString("TARA1");
            ManufacturerDateLabelText = manager.GetString("MANUFDATE");
            TestDateLabelText = manager.GetString("TESTDATE");
            CompleteTareLabelText = manager.GetString("COMPLETETARE");
            TestPressureLabelText = manager.GetString("TESTPRESSURE");
            CertifNumberLabelText = manager.GetString("CERTICATENUMBER");
            ManufBatchLabelText = manager.GetString("MANUFBATCH");
            OriginCodeLabelText = manager.GetString("ORIGINCODE");
            CustomerNoLabelText = manager.GetString("CUSTOMERNUMBER");
            ValveSerNumberLabelText = manager.GetString("VALVESERNUMBER");
            PorousMassLabelText = manager.GetString("POROUS_MASS");
            SearchCustomerButtonText = manager.GetString("SEARCH");
            TestIntervalLabelText = manager.GetString("TEST_INTERVAL");
            OkButtonText = manager.GetString("OK");
        }

        /// <summary>
        /// Loads the scanned cylinder. If its barcode differs from session.Barcode, a ChangeBarcode
        /// command runs before InitData fills the screen.
        /// </summary>
        protected override async Task TasksOnInitialization()
        {
            cylinder = session.ScannedCylinder;

            // A null cylinder skips the rename. InitData still runs, and ApplyCylinderData then
            // reports the error and steps back.
            if (cylinder != null && !cylinder.Barcode.Equals(session.Barcode))
            {
                // Remember old barcode of scanned cylinder
                string oldBarcode = cylinder.Barcode;
                // oldBarcode, captured above, is what the BarcodeChangeFailedException handler
                // writes back into session.Barcode, the Barcode property and the cylinder.
                try
                {
                    // Try to change old barcode of cylinder to new barcode of temporary container
                    ChangeBarcode changeBarcode = new ChangeBarcode(
                        new ChangeBarcodeOperation(manager, session, sessionService, dialog, log), 
                        cylinder, session.Barcode);
                    // The command runs synchronously through a WorkflowController. On success the
                    // cylinder's PropertyChanged flag is cleared, so the rename alone does not
                    // trigger the save that OkClicked gates on that flag.
                    IWorkflowController workflowController = new WorkflowController(changeBarcode);
                    workflowController.Process(false);

                    // Show old barcode instead of new barcode in Summary
                    cylinder.PropertyChanged = false;
                }
                catch (BarcodeChangeFailedException)
                {
                    // Rollback to old barcode on error
                    session.Barcode = Barcode = cylinder.Barcode = oldBarcode;
                }
                catch (Exception barcodeError)
                {
                    // Any other failure only queues an error dialog; the barcodes are not rolled
                    // back, and loading continues with InitData.
                    await dialog.QueueDialog(IDialogService.DialogType.ERROR, null, $"unexpected excepion occurs: {barcodeError.Message}");
                }
            }

            InitData();
        }

        /// <summary>
        /// Builds the picker source lists on the calling thread, then hands one delegate to the
        /// main thread. That delegate publishes the lists and then applies the cylinder data, so
        /// ApplyCylinderData always sees the new collections.
        /// </summary>
        protected void InitData()
        {
            // Each company becomes "code name", for example code 1000 with name North gives "1000
            // North". One " " entry is appended as the blank choice; its part before the space is
            // empty.
            List<string> stampedFor = session.Companies
                 .Select(c => c.CompanyCode + " " + c.CompanyName)
                 .ToList()
                 .Append(" ")
                 .ToList();
            // No blank entry is added to the owner list; ApplyCylinderData appends the cylinder's
            // own TextOnCyl so its current value is selectable.
            List<string> owners = session.TextOnCyls
                 .Select(t => t.Description)
                 .ToList();
            // An empty string is appended as the blank manufacturer choice.
            List<string> manufNames = sessionService.GetManufacturerIdNames()
                 .Append(string.Empty)
                 .ToList();
            // Porous mass codes come straight from the session map's values, in the map's
            // enumeration order.
            List<PorousMass> porousCodes = session.PorousMassCodes.Values.ToList();

            // Everything touching bound collections and properties runs inside this delegate on
            // the main thread.
            uIDispatcherService!.BeginInvokeOnMainThread(() =>
            {
                StampedForPickerItems = new ObservableCollection<string>(stampedFor);
                TextOnCylPickerItems = new ObservableCollection<string>(owners);
                ManufacturerNamePickerItems = new ObservableCollection<string>(manufNames);
                PorousMassCodePickerItems = new ObservableCollection<PorousMass>(porousCodes);

                // The pickers are auto-properties with private setters that raise nothing
                // themselves, so replacing the collections needs these explicit notifications.
                OnPropertyChanged(nameof(StampedForPickerItems));
                OnPropertyChanged(nameof(TextOnCylPickerItems));
                OnPropertyChanged(nameof(ManufacturerNamePickerItems));
                OnPropertyChanged(nameof(PorousMassCodePickerItems));

                // Runs only after the new items exist, so the selected items set there can match
                // entries in the lists.
                ApplyCylinderData();
            });
        }

        /// <summary>
        /// Copies the cylinder into the bindable properties inside one batch, then derives product
        /// editability and visibility from the loaded values.
        /// </summary>
        private void ApplyCylinderData()
        {
            // Re-read from the session because this runs later, on the main thread.
            cylinder = session.ScannedCylinder;
            if (cylinder == null)
            {
                // The error dialog is queued without waiting, and navigation steps back at once,
                // so nothing is loaded.
                dialog.QueueDialog(IDialogService.DialogType.ERROR, null, manager.GetString("ERROR_UNEXPECTED"));
                navigator!.HistoryStepBack();
                return;
            }

            // Paired with EndBatch in the finally block, so the batch is closed even when a lookup
            // or the porous-mass fallback throws.
            BeginBatch();
            try
            {
                Barcode = session.Barcode;
                // Setting MaterialNumber also hands the value to FinishInputAsync with
                // ProductNumberChanged, so description and valve serial visibility are recomputed
                // for it.
                MaterialNumber = cylinder.MatNrEmpty;
                // A missing product or description gives an empty string, which the
                // ProductDescription setter shows as the placeholder.
                ProductDescription = cylinder.EmptyProduct?.GetProductDescription()?.Description ?? string.Empty;
                // Appends the cylinder's value without checking for an existing or empty entry, so
                // the selection on the next line always has a matching item.
                TextOnCylPickerItems.Add(cylinder.TextOnCyl);
                TextOnCylPickerSelectedItem = cylinder.TextOnCyl;
                ContainerNumber = cylinder.ContainerNumb;
                ManufacturerNamePickerSelectedItem = sessionService.GetManufacturerIDName(cylinder.ManufacturerId);
                ManufCylNr = cylinder.ManufCylNr;
                // SetValidDecimal turns 0 and -1 into an empty field. For example, 200 shows as
                // "200", and -1 (stored for a blank on the last save) shows as "".
                WorkingPressure = SetValidDecimal(cylinder.WorkingPressure);
                TestPressure = SetValidDecimal(cylinder.TestPressure);
                WaterCapa = SetValidDecimal(cylinder.WaterCapa);
                Weight = SetValidDecimal(cylinder.Weight);
                ActualTare = SetValidDecimal(cylinder.ActualTare);
                CompleteTare = SetValidDecimal(cylinder.CompleteTare);
                // The date setters only act when the value differs, and then schedule a conversion
                // three seconds later.
                NextImpDate = cylinder.NextImpDate;
                ManufDate = cylinder.ManufDate;
                // Built in the same "code name" form as the InitData list so the picker can match
                // it.
                StampedForPickerSelectedItem = cylinder.StampedFor + " " + sessionService.GetCompanyName(cylinder.StampedFor);
                CertifNumber = cylinder.CertifNumber;
                ManufBatch = cylinder.ManufBatch;
                OriginCode = cylinder.OriginCode;
                CustomerNumber = cylinder.CustomerNumber;
                ValveSerNumber = cylinder.ValveSerNumber;
                TestInterval = StringUtil.CutLeadingZeros(cylinder.TestInterval);
                // Uses the cylinder's code if the session knows it, otherwise the session entry
                // keyed by string.Empty.
                PorousMassCodePickerSelectedItem = session.PorousMassCodes.TryGetValue(cylinder.PorousMassa, out PorousMass? porousMass)
                    ? porousMass
                    : session.PorousMassCodes[string.Empty];
            }
            finally
            {
                EndBatch();
            }

            // These run after the batch because they read the values just loaded, including
            // ValveSerNumber.
            SetProductEditableBasedOnConditions();
            SetConfigurableVisibility();
            SetValveSerNumberVisibility(cylinder.FullProduct);
        }

        /// <summary>
        /// Editing of the product is locked only when CanEditProduct is false, both the empty and
        /// the full product exist, both have ContainerType "01", and both are container products;
        /// in any other case the field is enabled.
        /// </summary>
        private void SetProductEditableBasedOnConditions()
        {
            ProductEnabled = CanEditProduct(cylinder) || cylinder.EmptyProduct == null ||
                             !cylinder.EmptyProduct.ContainerType.Equals("01") ||
                             !cylinder.EmptyProduct.IsContainerProduct || cylinder.FullProduct == null ||
                             !cylinder.FullProduct.ContainerType.Equals("01") ||
                             !cylinder.FullProduct.IsContainerProduct;
        }

        /// <summary>
        /// Reads screen configuration into the customer, manufacturer cylinder number and
        /// text-on-cylinder flags, and into the two flag sets.
        /// </summary>
        private void SetConfigurableVisibility()
        {
            if (CustomerNumberVisible)
                CustomerNumberVisible = sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.CustomerNumber);

            ManufCylNumberVisible = sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.ManufCylNumber);
            TextOnCylVisible = sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.TextOnCyl);

            // Set Visibility for Extra Data Section
            VisibleExtraData visibleExtraData = VisibleExtraData.TestDate;
            // The extra-data set starts with TestDate alone, so the test date shows regardless of
            // configuration; each configured field below adds its flag.
            if (sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.ManufDate))
            {
                visibleExtraData |= VisibleExtraData.ManufaturerDate;
            }
            if (sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.CertifNumber))
            {
                visibleExtraData |= VisibleExtraData.CertifNumber;
            }
            if (sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.ManufBatch))
            {
                visibleExtraData |= VisibleExtraData.ManufacturerBatch;
            }
            if (sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.OriginCode))
            {
                visibleExtraData |= VisibleExtraData.OriginCode;
            }
            // This flag drives IsValveSerNumberVisible only. ValveSerNumberVisible is computed
            // separately in SetValveSerNumberVisibility.
            if (sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.Valvesernumber))
            {
                visibleExtraData |= VisibleExtraData.ValveSerNumber;
            }
            if (sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.PorousMass))
            {
                visibleExtraData |= VisibleExtraData.PorousMass;
            }
            // always visible for now
            visibleExtraData |= VisibleExtraData.TestInterval;
            // TestInterval is OR-ed in unconditionally just above. Assigning the property raises
            // the derived Is...Visible notifications only when the set actually changed.
            VisibleExtraDatas = visibleExtraData;

            // Set Visibility for Metrics Section
            VisibleMetric visibleMetric = 0;
            // Metrics start from no flags, so a metric appears only when its configuration entry
            // is visible.
            if (sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.WorkingPressure))
            {
                visibleMetric |= VisibleMetric.WorkingPressure;
            }
            if (sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.WaterCapa))
            {
                visibleMetric |= VisibleMetric.WaterCapa;
            }
            if (sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.Weight))
            {
                visibleMetric |= VisibleMetric.Weight;
            }
            if (sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.ActualTare))
            {
                visibleMetric |= VisibleMetric.ActualTare;
            }
            if (sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.TestPressure))
            {
                visibleMetric |= VisibleMetric.TestPressure;
            }
            if (sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.CompleteTare))
            {
                visibleMetric |= VisibleMetric.CompleteTare;
            }
            // As with extra data, the derived metric notifications fire only when the flag value
            // changed.
            VisibleMetrics = visibleMetric;
        }

        /// <summary>
        /// A product that is not full is first mapped to its full product through
        /// ProductMapper.GetFull and GetProduct. The field then shows if it is configured and
        /// either that full product is batch-managed or MDM_VALVE_SERIAL_ALL_PRODUCTS is active for
        /// the user. It also shows whenever a valve serial number is already entered.
        /// </summary>
        private void SetValveSerNumberVisibility(Product? product)
        {
            Product? fullProduct = product;
            if (product != null && !product.IsFull)
            {
                string fullProductNumber = session.ProductMapper.GetFull(product.ProductNumber);
                fullProduct = sessionService.GetProduct(fullProductNumber);
            }
            // Requires ValveSerNumber to be non-null, since Equals is called on it. After
            // ApplyCylinderData it holds the cylinder's value.
            ValveSerNumberVisible = (sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.Valvesernumber) &&
                                    ((fullProduct != null && fullProduct.IsBatchManaged) ||
                                     session.User.ParameterActive("MDM_VALVE_SERIAL_ALL_PRODUCTS"))) ||
                                    !ValveSerNumber.Equals(string.Empty);
        }

        /// <summary>
        /// Called by FinishInputAsync after MaterialNumber changes. A null number does nothing.
        /// </summary>
        public Task ProductNumberChanged(string? materialNumber)
        {
            if (materialNumber == null)
            {
                return Task.CompletedTask;
            }

            // An unknown number clears the description, so the placeholder shows. It also leaves
            // valve serial visibility to the configuration parameter or an existing serial number,
            // because the product passed on is null.
            Product? product = sessionService.GetProduct(materialNumber);
            if (product != null)
            {
                ProductDescription? descObject = product.GetProductDescription();
                ProductDescription = descObject?.Description ?? string.Empty;
            }
            else
            {
                ProductDescription = string.Empty;
            }

            SetValveSerNumberVisibility(product);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Fills TextOnCyl only for a customer-owned cylinder that has none. The name comes from
        /// the customer's contact found under "AG", falling back to "WE", for the customer number
        /// in internal format.
        /// </summary>
        private void SetTextOnCyl()
        {
            string convertedCustomerNumber = StringUtil.ConvertCustomerNumberToInternalFormat(cylinder!.CustomerNumber);
            if (cylinder.IsCustomerOwned && cylinder.TextOnCyl.Equals(string.Empty))
            {
                Customer? customer = sessionService.GetCustomer(cylinder.CustomerNumber, string.Empty, string.Empty);
                if (customer != null)
                {
                    CustomerContact? contact = customer.GetContact("AG", convertedCustomerNumber);
                    contact ??= customer.GetContact("WE", convertedCustomerNumber);
                    if (contact != null)
                    {
                        cylinder.TextOnCyl = contact.Name1;
                        // Marks the cylinder changed so OkClicked's save step runs even if nothing
                        // else was edited.
                        cylinder.PropertyChanged = true;
                    }
                }
            }
        }

        /// <summary>
        /// async void, so callers cannot await it. The search runs under a spinner for the current
        /// CustomerNumber with "WE".
        /// </summary>
        public async void SearchCustomerClicked()
        {
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                try
                {
                    SearchCustomerOperation searchCustomerOperation = new SearchCustomerOperation(manager, dialog, session, sessionService);
                    SearchCustomer searchCustomer = new SearchCustomer(searchCustomerOperation, CustomerNumber, "WE");
                    IWorkflowController workflowController = new WorkflowController(searchCustomer);
                    workflowController.Process();
                }
                catch (ActionAbortedException)
                {
                    // An aborted search leaves CustomerNumber unchanged.
                    return;
                }
                // Relies on the completed search having stored its result in
                // session.FoundCustomerNumber.
                CustomerNumber = session.FoundCustomerNumber!;
                await Task.CompletedTask;
            });
        }

        /// <summary>
        /// Writes the screen into the cylinder, validates it, saves it if flagged as changed, and
        /// may book a goods receipt. Then it unlocks the cylinder or keeps it as the session
        /// template, optionally maps a temporary container, and navigates. Every early return
        /// leaves navigation to the branch that returned.
        /// </summary>
        public async void OkClicked()
        {
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                try
                {
                    // Dates are set only in case of re-use and creation of new container, and are not manipulable by users
                    if (session.User.ParameterActive("MDM_AUTO_DATES4CUSTOMER") && cylinder!.ContainerId.Equals(string.Empty) && !CustomerNumber.Equals(string.Empty) && NextImpDate.Equals(string.Empty) && ManufDate.Equals(string.Empty))
                    {
                        // This runs only when MDM_AUTO_DATES4CUSTOMER is active, the cylinder has
                        // no ContainerId, a customer number is entered and both dates are empty.
                        // Then the manufacturing date becomes today and the next test date is one
                        // year later, both as short dates in the current culture.
                        ManufDate = DateTime.Now.Date.ToShortDateString();
                        NextImpDate = DateTime.Now.Date.AddYears(1).ToShortDateString();
                    }
                    // The screen dates are written back whether or not they were auto-filled.
                    cylinder!.NextImpDate = NextImpDate;
                    cylinder.ManufDate = ManufDate;

                    // Reset product mapping if product was changed (empty product was changed)
                    if (!cylinder.MatNrEmpty.Equals(MaterialNumber) || cylinder.MatNrFull.Equals(string.Empty))
                    {
                        // When the entered product differs from cylinder.MatNrEmpty, or no full
                        // number exists yet, both products are cleared and FindProductMapping
                        // rebuilds them from MaterialNumber.
                        cylinder.EmptyProduct = null;
                        cylinder.FullProduct = null;
                        ProductUtil.Instance.FindProductMapping(MaterialNumber!, cylinder);
                    }

                    // With MDM_USE_PRODUCT and an empty product, blank test pressure and weight
                    // take the product's TestPressure and BrGew before parsing; filled fields are
                    // kept.
                    if (session.User.ParameterActive("MDM_USE_PRODUCT") && cylinder.EmptyProduct != null)
                    {
                        TestPressure = string.IsNullOrEmpty(TestPressure) ? cylinder.EmptyProduct.TestPressure.ToString() : TestPressure;
                        Weight = string.IsNullOrEmpty(Weight) ? cylinder.EmptyProduct.BrGew.ToString() : Weight;
                    }

                    // From here the cylinder is overwritten field by field. A parse or cap
                    // exception partway through leaves the fields before it already changed on the
                    // cylinder.
                    cylinder.CustomerNumber = CustomerNumber;
                    cylinder.TextOnCyl = TextOnCylPickerSelectedItem!;
                    // Container number, manufacturer cylinder number and certificate number are
                    // stored upper-cased.
                    cylinder.ContainerNumb = ContainerNumber!.ToUpper();
                    string manufacturerName = ManufacturerNamePickerSelectedItem!;
                    cylinder.ManufacturerId = GetManufacturerId(manufacturerName);
                    cylinder.ManufCylNr = ManufCylNr!.ToUpper();
                    // Pressures are capped at 999.99, and capacity, weight and tares at
                    // 9999999999.999. Blank or unparsable text stores -1. For example, "1000" as
                    // working pressure throws MaxValueException, which the handler below reports.
                    cylinder.WorkingPressure = GetValidDecimal(WorkingPressure!, 999.99m);
                    cylinder.TestPressure = GetValidDecimal(TestPressure!, 999.99m);
                    cylinder.WaterCapa = GetValidDecimal(WaterCapa!, 9999999999.999m);
                    cylinder.Weight = GetValidDecimal(Weight!, 9999999999.999m);
                    cylinder.ActualTare = GetValidDecimal(ActualTare!, 9999999999.999m);
                    cylinder.CompleteTare = GetValidDecimal(CompleteTare!, 9999999999.999m);
                    // "1000 North" stores "1000", and the blank " " item stores an empty string. A
                    // null selection stores null.
                    cylinder.StampedFor = StampedForPickerSelectedItem?.Split(' ')[0];
                    cylinder.CertifNumber = CertifNumber!.ToUpper();
                    cylinder.ManufBatch = ManufBatch!;
                    cylinder.OriginCode = OriginCode!;
                    cylinder.ValveSerNumber = ValveSerNumber!;
                    // A blank or unparsable interval is stored as "0", and a value above 999
                    // throws MaxValueException.
                    cylinder.TestInterval = GetValidInteger(TestInterval!, 999).ToString();
                    try
                    {
                        // With nothing selected, the null dereference is caught and the cylinder
                        // keeps its previous porous mass code.
                        cylinder.PorousMassa = PorousMassCodePickerSelectedItem!.PorousMassId;
                    }
                    catch
                    {
                        // porous mass element maybe not visible
                    }

                    ResetTempBCFlag(cylinder);

                    // Validation runs after every field is copied, so it sees the final values.
                    IValidator cylinderValidator = GetValidatedContainerValidator();
                    if (cylinderValidator.HasErrors)
                    {
                        try
                        {
                            // ErrorsHandled gets the scanned deliverable as context, or this
                            // action when there is none. A false result or GotoMdmException ends
                            // OK without saving or navigating.
                            if (!await ErrorsHandled(session.ScannedDeliverable ?? (object)this, cylinderValidator.Errors!, Transactions.MasterdataMaintenance, cylinder))
                            {
                                return;
                            }
                        }
                        catch (GotoMdmException)
                        {
                            return;
                        }
                    }

                    // Runs after validation and after cylinder.CustomerNumber was set, so the
                    // owner text is taken from the entered customer.
                    SetTextOnCyl();

                    // A cylinder still on a temporary barcode goes to the change-barcode view
                    // before any save, and the save and navigation below do not run.
                    if (session.BarcodeFormatter!.IsBarcodeTemporary(cylinder))
                    {
                        Navigate("mdmChangeBarcodeView");
                        return;
                    }

                    // Saves only when something flagged the cylinder as changed. The new-container
                    // check is captured before SaveContainer, so it reflects the cylinder as it
                    // was before saving.
                    if (cylinder.PropertyChanged)
                    {
                        bool newContainerWithManualGi = cylinder.ContainerId.Equals(string.Empty) && cylinder.BookSapGoodsReceipt;
                        bool saved = sessionService!.SaveContainer(cylinder);
                        if (saved)
                        {
                            // The flag is cleared only after a successful save; a failed save
                            // returns below with the flag still set.
                            cylinder.PropertyChanged = false;

                            if (newContainerWithManualGi)
                            {
                                // The goods receipt is booked only for a cylinder that had no
                                // ContainerId and has BookSapGoodsReceipt set. A failure is only
                                // logged at debug level, and the save stands.
                                ContainerMdmBookSapGoodsReceiptOperation operation = new ContainerMdmBookSapGoodsReceiptOperation(sessionService!);
                                ContainerMdmBookSapGoodsReceipt command = new ContainerMdmBookSapGoodsReceipt(operation, cylinder);
                                IWorkflowController workflowController = new WorkflowController(command);
                                try
                                {
                                    workflowController.Process();
                                }
                                catch (Exception)
                                {
                                    log.Debug(this, "Exception during SAP MDM GI booking", null);
                                }
                            }
                            
                        }
                        else
                        {
                            // A failed save returns without unlocking or navigating.
                            return;
                        }
                    }
                }
                catch (FormatException error)
                {
                    // A FormatException is reported as incomplete container data: the dialog is
                    // waited on synchronously, then the error is logged.
                    dialog.QueueDialog(IDialogService.DialogType.ERROR, null, manager.GetString("ERROR_NOT_ALL_CONTAINERDATA_SPECIFIED")).GetAwaiter().GetResult();
                    log.Error(this, "MdmInputCylinderDataAction - OkClicked", error);
                    return;
                }
                catch (MaxValueException error)
                {
                    // The message shows the offending value carried by the exception, for example
                    // 1500 entered as test interval.
                    dialog.QueueDialog(IDialogService.DialogType.ERROR, null, string.Format(manager.GetString("ERROR_INVALID_VALUE"), error.Value)).GetAwaiter().GetResult();
                    return;
                }
                catch (InvalidCustomerNumberException)
                {
                    // Clears only the cylinder's customer number; the CustomerNumber field on
                    // screen keeps the entered text.
                    cylinder!.CustomerNumber = string.Empty;
                    return;
                }
                catch (Exception error)
                {
                    // Any other failure shows its message and is logged, and the screen stays
                    // open.
                    dialog.QueueDialog(IDialogService.DialogType.ERROR, null, error.Message).GetAwaiter().GetResult();
                    log.Error(this, "MdmInputCylinderDataAction - OkClicked", error);
                    return;
                }

                // With a known transaction the cylinder is unlocked. Under Transactions.Unknown it
                // is kept as session.TemplateContainer instead.
                if (session.Transaction.Transaction != Transactions.Unknown)
                {
                    sessionService.UnlockContainer(cylinder!);
                }
                else
                {
                    session.TemplateContainer = cylinder;
                }

                if (session.ScannedTemporaryContainer != null)
                {
                    // The question shows the temporary container's barcode and the scanned
                    // container's barcode.
                    string mapTempConMessage = string.Format(manager.GetString("DIALOG_MAP_TEMPORARY_CONTAINER"), session.ScannedTemporaryContainer.Barcode, session.ScannedContainer!.Barcode);
                    bool isReturn = false;
                    // The YES callback maps the containers, navigates to the change-barcode view
                    // and sets isReturn whether or not mapping was aborted. NO leaves isReturn
                    // false, so the flow reaches NavigateBack.
                    dialog.QueueDialog(
                        IDialogService.DialogType.QUESTION, IDialogService.DialogButtons.YES_NO,
                        session.ScannedTemporaryContainer.Barcode,
                        mapTempConMessage,
                        [async () =>
                            {
                                MapContainerOperation mapOperation = new MapContainerOperation(session, sessionService);
                                MapContainer mapCommand = new MapContainer(mapOperation, session.ScannedTemporaryContainer, session.ScannedContainer);
                                IWorkflowController mapWorkflow = new WorkflowController(mapCommand);
                                try
                                {
                                    mapWorkflow.Process(false);
                                }
                                catch (ActionAbortedException)
                                {
                                    isReturn = true;
                                }
                                Navigate("mdmChangeBarcodeView");
                                isReturn = true;
                                await Task.CompletedTask;
                            },
                            async () =>
                            {
                                await Task.CompletedTask;
                            }
                        ]).GetAwaiter().GetResult();
                    // isReturn is read after GetResult returns, so this relies on the chosen
                    // callback having run by then.
                    if (isReturn)
                    {
                        return;
                    }
                }
                // Reached after a successful or unneeded save, unless a mapping was accepted
                // above.
                NavigateBack();
                await Task.CompletedTask;
            });
        }

        /**
        * Check for errors
        * @return IValidator - validator holding the messages
        */
        protected virtual IValidator GetValidatedContainerValidator()
        {
            // Being virtual, it can be overridden. Here the validator comes from ValidatorFactory
            // for the current cylinder and is validated against the MasterdataMaintenance
            // transaction.
            IValidator validator = ValidatorFactory.instance.GetValidator(cylinder);
            validator.Validate(Transactions.MasterdataMaintenance);
            return validator;
        }

        private string GetManufacturerId(string name)
        {
            // Keeps the text before the first space, for example "M01 Maker" gives "M01". An empty
            // selection gives an empty id.
            return name.Split(' ')[0];
        }

        /// <summary>
        /// The base handler runs first. Every non-empty scan then replaces Barcode, even when
        /// BarcodeScanned routes it into another field.
        /// </summary>
        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);
            if (string.IsNullOrEmpty(barcodeAsString))
                return;

            Barcode = barcodeAsString;
            BarcodeScanned(barcodeAsString);
        }

        /// <summary>
        /// Routes a scan to the first focused field in a fixed order: customer number, certificate,
        /// container number, then valve serial. With no field focused and the product editable, the
        /// scan becomes the MaterialNumber; otherwise only Barcode changed.
        /// </summary>
        private void BarcodeScanned(string barcode)
        {
            if (string.IsNullOrEmpty(barcode))
                return;

            if (CustomerNumberFocused)
            {
                CustomerNumber = barcode;
                return;
            }

            if (CertifNumberFocused)
            {
                CertifNumber = barcode;
                return;
            }

            if (ContainerNumberFocused)
            {
                ContainerNumber = barcode;
                return;
            }

            if (ValveSerNumberFocused)
            {
                ValveSerNumber = barcode;
                return;
            }

            if (ProductEnabled)
            {
                MaterialNumber = barcode;
            }
        }

        /// <summary>
        /// Blank or unparsable text yields 0. The cap applies only when maxValue is positive.
        /// Parsing uses the current culture, so "abc" gives 0, "-5" gives -5, and "1000" with cap
        /// 999 throws MaxValueException.
        /// </summary>
        private int GetValidInteger(string val, int maxValue)
        {
            if (string.IsNullOrEmpty(val) || string.IsNullOrWhiteSpace(val))
            {
                return 0;
            }

            if (!int.TryParse(val, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.CurrentCulture, out int value))
            {
                return 0;
            }

            if (maxValue > 0 && value > maxValue)
            {
                throw new MaxValueException(value);
            }

            return value;
        }

        /// <summary>
        /// Blank or unparsable text yields -1, which SetValidDecimal later shows as an empty field.
        /// In a culture with a comma decimal separator, "12,5" parses to 12.5; "1000" with cap
        /// 999.99 throws MaxValueException.
        /// </summary>
        private decimal GetValidDecimal(string val, decimal maxValue)
        {
            if (string.IsNullOrEmpty(val) || string.IsNullOrWhiteSpace(val))
            {
                return -1;
            }

            if (!decimal.TryParse(val, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.CurrentCulture, out decimal value))
            {
                return -1;
            }

            if (maxValue > 0 && value > maxValue)
            {
                throw new MaxValueException(value);
            }

            return value;
        }

        /// <summary>
        /// Maps both 0 and -1 to an empty string, so a blank saved as -1 and a genuine 0 both
        /// reload as empty fields.
        /// </summary>
        protected string SetValidDecimal(decimal val)
        {
            if (val == 0m || val == -1)
                return string.Empty;

            return val.ToString(System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Delayed callback from the NextImpDate setter. Text that ConvertDate rejects is left as
        /// typed. If the result equals the current text, the setter returns early; otherwise the
        /// new value schedules one more conversion of its own.
        /// </summary>
        private Task UserInputNextTestDateToDate(string text)
        {
            try
            {
                string result = StringUtil.ConvertDate(text);
                NextImpDate = result;
            }
            catch (Exception)
            {
                // ignore wrong dates
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Same pattern for the manufacturing date: rejected text stays as typed, and a changed
        /// result schedules another delayed conversion through the setter.
        /// </summary>
        private Task UserInputManufToDate(string text)
        {
            try
            {
                string result = StringUtil.ConvertDate(text);
                ManufDate = result;
            }
            catch (Exception)
            {
                // ignore wrong dates
            }
            return Task.CompletedTask;
        }


        #region Bindable Data Properties
        /// <summary>
        /// Label and button texts store the value and raise OnPropertyChanged on every set, with no
        /// equality check.
        /// </summary>
        public string? BarcodeNoLabelText
        {
            get => barcodeNoLabelText;
            set
            {
                barcodeNoLabelText = value;
                OnPropertyChanged(nameof(BarcodeNoLabelText));
            }
        }

        public string? StampedForLabelText
        {
            get => stampedForLabelText;
            set
            {
                stampedForLabelText = value;
                OnPropertyChanged(nameof(StampedForLabelText));
            }
        }

        public string? ProductLabelText
        {
            get => productLabelText;
            set
            {
                productLabelText = value;
                OnPropertyChanged(nameof(ProductLabelText));
            }
        }

        public string? ProductNoLabelText
        {
            get => productNoLabelText;
            set
            {
                productNoLabelText = value;
                OnPropertyChanged(nameof(ProductNoLabelText));
            }
        }

        public string? TextOnCylLabelText
        {
            get => textOnCylLabelText;
            set
            {
                textOnCylLabelText = value;
                OnPropertyChanged(nameof(TextOnCylLabelText));
            }
        }

        public string? ContainerNumberLabelText
        {
            get => containerNumberLabelText;
            set
            {
                containerNumberLabelText = value;
                OnPropertyChanged(nameof(ContainerNumberLabelText));
            }
        }

        public string? ManufacturerLabelText
        {
            get => manufacturerLabelText;
            set
            {
                manufacturerLabelText = value;
                OnPropertyChanged(nameof(ManufacturerLabelText));
            }
        }

        public string? ManufCylNumberLabelText
        {
            get => manufCylNumberLabelText;
            set
            {
                manufCylNumberLabelText = value;
                OnPropertyChanged(nameof(ManufCylNumberLabelText));
            }
        }

        public string? WorkingPressureLabelText
        {
            get => workingPressureLabelText;
            set
            {
                workingPressureLabelText = value;
                OnPropertyChanged(nameof(WorkingPressureLabelText));
            }
        }

        public string? WaterCapaLabelText
        {
            get => waterCapaLabelText;
            set
            {
                waterCapaLabelText = value;
                OnPropertyChanged(nameof(WaterCapaLabelText));
            }
        }

        public string? WeightLabelText
        {
            get => weightLabelText;
            set
            {
                weightLabelText = value;
                OnPropertyChanged(nameof(WeightLabelText));
            }
        }

        public string? ActualTareLabelText
        {
            get => actualTareLabelText;
            set
            {
                actualTareLabelText = value;
                OnPropertyChanged(nameof(ActualTareLabelText));
            }
        }

        public string? ManufacturerDateLabelText
        {
            get => manufacturerDateLabelText;
            set
            {
                manufacturerDateLabelText = value;
                OnPropertyChanged(nameof(ManufacturerDateLabelText));
            }
        }

        public string? TestDateLabelText
        {
            get => testDateLabelText;
            set
            {
                testDateLabelText = value;
                OnPropertyChanged(nameof(TestDateLabelText));
            }
        }

        public string? CompleteTareLabelText
        {
            get => completeTareLabelText;
            set
            {
                completeTareLabelText = value;
                OnPropertyChanged(nameof(CompleteTareLabelText));
            }
        }

        public string? TestPressureLabelText
        {
            get => testPressureLabelText;
            set
            {
                testPressureLabelText = value;
                OnPropertyChanged(nameof(TestPressureLabelText));
            }
        }

        public string? CertifNumberLabelText
        {
            get => certifNumberLabelText;
            set
            {
                certifNumberLabelText = value;
                OnPropertyChanged(nameof(CertifNumberLabelText));
            }
        }

        public string? ManufBatchLabelText
        {
            get => manufBatchLabelText;
            set
            {
                manufBatchLabelText = value;
                OnPropertyChanged(nameof(ManufBatchLabelText));
            }
        }

        public string? OriginCodeLabelText
        {
            get => originCodeLabelText;
            set
            {
                originCodeLabelText = value;
                OnPropertyChanged(nameof(OriginCodeLabelText));
            }
        }

        public string? CustomerNoLabelText
        {
            get => customerNoLabelText;
            set
            {
                customerNoLabelText = value;
                OnPropertyChanged(nameof(CustomerNoLabelText));
            }
        }

        public string? ValveSerNumberLabelText
        {
            get => valveSerNumberLabelText;
            set
            {
                valveSerNumberLabelText = value;
                OnPropertyChanged(nameof(ValveSerNumberLabelText));
            }
        }

        public string? PorousMassLabelText
        {
            get => porousMassLabelText;
            set
            {
                porousMassLabelText = value;
                OnPropertyChanged(nameof(PorousMassLabelText));
            }
        }

        public string? SearchCustomerButtonText
        {
            get => searchCustomerButtonText;
            set
            {
                searchCustomerButtonText = value;
                OnPropertyChanged(nameof(SearchCustomerButtonText));
            }
        }

        public string? OkButtonText
        {
            get => okButtonText;
            set
            {
                okButtonText = value;
                OnPropertyChanged(nameof(OkButtonText));
            }
        }

        public string? TestIntervalLabelText
        {
            get => testIntervalLabelText;
            set
            {
                testIntervalLabelText = value;
                OnPropertyChanged(nameof(TestIntervalLabelText));
            }
        }

        /// <summary>
        /// Null or empty input is stored as the placeholder, so reading the property never returns
        /// an empty string.
        /// </summary>
        public string ProductDescription
        {
            get => productDescription;
            set
            {
                // For example, setting "" leaves the property reading "---".
                var realValue = string.IsNullOrEmpty(value) ? placeholder : value;

                productDescription = realValue;
                OnPropertyChanged(nameof(ProductDescription));
            }
        }

        public bool CustomerNumberVisible
        {
            get => customerNumberVisible;
            set
            {
                customerNumberVisible = value;
                OnPropertyChanged(nameof(CustomerNumberVisible));
            }
        }

        public bool ProductEnabled
        {
            get => productEnabled;
            set
            {
                productEnabled = value;
                OnPropertyChanged(nameof(ProductEnabled));
            }
        }

        /// <summary>
        /// Uses the base SetProperty helper rather than the explicit OnPropertyChanged pattern used
        /// by most setters here.
        /// </summary>
        public string? Barcode
        {
            get => barcode;
            set => SetProperty(ref barcode, value);
        }

        /// <summary>
        /// Every set, including ApplyCylinderData and scans, notifies and passes the value to
        /// FinishInputAsync with ProductNumberChanged. No delaySeconds is passed here, unlike the
        /// date setters.
        /// </summary>
        public string? MaterialNumber
        {
            get => materialNumber;
            set
            {
                materialNumber = value;
                OnPropertyChanged(nameof(MaterialNumber));
                FinishInputAsync(value, ProductNumberChanged);
            }

        }

        public string? ContainerNumber
        {
            get => containerNumber;
            set
            {
                containerNumber = value;
                OnPropertyChanged(nameof(ContainerNumber));
            }
        }

        public string? ManufCylNr
        {
            get => manufCylNr;
            set
            {
                manufCylNr = value;
                OnPropertyChanged(nameof(ManufCylNr));
            }
        }

        public string? WorkingPressure
        {
            get => workingPressure;
            set
            {
                workingPressure = value;
                OnPropertyChanged(nameof(WorkingPressure));
            }
        }

        public string? TestPressure
        {
            get => testPressure;
            set
            {
                testPressure = value;
                OnPropertyChanged(nameof(TestPressure));
            }
        }

        public string? WaterCapa
        {
            get => waterCapa;
            set
            {
                waterCapa = value;
                OnPropertyChanged(nameof(WaterCapa));
            }
        }

        public string? Weight

        {
            get => weight;
            set
            {
                weight = value;
                OnPropertyChanged(nameof(Weight));
            }
        }

        public string? ActualTare
        {
            get => actualTare;
            set
            {
                actualTare = value;
                OnPropertyChanged(nameof(ActualTare));
            }
        }

        public string? CompleteTare
        {
            get => completeTare;
            set
            {
                completeTare = value;
                OnPropertyChanged(nameof(CompleteTare));
            }
        }

        public string? ManufDate
        {
            get => manufDate;
            set
            {
                // The equality check stops the delayed date conversion from rescheduling itself
                // when it produces the same text.
                if (value == manufDate) return;
                manufDate = value;
                OnPropertyChanged(nameof(ManufDate));
                FinishInputAsync(value, UserInputManufToDate, delaySeconds: 3);
            }
        }

        public string NextImpDate
        {
            get => nextImpDate;
            set
            {
                // The same guard as ManufDate: unchanged text neither notifies nor schedules
                // another conversion three seconds later.
                if (value == nextImpDate) return;
                nextImpDate = value;
                OnPropertyChanged(nameof(NextImpDate));
                FinishInputAsync(value, UserInputNextTestDateToDate, delaySeconds: 3);
            }
        }

        public string? CertifNumber
        {
            get => certifNumber;
            set
            {
                certifNumber = value;
                OnPropertyChanged(nameof(CertifNumber));
            }
        }

        public string? ManufBatch
        {
            get => manufBatch;
            set
            {
                manufBatch = value;
                OnPropertyChanged(nameof(ManufBatch));
            }
        }

        public string? OriginCode
        {
            get => originCode;
            set
            {
                originCode = value;
                OnPropertyChanged(nameof(OriginCode));
            }
        }

        /// <summary>
        /// OkClicked calls Equals on this value for the auto-date rule.
        /// </summary>
        public string? CustomerNumber
        {
            get => customerNumber;
            set
            {
                customerNumber = value;
                OnPropertyChanged(nameof(CustomerNumber));
            }
        }

        public string? ValveSerNumber
        {
            get => valveSerNumber;
            set
            {
                valveSerNumber = value;
                OnPropertyChanged(nameof(ValveSerNumber));
            }
        }

        public string? TestInterval
        {
            get => testInterval;
            set
            {
                testInterval = value;
                OnPropertyChanged(nameof(TestInterval));
            }
        }

        public bool ManufCylNumberVisible
        {
            get => manufCylNumberVisible;
            set
            {
                manufCylNumberVisible = value;
                OnPropertyChanged(nameof(ManufCylNumberVisible));
            }
        }

        public bool TextOnCylVisible
        {
            get => textOnCylVisible;
            set
            {
                textOnCylVisible = value;
                OnPropertyChanged(nameof(TextOnCylVisible));
            }
        }

        /* PorousMass Picker START */
        public PorousMass? PorousMassCodePickerSelectedItem
        {
            get => porousMass;
            set
            {
                porousMass = value;
                OnPropertyChanged(nameof(PorousMassCodePickerSelectedItem));
            }
        }

        public VisibleExtraData VisibleExtraDatas
        {
            get => visibleExtraDatas;
            set
            {
                // Only a real change stores the set and refreshes the dependent Is...Visible
                // properties.
                if (visibleExtraDatas != value)
                {
                    visibleExtraDatas = value;
                    OnPropertyChanged(nameof(VisibleExtraDatas));
                    UpdateVisibilityProperties();
                }
            }
        }

        /// <summary>
        /// These are computed on each read from visibleExtraDatas; their change notifications come
        /// only from UpdateVisibilityProperties.
        /// </summary>
        public bool IsManufacturerDateVisible => visibleExtraDatas.HasFlag(VisibleExtraData.ManufaturerDate);
        public bool IsTestDateVisible => visibleExtraDatas.HasFlag(VisibleExtraData.TestDate);
        public bool IsCertifNumberVisible => visibleExtraDatas.HasFlag(VisibleExtraData.CertifNumber);
        public bool IsManufacturerBatchVisible => visibleExtraDatas.HasFlag(VisibleExtraData.ManufacturerBatch);
        public bool IsOriginCodeVisible => visibleExtraDatas.HasFlag(VisibleExtraData.OriginCode);
        public bool IsValveSerNumberVisible => visibleExtraDatas.HasFlag(VisibleExtraData.ValveSerNumber);
        public bool IsPorousMassVisible => visibleExtraDatas.HasFlag(VisibleExtraData.PorousMass);

        /// <summary>
        /// Must list every derived extra-data property; one left out here would keep showing its
        /// old visibility in the view.
        /// </summary>
        private void UpdateVisibilityProperties()
        {
            OnPropertyChanged(nameof(IsManufacturerDateVisible));
            OnPropertyChanged(nameof(IsTestDateVisible));
            OnPropertyChanged(nameof(IsCertifNumberVisible));
            OnPropertyChanged(nameof(IsManufacturerBatchVisible));
            OnPropertyChanged(nameof(IsOriginCodeVisible));
            OnPropertyChanged(nameof(IsValveSerNumberVisible));
            OnPropertyChanged(nameof(IsPorousMassVisible));
        }

        /// <summary>
        /// Independent of IsValveSerNumberVisible: this one also depends on the product and on an
        /// existing serial number.
        /// </summary>
        public bool ValveSerNumberVisible
        {
            get => valveSerNumberVisible;
            set
            {
                valveSerNumberVisible = value;
                OnPropertyChanged(nameof(ValveSerNumberVisible));
            }
        }

        public string? StampedForPickerSelectedItem
        {
            get => stampedForPickerSelectedItem;
            set
            {
                // Like the other picker selections, it raises a notification only when the text
                // actually changes.
                if (stampedForPickerSelectedItem != value)
                {
                    stampedForPickerSelectedItem = value;
                    OnPropertyChanged(nameof(StampedForPickerSelectedItem));
                }
            }
        }
        /// <summary>
        /// Replaced as a whole by InitData, which raises the change notification itself because the
        /// private setter does not.
        /// </summary>
        public ObservableCollection<string> StampedForPickerItems { get; private set; }

        public string? TextOnCylPickerSelectedItem
        {
            get => textOnCylPickerSelectedItem;
            set
            {
                if (textOnCylPickerSelectedItem != value)
                {
                    textOnCylPickerSelectedItem = value;
                    OnPropertyChanged(nameof(TextOnCylPickerSelectedItem));
                }
            }
        }
        public ObservableCollection<string> TextOnCylPickerItems { get; private set; }

        /// <summary>
        /// Ignores null or empty text. Otherwise it appends to the existing collection and also
        /// raises a notification for the property itself.
        /// </summary>
        public void AddItemToTextOnCylPicker(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                TextOnCylPickerItems.Add(value);
                OnPropertyChanged(nameof(TextOnCylPickerItems));
            }
        }

        public string? ManufacturerNamePickerSelectedItem
        {
            get => manufacturerNamePickerSelectedItem;
            set
            {
                if (manufacturerNamePickerSelectedItem != value)
                {
                    manufacturerNamePickerSelectedItem = value;
                    OnPropertyChanged(nameof(ManufacturerNamePickerSelectedItem));
                }
            }
        }
        public ObservableCollection<string> ManufacturerNamePickerItems { get; private set; }

        public void AddItemToManufacturerNamePicker(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // Appends to the current collection, so entries added before InitData runs are
                // discarded when InitData replaces the list.
                ManufacturerNamePickerItems.Add(value);
                OnPropertyChanged(nameof(ManufacturerNamePickerItems));
            }
        }

        public ObservableCollection<PorousMass> PorousMassCodePickerItems { get; private set; }

        public void AddItemToPorousMassCodePicker(PorousMass? value)
        {
            // A null porous mass is ignored rather than added as an empty picker entry.
            if (value != null)
            {
                PorousMassCodePickerItems.Add(value);
                OnPropertyChanged(nameof(PorousMassCodePickerItems));
            }
        }
        /* PorousMass Picker END */

        public VisibleMetric VisibleMetrics
        {
            get => visibleMetrics;
            set
            {
                // Mirrors VisibleExtraDatas: only a changed flag set is stored and refreshes the
                // derived metric properties.
                if (visibleMetrics != value)
                {
                    visibleMetrics = value;
                    OnPropertyChanged(nameof(VisibleMetrics));
                    UpdateMetricVisibilityProperties();
                }
            }
        }

        public string? ScanButtonText
        {
            get => scanButtonText;
            set => SetProperty(ref scanButtonText, value);
        }

        /// <summary>
        /// Computed on read from visibleMetrics; UpdateMetricVisibilityProperties raises their
        /// notifications.
        /// </summary>
        public bool IsWorkingPressureVisible => visibleMetrics.HasFlag(VisibleMetric.WorkingPressure);
        public bool IsWaterCapaVisible => visibleMetrics.HasFlag(VisibleMetric.WaterCapa);
        public bool IsWeightVisible => visibleMetrics.HasFlag(VisibleMetric.Weight);
        public bool IsActualTareVisible => visibleMetrics.HasFlag(VisibleMetric.ActualTare);
        public bool IsTestPressureVisible => visibleMetrics.HasFlag(VisibleMetric.TestPressure);
        public bool IsCompleteTareVisible => visibleMetrics.HasFlag(VisibleMetric.CompleteTare);

        /// <summary>
        /// Must list every derived metric property so the view refreshes each one.
        /// </summary>
        private void UpdateMetricVisibilityProperties()
        {
            OnPropertyChanged(nameof(IsWorkingPressureVisible));
            OnPropertyChanged(nameof(IsWaterCapaVisible));
            OnPropertyChanged(nameof(IsWeightVisible));
            OnPropertyChanged(nameof(IsActualTareVisible));
            OnPropertyChanged(nameof(IsTestPressureVisible));
            OnPropertyChanged(nameof(IsCompleteTareVisible));
        }

        /// <summary>
        /// The focus flags are independent. If several are true at once, BarcodeScanned gives the
        /// scan to the customer number first.
        /// </summary>
        public bool CustomerNumberFocused
        {
            get => customerNumberFocused;
            set
            {
                customerNumberFocused = value;
                OnPropertyChanged(nameof(CustomerNumberFocused));
            }
        }

        public bool CertifNumberFocused
        {
            get => certifNumberFocused;
            set
            {
                certifNumberFocused = value;
                OnPropertyChanged(nameof(CertifNumberFocused));
            }
        }

        public bool ContainerNumberFocused
        {
            get => containerNumberFocused;
            set
            {
                containerNumberFocused = value;
                OnPropertyChanged(nameof(ContainerNumberFocused));
            }
        }

        public bool ValveSerNumberFocused
        {
            get => valveSerNumberFocused;
            set
            {
                valveSerNumberFocused = value;
                OnPropertyChanged(nameof(ValveSerNumberFocused));
            }
        }
        #endregion
    }
}
