/*
 * Backs the view where a user starts a new delivery. Perform fills localized labels and sets field
 * visibility and mandatory flags from user parameters. InitData, queued on the main thread during
 * initialization, builds the list of offered sales document types and prefills organisation data
 * from the session user. The customer number can be typed, found by a customer search, or taken
 * from a barcode scan that may go through a container lookup. OkClicked validates the input and
 * maps the chosen document type to the code and sales office sent to the backend. It then runs the
 * CreateDelivery workflow and navigates on according to the kind of delivery created, and every
 * Navigate call writes the sales office back to the session for the next visit.
 */
using System;
using System.Linq;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using System.Collections.ObjectModel;
using Vallalor.Babel.Exceptions;
using System.Threading.Tasks;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil.Util;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Util;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;

namespace PellaLix.Action
{
    /// <summary>
    /// Members used but not declared here, such as session, dialog, manager, log, languages,
    /// sessionService and CreateWorkflowController, come from AContainerAction or its bases.
    /// </summary>
    public class DeliveryCreateDeliveryAction : AContainerAction
    {
        /// <summary>
        /// Sales office used for document type "66". InitData resets it to empty and reads it from
        /// DELIVERY_EC_SALES_OFFICE only when online with cash sales allowed. When "66" is chosen,
        /// OkClicked sends it in place of the view's sales office.
        /// </summary>
        private string ecSalesOffice;
        /// <summary>
        /// Used by TasksOnInitialization to run InitData on the main thread, where the bound
        /// collection and properties are changed.
        /// </summary>
        IUIDispatcherService uIDispatcher;
        /// <summary>
        /// Overrides the base class switch to true; OnBarcodeScanned below handles the scanned
        /// text.
        /// </summary>
        protected override bool EnableScanning
        {
            get
            {
                return true;
            }
        }

        private string customerNoLabelText;
        public string CustomerNoLabelText
        {
            get { return customerNoLabelText; }
            set
            {
                customerNoLabelText = value;
                OnPropertyChanged("CustomerNoLabelText");
            }
        }
        private string plantLabelText;
        public string PlantLabelText
        {
            get { return plantLabelText; }
            set
            {
                plantLabelText = value;
                OnPropertyChanged("PlantLabelText");
            }
        }
        private bool isScanButtonVisible;
        public bool IsScanButtonVisible
        {
            get { return isScanButtonVisible; }
            set
            {
                // Unlike most setters here, an unchanged value raises no PropertyChanged event.
                if (isScanButtonVisible == value) { return; }
                isScanButtonVisible = value;
                OnPropertyChanged("IsScanButtonVisible");
            }
        }
        private string salesOrganisationLabelText;
        public string SalesOrganisationLabelText
        {
            get { return salesOrganisationLabelText; }
            set
            {
                salesOrganisationLabelText = value;
                OnPropertyChanged("SalesOrganisationLabelText");
            }
        }
        private string salesOfficeLabelText;
        public string SalesOfficeLabelText
        {
            get { return salesOfficeLabelText; }
            set
            {
                salesOfficeLabelText = value;
                OnPropertyChanged("SalesOfficeLabelText");
            }
        }
        private string distributionChannelLabelText;
        public string DistributionChannelLabelText
        {
            get { return distributionChannelLabelText; }
            set
            {
                distributionChannelLabelText = value;
                OnPropertyChanged("DistributionChannelLabelText");
            }
        }
        private string divisionLabelText;
        public string DivisionLabelText
        {
            get { return divisionLabelText; }
            set
            {
                divisionLabelText = value;
                OnPropertyChanged("DivisionLabelText");
            }
        }
        private string salesDocumentTypeLabelText;
        public string SalesDocumentTypeLabelText
        {
            get { return salesDocumentTypeLabelText; }
            set
            {
                salesDocumentTypeLabelText = value;
                OnPropertyChanged("SalesDocumentTypeLabelText");
            }
        }
        private string customerPoDateLabelText;
        public string CustomerPoDateLabelText
        {
            get { return customerPoDateLabelText; }
            set
            {
                customerPoDateLabelText = value;
                OnPropertyChanged("CustomerPoDateLabelText");
            }
        }
        private string customerPoNumberLabelText;
        public string CustomerPoNumberLabelText
        {
            get { return customerPoNumberLabelText; }
            set
            {
                customerPoNumberLabelText = value;
                OnPropertyChanged("CustomerPoNumberLabelText");
            }
        }
        private string vehicleIdLabelText;
        public string VehicleIdLabelText
        {
            get => vehicleIdLabelText;
            set
            {
                vehicleIdLabelText = value;
                OnPropertyChanged("VehicleIdLabelText");
            }
        }
        private string driverIdLabelText;
        public string DriverIdLabelText
        {
            get { return driverIdLabelText; }
            set
            {
                driverIdLabelText = value;
                OnPropertyChanged("DriverIdLabelText");
            }
        }
        private string driverNameLabelText;
        public string DriverNameLabelText
        {
            get => driverNameLabelText;
            set
            {
                driverNameLabelText = value;
                OnPropertyChanged("DriverNameLabelText");
            }
        }
        private string scanButtonText;
        public string ScanButtonText
        {
            get { return scanButtonText; }
            set
            {
                scanButtonText = value;
                OnPropertyChanged("ScanButtonText");
            }
        }
        private string okButtonText;
        public string OkButtonText
        {
            get { return okButtonText; }
            set
            {
                okButtonText = value;
                OnPropertyChanged("OkButtonText");
            }
        }
        /// <summary>
        /// Perform sets this to the opposite of session.BabelIsOnline and SearchCustomerVisible to
        /// BabelIsOnline itself, so exactly one of the two is true after Perform.
        /// </summary>
        private bool customerIsCombo;
        public bool CustomerIsCombo
        {
            get { return customerIsCombo; }
            set
            {
                customerIsCombo = value;
                OnPropertyChanged("CustomerIsCombo");
            }
        }
        private bool searchCustomerVisible;
        public bool SearchCustomerVisible
        {
            get { return searchCustomerVisible; }
            set
            {
                searchCustomerVisible = value;
                OnPropertyChanged("SearchCustomerVisible");
            }
        }
        private bool customerIsEnabled;
        public bool CustomerIsEnabled
        {
            get { return customerIsEnabled; }
            set
            {
                customerIsEnabled = value;
                OnPropertyChanged("CustomerIsEnabled");
            }
        }

        private bool vehicleIdVisible;
        public bool VehicleIdVisible
        {
            get => vehicleIdVisible;
            set
            {
                vehicleIdVisible = value;
                OnPropertyChanged("VehicleIdVisible");
            }
        }
        private bool driverIdVisible;
        public bool DriverIdVisible
        {
            get => driverIdVisible;
            set
            {
                driverIdVisible = value;
                OnPropertyChanged("DriverIdVisible");
            }
        }

        private bool driverNameVisible;
        public bool DriverNameVisible
        {
            get => driverNameVisible;
            set
            {
                driverNameVisible = value;
                OnPropertyChanged("DriverNameVisible");
            }
        }
        /// <summary>
        /// A Mandatory flag only counts when the matching Visible flag is also true, because
        /// OkClicked checks both together.
        /// </summary>
        private bool vehicleIdMandatory;
        public bool VehicleIdMandatory
        {
            get => vehicleIdMandatory;
            set
            {
                vehicleIdMandatory = value;
                OnPropertyChanged("VehicleIdMandatory");
            }
        }
        private bool driverIdMandatory;
        public bool DriverIdMandatory
        {
            get => driverIdMandatory;
            set
            {
                driverIdMandatory = value;
                OnPropertyChanged("DriverIdMandatory");
            }
        }

        private bool driverNameMandatory;
        public bool DriverNameMandatory {
            get => driverNameMandatory;
            set
            {
                driverNameMandatory = value;
                OnPropertyChanged("DriverNameMandatory");
            }
        }

        /// <summary>
        /// Set in Perform from the DELIVER_ON_SPART_LEVEL user parameter.
        /// </summary>
        private bool divisionReadonly;
        public bool DivisionReadonly
        {
            get => divisionReadonly;
            set
            {
                divisionReadonly = value;
                OnPropertyChanged("DivisionReadonly");
            }
        }

        /// <summary>
        /// InitData sets this to the "01" entry it creates; OkClicked reads
        /// SelectedSalesDocumentType instead.
        /// </summary>
        private Vallalor.Babel.BO.SalesDocumentType salesDocumentType;
        public Vallalor.Babel.BO.SalesDocumentType SalesDocumentType
        {
            get { return salesDocumentType; }
            set
            {
                salesDocumentType = value;
                OnPropertyChanged("SalesDocumentType");
            }
        }

        private string scannedBarcode;
        public string ScannedBarcode
        {
            get { return scannedBarcode; }
            set
            {
                SetProperty(ref scannedBarcode, value);
            }
        }
        private string customerNumber;
        public string CustomerNumber
        {
            get { return customerNumber; }
            set
            {
                customerNumber = value;
                OnPropertyChanged("CustomerNumber");
            }
        }
        private string salesOrganisation;
        public string SalesOrganisation
        {
            get { return salesOrganisation; }
            set
            {
                salesOrganisation = value;
                OnPropertyChanged("SalesOrganisation");
            }
        }
        private string salesOffice;
        public string SalesOffice
        {
            get { return salesOffice; }
            set
            {
                salesOffice = value;
                OnPropertyChanged("SalesOffice");
            }
        }
        private string plant;
        public string Plant
        {
            get { return plant; }
            set
            {
                plant = value;
                OnPropertyChanged("Plant");
            }
        }
        private string distributionChannel;
        public string DistributionChannel
        {
            get { return distributionChannel; }
            set
            {
                distributionChannel = value;
                OnPropertyChanged("DistributionChannel");
            }
        }
        private string division;
        public string Division
        {
            get { return division; }
            set
            {
                division = value;
                OnPropertyChanged("Division");
            }
        }

        private string customerPoNumber;
        public string CustomerPoNumber
        {
            get { return customerPoNumber; }
            set
            {
                customerPoNumber = value;
                OnPropertyChanged("CustomerPoNumber");
            }
        }

        /// <summary>
        /// Besides notifying, a changed value is handed to FinishInputAsync together with
        /// UserInputPoDateToDate, which converts the text and writes it back through this setter.
        /// </summary>
        private string customerPoDate;
        public string CustomerPoDate
        {
            get { return customerPoDate; }
            set
            {
                // The early return on an equal value means that writing back a date that is
                // already in converted form does not start another round.
                if (value == customerPoDate) { return; }
                customerPoDate = value;
                OnPropertyChanged("CustomerPoDate");
                FinishInputAsync(value, UserInputPoDateToDate, 3);
            }
        }

        private string vehicleId;
        public string VehicleId { get => vehicleId; set
            {
                vehicleId = value;
                OnPropertyChanged("VehicleId");
            }
        }
        private string driverId;
        public string DriverId { get => driverId; set
            {
                driverId = value;
                OnPropertyChanged("DriverId");
            }
        }
        private string driverName;
        public string DriverName { get => driverName; set
            {
                driverName = value;
                OnPropertyChanged("DriverName");
            }
        }
        /// <summary>
        /// Filled by InitData. The same instance is cleared and refilled rather than replaced, so a
        /// view bound to it keeps a valid reference.
        /// </summary>
        public ObservableCollection<Vallalor.Babel.BO.SalesDocumentType> SalesDocumentTypes { get; set; }
        
        /// <summary>
        /// OkClicked and WriteDeliveryInformationLog read its Type to choose and log the document
        /// type sent to the backend.
        /// </summary>
        private Vallalor.Babel.BO.SalesDocumentType selectedSalesDocumentType;
        public Vallalor.Babel.BO.SalesDocumentType SelectedSalesDocumentType
        {
            get { return selectedSalesDocumentType; }
            set
            {
                selectedSalesDocumentType = value;
                OnPropertyChanged("SelectedSalesDocumentType");
            }
        }

        /// <summary>
        /// The document type collection is created once here, and InitData only ever clears and
        /// refills it.
        /// </summary>
        [Inject]
        public DeliveryCreateDeliveryAction(ActionConfig actionConfig, IHardwareType hardwareType,
            IUIDispatcherService uIDispatcher) : base(hardwareType, actionConfig)
        {
            this.uIDispatcher = uIDispatcher;
            SalesDocumentTypes = new ObservableCollection<Vallalor.Babel.BO.SalesDocumentType>();
            requiresTasksOnInitialization = true;
        }

        /// <summary>
        /// Stores the upper-cased sales office in the session before navigating, so later views and
        /// the next InitData keep the office entered here. A null office is stored as empty, which
        /// makes InitData fall back to the user's VkBur.
        /// </summary>
        public override void Navigate(string nextView)
        {
            session.ActualSalesOffice = GetViewSalesOffice();
            base.Navigate(nextView);
        }

        /// <summary>
        /// Fills label texts from the resource manager and picks the title by whether the session
        /// transaction is OnlineDelivery. It also sets the field flags from user parameters; the
        /// entered values themselves are set by InitData.
        /// </summary>
        public override void Perform()
        {
            NavigationActionText = manager.GetString("DELIVERY_INFO");
            if (session.Transaction.Transaction == Transactions.OnlineDelivery)
            {
                NavigationFormTitle = manager.GetString("ONLINEDELIVERY");
            }
            else
            {
                NavigationFormTitle = manager.GetString("OFFLINEDELIVERY");
            }
            CustomerNoLabelText = manager.GetString("CUSTOMERNUMBER");
            PlantLabelText = manager.GetString("PLANT");
            SalesOrganisationLabelText = manager.GetString("SALES_ORGANISATION");
            SalesOfficeLabelText = manager.GetString("SALES_OFFICE");
            DistributionChannelLabelText = manager.GetString("VTWEG");
            DivisionLabelText = manager.GetString("DIVISION");
            SalesDocumentTypeLabelText = manager.GetString("SALES_DOCUMENT_TYPE");
            CustomerPoDateLabelText = manager.GetString("CUSTOMER_ORDER_DATE");
            CustomerPoNumberLabelText = manager.GetString("CUSTOMER_ORDER_NUMBER");
            VehicleIdLabelText = manager.GetString("VEHICLE_ID");
            DriverIdLabelText = manager.GetString("DRIVER_ID");
            DriverNameLabelText = manager.GetString("DRIVER_NAME");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
            OkButtonText = manager.GetString("OK");
            CustomerIsCombo = !session.BabelIsOnline;
            SearchCustomerVisible = session.BabelIsOnline;
            CustomerIsEnabled = true;
            // All six field flags query the same composed parameter, DELIVER_ENTER_VEHICLE_ID,
            // each with a different number, so the Visible and Mandatory results are independent
            // of each other.
            VehicleIdVisible = session.User.ComposedParameterActive("DELIVER_ENTER_VEHICLE_ID", 36);
            DriverIdVisible = session.User.ComposedParameterActive("DELIVER_ENTER_VEHICLE_ID", 18);
            DriverNameVisible = session.User.ComposedParameterActive("DELIVER_ENTER_VEHICLE_ID", 9);
            VehicleIdMandatory = session.User.ComposedParameterActive("DELIVER_ENTER_VEHICLE_ID", 32);
            DriverIdMandatory = session.User.ComposedParameterActive("DELIVER_ENTER_VEHICLE_ID", 16);
            DriverNameMandatory = session.User.ComposedParameterActive("DELIVER_ENTER_VEHICLE_ID", 8);
            DivisionReadonly = session.User.ParameterActive("DELIVER_ON_SPART_LEVEL");
        }

        /// <summary>
        /// Queues InitData on the main thread and then awaits the base initialization.
        /// </summary>
        protected override async Task TasksOnInitialization()
        {
            uIDispatcher.BeginInvokeOnMainThread(() => { InitData(); });
            await base.TasksOnInitialization();
        }

        /// <summary>
        /// Does nothing when no user is logged in. Otherwise it rebuilds the document type list and
        /// resets every entry field, so re-entering the view starts from the user and session
        /// defaults.
        /// </summary>
        protected virtual void InitData()
        {
            if (session.User == null) { return; }
            // A sales office stored by an earlier Navigate is kept; only a null or empty value
            // falls back to the user's VkBur.
            if (string.IsNullOrEmpty(session.ActualSalesOffice))
            {
                session.ActualSalesOffice = session.User.VkBur;
            }
            // Cleared first so that a "66" office from an earlier visit cannot carry over once
            // cash sales are no longer allowed.
            ecSalesOffice = string.Empty;
            SalesDocumentTypes.Clear();
            // Type "01" is offered first and "02" is appended last in every case. Each type in
            // between requires being online plus a user parameter or transaction right. For
            // example, offline the list is just "01", "02"; online with only ALLOW_CASH_SALES
            // active and an empty EC office it is "01", "06", "02".
            Vallalor.Babel.BO.SalesDocumentType delivery = new Vallalor.Babel.BO.SalesDocumentType("01");
            SalesDocumentTypes.Add(delivery);
            SalesDocumentType = delivery;
            if (session.BabelIsOnline && session.User.ParameterActive("ALLOW_CASH_SALES"))
            {
                Vallalor.Babel.BO.SalesDocumentType cash = new Vallalor.Babel.BO.SalesDocumentType("06");
                SalesDocumentTypes.Add(cash);
                // Type "66" is added unless this parameter value equals the empty string.
                ecSalesOffice = session.User.GetParameterValue("DELIVERY_EC_SALES_OFFICE");
                if (!string.Empty.Equals(ecSalesOffice))
                {
                    Vallalor.Babel.BO.SalesDocumentType ec = new Vallalor.Babel.BO.SalesDocumentType("66");
                    SalesDocumentTypes.Add(ec);
                }
            }
            if (session.BabelIsOnline && session.User.ParameterActive("ALLOW_RETURN_EMPTIES"))
            {
                Vallalor.Babel.BO.SalesDocumentType returnEmpties = new Vallalor.Babel.BO.SalesDocumentType("11");
                SalesDocumentTypes.Add(returnEmpties);
            }
            if (session.BabelIsOnline && session.User.ParameterActive("ALLOW_BLANK_VOUCHERS"))
            {
                Vallalor.Babel.BO.SalesDocumentType blankVoucher = new Vallalor.Babel.BO.SalesDocumentType("09");
                SalesDocumentTypes.Add(blankVoucher);
            }
            // Free-of-charge ("13") and with-transport ("14") depend on transaction rights in the
            // user's credentials rather than on parameters.
            if (session.BabelIsOnline && session.User.Credentials.IsValidTransaction(Transactions.OnlineDeliveryCreateFreeOfCharge))
            {
                Vallalor.Babel.BO.SalesDocumentType freeOfCharge = new Vallalor.Babel.BO.SalesDocumentType("13");
                SalesDocumentTypes.Add(freeOfCharge);
            }

            if (session.BabelIsOnline && session.User.Credentials.IsValidTransaction(Transactions.OnlineDeliveryCreateWithTransport))
            {
                Vallalor.Babel.BO.SalesDocumentType createWithTransport = new Vallalor.Babel.BO.SalesDocumentType("14");
                SalesDocumentTypes.Add(createWithTransport);
            }

            Vallalor.Babel.BO.SalesDocumentType replacementDelivery = new Vallalor.Babel.BO.SalesDocumentType("02");
            SalesDocumentTypes.Add(replacementDelivery);

            if (SalesDocumentTypes.Any())
            {
                SelectedSalesDocumentType = SalesDocumentTypes.First();
            }
            SelectedSalesDocumentType = session.User.DefaultSalesDocumentType;
            CustomerNumber = string.Empty;
            // Sales organisation, channel and division come from the user, the office from the
            // session value settled above, and the plant from the session plant.
            SalesOrganisation = session.User.VkOrg;
            SalesOffice = session.ActualSalesOffice;
            Plant = session.Plant.Werks;
            DistributionChannel = session.User.VtWeg;
            Division = session.User.SpArt;
            // An empty division from the user is replaced by "99": SpArt "" gives Division "99",
            // while "10" stays "10".
            if (Division.Equals(string.Empty)) { Division = "99"; }
            CustomerPoNumber = string.Empty;
            // This goes through the CustomerPoDate setter, so it also reaches FinishInputAsync
            // whenever the previous date was different.
            CustomerPoDate = string.Empty;
            VehicleId = string.Empty;
            DriverId = string.Empty;
            DriverName = string.Empty;
            // The log reads SelectedSalesDocumentType.Type, so it runs only after the selection
            // has been set.
            WriteDeliveryInformationLog("DeliveryCreateDeliveryAction - InitData: ");
        }

        /// <summary>
        /// Does nothing for an empty number. Otherwise it runs the SearchCustomer workflow under a
        /// spinner and replaces the entered number with session.FoundCustomerNumber after
        /// CutLeadingZeros. A cancelled search leaves the entered number unchanged.
        /// </summary>
        public async void SearchCustomerClicked()
        {
            if (string.IsNullOrEmpty(CustomerNumber)) { return; }
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                try
                {
                    ICommand search =
                        new SearchCustomer(new SearchCustomerOperation(manager, dialog, session, sessionService),
                            CustomerNumber, string.Empty);
                    CreateWorkflowController(search).Process();

                }
                catch (ActionAbortedException ex)
                {
                    // Should not run anything if the search view got cancelled.
                    return;
                }
                CustomerNumber = StringUtil.CutLeadingZeros(session.FoundCustomerNumber);
                await Task.CompletedTask;
            });
        }

        /// <summary>
        /// The checks before the spinner only warn and return, so nothing runs for an empty
        /// customer number or a blank required field. Inside the spinner it converts the PO date,
        /// builds and runs CreateDelivery, and navigates only when the workflow returned normally.
        /// </summary>
        public virtual async void OkClicked()
        {
            if (CustomerNumber.Equals(string.Empty))
            {
                await dialog.QueueDialog(IDialogService.DialogType.Warning, null, manager.GetString("ERROR_INVALID_CUSTOMERNUMBER"));
                return;
            }

            var validationRules = new[]
            {
                (IsVisible: VehicleIdVisible, IsRequired: VehicleIdMandatory, Value: VehicleId),
                (IsVisible: DriverIdVisible, IsRequired: DriverIdMandatory, Value: DriverId),
                (IsVisible: DriverNameVisible, IsRequired: DriverNameMandatory, Value: DriverName),
            };
            // A field blocks only when it is visible, mandatory, and null or whitespace. For
            // example, DriverIdVisible true, DriverIdMandatory false and DriverId "" passes, while
            // both flags true with DriverId "  " shows ERROR_MISSING_DATA.
            if (validationRules.Any(f => f.IsVisible && f.IsRequired && string.IsNullOrWhiteSpace(f.Value)))
            {
                await dialog.QueueDialog(IDialogService.DialogType.Warning, null, manager.GetString("ERROR_MISSING_DATA"));
                return;
            }

            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                // A non-empty date is normalised with ConvertDate before it is sent, and the
                // assignment passes through the setter again. A WrongDateFormatException shows the
                // rejected text and stops without creating a delivery.
                if (!CustomerPoDate.Equals(string.Empty))
                {
                    try
                    {
                        CustomerPoDate = StringUtil.ConvertDate(CustomerPoDate);
                    }
                    catch (WrongDateFormatException e)
                    {
                        // GetResult waits here for the queued warning before the lambda returns.
                        dialog.QueueDialog(IDialogService.DialogType.Warning, null, manager.GetString("WRONG_DATE_FORMAT") + ": " + e.Date).GetAwaiter().GetResult();
                        log.Debug(this, "DeliveryCreateDeliveryAction - invalid CustomerPoDate", e);
                        return;
                    }
                }
                try
                {
                    // The view's office is sent upper-cased. Type "66" is sent as "06" with
                    // ecSalesOffice instead, and every other type except "13" goes out unchanged;
                    // for example, "11" stays "11" with the view's office.
                    string viewSalesOffice = GetViewSalesOffice();
                    string docType = SelectedSalesDocumentType.Type;
                    if (SelectedSalesDocumentType.Type.Equals("66"))
                    {
                        docType = "06";
                        viewSalesOffice = ecSalesOffice;
                    }
                    else if (SelectedSalesDocumentType.Type.Equals("13"))
                    {
                        //Sales Document Type [13]: backend expects it to be 01 with Freecharge flag as X
                        docType = "01";
                    }

                    // Arguments are positional. docType and viewSalesOffice are the mapped values
                    // above, while the later boolean is computed from the originally selected
                    // type, so it stays true for "13" even though docType became "01".
                    ICommand create = new CreateDelivery(
                        new CreateDeliveryOperation(session, dialog, manager, languages, sessionService),
                        true,
                        CustomerNumber,
                        Plant,
                        SalesOrganisation,
                        DistributionChannel,
                        Division,
                        docType,
                        viewSalesOffice,
                        CustomerPoNumber,
                        CustomerPoDate,
                        SelectedSalesDocumentType.Type.Equals("13"),
                        VehicleId,
                        DriverId,
                        DriverName
                    );

                    // Logged before Process, so the values are recorded even when the workflow
                    // throws.
                    WriteDeliveryInformationLog("DeliveryCreateDeliveryAction - OkClicked: ");
                    CreateWorkflowController(create).Process();
                }
                catch (InvalidCustomerNumberException e)
                {
                    // The exception message is shown only when it is not the empty string; either
                    // way there is no navigation.
                    if (e.Message != string.Empty)
                    {
                        dialog.QueueDialog(IDialogService.DialogType.Warning, null, e.Message).GetAwaiter().GetResult();
                    }
                    return;
                }
                catch (ActionAbortedException e)
                {
                    // If canceled, do not navigate to delivery main view.
                    return;
                }
                catch (Exception e)
                {
                    // Any other failure is only logged, and the user stays on this view.
                    log.Error(this, "DeliveryCreateDeliveryAction - OkClicked", e);
                    return;
                }

                // Reaching here means Process returned normally. A session delivery flagged as a
                // claim or blank voucher goes to the claim data view and any other goes to the
                // main view; both go through Navigate, which stores the sales office.
                if (session.SelectedDelivery.IsClaim || session.SelectedDelivery.IsBlankVoucher)
                {
                    Navigate("deliveryEnterClaimDataView");
                }
                else
                {
                    Navigate("deliveryMainView");
                }
                await Task.CompletedTask;
            });
        }
        /// <summary>
        /// Runs the base handling first, ignores null or empty text, and then processes the barcode
        /// under a spinner.
        /// </summary>
        protected override async void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);
            if (string.IsNullOrEmpty(barcodeAsString)) { return; }
            await dialog.ShowSpinnerAndRunTaskAsync(() => { return BarcodeScanned(barcodeAsString); });
        }
        /// <summary>
        /// With no user, the barcode is ignored. When SCAN_CONTAINER4CUSTOMER_NO is active, the
        /// barcode is looked up as a container and the customer number comes from its LockNumber,
        /// or from its CustomerNumber when LockNumber is null or empty. A failure in that lookup
        /// leaves the previous number. Without the parameter, the raw barcode becomes the customer
        /// number.
        /// </summary>
        private Task BarcodeScanned(string barcode)
        {
            if (session.User == null) { return Task.CompletedTask; }
            if (session.User.ParameterActive("SCAN_CONTAINER4CUSTOMER_NO"))
            {
                log.Debug(this, "Barcode 4 customer scanned: " + barcode);
                try
                {
                    ICommand scanContainer = new ContainerScanned(
                        new ContainerScannedOperation(manager, dialog, session, sessionService), 
                        barcode, 
                        Vallalor.Babel.BO.ContainerType.None,
                        "X",
                        true);
                    CreateWorkflowController(scanContainer).Process(false);
                    CustomerNumber = session.ScannedContainer.LockNumber;
                    if (string.IsNullOrEmpty(CustomerNumber)) { CustomerNumber = session.ScannedContainer.CustomerNumber; }
                }
                catch (Exception) { }
            }
            else
            {
                CustomerNumber = barcode;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Null gives the empty string and anything else is upper-cased, for example "ab01" becomes
        /// "AB01". Navigate, OkClicked and the log all use this form.
        /// </summary>
        private string GetViewSalesOffice()
        {
            return SalesOffice == null ? string.Empty : SalesOffice.ToUpper();
        }

        /// <summary>
        /// Writes all entry values in one debug line after the given prefix; null values show as
        /// empty text, because C# string concatenation treats null as empty.
        /// </summary>
        private void WriteDeliveryInformationLog(string infoMessage)
        {
            log.Debug(this, infoMessage +
                "CustomerNumber: " + CustomerNumber +
                " Plant: " + Plant +
                " SalesOrganisation: " + SalesOrganisation +
                " DistributionChannel: " + DistributionChannel +
                " Division: " + Division +
                " SalesDocumentType: " + SelectedSalesDocumentType.Type +
                " SalesOffice: " + GetViewSalesOffice() +
                " CustomerPoNumber: " + CustomerPoNumber +
                " CustomerPoDate: " + CustomerPoDate +
                " VehicleId: " + VehicleId +
                " DriverId: " + DriverId +
                " DriverName: " + DriverName
            );
        }
        /// <summary>
        /// Reached through FinishInputAsync from the CustomerPoDate setter; a successful conversion
        /// is written back through that same setter. On failure the typed text stays as it is, and
        /// OkClicked converts it again before sending.
        /// </summary>
        public Task UserInputPoDateToDate(String text)
        {
            try
            {
                String convertedDate = StringUtil.ConvertDate(text);
                CustomerPoDate = convertedDate;
            }
            catch (Exception)
            {
                // ignored - message will be presented when leaving view, if necessary
            }
            return Task.CompletedTask;
        }
    }
}
