/*
 * Loads a bundle (a container that holds cylinders) from the session into bindable screen fields,
 * lets the user edit them, and writes them back and saves them when OK is pressed. Perform fills
 * the label texts and calls InitData, which picks the bundle from session.BundleArrangement or,
 * when that is null, from session.ScannedBundle, and copies its values into the properties.
 * OkClicked, ChangeBarcodeClicked and the other buttons call CheckBundle to copy the fields back
 * into the bundle and validate it, then UpdateBundle saves it. The bundle field and
 * session.BundleArrangement refer to the same object after InitData; OK and Cancel clear the
 * session reference again. While the session transaction is Testing, OK also handles a full test
 * container and completes the test.
 */
using System.Collections.ObjectModel;
using Autofac;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Validating.Validators.Exceptions;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace PellaLix.Action;

public class MdmInputBundleDataAction : Abstract.AContainerAction, INavigationAware
{
    string workInfoButtonText;

    bool valveSerNumberVisible;

    string valveSerNumber = string.Empty;
    string valveSerNumberLabelText;

    string testDateLabelText;

    string statusValueLabelText;

    string statusLabelText;

    string stampedForLabelText;

    string stampedFor;

    string productNoLabelText;

    string productLabelText;

    bool productEnabled;

    string ownerLabelText;

    bool originCodeVisible;

    string originCodeLabelText;

    string scanButtonText;

    string originCode;

    string okButtonText;

    string nextImpDate = string.Empty;

    string messageButtonText;

    bool maxQtyVisible;

    string maxQtyBottlesLabelText;

    string materialNumber;

    string dateFormatLabelText;

    bool customerVisible;

    string customerNumber;

    string customerNoLabelText;

    string containerNumb;

    bool changeBarcodeEnabled;

    string changeBarcodeButtonText;

    bool changeable;

    string bundleNoLabelText;

    string bundelingButtonText;

    string breakBundleButtonText;

    string barcodeLabelText;

    string barcode;

    string textOnCyl;

    string productDescription;

    string originCodeLabeltext;

    bool customerNumberFocused;

    bool containerNumberFocused;

    bool valveSerNumberFocused;

    bool materialNumberFocused;

    /// <summary>
    /// The bundle being edited. InitData sets it, and every button handler reads it. Most handlers
    /// expect InitData to have found a bundle.
    /// </summary>
    Bundle bundle;

    readonly ICallbackRegistry callbackRegistry;

    /// <summary>
    /// Taken from the callback registry in OnNavigatedTo and invoked once testing completes in
    /// OkClicked.
    /// </summary>
    System.Action returnCallback;

    /// <summary>
    /// Scanner input arrives through OnBarcodeScanned, which passes it to the focused field.
    /// </summary>
    protected override bool EnableScanning => true;

    [Inject]
    public MdmInputBundleDataAction(ActionConfig actionConfig, IHardwareType hardwareType, ICallbackRegistry callbackRegistry) : base(hardwareType, actionConfig)
    {
        // Both item lists are created once here. InitData clears and refills the same instances,
        // so bound views keep their collection objects.
        this.callbackRegistry = callbackRegistry;
        this.StampedForItems = new();
        this.TextOnCylItems = new();
    }

    public override void Navigate(string nextView)
    {
        // Leaving for any view outside the four bundle screens releases the container lock. The
        // lock is skipped for a bundle with an empty ContainerId, which SetActionTitle treats as a
        // bundle still being created.
        if (nextView != "mdmScanContainerView" && nextView != "mdmArrangeBundleView" && nextView != "mdmChangeBarcodeView"
            && nextView != "mdmInputBundleDataView" && bundle != null && !bundle.ContainerId.Equals(string.Empty))
        {
            sessionService.UnlockContainer(bundle);
        }
        base.Navigate(nextView);
    }

    public override void Perform()
    {
        // InitData clears this flag again when it finds no bundle and steps back.
        requiresTasksOnInitialization = true;
        NavigationFormTitle = this.manager.GetString("MASTERDATA_MAINTENANCE");
        SetActionTitle();
        ScanButtonText = this.manager.GetString("SCAN_CONTAINER");
        BarcodeLabelText = this.manager.GetString("BARCODE");
        BundleNoLabelText = this.manager.GetString("BUNDLENUM");
        CustomerNoLabelText = this.manager.GetString("CUSTOMERNUMBER");
        TestDateLabelText = this.manager.GetString("TESTDATE");
        DateFormatLabelText = this.manager.GetString("FORMAT_DATE");
        ProductNoLabelText = this.manager.GetString("PRODUCTNR");
        ProductLabelText = this.manager.GetString("PRODUCT");
        MaxQtyBottlesLabelText = this.manager.GetString("MAXCYLQTY");
        OwnerLabelText = this.manager.GetString("OWNER");
        StampedForLabelText = this.manager.GetString("STAMPEDFOR");
        OkButtonText = this.manager.GetString("OK");
        MessageButtonText = this.manager.GetString("MESSAGE_BUTTON");
        ChangeBarcodeButtonText = this.manager.GetString("CHANGEBARCODE");
        BundelingButtonText = this.manager.GetString("BUNDLING");
        BreakBundleButtonText = this.manager.GetString("BUTTON_BREAK_BUNDLES");
        WorkInfoButtonText = this.manager.GetString("WORKINFO");
        OriginCodeLabeltext = this.manager.GetString("ORIGINCODE");
        StatusLabelText = this.manager.GetString("CONTAINER_STATE");
        ValveSerNumberLabelText = this.manager.GetString("VALVESERNUMBER");
        InitData();
    }

    void SetActionTitle()
    {
        Bundle tmpBundle = session.ScannedBundle;
        // A scanned bundle with an empty ContainerId is new, so the title reads create. A null or
        // existing bundle gets the maintain title.
        if (tmpBundle != null && tmpBundle.ContainerId.Equals(string.Empty))
        {
            NavigationActionText = manager.GetString("CREATE_BUNDLE");
        }
        else
        {
            NavigationActionText = manager.GetString("MAINTAIN_BUNDLE_DATA");
        }
    }

    protected override async Task PerformTasksOnInitializationAsync()
    {
        await base.PerformTasksOnInitializationAsync();

        // Raises the flag again once the base initialization has run.
        requiresTasksOnInitialization = true;
    }

    protected override async Task TasksOnInitialization()
    {
        // Runs when the session barcode differs from the bundle's barcode, for example bundle "A"
        // and session "B". The ChangeBarcode workflow is then tried with "B".
        if (
            bundle != null &&
            !session.Barcode.Equals(string.Empty) &&
            !bundle.Barcode.Equals(session.Barcode)
        )
        {
            string barcode = bundle.Barcode;
            // get exceptions from Command, queue info dialog
            try
            {
                new PellaLix.Workflow.WorkflowController(new ChangeBarcode(new(manager, session, sessionService, dialog, log), bundle, session.Barcode)).Process();
            }
            catch (BarcodeChangeFailedException)
            {
                // On a failed change, the bundle, the session and the field all go back to the old
                // value, "A" in the example.
                bundle.Barcode = session.Barcode = Barcode = barcode;
            }
            catch (Exception ex)
            {
                await dialog.QueueDialog(IDialogService.DialogType.Information, message: $"unexpected excepion occurs: {ex.Message}");
            }
            // Shows whatever barcode the bundle holds after the workflow, whether it succeeded or
            // was reset.
            Barcode = bundle.Barcode;
        }
        await Task.CompletedTask;
    }

    void InitData()
    {
        bundle = null;

        ClearStampedFor();

        ClearTextOnCyl();

        // Each company is offered as "code name". CheckBundle later keeps only the text before the
        // first space.
        this.session.Companies.ForEach(company => AddToStampedFor(company.CompanyCode + " " + company.CompanyName));

        // A single-space entry is added as a blank choice.
        this.AddToStampedFor(" ");
        MaxQtyVisible = false;

        // The first visit seeds the arrangement from the scanned bundle. Later visits, such as a
        // return from the arrange view, keep editing the same arranged bundle.
        if (this.session.BundleArrangement == null)
        {
            this.bundle = this.session.BundleArrangement = this.session.ScannedBundle;
        }
        else
        {
            this.bundle = this.session.BundleArrangement;
        }

        this.session.TextOnCyls.ForEach(textoncyl => AddTextOnCyl(textoncyl.Description));

        if (bundle == null)
        {
            // Without a bundle the screen cannot be filled, so an error is shown, initialization
            // is switched off and navigation steps back.
            dialog.QueueDialog(IDialogService.DialogType.Information, message: manager.GetString("ERROR_UNEXPECTED")).GetAwaiter().GetResult();
            this.log.Debug(this, "unexpected error: session.ScannedBundle is null");

            this.requiresTasksOnInitialization = false;
            this.navigator.HistoryStepBack();

            return;
        }

        // The bundle's own text is appended to the session's choices so the current value is
        // always selectable, even if it is already listed.
        AddTextOnCyl(bundle.TextOnCyl);
        Barcode = bundle.Barcode;
        ContainerNumb = bundle.ContainerNumb;
        CustomerNumber = bundle.CustomerNumber;
        CustomerVisible = true;
        // The customer field is hidden for an existing bundle that is not customer owned, unless
        // the user has the parameter that allows it.
        if (
                !this.bundle.IsCustomerOwned &&
                !this.bundle.ContainerId.Equals(string.Empty) &&
                !this.session.User.ParameterActive("ALLOW_CONTAINER_FENVOVAN2_CUSTOM")
            )
        {
            CustomerVisible = false;
        }
        NextImpDate = bundle.NextImpDate;
        // Builds the same "code name" form used in the item list, so the current value matches an
        // entry.
        StampedFor = bundle.StampedFor + " " + this.sessionService.GetCompanyName(bundle.StampedFor);
        // An empty text maps to the blank " " choice. CheckBundle turns whitespace back into an
        // empty string.
        TextOnCyl =
            string.IsNullOrEmpty(bundle.TextOnCyl)
            ? " "
            : bundle.TextOnCyl;

        OriginCode = bundle.OriginCode;
        // The product field is disabled only when CanEditProduct is false and both products have
        // ContainerType "02" and IsContainerProduct set. A null product fails the pattern, so it
        // keeps the field enabled.
        ProductEnabled =
            CanEditProduct(this.bundle) ||
            bundle.EmptyProduct is not { ContainerType: "02", IsContainerProduct: true } ||
            bundle.FullProduct is not { ContainerType: "02", IsContainerProduct: true };
        OriginCodeVisible = sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.OriginCode);
        StatusValueLabelText = bundle.IsFull ? manager.GetString("FULL") : manager.GetString("EMPTY");
        SetValveSerNumberVisibility(this.bundle.FullProduct);
        ValveSerNumber = bundle.ValveSerNumber;

        ProductDescription productDescription = null;

        // The full product takes precedence for the description and material number, then the
        // empty product. With neither, MatNrFull is shown and the description becomes "---"
        // through its setter.
        if (this.bundle.FullProduct != null)
        {
            productDescription = this.bundle.FullProduct.GetProductDescription();
            MaterialNumber = this.bundle.MatNrFull;
        }
        else if (this.bundle.EmptyProduct != null)
        {
            productDescription = this.bundle.EmptyProduct.GetProductDescription();
            MaterialNumber = this.bundle.MatNrEmpty;
        }
        else
        {
            MaterialNumber = this.bundle.MatNrFull;
            ProductDescription = string.Empty;
        }

        if (productDescription != null)
        {
            ProductDescription = productDescription.Description;
        }

        // The barcode cannot be changed from this screen during a Testing transaction.
        ChangeBarcodeEnabled = !session.Transaction.Transaction.Equals(Vallalor.Babel.Transaction.Transactions.Testing);

        // Outside Testing the fields are always editable. During Testing they are editable only
        // for users whose credentials allow masterdata maintenance.
        Changeable =
            !this.session.Transaction.Transaction.Equals(Vallalor.Babel.Transaction.Transactions.Testing) ||
            this.session.User.Credentials.IsValidTransaction(Vallalor.Babel.Transaction.Transactions.MasterdataMaintenance);
    }

    public async void OkClicked()
    {
        await dialog.ShowSpinnerAndRunTaskAsync(async () =>
        {
            // When the fields are not changeable, CheckBundle is skipped and none of the field
            // values are copied into the bundle.
            if (Changeable && !await CheckBundle())
            {
                return;
            }

            // testing state means we are testing a container, and currently arranging a bundle to
            // make it eligable for swapping with a former bundled container that IS scanned.
            if (this.session.Transaction.Transaction.Equals(Vallalor.Babel.Transaction.Transactions.Testing))
            {
                // A failed save ends OK handling and leaves the user on the screen.
                if (!UpdateBundle())
                {
                    return;
                }

                if (this.session.Testing.Container.IsFull)
                {
                    // The full-container check applies only when the user's RETEST_QA_STLOC
                    // parameter is empty.
                    if (this.session.User.GetParameterValue("RETEST_QA_STLOC").Equals(string.Empty))
                    {
                        if (session.User.IsAllowedToChangeContainerState(true))
                        {
                            string message =
                                            manager.GetString("TESTING_CONTAINER_NOT_EMPTY") + " " +
                                            manager.GetString("BUTTON_CHANGE_TYPE_TO_EMPTY");

                            bool isReturn = false;
                            // Yes runs MdmSwitchContainerType on the scanned container with false.
                            // A failure there is logged and sets isReturn, which the check below
                            // uses to stop OK handling. No does nothing.
                            dialog.QueueDialog(IDialogService.DialogType.YesNo, message: message, actions: [
                                async () => {
                                    try
                                    {
                                        new PellaLix.Workflow.WorkflowController(new MdmSwitchContainerType(new(sessionService), session.ScannedContainer, false)).Process();
                                    }
                                    catch (Exception ex)
                                    {
                                        log.Error(this, "MdmInputBundleDataAction - SwitchStatusOperation(1)", ex);
                                        isReturn = true;
                                    }

                                    await Task.CompletedTask;
                                },
                                async () => await Task.CompletedTask
                            ]).GetAwaiter().GetResult();
                            if (isReturn)
                            {
                                return;
                            }
                        }
                        else
                        {
                            // A user who may not change the container state only gets the message,
                            // and OK stops.
                            dialog.QueueDialog(IDialogService.DialogType.Information, message: manager.GetString("TESTING_CONTAINER_NOT_EMPTY")).GetAwaiter().GetResult();
                            return;
                        }
                    }
                }

                // From here the arrangement is finished, so the next InitData seeds it again from
                // the scanned bundle.
                this.session.BundleArrangement = null;
                if (!this.session.Testing.Passed)
                {
                    // Only a successful CompleteTesting marks the container processed, notifies
                    // the caller that registered returnCallback, and opens the test list.
                    if (sessionService.CompleteTesting(this.session.Testing))
                    {
                        this.session.Testing.SetContainerProcessed(session.ScannedContainer);
                        returnCallback?.Invoke();
                        Navigate("testContainerListView");
                    }
                }
                else
                {
                    Navigate("mdmChangeBarcodeView");
                }
            }
            else if (session.BarcodeFormatter.IsBarcodeTemporary(bundle))
            {
                Navigate("mdmChangeBarcodeView");
                return;
            }
            else
            {
                if (!UpdateBundle())
                {
                    return;
                }

                this.session.BundleArrangement = null;
                // The saved bundle becomes the session's template container.
                this.session.TemplateContainer = bundle;

                // When a temporary container was scanned, the user is asked whether to map it onto
                // the scanned container. Both answers navigate from inside the dialog actions, and
                // this handler returns.
                if (session.ScannedTemporaryContainer != null)
                {
                    string dialogMessage =
                        manager.GetString("DIALOG_MAP_TEMPORARY_CONTAINER") +
                        session.ScannedTemporaryContainer.Barcode +
                        session.ScannedContainer.Barcode +
                        session.ScannedTemporaryContainer.Barcode;

                    dialog.QueueDialog(IDialogService.DialogType.YesNo, message: dialogMessage, actions: [
                        async () => {
                            PellaLix.Workflow.WorkflowController cntMapping = new(new MapContainer(new(session, sessionService), session.ScannedTemporaryContainer, session.ScannedContainer));
                            try
                            {
                                cntMapping.Process();
                            }
                            catch (ActionAbortedException)
                            {
                                NavigateBack();
                                return;
                            }
                            Navigate("mdmChangeBarcodeView");

                            await Task.CompletedTask;
                        },
                        async () => {
                            NavigateBack();
                            await Task.CompletedTask;
                        }
                    ]).GetAwaiter().GetResult();
                    return;
                }
            }

            NavigateBack();
            await Task.CompletedTask;

        }, timeoutMilliseconds: 360000);
    }

    public async void ChangeBarcodeClicked()
    {
        await Task.Run(async () =>
        {
            try
            {
                // Runs on a worker thread. The view changes only when the edited values pass
                // CheckBundle.
                if (await CheckBundle())
                {
                    Navigate("mdmChangeBarcodeView");
                }
            }
            catch (GotoMdmException)
            {
                // ignore this.
            }
        });
    }
    public async void BundelingClicked()
    {
        await Task.Run(() =>
        {
            Navigate("mdmArrangeBundleView");
        });
    }

    public async void BreakBundleClicked()
    {
        await dialog.ShowSpinnerAndRunTaskAsync(async () =>
        {
            // Bundles flagged as temporary containers are left unchanged.
            if (bundle.IsTempCont)
            {
                return;
            }

            // update values in the cylinders BEFORE breaking the bundle, so we get correct WE values.
            if (session.User.ParameterActive("UPDATE_CYL_ON_BUNDLE_MAINT"))
            {
                // Each cylinder whose company code, plant, storage location or stock type differs
                // from the bundle is updated to match and saved. The first failed update ends the
                // whole action before any cylinder is unlocked.
                foreach (Cylinder cylinder in bundle.Cylinder)
                {
                    if (
                        !cylinder.CompanyCode.Equals(bundle.CompanyCode) ||
                        !cylinder.Plant.Equals(bundle.Plant) ||
                        !cylinder.StorageLoc.Equals(bundle.StorageLoc) ||
                        !cylinder.StockType.Equals(bundle.StockType)
                    )
                    {
                        cylinder.CompanyCode = bundle.CompanyCode;
                        cylinder.Plant = bundle.Plant;
                        cylinder.StorageLoc = bundle.StorageLoc;
                        cylinder.StockType = bundle.StockType;
                        if (!sessionService.UpdateContainer(cylinder))
                        {
                            return;
                        }
                    }
                }
            }

            UnlockCylinders();

            // The list is emptied in memory before SaveContainer, and it stays empty even when the
            // save returns false.
            bundle.Cylinder.Clear();

            if (sessionService.SaveContainer(bundle))
            {
                // After a successful save the change flag is reset, so UpdateBundle will not save
                // the bundle again.
                bundle.PropertyChanged = false;
            }
            else
            {
                return;
            }

            await Task.CompletedTask;

        }, timeoutMilliseconds: 360000);
    }
    public async void WorkInfoClicked()
    {
        // Processing info exists only for bundles that already have a ContainerId.
        if (bundle != null && !bundle.ContainerId.Equals(string.Empty))
        {
            await Task.Run(() =>
            {
                Navigate("mdmShowProcessingInfoView");
            });
        }
    }

    /// <summary>
    /// Called with the typed material number through FinishInputAsync. An unknown number gives an
    /// empty description, which the setter shows as "---". The valve serial field is shown or
    /// hidden again for the new product.
    /// </summary>
    public Task ProductNumberChanged(string materialNumber)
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

        SetValveSerNumberVisibility(product);
        return Task.CompletedTask;
    }

    private async Task<bool> CheckBundle()
    {

        /**
         * Set the default date into the screen field itsself.  If we would set it into the bundle
         * directly, then we would risk raising a technicaly unneccessary change warning.
         **/
        if (
            session.User.ParameterActive("MDM_AUTO_DATES4CUSTOMER") &&
            bundle.ContainerId.Equals(string.Empty) &&
            !CustomerNumber.Equals(string.Empty) &&
            NextImpDate.Equals(string.Empty)
        )
        {
            NextImpDate = DateTime.Now.Date.AddYears(1).ToShortDateString();
        }

        try
        {
            // The date is converted before anything else is copied. An invalid date shows its text
            // in a dialog and returns false, and the bundle's other fields stay as they were.
            bundle.NextImpDate = StringUtil.ConvertDate(NextImpDate);
        }
        catch (WrongDateFormatException e)
        {
            dialog.QueueDialog(IDialogService.DialogType.Information, message: manager.GetString("INVAL_BOOKING_DATE") + ": " + e.Date).GetAwaiter().GetResult();
            this.log.Debug(this, "MdmInputBundleDataAction - CheckBundle" + e);
            return false;
        }

        // From here the fields are copied into the bundle before validation runs. A false result
        // still leaves the bundle holding the edited values.
        bundle.Barcode = Barcode;
        bundle.ContainerNumb = ContainerNumb.ToUpper();
        bundle.CustomerNumber = CustomerNumber;

        // The product mapping is looked up again when the entered number matches neither stored
        // material number, or when MatNrFull is empty. Both products are cleared first, so
        // FindProductMapping starts from nothing.
        if (
            !bundle.MatNrEmpty.Equals(MaterialNumber) && !bundle.MatNrFull.Equals(MaterialNumber) ||
            bundle.MatNrFull.Equals(string.Empty) || bundle.MatNrFull.Equals(string.Empty)
        )
        {
            bundle.EmptyProduct = null;
            bundle.FullProduct = null;

            ProductUtil.Instance.FindProductMapping(MaterialNumber, bundle);
        }

        bundle.TextOnCyl = string.IsNullOrWhiteSpace(TextOnCyl) ? string.Empty : TextOnCyl;
        // Only the text before the first space is kept. For example, "X100 Name" becomes "X100",
        // and the blank " " choice becomes an empty string.
        bundle.StampedFor = StampedFor.Split(' ')[0];
        bundle.OriginCode = OriginCode;
        bundle.ValveSerNumber = ValveSerNumber;

        this.ResetTempBCFlag(bundle);

        IValidator validator = ValidatorFactory.instance.GetValidator(bundle);
        try
        {
            validator.Validate(Vallalor.Babel.Transaction.Transactions.MasterdataMaintenance);
        }
        catch (IncompleteChildException)
        {
            // ignore this; the problem container will have
            // all validations run when the user tries to save it
        }

        try
        {
            // Validation errors go to ErrorsHandled, with the scanned deliverable as context or
            // this action when none is scanned. CheckBundle fails unless ErrorsHandled returns
            // true.
            if (validator.HasErrors
                && !await this.ErrorsHandled(session.ScannedDeliverable ?? (object)this, validator.Errors, Vallalor.Babel.Transaction.Transactions.MasterdataMaintenance, bundle))
            {
                return false;
            }
        }
        catch (GotoMdmException)
        {
            return false;
        }

        try
        {
            // Runs only after validation passed. Any exception is logged and fails the check.
            SetTextOnCyl();
        }
        catch (Exception ex)
        {
            log.Error(this, "Exception: SetTextOnCyl", ex);
            return false;
        }
        return true;
    }

    private void UnlockCylinders()
    {
        // Copies the cylinders into a list typed as IContainer, the type UnlockContainers takes.
        List<Vallalor.Babel.BO.IContainer> list = new();
        foreach (Cylinder cyl in bundle.Cylinder)
        {
            list.Add(cyl);
        }
        sessionService.UnlockContainers(list);
    }

    public override async Task<bool> CancelClicked()
    {
        // Releases the cylinder locks and drops the arrangement, so the next InitData starts again
        // from the scanned bundle.
        await Task.Run(UnlockCylinders);
        this.session.BundleArrangement = null;
        return await base.CancelClicked();
    }

    public async void MaintainMessageClicked()
    {
        // Messages can be maintained only for bundles with a ContainerId.
        if (bundle != null && !bundle.ContainerId.Equals(string.Empty))
        {
            await Task.Run(() =>
            {
                Navigate("mdmContainerMessagesView");
            });
        }
    }

    private void SetTextOnCyl()
    {
        string internalCustomerNumber =
            StringUtil.ConvertCustomerNumberToInternalFormat(bundle.CustomerNumber);

        // Only a customer-owned bundle with no text gets a default. The name comes from the
        // customer's "AG" contact, or from the "WE" contact when there is no "AG" contact. The
        // contact is looked up by the customer number in internal format.
        if (bundle.IsCustomerOwned && bundle.TextOnCyl.Equals(string.Empty))
        {
            Customer customer = sessionService.GetCustomer(bundle.CustomerNumber, string.Empty, string.Empty);
            if (customer != null)
            {
                CustomerContact customerContact = customer.GetContact("AG", internalCustomerNumber);
                customerContact ??= customer.GetContact("WE", internalCustomerNumber);
                if (customerContact != null)
                {
                    bundle.TextOnCyl = customerContact.Name1;
                    // Marks the bundle changed so UpdateBundle will save the filled-in text.
                    bundle.PropertyChanged = true;
                }
            }
        }
    }

    public async void SearchCustomerClicked()
    {
        await dialog.ShowSpinnerAndRunTaskAsync(async () =>
        {
            // Searches using the current customer number and "WE". An aborted search keeps the
            // field. Otherwise the field takes the number the search left in
            // session.FoundCustomerNumber.
            PellaLix.Workflow.WorkflowController processManager = new(new SearchCustomer(new(manager, dialog, session, sessionService), CustomerNumber, "WE"));
            try
            {
                processManager.Process();
            }
            catch (ActionAbortedException)
            {
                return;
            }
            CustomerNumber = session.FoundCustomerNumber;
            await Task.CompletedTask;
        }, timeoutMilliseconds: 360000);
    }

    protected override void OnBarcodeScanned(string barcodeAsString)
    {
        base.OnBarcodeScanned(barcodeAsString);
        if (string.IsNullOrEmpty(barcodeAsString))
        {
            return;
        }

        BarcodeScanned(barcodeAsString);
    }

    void BarcodeScanned(string barcode)
    {
        if (string.IsNullOrEmpty(barcode))
        {
            return;
        }

        // The first focused field in this order takes the scan: customer, container, valve serial,
        // material. The material field takes a scan only while the product can be edited. When no
        // field is focused, the scan is ignored.
        if (CustomerNumberFocused)
        {
            CustomerNumber = barcode;
            return;
        }

        if (ContainerNumberFocused)
        {
            ContainerNumb = barcode;
            return;
        }

        if (ValveSerNumberFocused)
        {
            ValveSerNumber = barcode;
            return;
        }

        if (ProductEnabled && MaterialNumberFocused)
        {
            MaterialNumber = barcode;
        }
    }

    bool UpdateBundle()
    {
        // An unchanged bundle is not saved and counts as success, so false means only that
        // SaveContainer failed.
        if (bundle.PropertyChanged)
        {
            // Decided before saving, from the bundle's state before the save: a new bundle with an
            // empty ContainerId whose BookSapGoodsReceipt flag is set.
            bool bookGoodsOnCreation = bundle.ContainerId.Equals(string.Empty) && bundle.BookSapGoodsReceipt;

            if (sessionService.SaveContainer(bundle))
            {
                bundle.PropertyChanged = false;
                if (bookGoodsOnCreation)
                {
                    try
                    {
                        new PellaLix.Workflow.WorkflowController(new ContainerMdmBookSapGoodsReceipt(new(sessionService), bundle)).Process();
                    }
                    catch
                    {
                        this.log.Debug(this, "Exception during SAP MDM GI booking");
                    }
                }
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    private void SetValveSerNumberVisibility(Product product)
    {
        Product LookUpProduct = product;

        // use full product to check if properties of empty and full product are equal
        if (product != null && !product.IsFull)
        {
            LookUpProduct = sessionService.GetProduct(session.ProductMapper.GetFull(product.ProductNumber));
        }

        // The field is visible when the screen configuration shows it and either the product is
        // batch managed or MDM_VALVE_SERIAL_ALL_PRODUCTS is active. It is always visible while a
        // serial number is entered.
        ValveSerNumberVisible =
            (sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.Valvesernumber) &&
                (LookUpProduct != null && LookUpProduct.IsBatchManaged ||
                session.User.ParameterActive("MDM_VALVE_SERIAL_ALL_PRODUCTS")))
            || !ValveSerNumber.Equals(string.Empty)
        ;
    }

    /// <summary>
    /// Replaces the typed date with its converted form. Text that cannot be converted stays as
    /// typed, and CheckBundle rejects it when OK is pressed.
    /// </summary>
    public Task UserInputNextImpDateToDate(string text)
    {
        try
        {
            string newDate = StringUtil.ConvertDate(text);
            NextImpDate = newDate;
        }
        catch (Exception)
        {
            // ignore wrong input
        }
        return Task.CompletedTask;
    }

    public void OnNavigatedTo(IDictionary<string, object> parameters)
    {
        // A callback is taken only when a string "callbackId" parameter is present and the
        // registry yields it. TryConsume is given that id, and a failed lookup leaves
        // returnCallback unchanged.
        if (
            parameters.TryGetValue("callbackId", out object callObj) &&
            callObj is string callId &&
            this.callbackRegistry.TryConsume(callId, out System.Action callback))
        {
            this.returnCallback = callback;
        }
    }

    public string WorkInfoButtonText
    {
        get { return workInfoButtonText; }
        set { SetProperty(ref workInfoButtonText, value); }
    }

    public bool ValveSerNumberVisible
    {
        get { return valveSerNumberVisible; }
        set { SetProperty(ref valveSerNumberVisible, value); }
    }

    public string ValveSerNumberLabelText
    {
        get { return valveSerNumberLabelText; }
        set { SetProperty(ref valveSerNumberLabelText, value); }
    }

    public string ValveSerNumber
    {
        get { return valveSerNumber; }
        set { SetProperty(ref valveSerNumber, value); }
    }

    public string TestDateLabelText
    {
        get { return testDateLabelText; }
        set { SetProperty(ref testDateLabelText, value); }
    }

    public string StatusValueLabelText
    {
        get { return statusValueLabelText; }
        set { SetProperty(ref statusValueLabelText, value); }
    }

    public string StatusLabelText
    {
        get { return statusLabelText; }
        set { SetProperty(ref statusLabelText, value); }
    }

    public string StampedForLabelText
    {
        get { return stampedForLabelText; }
        set { SetProperty(ref stampedForLabelText, value); }
    }

    public string StampedFor
    {
        get { return stampedFor; }
        set { SetProperty(ref stampedFor, value); }
    }

    public string ProductNoLabelText
    {
        get { return productNoLabelText; }
        set { SetProperty(ref productNoLabelText, value); }
    }

    public string ProductLabelText
    {
        get { return productLabelText; }
        set { SetProperty(ref productLabelText, value); }
    }

    public bool ProductEnabled
    {
        get { return productEnabled; }
        set { SetProperty(ref productEnabled, value); }
    }

    public string OwnerLabelText
    {
        get { return ownerLabelText; }
        set { SetProperty(ref ownerLabelText, value); }
    }

    public bool OriginCodeVisible
    {
        get { return originCodeVisible; }
        set { SetProperty(ref originCodeVisible, value); }
    }

    public string OriginCodeLabelText
    {
        get { return originCodeLabelText; }
        set { SetProperty(ref originCodeLabelText, value); }
    }

    public string ScanButtonText
    {
        get { return scanButtonText; }
        // Raises the change notification on every assignment, without checking for an equal value
        // first.
        set { scanButtonText = value; OnPropertyChanged(); }
    }

    public string OriginCode
    {
        get { return originCode; }
        set { SetProperty(ref originCode, value); }
    }

    public string OkButtonText
    {
        get { return okButtonText; }
        set { SetProperty(ref okButtonText, value); }
    }

    public string NextImpDate
    {
        get { return nextImpDate; }
        set
        {
            // The equality check also ends the round trip in which UserInputNextImpDateToDate
            // assigns the converted text back to this property.
            if (value == nextImpDate)
            {
                return;
            }

            nextImpDate = value;

            OnPropertyChanged();

            // Passes the new text to UserInputNextImpDateToDate through the base's
            // FinishInputAsync.
            FinishInputAsync(value, UserInputNextImpDateToDate, 3);
        }
    }

    public string MessageButtonText
    {
        get { return messageButtonText; }
        set { SetProperty(ref messageButtonText, value); }
    }

    public bool MaxQtyVisible
    {
        get { return maxQtyVisible; }
        set { SetProperty(ref maxQtyVisible, value); }
    }

    public string MaxQtyBottlesLabelText
    {
        get { return maxQtyBottlesLabelText; }
        set { SetProperty(ref maxQtyBottlesLabelText, value); }
    }

    public string MaterialNumber
    {
        get
        {
            return materialNumber;
        }
        set
        {
            // Passes the new text to ProductNumberChanged through FinishInputAsync before the
            // field is stored, and does so even when the value has not changed.
            FinishInputAsync(value, ProductNumberChanged, 1);
            SetProperty(ref materialNumber, value);
        }
    }

    public string DateFormatLabelText
    {
        get { return dateFormatLabelText; }
        set { SetProperty(ref dateFormatLabelText, value); }
    }

    public bool CustomerVisible
    {
        get { return customerVisible; }
        set { SetProperty(ref customerVisible, value); }
    }

    public string CustomerNumber
    {
        get { return customerNumber; }
        set
        {
            SetProperty(ref customerNumber, value);
        }
    }

    public string CustomerNoLabelText
    {
        get { return customerNoLabelText; }
        set { SetProperty(ref customerNoLabelText, value); }
    }

    public string ContainerNumb
    {
        get { return containerNumb; }
        set { SetProperty(ref containerNumb, value); }
    }

    public bool ChangeBarcodeEnabled
    {
        get { return changeBarcodeEnabled; }
        set { SetProperty(ref changeBarcodeEnabled, value); }
    }

    public string ChangeBarcodeButtonText
    {
        get { return changeBarcodeButtonText; }
        set { SetProperty(ref changeBarcodeButtonText, value); }
    }

    public bool Changeable
    {
        get { return changeable; }
        set { SetProperty(ref changeable, value); }
    }

    public string BundleNoLabelText
    {
        get { return bundleNoLabelText; }
        set { SetProperty(ref bundleNoLabelText, value); }
    }

    public string BundelingButtonText
    {
        get { return bundelingButtonText; }
        set { SetProperty(ref bundelingButtonText, value); }
    }

    public string BreakBundleButtonText
    {
        get { return breakBundleButtonText; }
        set { SetProperty(ref breakBundleButtonText, value); }
    }

    public string BarcodeLabelText
    {
        get { return barcodeLabelText; }
        set { SetProperty(ref barcodeLabelText, value); }
    }

    public string Barcode
    {
        get { return barcode; }
        set { SetProperty(ref barcode, value); }
    }

    public string TextOnCyl
    {
        get { return textOnCyl; }
        set { SetProperty(ref textOnCyl, value); }
    }

    public string ProductDescription
    {
        get { return productDescription; }
        set
        {
            // Blank or null descriptions are shown as "---".
            string inputValue = string.IsNullOrWhiteSpace(value) ? "---" : value;

            if (this.productDescription != inputValue)
            {
                this.productDescription = inputValue;
                OnPropertyChanged();
            }
        }
    }

    public string OriginCodeLabeltext
    {
        get { return originCodeLabeltext; }
        set { SetProperty(ref originCodeLabeltext, value); }
    }

    public bool CustomerNumberFocused
    {
        get { return customerNumberFocused; }
        set { SetProperty(ref customerNumberFocused, value); }
    }

    public bool ContainerNumberFocused
    {
        get { return containerNumberFocused; }
        set { SetProperty(ref containerNumberFocused, value); }
    }

    public bool ValveSerNumberFocused
    {
        get { return valveSerNumberFocused; }
        set { SetProperty(ref valveSerNumberFocused, value); }
    }

    public bool MaterialNumberFocused
    {
        get { return materialNumberFocused; }
        set { SetProperty(ref materialNumberFocused, value); }
    }

    /// <summary>
    /// The choices for the text on the cylinder. The set is private, so only the constructor
    /// creates the collection.
    /// </summary>
    public ObservableCollection<string> TextOnCylItems { get; private set; }

    /// <summary>
    /// Null values are ignored. Duplicates are added as they are.
    /// </summary>
    public void AddTextOnCyl(string value)
    {
        if (value != null)
        {
            this.TextOnCylItems.Add(value);
            OnPropertyChanged(nameof(TextOnCylItems));
        }
    }

    public ObservableCollection<string> StampedForItems { get; private set; }

    /// <summary>
    /// Null values are ignored. InitData adds the companies and then a blank " " entry.
    /// </summary>
    public void AddToStampedFor(string value)
    {
        if (value != null)
        {
            this.StampedForItems.Add(value);
            this.OnPropertyChanged(nameof(StampedForItems));
        }
    }

    /// <summary>
    /// Clears the items in place and raises a change for the collection property.
    /// </summary>
    public void ClearStampedFor()
    {
        this.StampedForItems?.Clear();
        this.OnPropertyChanged(nameof(StampedForItems));
    }

    public void ClearTextOnCyl()
    {
        this.TextOnCylItems?.Clear();
        OnPropertyChanged(nameof(TextOnCylItems));
    }
}
