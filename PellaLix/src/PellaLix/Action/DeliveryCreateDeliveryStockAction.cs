/*
 * Collects the data for a stock delivery from the session's own plant to a receiving plant, then
 * submits it as a CreateDeliveryStock command. Perform sets the labels and pre-fills the
 * purchasing organisation and group from the user. It also reads the visible and mandatory flags
 * for the vehicle and driver fields from one composed user parameter. InitData runs on the main
 * thread during initialization and fills the plant list. The receiving plant can be picked from
 * that list or typed as a code, and the two setters keep the typed text and the selected item in
 * step. OkClicked validates the inputs, runs the command behind a spinner and navigates. Navigate
 * stores the chosen plant in session.ActualPlant, and the next InitData reads it back to preselect
 * that plant.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Util;
using System.Collections.ObjectModel;

namespace PellaLix.Action
{
    /// <summary>
    /// Receiving plant selection uses two linked values. PlantSelectedItem is what OkClicked
    /// submits, and ReceivingPlantText is the editable code that is matched against PlantItems.
    /// </summary>
    public class DeliveryCreateDeliveryStockAction : AAction
    {
        #region Fields

        private readonly IUIDispatcherService uIDispatcher;

        private bool vehicleIdVisible;

        private string vehicleIdLabelText;
        private string vehicleId;
        private string supplyingPlantLabelText;
        private string supplyingPlant;
        private string receivingPlantText;
        private string receivingPlantLabelText;
        private string purchOrgLabelText;
        private bool purchOrgEnabled;
        private string purchOrg;
        private string purchGroupLabelText;
        private bool purchGroupEnabled;
        private string purchGroup;
        private bool driverNameVisible;
        private bool confirmStatusChangeVisible;
        private string driverNameLabelText;
        private string driverName;
        private bool driverIdVisible;
        private string driverIdLabelText;
        private string driverId;
        private string confirmStatusChangeCheckBoxText;
        private bool confirmStatusChangeCheckBoxChecked;
        private string okButtonText;
        private bool emtpiesCheckBoxChecked;
        private string emptiesCheckBoxText;
        private Plant plantSelectedItem;

        #endregion Fields

        [Inject]
        public DeliveryCreateDeliveryStockAction(ActionConfig actionConfig, IUIDispatcherService uIDispatcher) : base(actionConfig)
        {
            // The collection object is created once and refilled in place by InitData, so a view
            // bound to it keeps the same instance.
            PlantItems = new ObservableCollection<Plant>();
            this.uIDispatcher = uIDispatcher;
            // This flag makes the base class call TasksOnInitialization, which is where the plant
            // list is loaded.
            requiresTasksOnInitialization = true;
        }

        public override void Navigate(string nextView)
        {
            // The stored plant falls back from the selected item's code, to the typed text, to an
            // empty string, and is then upper-cased. For example, with no selection and the text
            // "b1", session.ActualPlant becomes "B1".
            session.ActualPlant = (PlantSelectedItem?.Werks ?? ReceivingPlantText ?? string.Empty).ToUpper();
            base.Navigate(nextView);
        }

        public override void Perform()
        {
            NavigationActionText = manager.GetString("DELIVERY_INFO");
            // The title depends on whether the session's current transaction is the online
            // delivery one.
            if (session.Transaction.Transaction == Vallalor.Babel.Transaction.Transactions.OnlineDelivery)
            {
                NavigationFormTitle = manager.GetString("ONLINEDELIVERY");
            }
            else
            {
                NavigationFormTitle = manager.GetString("OFFLINEDELIVERY");
            }
            OkButtonText = manager.GetString("OK");
            PurchOrgLabelText = manager.GetString("PURCHASING_ORGANIZATION");
            PurchGroupLabelText = manager.GetString("PURCHASING_GROUP");
            ReceivingPlantLabelText = manager.GetString("RECEIVING_PLANT");
            SupplyingPlantLabelText = manager.GetString("SUPPLYING_PLANT");
            EmptiesCheckBoxText = manager.GetString("STOCK_DELIVERY_EMPTY");
            ConfirmStatusChangeCheckBoxText = manager.GetString("CONFIRM_STATUS_CHANGE");
            VehicleIdLabelText = manager.GetString("VEHICLE_ID");
            DriverIdLabelText = manager.GetString("DRIVER_ID");
            DriverNameLabelText = manager.GetString("DRIVER_NAME");
            // The supplying plant is always the session's plant. InitData uses it to leave that
            // plant out of the receiving list.
            SupplyingPlant = session.Plant.Werks;
            PurchOrg = session.User.EkOrg;
            PurchGroup = session.User.EkGrp;
            VehicleId = string.Empty;
            DriverId = string.Empty;
            DriverName = string.Empty;
            // A purchasing group or organisation that comes pre-filled from the user is locked,
            // and the field is only editable when the user has no default. For example, a user
            // EkGrp of "" enables the group field.
            PurchGroupEnabled = PurchGroup.Equals(string.Empty);
            PurchOrgEnabled = PurchOrg.Equals(string.Empty);
            // Each visible and mandatory flag is read from the same composed parameter with a
            // different value. A mandatory flag only has an effect when its field is also visible,
            // as IsMissingMandatory shows.
            VehicleIdVisible = session.User.ComposedParameterActive("DELIVER_STOCK_ENTER_VEHICLE_ID", 36);
            DriverIdVisible = session.User.ComposedParameterActive("DELIVER_STOCK_ENTER_VEHICLE_ID", 18);
            DriverNameVisible = session.User.ComposedParameterActive("DELIVER_STOCK_ENTER_VEHICLE_ID", 9);
            VehicleIdMandatory = session.User.ComposedParameterActive("DELIVER_STOCK_ENTER_VEHICLE_ID", 32);
            DriverIdMandatory = session.User.ComposedParameterActive("DELIVER_STOCK_ENTER_VEHICLE_ID", 16);
            DriverNameMandatory = session.User.ComposedParameterActive("DELIVER_STOCK_ENTER_VEHICLE_ID", 8);
            EmtpiesCheckBoxChecked = false;
        }

        protected override async Task TasksOnInitialization()
        {
            // InitData changes the bound collection and selection, so it is run on the main thread
            // and awaited before the base initialization continues.
            await uIDispatcher.BeginInvokeOnMainThreadAsync(() => InitData());
            await base.TasksOnInitialization();
        }

        private async Task InitData()
        {
            PlantItems.Clear();
            // The list starts with an empty Plant, which gives the picker a blank choice ahead of
            // the real plants.
            PlantItems.Add(new Plant());
            foreach (Plant plant in session.PlantList)
            {
                // Every session plant except the supplying one is added, because a plant cannot
                // deliver to itself.
                if (!plant.Werks.Equals(SupplyingPlant))
                {
                    PlantItems.Add(plant);
                    if (session.ActualPlant.Equals(plant.Werks))
                    {
                        // Assigning through the setter also copies this plant's code into
                        // ReceivingPlantText.
                        PlantSelectedItem = plant;
                    }
                }
            }
            // The text is left empty when the remembered plant is the supplying plant, and shows
            // that plant's code otherwise. For example, with session plant "P1" and ActualPlant
            // "P2", the text becomes "P2" and "P2" is also preselected if it is in the list.
            ReceivingPlantText = session.ActualPlant.Equals(session.Plant.Werks) ? string.Empty : session.ActualPlant;
            await Task.CompletedTask;
        }

        #region Commands

        public async void OkClicked()
        {
            // The receiving plant, purchasing group and purchasing organisation are always
            // required. Vehicle and driver values are only required when their field is both
            // visible and mandatory. Any gap shows one generic error dialog and nothing is
            // submitted.
            if (IsMissing(PlantSelectedItem?.Werks) ||
                IsMissing(PurchGroup) ||
                IsMissing(PurchOrg) ||
                IsMissingMandatory(VehicleIdVisible, VehicleIdMandatory, VehicleId) ||
                IsMissingMandatory(DriverIdVisible, DriverIdMandatory, DriverId) ||
                IsMissingMandatory(DriverNameVisible, DriverNameMandatory, DriverName))
            {
                await dialog.QueueDialog(IDialogService.DialogType.Error, null, manager.GetString("ERROR_MISSING_DATA"));
                return;
            }

            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                try
                {
                    // The purchasing organisation and group are upper-cased on submission. The
                    // confirm-status flag is passed as it stands, even when its checkbox is
                    // hidden.
                    var deliveryCommand = new CreateDeliveryStock(new CreateDeliveryStockOperation(manager, session, sessionService),
                                                                  SupplyingPlant, PlantSelectedItem.Werks,
                                                                  PurchOrg.ToUpper(), PurchGroup.ToUpper(), EmtpiesCheckBoxChecked, ConfirmStatusChangeCheckBoxChecked,
                                                                  VehicleId, DriverId, DriverName);
                    CreateWorkflowController(deliveryCommand).Process();
                }
                catch
                {
                    // A failed command leaves the user on this screen. The exception is dropped
                    // here without being logged.
                    return;
                }
                // This runs only after processing succeeded, and Navigate also stores the chosen
                // receiving plant in the session.
                Navigate("deliveryMainView");
                await Task.CompletedTask;
            });
        }

        #endregion

        #region Mandatory Properties

        public bool VehicleIdMandatory { get; private set; }
        public bool DriverIdMandatory { get; private set; }
        public bool DriverNameMandatory { get; private set; }

        #endregion

        #region UI Properties

        public bool VehicleIdVisible
        {
            get { return vehicleIdVisible; }
            set
            {
                vehicleIdVisible = value;
                OnPropertyChanged("VehicleIdVisible");
            }
        }

        public string VehicleIdLabelText
        {
            get { return vehicleIdLabelText; }
            set
            {
                vehicleIdLabelText = value;
                OnPropertyChanged("VehicleIdLabelText");
            }
        }

        public string VehicleId
        {
            get { return vehicleId; }
            set
            {
                vehicleId = value;
                OnPropertyChanged("VehicleId");
            }
        }
        public string SupplyingPlantLabelText
        {
            get { return supplyingPlantLabelText; }
            set
            {
                supplyingPlantLabelText = value;
                OnPropertyChanged("SupplyingPlantLabelText");
            }
        }

        public string SupplyingPlant
        {
            get { return supplyingPlant; }
            set
            {
                supplyingPlant = value;
                OnPropertyChanged("SupplyingPlant");
            }
        }

        public string ReceivingPlantText
        {
            get { return receivingPlantText; }
            set
            {
                // The code below only runs when the text actually changes, which stops the loop
                // with the PlantSelectedItem setter. Selecting a plant sets this text, the match
                // below then finds that same plant, and nothing further happens.
                if (receivingPlantText != value)
                {
                    receivingPlantText = value;
                    OnPropertyChanged("ReceivingPlantText");

                    this.FinishInputAsync(value, async (text) =>
                    {
                        await Task.Run(() =>
                        {
                            if (!string.IsNullOrWhiteSpace(text))
                            {
                                // The match trims the text and ignores case, so " b1 " selects the
                                // plant with code "B1" and the typed text stays as it is. When
                                // nothing matches, the previous selection is kept.
                                var match = PlantItems.FirstOrDefault(p => p.Werks != null && p.Werks.Equals(text.Trim(), System.StringComparison.OrdinalIgnoreCase));

                                if (match != null && !ReferenceEquals(plantSelectedItem, match))
                                {
                                    // The backing field is set directly instead of going through
                                    // the PlantSelectedItem setter. The setter would write the
                                    // plant's code back into ReceivingPlantText and replace what
                                    // the user typed.
                                    plantSelectedItem = match;
                                    OnPropertyChanged("PlantSelectedItem");
                                }
                            }
                        }
                        );
                    });

                }
            }
        }

        public string ReceivingPlantLabelText
        {
            get { return receivingPlantLabelText; }
            set
            {
                receivingPlantLabelText = value;
                OnPropertyChanged("ReceivingPlantLabelText");
            }
        }

        public string PurchOrgLabelText
        {
            get { return purchOrgLabelText; }
            set
            {
                purchOrgLabelText = value;
                OnPropertyChanged("PurchOrgLabelText");
            }
        }

        public bool PurchOrgEnabled
        {
            get { return purchOrgEnabled; }
            set
            {
                purchOrgEnabled = value;
                OnPropertyChanged("PurchOrgEnabled");
            }
        }

        public string PurchOrg
        {
            get { return purchOrg; }
            set
            {
                purchOrg = value;
                OnPropertyChanged("PurchOrg");
            }
        }

        public string PurchGroupLabelText
        {
            get { return purchGroupLabelText; }
            set
            {
                purchGroupLabelText = value;
                OnPropertyChanged("PurchGroupLabelText");
            }
        }

        public bool PurchGroupEnabled
        {
            get { return purchGroupEnabled; }
            set
            {
                purchGroupEnabled = value;
                OnPropertyChanged("PurchGroupEnabled");
            }
        }

        public string PurchGroup
        {
            get { return purchGroup; }
            set
            {
                purchGroup = value;
                OnPropertyChanged("PurchGroup");
            }
        }

        public bool DriverNameVisible
        {
            get { return driverNameVisible; }
            set
            {
                driverNameVisible = value;
                OnPropertyChanged("DriverNameVisible");
            }
        }

        public bool ConfirmStatusChangeVisible
        {
            get { return confirmStatusChangeVisible; }
            set
            {
                confirmStatusChangeVisible = value;
                OnPropertyChanged("ConfirmStatusChangeVisible");
            }
        }

        public string DriverNameLabelText
        {
            get { return driverNameLabelText; }
            set
            {
                driverNameLabelText = value;
                OnPropertyChanged("DriverNameLabelText");
            }
        }

        public string DriverName
        {
            get { return driverName; }
            set
            {
                driverName = value;
                OnPropertyChanged("DriverName");
            }
        }

        public bool DriverIdVisible
        {
            get { return driverIdVisible; }
            set
            {
                driverIdVisible = value;
                OnPropertyChanged("DriverIdVisible");
            }
        }

        public string DriverIdLabelText
        {
            get { return driverIdLabelText; }
            set
            {
                driverIdLabelText = value;
                OnPropertyChanged("DriverIdLabelText");
            }
        }

        public string DriverId
        {
            get { return driverId; }
            set
            {
                driverId = value;
                OnPropertyChanged("DriverId");
            }
        }

        public string ConfirmStatusChangeCheckBoxText
        {
            get { return confirmStatusChangeCheckBoxText; }
            set
            {
                confirmStatusChangeCheckBoxText = value;
                OnPropertyChanged("ConfirmStatusChangeCheckBoxText");
            }
        }

        public bool ConfirmStatusChangeCheckBoxChecked
        {
            get { return confirmStatusChangeCheckBoxChecked; }
            set
            {
                confirmStatusChangeCheckBoxChecked = value;
                OnPropertyChanged("ConfirmStatusChangeCheckBoxChecked");
            }
        }

        public string OkButtonText
        {
            get { return okButtonText; }
            set
            {
                okButtonText = value;
                OnPropertyChanged("OkButtonText");
            }
        }

        public bool EmtpiesCheckBoxChecked
        {
            get { return emtpiesCheckBoxChecked; }
            set
            {
                emtpiesCheckBoxChecked = value;
                // The confirm-status checkbox is only shown while the empties box is checked.
                // Unchecking the empties box hides it but does not clear its checked state.
                ConfirmStatusChangeVisible = emtpiesCheckBoxChecked;
                OnPropertyChanged("EmtpiesCheckBoxChecked");
            }
        }

        public string EmptiesCheckBoxText
        {
            get { return emptiesCheckBoxText; }
            set
            {
                emptiesCheckBoxText = value;
                OnPropertyChanged("EmptiesCheckBoxText");
            }
        }

        public ObservableCollection<Plant> PlantItems { get; set; }

        public Plant PlantSelectedItem
        {
            get { return plantSelectedItem; }
            set
            {
                // This compares object references, so choosing an equal but different Plant
                // instance still counts as a change.
                if (!ReferenceEquals(plantSelectedItem, value))
                {
                    plantSelectedItem = value;
                    // Selecting the blank first entry copies that entry's code into the text,
                    // which is then used as the fallback in Navigate.
                    ReceivingPlantText = plantSelectedItem?.Werks;
                    OnPropertyChanged("PlantSelectedItem");
                }
            }
        }

        #endregion

        #region Validation

        internal static bool IsMissing(string value)
        {
            // Null, empty and whitespace-only values all count as missing.
            return string.IsNullOrWhiteSpace(value);
        }

        internal static bool IsMissingMandatory(bool isVisible, bool isMandatory, string value)
        {
            // A value only counts as missing when its field is both visible and mandatory. For
            // example, (true, false, "") gives false, and (true, true, "  ") gives true.
            return isVisible && isMandatory && IsMissing(value);
        }

        #endregion
    }
}
