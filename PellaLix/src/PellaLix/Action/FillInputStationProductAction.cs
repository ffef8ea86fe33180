/*
 * Drives the filling start screen, where the operator picks a filling station, a product or
 * product group, a storage location and a booking date before a filling starts. Values come from
 * typing, from barcode scans routed by the last focused field, or from the product search screen.
 * Each product entry is resolved into a Product or ProductGroup and stored on the session's
 * FillBatch, which is created lazily and shared with the following screens. OK runs the
 * station-read workflow, resolves the product again with the full check, tests station permission,
 * calibration, storage location and date, then picks the next view. The typed station and product
 * are written back to the session on navigation or cancel so InitData can restore them on the next
 * visit.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using MvvmHelpers;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Process;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace PellaLix.Action
{
    /// <summary>
    /// View model for the station and product entry step; it extends AContainerAction and turns
    /// scanning on through EnableScanning.
    /// </summary>
    public class FillInputStationProductAction : AContainerAction
    {
        /// <summary>
        /// Focus identifiers kept in LastFocusedId; BarcodeScanned compares them ordinally to
        /// decide which field a scan fills. The text of FocusIdFillingStation also matches the
        /// FillingStation property name, which that property's setter passes to OnPropertyChanged.
        /// </summary>
        private const string FocusIdProduct = "Product";
        private const string FocusIdFillingStation = "FillingStation";
        /// <summary>
        /// Reentrancy flags that Interlocked.Exchange sets to 1 while BarcodeScanned or OkClicked
        /// runs; a second call that finds 1 returns at once instead of waiting.
        /// </summary>
        private int isBarcodeScannedRunning;
        private int isOkRunning;
        private string scanButtonText;
        private string withTemplateCheckBoxText;
        private bool bookSapCheckBoxVisible;
        private bool isFillingStationFocused;
        private bool isProductFocused;

        protected override bool EnableScanning
        {
            get { return true; }
        }

        /// <summary>
        /// Raised at the end of Perform and after a return from the product search so the view can
        /// apply focus again; subscribers get this action as sender and empty event args.
        /// </summary>
        public event EventHandler FocusReevaluationRequested;

        private void RaiseFocusReevaluation()
        {
            FocusReevaluationRequested?.Invoke(this, EventArgs.Empty);
        }

        private bool withTemplateCheckBoxVisible;
        private string fillingStationNoLabelText;
        private string selectFillingStationLabelText;
        private string productNoLabelText;
        private string okButtonText;
        private bool okButtonEnabled;
        private string searchButtonText;
        private string reserveTimeLabelText;
        private string storageLocationLabelText;
        private string description;
        /// <summary>
        /// Returned by Description whenever the stored text is null or blank, and stored by its
        /// setter for blank input, so Description never reads as empty.
        /// </summary>
        private const string DescriptionPlaceholder = "--";
        private string bookingDateLabelText;
        private bool bookingDateEnabled;
        private string barcode;
        private string productNumber;
        private string fillingStation;
        private string storageLocation;
        private string selectProductLabelText;
        private StorageLocation storageLocationSelectedItem;

        /// <summary>
        /// Starts on the product field, so a scan that arrives before any focus change is handled
        /// as a product scan.
        /// </summary>
        private string lastFocusedId = FocusIdProduct;
        /// <summary>
        /// Starts as an empty string rather than null; OkClicked still maps null to empty before
        /// converting.
        /// </summary>
        private string bookingDate = string.Empty;

        #region Constructor

        [Inject]
        public FillInputStationProductAction(ActionConfig actionConfig, IHardwareType hardwareType) : base(
            hardwareType, actionConfig)
        {
            // Created once; InitData clears and refills this same collection, so views bound to it
            // keep a valid reference.
            StorageLocationItems = new ObservableCollection<StorageLocation>();

            requiresTasksOnInitialization = false;
        }

        /// <summary>
        /// Only a return from FillSearchProductAction triggers a focus reevaluation; the source is
        /// compared exactly and any other value is ignored.
        /// </summary>
        public void OnReturnedFrom(string source)
        {
            if (source == "FillSearchProductAction")
            {
                RaiseFocusReevaluation();
            }
        }

        /// <summary>
        /// Drops the session's FillBatch so the next Perform builds a new one, but first stores the
        /// typed station and product as preferences, then runs the base cancel.
        /// </summary>
        public override async Task<bool> CancelClicked()
        {
            session.FillBatch = null;
            SaveFillingPreferences();

            return await base.CancelClicked();
        }

        /// <summary>
        /// Every navigation away stores the current station and product text in the session before
        /// the base navigation runs, so InitData and EnsureFillBatchInitialized can restore them
        /// later.
        /// </summary>
        public override void Navigate(string nextView)
        {
            SaveFillingPreferences();
            base.Navigate(nextView);
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Loads the localized texts, rebuilds the screen state from the session, releases session
        /// locks in the background and asks the view to re-evaluate focus.
        /// </summary>
        public override void Perform()
        {
            NavigationFormTitle = manager.GetString("FILLING");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
            SelectFillingStationLabelText = manager.GetString("MODHEAD_CHOOSE_STATION");
            FillingStationNoLabelText = manager.GetString("STATIONNR") + ":";
            SelectProductLabelText = manager.GetString("MODHEAD_CHOOSE_PRODUCT");
            ProductNoLabelText = manager.GetString("PRODUCTNR") + ":";
            OkButtonText = manager.GetString("OK");
            SearchButtonText = manager.GetString("BUTTON_SEARCH_PRODUCT");
            BookingDateLabelText = manager.GetString("MODHEAD_BOOKINGDATE");
            ReserveTimeLabelText = manager.GetString("BOOKINGDATE") + ":";
            StorageLocationLabelText = manager.GetString("STORAGE_LOCATION");
            InitData();
            // UnlockAll runs fire-and-forget on the thread pool, so Perform does not wait for it
            // and any exception it throws is not observed here.
            _ = Task.Run(() =>
           {
               sessionService.UnlockAll();
           });

            RaiseFocusReevaluation();
        }

        private void SaveFillingPreferences()
        {
            session.ActualFillingProduct = ProductNumber;
            session.ActualFillingStation = FillingStation;
        }

        /// <summary>
        /// Returns the session's FillBatch, creating it on first use. A new batch gets the user's
        /// default station object when no remembered station text exists; otherwise the remembered
        /// text goes into the FillingStation input and this method does not assign the batch's
        /// station. The booking date of a new batch is now, formatted by StringUtil.ConvertDate.
        /// </summary>
        private FillBatch EnsureFillBatchInitialized()
        {
            if (session.FillBatch != null)
            {
                return session.FillBatch;
            }

            FillBatch fillBatch = new FillBatch(session, sessionService);
            session.FillBatch = fillBatch;

            if (string.IsNullOrWhiteSpace(session.ActualFillingStation))
            {
                fillBatch.FillingStation = session.User.FillingStation;
            }
            else
            {
                FillingStation = session.ActualFillingStation;
            }

            fillBatch.BookingDate = StringUtil.ConvertDate(DateTime.Now);
            return fillBatch;
        }

        /// <summary>
        /// Common entry point for the handlers: ensures a batch, clears it when asked, and copies
        /// the batch's station name into an empty FillingStation field. A station the user already
        /// typed is never overwritten.
        /// </summary>
        private FillBatch GetFillBatchForAction(bool clear = false)
        {
            FillBatch fillBatch = EnsureFillBatchInitialized();
            if (clear)
            {
                fillBatch.Clear();
            }

            if (fillBatch.FillingStation != null && string.IsNullOrWhiteSpace(FillingStation))
            {
                FillingStation = fillBatch.FillingStation.FillStation;
            }

            return fillBatch;
        }

        /// <summary>
        /// Rebuilds the screen state on Perform. Product precedence is the product on the cleared
        /// batch, then the session's last filling product, else an empty product and description.
        /// </summary>
        protected void InitData()
        {
            // Turns null or whitespace into an empty string so later checks and the
            // ToUpperInvariant call in OkClicked work on a real string.
            if (string.IsNullOrWhiteSpace(FillingStation))
            {
                FillingStation = string.Empty;
            }

            // Passing true clears the batch, so each visit starts from a reset batch while the
            // session keeps the same batch object.
            FillBatch fillBatch = GetFillBatchForAction(true);

            StorageLocation selectedStorageLocation = fillBatch.StorageLocation;

            if (fillBatch.Product != null)
            {
                ProductNumber = fillBatch.Product.ProductNumber;
                // Called directly besides the setter's FinishInputAsync hand-off, so the product
                // is resolved and OK enablement set even when ProductNumber already held this
                // value and the setter skipped it.
                ProductNumberChanged(ProductNumber);
            }
            else if (!string.IsNullOrEmpty(session.ActualFillingProduct) && fillBatch.Product == null)
            {
                ProductNumber = session.ActualFillingProduct;
                ProductNumberChanged(ProductNumber);
            }
            else
            {
                ProductNumber = string.Empty;
                Description = string.Empty;
            }

            BookingDate = fillBatch.BookingDate;
            // The date field is shown only when the user has the ALLOW_FILL_DATE_CHANGE parameter;
            // BookingDate itself is filled either way.
            BookingDateVisible = session.User.ParameterActive("ALLOW_FILL_DATE_CHANGE");

            StorageLocationItems.Clear();
            // The first plant location becomes the selection when the batch has none; when the
            // plant has no locations and the batch none, the selection stays null and OK later
            // reports the missing storage location.
            foreach (StorageLocation currentStorageLocation in session.Plant.StorageLocations)
            {
                if (selectedStorageLocation == null)
                {
                    selectedStorageLocation = currentStorageLocation;
                }

                StorageLocationItems.Add(currentStorageLocation);
            }

            StorageLocationSelectedItem = selectedStorageLocation;
        }

        /// <summary>
        /// Starts a filling from the current inputs. A concurrent second click returns at once
        /// because of isOkRunning, which the finally block resets even when a step throws.
        /// </summary>
        public async System.Threading.Tasks.Task OkClicked()
        {
            if (Interlocked.Exchange(ref isOkRunning, 1) == 1)
            {
                return;
            }

            // Inputs are read once before the spinner task starts, so edits made while it runs do
            // not affect this attempt; the station is upper-cased, e.g. "fs01" is checked as
            // "FS01".
            FillBatch fillBatch = GetFillBatchForAction();
            string station = (FillingStation ?? string.Empty).ToUpperInvariant();
            string productNo = ProductNumber ?? string.Empty;
            StorageLocation storageLoc = StorageLocationSelectedItem;
            string bookingDate = BookingDate ?? string.Empty;

            try
            {
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    // A blank station or product ends the attempt silently, with no dialog.
                    if (string.IsNullOrWhiteSpace(station) || string.IsNullOrWhiteSpace(productNo))
                    {
                        return;
                    }

                    try
                    {
                        // Runs the station-read workflow for the typed station before product
                        // resolution; an ActionAbortedException from it ends the attempt without
                        // further messages.
                        var readFillingStationCommand = new ReadFillingStation(
                            new Vallalor.Babel.Workflow.Operation.ReadFillingStationOperation(manager, dialog, session, sessionService),
                            station,
                            session.User);
                        CreateWorkflowController(readFillingStationCommand).Process(false);
                    }
                    catch (ActionAbortedException)
                    {
                        return;
                    }

                    // Resolves the product again with simpleCheck false, so for configurable or
                    // ice-bin products the station's permissions or a yes/no dialog can choose
                    // product or group; a failed resolution stops here.
                    if (!SetProductInformation(GetProductInformation(productNo, false)))
                    {
                        return;
                    }

                    // The checks run in the order permission, calibration, storage location, date;
                    // the first failure shows one information dialog and stops. The permission
                    // message names the product number for a specified product, otherwise the
                    // group description.
                    if (!fillBatch.IsSelectedProductAllowedAtFillstation)
                    {
                        string message = string.Format(manager.GetString("ERROR_FILLSTATION_PRODUCT"),
                            fillBatch.IsProductSpecified ? fillBatch.Product?.ProductNumber : fillBatch.ProductGroup?.GetDescription(),
                            fillBatch.FillingStation?.FillStation);
                        await dialog.QueueDialog(IDialogService.DialogType.Information, null, message, null, null, false);
                        return;
                    }

                    if (!fillBatch.IsCalibrationOk)
                    {
                        await dialog.QueueDialog(IDialogService.DialogType.Information, null, manager.GetString("FILLING_ERROR_NO_CALIBRATION"), null, null, false);
                        return;
                    }

                    if (storageLoc == null)
                    {
                        await dialog.QueueDialog(IDialogService.DialogType.Information, null, "Storage location is missing.", null, null, false);
                        return;
                    }

                    // Storage location and converted date are written to the batch only after all
                    // earlier checks have passed.
                    fillBatch.StorageLocation = storageLoc;

                    try
                    {
                        // An unparsable date raises WrongDateFormatException, whose Date is shown
                        // after the localized message.
                        fillBatch.BookingDate = StringUtil.ConvertDate(bookingDate);
                    }
                    catch (WrongDateFormatException wdfe)
                    {
                        await dialog.QueueDialog(IDialogService.DialogType.Information, null, manager.GetString("WRONG_DATE_FORMAT") + ": " + wdfe.Date, null, null, false);
                        return;
                    }

                    NavigateAfterOk(fillBatch);
                }, null, 360000);
            }
            finally
            {
                Interlocked.Exchange(ref isOkRunning, 0);
            }
        }

        /// <summary>
        /// Picks the next view: configurable batches go to process order entry; specified products
        /// read their process order and go on to barcode scanning when tracked or to quantity entry
        /// otherwise; every other batch sets the required container type and goes to barcode
        /// scanning.
        /// </summary>
        private void NavigateAfterOk(FillBatch fillBatch)
        {
            if (fillBatch.IsConfigurable)
            {
                Navigate("fillEnterProcessOrderView");
                return;
            }

            if (fillBatch.IsProductSpecified)
            {
                ReadProcessOrder readProcessOrderCommand = new ReadProcessOrder(
                    new Vallalor.Babel.Workflow.Operation.ReadProcessOrderOperation(manager, dialog, session, sessionService),
                    fillBatch.GetFilling(),
                    fillBatch.InspectionPlan);

                CreateWorkflowController(readProcessOrderCommand).Process(false);

                // When the process order read leaves no ProcessOrder on the filling, no navigation
                // happens and the user stays on this screen.
                if (fillBatch.GetFilling().ProcessOrder != null)
                {
                    if (fillBatch.IsTrackedHandling)
                    {
                        session.SelectedContainerType = fillBatch.RequiredContainerType;
                        Navigate("fillScanBarcodeView");
                    }
                    else
                    {
                        Navigate("glEnterQuantityView");
                    }
                }
                return;
            }

            session.SelectedContainerType = fillBatch.RequiredContainerType;
            Navigate("fillScanBarcodeView");
        }

        /// <summary>
        /// async void wrapper for the view's click handling; it only awaits SearchClickedAsync.
        /// </summary>
        public async void SearchClicked()
        {
            await SearchClickedAsync();
        }

        /// <summary>
        /// Opens the product search for the typed station. Storage location and booking date are
        /// stored on the batch first so they are kept while the search screen is open. Any
        /// exception, including a date that fails conversion, is logged and stops navigation; an
        /// ActionAbortedException ends the attempt quietly.
        /// </summary>
        public async Task SearchClickedAsync()
        {
            FillBatch fillBatch = GetFillBatchForAction();
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                try
                {
                    ReadFillingStation readFillingStationCommand = new ReadFillingStation(
                        new Vallalor.Babel.Workflow.Operation.ReadFillingStationOperation(manager, dialog, session, sessionService),
                        FillingStation,
                        session.User);
                    fillBatch.StorageLocation = StorageLocationSelectedItem;
                    fillBatch.BookingDate = StringUtil.ConvertDate(BookingDate);
                    CreateWorkflowController(readFillingStationCommand).Process(false);
                }
                catch (ActionAbortedException)
                {
                    return;
                }
                catch (Exception e)
                {
                    log.Error(this, "FillInputStationProductAction - SearchClicked", e);
                    return;
                }

                Navigate("fillSearchProductView");
                await Task.CompletedTask;
            }, null, 360000);
        }

        /// <summary>
        /// Resolves a product number from typing, scanning or InitData with the quick check, then
        /// sets OK enablement and the description. A group result replaces the input with the
        /// group's GasCode; when that differs from the typed text the ProductNumber setter fires
        /// again and hands the new value to FinishInputAsync. Blank input disables OK.
        /// </summary>
        protected Task ProductNumberChanged(string productNumber)
        {
            if (string.IsNullOrWhiteSpace(productNumber))
            {
                OkButtonEnabled = false;
                Description = string.Empty;
                return Task.CompletedTask;
            }

            // Makes sure a batch exists before SetProductInformation writes into it.
            EnsureFillBatchInitialized();
            object productInformation = GetProductInformation(productNumber, true);
            OkButtonEnabled = SetProductInformation(productInformation);
            if (!OkButtonEnabled)
            {
                Description = string.Empty;
                return Task.CompletedTask;
            }

            if (productInformation is ProductGroup productGroup)
            {
                ProductNumber = productGroup.GasCode;
                Description = productGroup.GetDescription();
            }
            else if (productInformation is Product product)
            {
                Description = product.GetProductDescription()?.Description ?? string.Empty;
            }
            else
            {
                OkButtonEnabled = false;
                Description = string.Empty;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Stores the resolved value on the batch and reports success. Null or any type other than
        /// Product or ProductGroup clears the group on the batch and returns false.
        /// </summary>
        private bool SetProductInformation(object productInformation)
        {
            FillBatch fillBatch = GetFillBatchForAction();
            if (productInformation == null)
            {
                fillBatch.SetProductGroup(null);
                return false;
            }

            if (productInformation is ProductGroup productGroup)
            {
                fillBatch.SetProductGroup(productGroup);
                return true;
            }

            if (productInformation is Product product)
            {
                fillBatch.SetProduct(product);
                return true;
            }

            fillBatch.SetProductGroup(null);
            return false;
        }

        /// <summary>
        /// Empty scans still reach the base handler but are not processed here.
        /// </summary>
        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);

            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }
            BarcodeScanned(barcodeAsString);
        }

        /// <summary>
        /// Routes a scan by LastFocusedId: station focus fills FillingStation; product focus with
        /// SCAN_CONTAINER4PRODUCT_NO treats the code as a container barcode; every other case,
        /// including product focus without that parameter, uses the code as the product number.
        /// Scans arriving while one is being handled are dropped.
        /// </summary>
        private void BarcodeScanned(string barcodeAsString)
        {
            if (Interlocked.Exchange(ref isBarcodeScannedRunning, 1) == 1)
            {
                return;
            }

            try
            {
                string focusedId = LastFocusedId ?? string.Empty;
                if (string.Equals(focusedId, FocusIdFillingStation, StringComparison.Ordinal))
                {
                    FillingStation = barcodeAsString;
                }
                else if (string.Equals(focusedId, FocusIdProduct, StringComparison.Ordinal) &&
                         session.User.ParameterActive("SCAN_CONTAINER4PRODUCT_NO"))
                {
                    ScanContainerForProduct(barcodeAsString);
                }
                else
                {
                    ProductNumber = barcodeAsString;
                }
            }
            finally
            {
                Interlocked.Exchange(ref isBarcodeScannedRunning, 0);
            }
        }

        /// <summary>
        /// Looks up the container for a scanned code and takes its product number: an IceBin gives
        /// its ContentMatNr, any other container its MatNrFull, and without a container an
        /// untracked item's ProductNumber. With none of these, or on NoContainerFoundException, a
        /// dialog names the barcode; other exceptions are only logged.
        /// </summary>
        private void ScanContainerForProduct(string barcodeAsString)
        {
            log.Debug(this, $"Barcode 4 product scanned: {barcodeAsString}");
            try
            {
                var containerScanned = new ContainerScanned(
                    new Vallalor.Babel.Workflow.Operation.ContainerScannedOperation(manager, dialog, session, sessionService),
                    barcodeAsString,
                    ContainerType.None,
                    "X",
                    true);
                CreateWorkflowController(containerScanned).Process(false);

                // The IceBin pattern has to come before the general not-null case, which would
                // also match an IceBin.
                switch (session.ScannedContainer)
                {
                    case IceBin iceBin:
                        ProductNumber = iceBin.ContentMatNr;
                        break;
                    case not null:
                        ProductNumber = session.ScannedContainer.MatNrFull;
                        break;
                    default:
                        switch (session.ScannedUntracked)
                        {
                            case not null:
                                ProductNumber = session.ScannedUntracked.ProductNumber;
                                break;
                            default:
                                // Waits synchronously on the dialog task, so this call does not
                                // return until QueueDialog's task completes.
                                dialog.QueueDialog(IDialogService.DialogType.Information, null,
                                    string.Format(manager.GetString("OFFLINE_ERROR_NO_CONTAINER_FOR_BARCODE"),
                                        barcodeAsString), null, null, false).GetAwaiter().GetResult();
                                break;
                        }

                        break;
                }
            }
            catch (NoContainerFoundException)
            {
                dialog.QueueDialog(IDialogService.DialogType.Information, null,
                    string.Format(manager.GetString("OFFLINE_ERROR_NO_CONTAINER_FOR_BARCODE"), barcodeAsString), null, null, false).GetAwaiter().GetResult();
            }
            catch (Exception exception)
            {
                log.Error(this, "ScanContainerForProduct failed", exception);
            }
        }

        /// <summary>
        /// Maps a number to a Product, a ProductGroup or null. Groups are considered only with the
        /// FILLING_USE_PRODUCT_GROUPS parameter and the GroupFilling transaction. A plain product
        /// takes its group only when tracked and of standard number length; when no product exists,
        /// or it is ice-bin content or configurable, the number itself is looked up as a group.
        /// </summary>
        private object GetProductInformation(string number, bool simpleCheck)
        {
            FillBatch fillBatch = EnsureFillBatchInitialized();
            Product product = sessionService.GetProduct(number);
            ProductGroup productGroup = null;

            if (session.User.ParameterActive("FILLING_USE_PRODUCT_GROUPS") &&
                session.User.Credentials.IsValidTransaction(Transactions.GroupFilling))
            {
                if (product != null && !product.IsIceBinContent && !product.IsConfigurable)
                {
                    if (product.IsTracked && product.IsStandardProductNumberLength)
                    {
                        productGroup = ProductGroupUtil.Instance.GetProductGroup(product.ProductGroup);
                    }
                }
                else
                {
                    productGroup = ProductGroupUtil.Instance.GetProductGroup(number);
                }
            }

            // Example: with groups disabled, or for an untracked plain product, no group is found
            // and the product itself is returned.
            if (productGroup == null)
            {
                return product;
            }

            if (product == null)
            {
                return productGroup;
            }

            // The quick check used while typing never prompts, so configurable and ice-bin
            // products resolve to the group until OK runs the full check with a known station.
            if (simpleCheck || fillBatch.FillingStation == null)
            {
                return productGroup;
            }

            if (product.IsConfigurable || product.IsIceBinContent)
            {
                return GetProductInformation4Special(product, productGroup, number);
            }

            // Reached only for products that are neither configurable nor ice-bin content, whose
            // group came from their own ProductGroup.
            return productGroup;
        }

        /// <summary>
        /// Chooses between a configurable or ice-bin product and its group. With a station, only
        /// the product allowed gives the product, only the group allowed gives the group, and
        /// neither allowed gives the group. When both are allowed, or no station is set, the user
        /// is asked and the call blocks until the dialog task completes.
        /// </summary>
        private object GetProductInformation4Special(Product product, ProductGroup productGroup, string number)
        {
            FillBatch fillBatch = EnsureFillBatchInitialized();
            if (fillBatch.FillingStation != null)
            {
                bool productAllowed = fillBatch.FillingStation.AllowsProduct(product);
                bool groupAllowed = fillBatch.FillingStation.AllowsProductGroup(productGroup);

                if (productAllowed && !groupAllowed)
                {
                    return product;
                }

                if (!productAllowed && groupAllowed)
                {
                    return productGroup;
                }

                if (!productAllowed && !groupAllowed)
                {
                    return productGroup;
                }
            }

            // Defaults to the group; the first callback selects the product and the second the
            // group, so the result stays the group if neither runs.
            object selected = productGroup;
            string message = string.Format(product.IsIceBinContent ? manager.GetString("DIALOG_FILLING_ICEBIN_OR_GROUP") : manager.GetString("DIALOG_FILLING_CONFIGURABLE_OR_GROUP"), number);
            dialog.QueueDialog(IDialogService.DialogType.YesNo, IDialogService.DialogButtons.YesNo, null, message,
                new Func<Task>[]
                {
                    () =>
                    {
                        selected = product;
                        return Task.CompletedTask;
                    },
                    () =>
                    {
                        selected = productGroup;
                        return Task.CompletedTask;
                    }
                }, false).GetAwaiter().GetResult();

            return selected;
        }

        /// <summary>
        /// Normalizes typed dates through StringUtil.ConvertDate. Writing back through BookingDate
        /// stops once the converted text equals the stored one, because the setter returns on equal
        /// values; text that fails to convert stays as typed.
        /// </summary>
        private Task UserInputBookingDateToDate(string text)
        {
            try
            {
                string bookingDate = StringUtil.ConvertDate(text);
                BookingDate = bookingDate;
            }
            catch
            {
                // Ignore invalid intermediate user input while typing.
            }
            return Task.CompletedTask;
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Unlike most setters in this class, this one raises PropertyChanged even when the value
        /// is unchanged.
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

        public string WithTemplateCheckBoxText
        {
            get => withTemplateCheckBoxText;
            set
            {
                if (withTemplateCheckBoxText != value)
                {
                    withTemplateCheckBoxText = value;
                    OnPropertyChanged(nameof(WithTemplateCheckBoxText));
                }
            }
        }

        public bool BookSapCheckBoxVisible
        {
            get => bookSapCheckBoxVisible;
            set
            {
                if (bookSapCheckBoxVisible != value)
                {
                    bookSapCheckBoxVisible = value;
                    OnPropertyChanged(nameof(BookSapCheckBoxVisible));
                }
            }
        }

        /// <summary>
        /// Null or blank ids fall back to the product field, so BarcodeScanned always has a defined
        /// target.
        /// </summary>
        public string LastFocusedId
        {
            get => lastFocusedId;
            set
            {
                string newValue = string.IsNullOrWhiteSpace(value) ? FocusIdProduct : value;
                if (lastFocusedId == newValue)
                {
                    return;
                }

                lastFocusedId = newValue;
                OnPropertyChanged(nameof(LastFocusedId));
            }
        }

        /// <summary>
        /// Gaining focus records this field in LastFocusedId; losing focus leaves LastFocusedId as
        /// it was, so a scan after both fields lose focus still goes to the last focused one.
        /// </summary>
        public bool IsFillingStationFocused
        {
            get => isFillingStationFocused;
            set
            {
                if (isFillingStationFocused == value) return;
                isFillingStationFocused = value;
                if (value)
                {
                    LastFocusedId = FocusIdFillingStation;
                }
                OnPropertyChanged(nameof(IsFillingStationFocused));
            }
        }

        public bool IsProductFocused
        {
            get => isProductFocused;
            set
            {
                if (isProductFocused == value) return;
                isProductFocused = value;
                if (value)
                {
                    LastFocusedId = FocusIdProduct;
                }
                OnPropertyChanged(nameof(IsProductFocused));
            }
        }

        public bool WithTemplateCheckBoxVisible
        {
            get => withTemplateCheckBoxVisible;
            set
            {
                if (withTemplateCheckBoxVisible != value)
                {
                    withTemplateCheckBoxVisible = value;
                    OnPropertyChanged(nameof(WithTemplateCheckBoxVisible));
                }
            }
        }

        public string FillingStationNoLabelText
        {
            get => fillingStationNoLabelText;
            set
            {
                if (fillingStationNoLabelText != value)
                {
                    fillingStationNoLabelText = value;
                    OnPropertyChanged(nameof(FillingStationNoLabelText));
                }
            }
        }


        public string SelectFillingStationLabelText
        {
            get => selectFillingStationLabelText;
            set
            {
                if (selectFillingStationLabelText != value)
                {
                    selectFillingStationLabelText = value;
                    OnPropertyChanged(nameof(SelectFillingStationLabelText));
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

        public bool OkButtonEnabled
        {
            get => okButtonEnabled;
            set
            {
                if (okButtonEnabled != value)
                {
                    okButtonEnabled = value;
                    OnPropertyChanged(nameof(OkButtonEnabled));
                }
            }
        }

        public string SearchButtonText
        {
            get => searchButtonText;
            set
            {
                if (searchButtonText != value)
                {
                    searchButtonText = value;
                    OnPropertyChanged(nameof(SearchButtonText));
                }
            }
        }

        public string ReserveTimeLabelText
        {
            get => reserveTimeLabelText;
            set
            {
                if (reserveTimeLabelText != value)
                {
                    reserveTimeLabelText = value;
                    OnPropertyChanged(nameof(ReserveTimeLabelText));
                }
            }
        }

        public string StorageLocationLabelText
        {
            get => storageLocationLabelText;
            set
            {
                if (storageLocationLabelText != value)
                {
                    storageLocationLabelText = value;
                    OnPropertyChanged(nameof(StorageLocationLabelText));
                }
            }
        }

        /// <summary>
        /// The comparison in the setter is made after blank input is mapped to the placeholder.
        /// </summary>
        public string Description
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(description))
                {
                    return description;
                }
                return DescriptionPlaceholder;
            }
            set
            {
                string newValue = string.IsNullOrWhiteSpace(value) ? DescriptionPlaceholder : value;
                if (description != newValue)
                {
                    description = newValue;
                    OnPropertyChanged(nameof(Description));
                }
            }
        }

        public string BookingDateLabelText
        {
            get => bookingDateLabelText;
            set
            {
                if (bookingDateLabelText != value)
                {
                    bookingDateLabelText = value;
                    OnPropertyChanged(nameof(BookingDateLabelText));
                }
            }
        }

        /// <summary>
        /// Backed by the bookingDateEnabled field; InitData sets it from the ALLOW_FILL_DATE_CHANGE
        /// parameter.
        /// </summary>
        public bool BookingDateVisible
        {
            get => bookingDateEnabled;
            set
            {
                if (bookingDateEnabled != value)
                {
                    bookingDateEnabled = value;
                    OnPropertyChanged(nameof(BookingDateVisible));
                }
            }
        }

        public string Barcode
        {
            get => barcode;
            // Uses SetProperty from the base type, unlike the hand-written setters around it.
            set => SetProperty(ref barcode, value);
        }

        /// <summary>
        /// Each real change is handed to FinishInputAsync with ProductNumberChanged as callback;
        /// assigning the same value does nothing.
        /// </summary>
        public string ProductNumber
        {
            get => productNumber;
            set
            {
                if (productNumber != value)
                {
                    productNumber = value;
                    OnPropertyChanged(nameof(ProductNumber));
                    FinishInputAsync(productNumber, ProductNumberChanged, 1);
                }
            }
        }

        public string FillingStation
        {
            get => fillingStation;
            set
            {
                if (fillingStation != value)
                {
                    fillingStation = value;
                    // Raises PropertyChanged with the FocusIdFillingStation constant, whose text
                    // matches this property's name.
                    OnPropertyChanged(FocusIdFillingStation);
                }
            }
        }

        public string StorageLocation
        {
            get => storageLocation;
            set
            {
                if (storageLocation != value)
                {
                    storageLocation = value;
                    OnPropertyChanged(nameof(StorageLocation));
                }
            }
        }

        public string SelectProductLabelText
        {
            get => selectProductLabelText;
            set
            {
                if (selectProductLabelText != value)
                {
                    selectProductLabelText = value;
                    OnPropertyChanged(nameof(SelectProductLabelText));
                }
            }
        }

        /// <summary>
        /// Each change hands the raw text to FinishInputAsync with UserInputBookingDateToDate as
        /// callback.
        /// </summary>
        public string BookingDate
        {
            get => bookingDate;
            set
            {
                if (value == bookingDate) return;
                bookingDate = value;
                OnPropertyChanged(nameof(BookingDate));
                FinishInputAsync(value, UserInputBookingDateToDate, 3);
            }
        }

        public ObservableCollection<StorageLocation> StorageLocationItems { get; set; }

        /// <summary>
        /// The selection is read by OkClicked and SearchClickedAsync, which copy it to the batch.
        /// </summary>
        public StorageLocation StorageLocationSelectedItem
        {
            get => storageLocationSelectedItem;
            set
            {
                if (storageLocationSelectedItem != value)
                {
                    storageLocationSelectedItem = value;
                    OnPropertyChanged(nameof(StorageLocationSelectedItem));
                }
            }
        }

        #endregion Properties
    }
}
