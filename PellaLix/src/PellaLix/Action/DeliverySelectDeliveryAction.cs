using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.ImageManager;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace PellaLix.Action
{
    /// <summary>
    /// Provides functionality for selecting a delivery of the scanned offline ticket.
    /// </summary>
    /// <remarks>DeliverySelectDeliveryAction lists the open deliveries with their customer details and
    /// processes the selection of a delivery, showing its header text and navigating to the delivery main view.</remarks>
    public class DeliverySelectDeliveryAction : AAction
    {
        /// <summary>
        /// Refresh flag, 0 or 1; it is an int because Interlocked.Exchange takes no bool.
        /// </summary>
        private int isRefreshing;
        private IUIDispatcherService uIDispatcher;
        private string deliveryNumberLabelText;

        /// <summary>
        /// Gets or sets the label text displayed for the customer number in the user interface.
        /// </summary>
        public string CustomerNoLabelText
        {
            get { return customerNoLabelText; }
            set { customerNoLabelText = value; OnPropertyChanged(nameof(CustomerNoLabelText)); }
        }
        private string customerNoLabelText;

        /// <summary>
        /// Gets or sets the label text displayed for the customer's name in the user interface.
        /// </summary>
        public string CustomerNameLabelText
        {
            get { return customerNameLabelText; }
            set { customerNameLabelText = value; OnPropertyChanged(nameof(CustomerNameLabelText)); }
        }
        private string customerNameLabelText;

        /// <summary>
        /// Gets or sets the label text displayed for the customer address in the user interface.
        /// </summary>
        public string CustomerAddressLabelText
        {
            get { return customerAddressLabelText; }
            set { customerAddressLabelText = value; OnPropertyChanged(nameof(CustomerAddressLabelText)); }
        }
        private string customerAddressLabelText;

        /// <summary>
        /// Gets or sets the label text displayed for the OK button in the user interface.
        /// </summary>
        public string OkButtonText
        {
            get { return okButtonText; }
            set { okButtonText = value; OnPropertyChanged(nameof(OkButtonText)); }
        }
        private string okButtonText;

        /// <summary>
        /// Gets or sets the label text displayed for the delivery number in the user interface.
        /// </summary>
        public string DeliveryNumberLabelText
        {
            get => deliveryNumberLabelText;
            set { deliveryNumberLabelText = value; OnPropertyChanged(nameof(DeliveryNumberLabelText)); }
        }

        private string deliveryNumber = default!;
        /// <summary>
        /// Gets or sets the number that uniquely identifies a delivery.
        /// </summary>
        /// <remarks>Setting this property triggers a property change notification for the UI.</remarks>
        public string DeliveryNumber
        {
            get { return deliveryNumber; }
            set { deliveryNumber= value; OnPropertyChanged(nameof(DeliveryNumber)); }
        }

        /// <summary>
        /// Gets or sets the collection of grouped data items displayed in the user interface.
        /// </summary>
        public ObservableCollection<HeaderGroup> GroupedData
        {
            get { return groupedData; }
            set { groupedData = value; OnPropertyChanged(nameof(GroupedData)); }
        }
        private ObservableCollection<HeaderGroup> groupedData = new ObservableCollection<HeaderGroup>();

        /// <summary>
        /// Constructor initializing the action with configuration, image management and UI dispatcher
        /// dependencies.
        /// </summary>
        /// <param name="actionConfig">The configuration settings that define the behavior of the action.</param>
        /// <param name="imageManager">The manager responsible for handling image operations related to the action.</param>
        /// <param name="uIDispatcherService">The service used to run code on the UI thread.</param>
        [Inject]
        public DeliverySelectDeliveryAction(ActionConfig actionConfig, IImageManager imageManager,
            IUIDispatcherService uIDispatcherService) : base(actionConfig)
        {
            uIDispatcher = uIDispatcherService;
        }

        /// <summary>
        /// Executes the primary logic for the DeliverySelectDeliveryAction, initializing navigation and user
        /// interface labels.
        /// </summary>
        public override void Perform()
        {
            // The label texts set below are used as header keys in RefreshListAsync, so an empty
            // label drops that line from every row.
            this.requiresTasksOnInitialization = true;
            this.NavigationFormTitle = manager.GetString("OFFLINEDELIVERY");
            this.NavigationActionText = manager.GetString("SELECT_DELIVERYNUMBER");
            this.DeliveryNumberLabelText = manager.GetString("COLLECTION_CUSTOMERDETAILS_LABEL_DE");
            this.CustomerNoLabelText = manager.GetString("CUSTOMERDETAILS_LABEL_CUSTOMERNUMBE");
            this.CustomerNameLabelText = manager.GetString("CUSTOMERDETAILS_LABEL_NAME");
            this.CustomerAddressLabelText = manager.GetString("CUSTOMERDETAILS_LABEL_ADRESS");
            this.OkButtonText = manager.GetString("OK");
        }

        /// <summary>
        /// Performs initialization tasks for the delivery select delivery.
        /// </summary>
        /// <returns>A task that represents the asynchronous initialization operation.</returns>
        protected override async Task TasksOnInitialization()
        {
            // InitData runs without being awaited, so this task completes as soon as InitData
            // reaches its first await.
            InitData();
            await Task.CompletedTask;
            return;
        }

        /// <summary>
        /// Initializes the data required by the view model, refreshing the list of open deliveries from the scanned
        /// offline ticket.
        /// </summary>
        private async void InitData()
        {
            // With no open delivery, a warning is queued, and navigation steps back once that
            // dialog task completes; the list is not built.
            if (!session.ScannedOfflineTicket.HasOpenDeliveries)
            {
                await dialog.QueueDialog(
                        IDialogService.DialogType.Warning,
                        null,
                        manager.GetString("DELIVERY_ALL_CLOSED"),
                        null,
                        null);
                navigator.HistoryStepBack();
                return;
            }
            // This list may include closed deliveries; RefreshListAsync keeps only open ones.
            var deliveries = session.ScannedOfflineTicket.CompleteDeliveries;
            await RefreshListAsync(deliveries);
        }

        /// <summary>
        /// Asynchronously refreshes the list of headers using the specified collection of deliveries and returns a task
        /// representing the operation.
        /// </summary>
        /// <remarks>Only open deliveries that contain valid header information are included in the
        /// refreshed list.</remarks>
        /// <param name="deliveries">The list of delivery objects used to populate the refreshed headers list.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        protected async Task RefreshListAsync(List<Delivery> deliveries)
        {
            // Only one refresh runs at a time; the deliveries of a call that arrives during a
            // refresh are not applied later.
            if (Interlocked.Exchange(ref isRefreshing, 1) == 1)
                return; // Coalescing: hier bewusst aufhören

            try
            {
                var rows = new List<List<HeaderItem>>();
                foreach (var delivery in deliveries)
                {
                    if (delivery.IsOpen)
                    {
                        List<HeaderItem> headers = new List<HeaderItem>();
                        // The delivery number is the key with a single space as value, since an
                        // empty value would drop the line; bold marks it as the row title.
                        AddHeaderIfValid(headers, delivery.Number, " ", isBold: true);
                        // A missing customer value or an empty label text drops this line only.
                        AddHeaderIfValid(headers, CustomerNoLabelText, delivery.ShipToParty);
                        AddHeaderIfValid(headers, CustomerNameLabelText, delivery.ShipToCustomerContact?.Name1);
                        AddHeaderIfValid(headers, CustomerAddressLabelText,
                            delivery.ShipToCustomerContact?.MultipleChoiceText);
                        // A delivery that has no valid header line is not listed.
                        if (headers.Count > 0) rows.Add(headers);
                    }
                }

                // The rows are built on the calling thread; GroupedData is then replaced with a
                // new collection on the main thread.
                await uIDispatcher.BeginInvokeOnMainThreadAsync(async () =>
                {
                    var groups = BuildGroups(rows, DeliveryNumberLabelText);   // DeliveryNumberLabelText ist der Key, nach dem gruppiert wird

                    GroupedData = new ObservableCollection<HeaderGroup>(groups);

                    await Task.CompletedTask;
                });
            }
            finally
            {
                // Reset in finally so a failed refresh does not block every later one.
                Interlocked.Exchange(ref isRefreshing, 0);
            }
        }

        /// <summary>
        /// One group per row, in input order; DeliveryNumber is the value of the first header whose
        /// key equals the label, ignoring case, and is empty when none does or when the label is
        /// blank.
        /// </summary>
        private static List<HeaderGroup> BuildGroups(List<List<HeaderItem>> rows,  string deliveryNumberLabelText)
        {
            var result = new List<HeaderGroup>();
            
            foreach (var headers in rows)
            {
                var deliveryNumber = headers
                    .FirstOrDefault(h =>
                        !string.IsNullOrWhiteSpace(deliveryNumberLabelText) &&
                        string.Equals(h.Key, deliveryNumberLabelText, StringComparison.OrdinalIgnoreCase))?.Value
                    ?? string.Empty;

                result.Add(new HeaderGroup(deliveryNumber, headers));
            }

            return result;
        }

        /// <summary>
        /// Replaces the target's contents with the source in order; Clear raises a Reset, then each
        /// item raises its own Add.
        /// </summary>
        private static void SyncGroups(ObservableCollection<HeaderGroup> target, IList<HeaderGroup> source)
        {
            target.Clear();
            for (int i = 0; i < source.Count; i++)
                target.Add(source[i]);
        }

            /// <summary>
            /// Adds a header item to the specified list if both the key and value are non-empty.
            /// </summary>
            /// <remarks>If either key or value is null or empty, no header is added. This method does not
            /// check for duplicates.</remarks>
            /// <param name="headers">The list to which the new header item will be added. Cannot be null.</param>
            /// <param name="key">The key for the header. Must not be null or empty to add the header.</param>
            /// <param name="value">The value for the header. Must not be null or empty to add the header.</param>
        private void AddHeaderIfValid(List<HeaderItem> headers, string key, string value, bool isBold = false)
        {
            // Null and empty both skip the line; a whitespace-only value such as " " is kept.
            if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(key)) headers.Add(new HeaderItem() { Key = key, Value = value, IsBold = isBold });
        }

        /// <summary>
        /// Executes the workflow for the "OK" action, creating and processing the required commands and operations.
        /// </summary>
        /// <remarks>This method is typically used as an event handler for an "OK" button in the user
        /// interface. It processes the delivery selection workflow, shows the delivery's header text and navigates to
        /// the main view if successful. If an exception occurs, the error is logged.</remarks>
        public void OkClicked()
        {
            // Only the offline delivery transactions select a delivery; any other transaction
            // is just logged.
            switch (session.Transaction.Transaction)
            {
                case Transactions.OfflineDelivery:
                case Transactions.OfflineDeliveryClaim:
                case Transactions.OfflineDeliveryReturn:
                    try
                    {
                        // An empty DeliveryNumber does nothing and stays on this view.
                        if (!string.IsNullOrEmpty(DeliveryNumber))
                        {
                            ((IWorkflowController)new WorkflowController(
                                    new SelectDelivery(
                                    new SelectDeliveryOperation(session, manager, log, dialog, sessionService),
                                    DeliveryNumber, false)))
                                .Process(false);
                            log?.Debug(this,"deliverySelectDeliveryView - delivery " + DeliveryNumber);
                            // The header text is looked up by the upper-cased two-letter language
                            // code, e.g. "de" becomes "DE"; if the workflow leaves
                            // SelectedDelivery null, this throws and the catch below logs it
                            // without navigating.
                            var headerText = session.SelectedDelivery.GetHeaderText(cultureInfo.TwoLetterISOLanguageName.ToUpper());

                            // The notification, titled with the delivery number, appears only for
                            // non-empty text; its task is waited on synchronously before
                            // navigation.
                            if (!headerText.Equals(string.Empty))
                                dialog.QueueDialog(IDialogService.DialogType.Notification,
                                    session.SelectedDelivery.Number,
                                    headerText,
                                    null,
                                    null).GetAwaiter().GetResult();
                            Navigate("deliveryMainView");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception, including one from the workflow, is logged and stops
                        // navigation.
                        log?.Error(this,"DeliverySelectDeliveryAction - OkClicked", ex);
                    }
                    break;
                default:
                    log?.Debug(this,
                        "DeliverySelectDeliveryAction - OkClicked " + session.Transaction.Transaction.ToString());
                    break;
            }
        }

        /// <summary>
        /// Handles the selection of a delivery by updating the current delivery number and initiating the OK action.
        /// </summary>
        /// <param name="deliveryNumber">The delivery number to select. If null or empty, no action is taken.</param>
        public void SelectedDelivery(string deliveryNumber)
        {
            if (string.IsNullOrEmpty(deliveryNumber))
                return; 

            DeliveryNumber = deliveryNumber;
            // Choosing a row runs the whole OK flow at once; no separate confirmation step.
            OkClicked();
        }

    }

}
