/*
 * Drives the main screen for the delivery held in session.SelectedDelivery. Perform fills the
 * title and localized labels, and TasksOnInitialization fills the customer or cost-center details,
 * the four button colors and the photo count. Each action button sets the session transaction kind
 * and starts an undo transaction that holds the delivery before navigating. Leaving runs a
 * suspension or cancel dialog when online, and finishing runs a workflow command, then picks the
 * print or next-delivery view. The session delivery, the session transaction and the image manager
 * are shared with other screens, and several methods here change them.
 */
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO.Persistence;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Vallalor.Babel.ImageManager;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.BO;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using System.Diagnostics;

namespace PellaLix.Action
{
    /// <summary>
    /// Every bound property raises a change notification when set, and the view reads the values
    /// through those notifications.
    /// </summary>
    public class DeliveryMainAction : AAction
    {
        /// <summary>
        /// Used to count the stored photos of the delivery, to prime the picture screen, and to
        /// delete new-delivery images when the user leaves.
        /// </summary>
        private readonly IImageManager imageManager;
        private readonly IPersistenceConnection persistenceConnection;
        /// <summary>
        /// Registers the callback that the picture screen gets by id, so a new photo count can come
        /// back to this action.
        /// </summary>
        private readonly ICallbackRegistry callback;
        /// <summary>
        /// Used only to post photo-count updates onto the main thread.
        /// </summary>
        private readonly IUIDispatcherService uIDispatcher;

        /// <summary>
        /// Number of photos stored for the current delivery; it drives the badge through PhotoCount
        /// and IsPhotoBadgeVisible.
        /// </summary>
        private int photoCount;
        private string zipCity;
        private string name1;
        private string takeCylPictureButtonText;
        private bool takeCylPictureButtonEnable;
        private string stras;
        private string specialServicesButtonText;
        private bool returnButtonVisible;
        private string returnButtonText;
        private string previewButtonText;
        private string otherDeliveryButtonText;
        private string nameLabelText;
        private string kunNr;
        private bool headerTextButtonVisible;
        private string headerTextButtonText;
        private string finishDeliveryButtonText;
        private bool extraServiceButtonVisible;
        private bool deliveryNumberVisible;
        private string deliveryNumberLabelText;
        private string deliveryNumber;
        private string deliveryDateLabelText;
        private string deliveryDate;
        private string deliveryButtonText;
        private bool deliverProductionOrder;
        private bool contentPageEnabled;
        private bool deliverCostcenter;
        private bool deliverButtonVisible;
        private string customerNoLabelText;
        private bool isDeliveryEnabled;
        private bool isReturnEnabled;
        private bool isClaimEnabled;
        private bool claimButtonVisible;
        private bool isSpecialServicesEnabled;
        private string claimButtonText;
        private string addressLabelText;
        private DeliveryButtonColor deliveryColor;
        private DeliveryButtonColor returnColor;
        private DeliveryButtonColor claimColor;
        private DeliveryButtonColor serviceColor;

        public int PhotoCount { 
            get => photoCount; 
            set
            {
                // Notifies only on a real change, and notifies the badge too because its
                // visibility is computed from the count. For example, 0 to 3 raises both names and
                // shows the badge, while 3 to 3 raises nothing.
                if (photoCount != value)
                {
                    photoCount = value;
                    OnPropertyChanged(nameof(PhotoCount));
                    OnPropertyChanged(nameof(IsPhotoBadgeVisible));
                }
            }
        }
        public bool IsPhotoBadgeVisible => PhotoCount > 0;
        /// <summary>
        /// Plain setters like this one raise a notification on every assignment, even when the
        /// value is unchanged, unlike PhotoCount and the color properties.
        /// </summary>
        public String ZipCity { get => zipCity; set { zipCity = value; OnPropertyChanged(nameof(ZipCity)); } }
        public String Name1 { get => name1; set { name1 = value; OnPropertyChanged(nameof(Name1)); } }
        public String TakeCylPictureButtonText { get => takeCylPictureButtonText; set { takeCylPictureButtonText = value; OnPropertyChanged(nameof(TakeCylPictureButtonText)); }  }
        public bool TakeCylPictureButtonEnable { get => takeCylPictureButtonEnable; set { takeCylPictureButtonEnable =  value; OnPropertyChanged(nameof(TakeCylPictureButtonEnable)); } }
        public String Stras { get => stras; set { stras = value; OnPropertyChanged(nameof(Stras)); } }
        public string SpecialServicesButtonText { get => specialServicesButtonText; set { specialServicesButtonText = value; OnPropertyChanged(nameof(SpecialServicesButtonText)); } }
        public bool ReturnButtonVisible { get => returnButtonVisible; set { returnButtonVisible = value; OnPropertyChanged(nameof(ReturnButtonVisible)); } }
        public String ReturnButtonText { get => returnButtonText; set { returnButtonText = value; OnPropertyChanged(nameof(ReturnButtonText)); } }
        public String PreviewButtonText { get => previewButtonText; set { previewButtonText = value; OnPropertyChanged(nameof(PreviewButtonText)); } }
        public String OtherDeliveryButtonText { get => otherDeliveryButtonText; set { otherDeliveryButtonText = value; OnPropertyChanged(nameof(OtherDeliveryButtonText));  } }
        public String NameLabelText {  get => nameLabelText; set { nameLabelText = value; OnPropertyChanged(nameof(NameLabelText));} }
        public String KunNr {  get => kunNr; set { kunNr = value; OnPropertyChanged(nameof(KunNr)); } }
        public bool HeaderTextButtonVisible {get => headerTextButtonVisible; set { headerTextButtonVisible = value; OnPropertyChanged(nameof(HeaderTextButtonVisible)); } }
        public String HeaderTextButtonText { get => headerTextButtonText; set { headerTextButtonText = value; OnPropertyChanged(nameof(HeaderTextButtonText)); } }
        public String FinishDeliveryButtonText { get => finishDeliveryButtonText; set { finishDeliveryButtonText = value; OnPropertyChanged(nameof(FinishDeliveryButtonText)); } }
        public bool ExtraServiceButtonVisible { get => extraServiceButtonVisible; set { extraServiceButtonVisible = value; OnPropertyChanged(nameof(ExtraServiceButtonVisible)); } }
        public bool DeliveryNumberVisible { get => deliveryNumberVisible; set { deliveryNumberVisible = value; OnPropertyChanged(nameof(DeliveryNumberVisible)); } }
        public String DeliveryNumberLabelText { get => deliveryNumberLabelText; set { deliveryNumberLabelText = value; OnPropertyChanged(nameof(DeliveryNumberLabelText)); } }
        public String DeliveryNumber { get => deliveryNumber; set { deliveryNumber = value; OnPropertyChanged(nameof(DeliveryNumber)); } }
        public String DeliveryDateLabelText { get => deliveryDateLabelText; set { deliveryDateLabelText = value; OnPropertyChanged(nameof(DeliveryDateLabelText)); } }
        public String DeliveryDate { get => deliveryDate; set { deliveryDate = value; OnPropertyChanged(nameof(DeliveryDate)); } }
        public String DeliveryButtonText { get => deliveryButtonText; set { deliveryButtonText = value; OnPropertyChanged(nameof(DeliveryButtonText)); } }
        public bool DeliverProductionOrder { get => deliverProductionOrder; set { deliverProductionOrder = value; OnPropertyChanged(nameof(DeliverProductionOrder)); } }
        public bool ContentPageEnabled { get => contentPageEnabled; set { contentPageEnabled = value; OnPropertyChanged(nameof(ContentPageEnabled)); } }
        public bool DeliverCostcenter { get => deliverCostcenter; set { deliverCostcenter = value; OnPropertyChanged(nameof(DeliverCostcenter)); } }
        public bool DeliverButtonVisible { get => deliverButtonVisible; set { deliverButtonVisible = value; OnPropertyChanged(nameof(DeliverButtonVisible)); } }
        public string CustomerNoLabelText { get => customerNoLabelText; set { customerNoLabelText = value; OnPropertyChanged(nameof(CustomerNoLabelText)); } }
        public bool IsDeliveryEnabled { get => isDeliveryEnabled; set { isDeliveryEnabled = value; OnPropertyChanged(nameof(IsDeliveryEnabled)); } }
        public bool IsReturnEnabled { get => isReturnEnabled; set { isReturnEnabled = value; OnPropertyChanged(nameof(IsReturnEnabled)); } }
        public bool IsClaimEnabled { get => isClaimEnabled; set { isClaimEnabled = value; OnPropertyChanged(nameof(IsClaimEnabled)); } }
        public bool ClaimButtonVisible { get => claimButtonVisible; set { claimButtonVisible = value; OnPropertyChanged(nameof(ClaimButtonVisible)); } }
        public bool IsSpecialServicesEnabled { get => isSpecialServicesEnabled; set { isSpecialServicesEnabled = value; OnPropertyChanged(nameof(IsSpecialServicesEnabled)); } }
        public string ClaimButtonText { get => claimButtonText; set { claimButtonText = value; OnPropertyChanged(nameof(ClaimButtonText)); } }
        public string AddressLabelText { get => addressLabelText; set { addressLabelText = value; OnPropertyChanged(nameof(AddressLabelText)); } }
        /// <summary>
        /// The view binds to the hex string, not the enum, so the setter passes DeliveryColorHex to
        /// SetProperty. Without that name the button's hex binding would not refresh when the color
        /// changes.
        /// </summary>
        public DeliveryButtonColor DeliveryColor { 
            get => deliveryColor;
            set => SetProperty(ref deliveryColor, value, nameof(DeliveryColorHex)); 
        }
        public DeliveryButtonColor ReturnColor { 
            get => returnColor;
            set => SetProperty(ref returnColor, value, nameof(ReturnColorHex)); 
        }
        public DeliveryButtonColor ClaimColor { 
            get => claimColor;
            set => SetProperty(ref claimColor, value, nameof(ClaimColorHex)); 
        }
        public DeliveryButtonColor ServiceColor { 
            get => serviceColor;
            set => SetProperty(ref serviceColor, value, nameof(ServiceColorHex)); 
        }
        
        /// <summary>
        /// Maps each button state to a hex color string. Blue and any unlisted enum value both give
        /// the same blue string, so a new enum member falls back to blue.
        /// </summary>
        private static string ToHex(DeliveryButtonColor color) => color switch
        {
            DeliveryButtonColor.Green => "#00FF00",
            DeliveryButtonColor.Red => "#FF0000",
            DeliveryButtonColor.Blue => "#013b88",
            _ => "#013b88"
        };

        public string DeliveryColorHex => ToHex(DeliveryColor);
        public string ReturnColorHex => ToHex(ReturnColor);
        public string ClaimColorHex => ToHex(ClaimColor);
        public string ServiceColorHex => ToHex(ServiceColor);
        
        /// <summary>
        /// Compares with the default equality comparer and returns false without raising anything
        /// when the value is unchanged. Otherwise it stores the value and raises a notification for
        /// each name in additionalProperties, which is how the hex properties get refreshed.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, params string[] additionalProperties)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;

            storage = value;
            OnPropertyChanged(nameof(SetProperty));

            foreach (var prop in additionalProperties)
                OnPropertyChanged(prop);

            return true;
        }

        /// <summary>
        /// All dependencies are handed in through the injecting constructor, and actionConfig goes
        /// to the AAction base.
        /// </summary>
        [Inject]
        public DeliveryMainAction(
            ActionConfig actionConfig,
            IImageManager imageManager,
            IPersistenceConnection persistenceConnection,
            ICallbackRegistry callback,
            IUIDispatcherService uIDispatcher
        ) : base(actionConfig)
        {
            this.imageManager = imageManager;
            this.persistenceConnection = persistenceConnection;
            this.callback = callback;
            this.uIDispatcher = uIDispatcher;
            // Base-class flags set before any initialization runs; they concern
            // TasksOnInitialization below and whether a spinner is shown while it runs.
            this.requiresTasksOnInitialization = true;
            this.showSpinnerOnPerformTasksInit = false;
        }

        public override void Perform()
        {
            // With no selected delivery the page is disabled and all labels keep whatever values
            // they had before.
            if (session.SelectedDelivery == null)
            {
                ContentPageEnabled = false;
                return;
            }

            ContentPageEnabled = true;
            
            String headerText = string.Empty;
            // Any exception from reading or formatting the document type is swallowed, so
            // headerText stays empty and the localized fallback below is used.
            try
            {
                headerText = session.SelectedDelivery.SalesDocumentType.ToString();
            }
            catch { }

            // An empty string from ToString also ends here, so the screen always gets some header
            // text.
            if(headerText.Equals(String.Empty))
            {
                headerText = manager.GetString("MODHEAD_CUSTOMER_DETAILS");
            }
            NavigationActionText = headerText;
            SetNavigationTitles();

            // Labels are read again from the resource manager on every Perform, so they follow the
            // language that is current at that moment.
            DeliveryNumberLabelText = manager.GetString("CUSTOMERDETAILS_LABEL_DELIVERY");
            DeliveryDateLabelText = manager.GetString("CUSTOMERDETAILS_LABEL_DELIVERYDATE");
            CustomerNoLabelText = manager.GetString("CUSTOMERDETAILS_LABEL_CUSTOMERNUMBE");
            NameLabelText = manager.GetString("CUSTOMERDETAILS_LABEL_NAME");
            AddressLabelText = manager.GetString("CUSTOMERDETAILS_LABEL_ADRESS");
            DeliveryButtonText = manager.GetString("CUSTOMERDETAILS_BUTTON_DELIVER");
            ReturnButtonText = manager.GetString("CUSTOMERDETAILS_BUTTON_RETURN");
            ClaimButtonText = manager.GetString("CUSTOMERDETAILS_BUTTON_CLAIM");
            SpecialServicesButtonText = manager.GetString("CUSTOMERDETAILS_BUTTON_SERVICES");
            HeaderTextButtonText = manager.GetString("DELIVERY_HEADER_TEXT");
            TakeCylPictureButtonText = manager.GetString("DELIVERY_TAKE_PICTURE_MAIN_DELIVERY");
            PreviewButtonText = manager.GetString("CUSTOMERDETAILS_BUTTON_PREVIEW");
            FinishDeliveryButtonText = manager.GetString("CUSTOMERDETAILS_BUTTON_COMPLETE");
            OtherDeliveryButtonText = manager.GetString("CUSTOMERDETAILS_BUTTON_OTHER_DELIVERY");
            
            // The stock is reset only when online, but the selected product is cleared in both
            // modes so later screens start with no product chosen.
            if (session.BabelIsOnline)
                session.CurrentStock?.Reset();
            session.SelectedProduct = null;
        }

        /// <summary>
        /// Picks the form title from the string form of the session transaction. A value whose
        /// string is "OnlineDeliveryReturn" gives the ONLINEDELIVERY title, and any value not
        /// starting with "Online" gives OFFLINEDELIVERY.
        /// </summary>
        private void SetNavigationTitles()
        {
            if (session.Transaction.Transaction.ToString().StartsWith("Online"))
            {
                NavigationFormTitle = manager.GetString("ONLINEDELIVERY");
            }
            else
            {
                NavigationFormTitle = manager.GetString("OFFLINEDELIVERY");
            }
        }

        /// <summary>
        /// Details and colors are filled synchronously first, and only then is the photo count
        /// loaded, which waits on the image manager.
        /// </summary>
        protected override async Task TasksOnInitialization()
        {
            ShowDetails();
            await RefreshPhotoCountFromImagesAsync();
        }

        /// <summary>
        /// Writes today's date as an SAP date string into the session delivery itself, and
        /// FinishDeliveryClicked later passes that value to the finish command. GM deliveries show
        /// cost-center or production-order data and leave DeliveryNumber unset. Other deliveries
        /// show the ship-to contact. Fields that a branch does not assign keep their previous
        /// values.
        /// </summary>
        private void ShowDetails()
        {
            Delivery delivery = session.SelectedDelivery;
            if (delivery == null) return;
            if (delivery.IsGmDelivery)
            {
                delivery.DeliveryDate = StringUtil.GetSapDateString(DateTime.Now);
                DeliveryDate = delivery.DeliveryDate;

                // Cost center is checked before production order. When neither applies, Name1 and
                // Stras keep whatever they held before.
                if (delivery.IsCostCenter)
                {
                    Name1 = delivery.Costcenter.Id;
                    Stras = delivery.Costcenter.Name;
                }
                else if (delivery.IsProductionOrder)
                {
                    Name1 = delivery.ProductionOrder.Id;
                }

            }
            else
            {
                DeliveryNumber = delivery.Number;
                delivery.DeliveryDate = StringUtil.GetSapDateString(DateTime.Now);
                DeliveryDate = delivery.DeliveryDate;
                // Online, with the ONLINEDELI_USE_WADAT user parameter active, the date written
                // just above is replaced by the session service's value.
                if (session.BabelIsOnline && session.User.ParameterActive("ONLINEDELI_USE_WADAT"))
                {
                    // The chained assignment stores the same value both in the delivery and in the
                    // bound DeliveryDate property.
                    delivery.DeliveryDate = DeliveryDate = sessionService.GetDeliveryWadat(delivery);
                }

                CustomerContact customerContact = delivery.ShipToCustomerContact;
                if (customerContact != null)
                {
                    Name1 = customerContact.Name1;
                    Stras = customerContact.Stras;
                    // Postal code and city are joined with a hyphen, so "12345" and "Town" display
                    // as "12345-Town".
                    ZipCity = customerContact.Pstlz + "-" + customerContact.Ort01;
                    KunNr = StringUtil.CutLeadingZeros(customerContact.KunNr2);
                }
                else
                {
                    // With no ship-to contact, the fields are blanked so that data from a previous
                    // delivery does not remain on screen.
                    Name1 = string.Empty;
                    Stras = string.Empty;
                    ZipCity = string.Empty;
                    KunNr = string.Empty;
                }
            }
            // Colors are computed for GM and non-GM deliveries alike, after the text fields are
            // set.
            DefineDeliveryButtonsColor(delivery);

        }

        /// <summary>
        /// Computes the four button colors from the items of each kind. The online flag is passed
        /// on to GetItemsByDeliveryItemType.
        /// </summary>
        private void DefineDeliveryButtonsColor(Delivery delivery)
        {
            if (delivery == null)
            {
                return;
            }

            bool isOnline = session.BabelIsOnline;

            // The delivery button uses whatever outbound item type the delivery reports, while the
            // other three buttons use fixed types.
            var deliveryItemType = delivery.GetOutboundDeliveryItemType();

            var deliveryItems = delivery.GetItemsByDeliveryItemType(deliveryItemType, isOnline);
            DeliveryColor = GetDeliveryButtonColor(delivery, false, deliveryItems);

            var returnItems = delivery.GetItemsByDeliveryItemType(DeliveryItemType.AnyReturn, isOnline);
            ReturnColor = GetDeliveryButtonColor(delivery, false, returnItems);

            var claimItems = delivery.GetItemsByDeliveryItemType(DeliveryItemType.Claim, isOnline);
            // Only the claim button passes true, so only it can turn red when it has no items.
            ClaimColor = GetDeliveryButtonColor(delivery, true, claimItems);

            var serviceItems = delivery.GetItemsByDeliveryItemType(DeliveryItemType.Service, isOnline);
            ServiceColor = GetDeliveryButtonColor(delivery, false, serviceItems);
        }

        /// <summary>
        /// Returns blue for a null list. For an empty list it returns red only for the claim button
        /// on a claim delivery, and blue otherwise. For items it returns green when
        /// IsItemsCompletelyDelivered says all are done, and red otherwise. For example, a claim
        /// delivery with no claim items gives a red claim button, while a return list with an
        /// unfinished item gives a red return button.
        /// </summary>
        private DeliveryButtonColor GetDeliveryButtonColor(Delivery delivery, bool isClaimButton, List<DeliveryItem> relevantItems)
        {
            if (relevantItems == null)
            {
                return DeliveryButtonColor.Blue;
            }

            if (relevantItems.Count == 0)
            {
                return isClaimButton && delivery.IsClaim ? DeliveryButtonColor.Red : DeliveryButtonColor.Blue;
            }

            return delivery.IsItemsCompletelyDelivered(relevantItems) ? DeliveryButtonColor.Green : DeliveryButtonColor.Red;
        }

        /// <summary>
        /// Looks at the ship-to customer first and uses the sold-to customer only when there is no
        /// ship-to. A ship-to with zero text ids returns false without checking the sold-to
        /// customer.
        /// </summary>
        public bool HasCustomerHeaderTexts()
        {
            if (session.SelectedDelivery.ShipToCustomer != null)
            {
                return session.SelectedDelivery.ShipToCustomer.DefaultCustomerText.GetTextIds().Count() > 0;
            }
            else
            {
                return (session.SelectedDelivery.SoldToCustomer != null) && session.SelectedDelivery.SoldToCustomer.DefaultCustomerText.GetTextIds().Count() > 0;
            }
        }

        /// <summary>
        /// Starts the same leave flow as the other-delivery button, then returns true at once
        /// without waiting for its dialogs, because OtherDeliveryClicked is async void.
        /// </summary>
        public override async Task<bool> CancelClicked()
        {
            OtherDeliveryClicked();
            return await Task.FromResult(true);
        }

        /// <summary>
        /// Chooses one of three leave paths. Online with suspension allowed, it offers to suspend.
        /// Online without suspension, it asks to cancel. Offline, it leaves and steps back at once
        /// without a dialog.
        /// </summary>
        public async void OtherDeliveryClicked()
        {
            await ExecuteProtected("OtherDelivery", async () =>
            {
                Delivery delivery = session.SelectedDelivery;

                if (session.BabelIsOnline && AllowsSuspension())
                {
                    await HandleOnlineSuspensionAsync(delivery);
                }
                else if (session.BabelIsOnline)
                {
                    await ConfirmCancelAsync();
                }
                else
                {
                    LeaveDelivery();
                    navigator.HistoryStepBack();
                }
            } );
        }

        /// <summary>
        /// Queues a question dialog with three callbacks: suspend, leave without saving, or show
        /// the details again and stay. The dialog service decides which button runs which callback.
        /// </summary>
        private async Task HandleOnlineSuspensionAsync(Delivery delivery)
        {
            await dialog.QueueDialog(
                IDialogService.DialogType.Question,
                IDialogService.DialogButtons.Cancel | IDialogService.DialogButtons.Ok,
                null,
                manager.GetString("DIALOG_SUSPEND_ONLINE_DELIVERY"),
                new Func<Task>[]
                {
                    async () =>
                    {
                        await SuspendDeliveryAsync(delivery);
                    },
                    async () =>
                    {
                        LeaveDelivery();
                        navigator.HistoryStepBack();
                        await Task.CompletedTask;
                    },
                    async () =>
                    {
                        ShowDetails();
                        await Task.CompletedTask;
                    }
                }
            );
        }

        /// <summary>
        /// Runs the FinishNewDeliveryPick workflow on a worker thread under a spinner.
        /// LeaveDelivery runs on that thread only after Process returns. Navigation back happens
        /// only once the spinner task has finished.
        /// </summary>
        private async Task SuspendDeliveryAsync(Delivery delivery)
        {
            try
            {
                log.Debug(this, "Starting suspension process for delivery.");

                await dialog.ShowSpinnerAndRunTaskAsync(
                    async () =>
                    {
                        await Task.Run(() =>
                        {
                            var operation = new FinishNewDeliveryPickOperation(sessionService);
                            var command = new FinishNewDeliveryPick(operation, delivery);
                            var controller = CreateWorkflowController(command);

                            // If Process throws, LeaveDelivery and the later navigation are
                            // skipped, and the catch below handles the error.
                            controller.Process(false);

                            log.Debug(this, "Suspension process completed successfully.");
                            LeaveDelivery();
                        });
                    }
                );

                navigator.HistoryStepBack();
            }
            catch (Exception ex)
            {
                // Any exception that reaches here is logged, and the details are shown again so
                // the user stays on this screen with the delivery unchanged.
                log.Error(this, "Error during delivery suspension process.", ex);

                ShowDetails();
            }
        }

        /// <summary>
        /// Two callbacks: one leaves the delivery and steps back, the other only shows the details
        /// again and keeps the user here.
        /// </summary>
        private async Task ConfirmCancelAsync()
        {
            await dialog.QueueDialog(
                IDialogService.DialogType.Question,
                IDialogService.DialogButtons.OKCancel,
                null,
                manager.GetString("DIALOG_CANCEL_TRANSACTION"),
                new Func<Task>[]
                {
                    async () =>
                    {
                        log.Debug(this, "Delivery canceled by user.");
                        LeaveDelivery();
                        navigator.HistoryStepBack();
                        await Task.CompletedTask;
                    },
                    async () =>
                    {
                        ShowDetails();
                        await Task.CompletedTask;
                    }
                }
            );
        }

        /// <summary>
        /// Puts the transaction back to the plain delivery kind for the current mode, so a return
        /// or claim kind does not carry over to the next delivery. Errors are logged and swallowed
        /// so that callers still navigate back.
        /// </summary>
        private void LeaveDelivery()
        {
            try
            {
                session.Transaction.Transaction = session.BabelIsOnline ? Transactions.OnlineDelivery : Transactions.OfflineDelivery;
                // Image files of new deliveries are deleted and the image manager reset only when
                // babelConfig does not mark a PC install.
                if (!babelConfig.IsBabelPc)
                {
                    imageManager.DeleteImageFiles(DeletionMode.OnlyNewDeliveriesImages);
                    imageManager.Reset();
                }
            }
            catch (Exception ex)
            {
                log.Error(this, nameof(LeaveDelivery), ex);
            }
        }

        /// <summary>
        /// Each action button follows the same order: set the transaction kind, start the undo
        /// transaction, add the delivery to it, then navigate. The undo transaction must exist
        /// before Add2UndoTransaction is called on the delivery.
        /// </summary>
        public async void DeliverClicked()
        {
            await ExecuteProtected("Deliver", async () =>
            {
                // The offline kind is the default and is replaced when the session is online, so
                // the kind always matches the current mode.
                session.Transaction.Transaction = Transactions.OfflineDelivery;
                if (session.BabelIsOnline)
                {
                    session.Transaction.Transaction = Transactions.OnlineDelivery;
                }

                persistenceConnection.StartUndoTransaction();
                session.SelectedDelivery.Add2UndoTransaction();
                Navigate("deliveryDeliverContainersView");
                await Task.CompletedTask;
            } );
        }

        /// <summary>
        /// Same pattern as DeliverClicked, but with the return transaction kinds and the
        /// empty-containers view.
        /// </summary>
        public async void ReturnClicked()
        {
            await ExecuteProtected("Return", async () =>
            {
                session.Transaction.Transaction = Transactions.OfflineDeliveryReturn;
                if (session.BabelIsOnline)
                {
                    session.Transaction.Transaction = Transactions.OnlineDeliveryReturn;
                }

                persistenceConnection.StartUndoTransaction();
                session.SelectedDelivery.Add2UndoTransaction();
                Navigate("deliveryEmptyContainersView");
                await Task.CompletedTask;
            } );
        }

        /// <summary>
        /// Same pattern with the claim kinds. It is virtual, so a subclass can replace the whole
        /// claim flow.
        /// </summary>
        public virtual async void ClaimClicked()
        {
            await ExecuteProtected("Claim", async () =>
            {
                session.Transaction.Transaction = Transactions.OfflineDeliveryClaim;
                if (session.BabelIsOnline)
                {
                    session.Transaction.Transaction = Transactions.OnlineDeliveryClaim;
                }

                persistenceConnection.StartUndoTransaction();
                session.SelectedDelivery.Add2UndoTransaction();

                // Stock, stock cost-center, claim and GM deliveries are claimed on the delivery
                // itself, which becomes SelectedClaim, and go straight to the claimed containers.
                // Every other delivery first goes to the view for entering claim data.
                if (session.SelectedDelivery.IsStock || session.SelectedDelivery.IsStockCC || session.SelectedDelivery.IsClaim || session.SelectedDelivery.IsGmDelivery)
                {
                    session.SelectedClaim = session.SelectedDelivery;
                    Navigate("deliveryClaimedContainersView");
                }
                else
                {
                    Navigate("deliveryEnterClaimDataView");
                }
                await Task.CompletedTask;
            } );
        }

        /// <summary>
        /// Uses the same transaction kinds as DeliverClicked and differs only in the target view.
        /// </summary>
        public async void ExtraServicesClicked()
        {
            await ExecuteProtected("ExtraServices", async () =>
            {

                session.Transaction.Transaction = Transactions.OfflineDelivery;
                if (session.BabelIsOnline)
                {
                    session.Transaction.Transaction = Transactions.OnlineDelivery;
                }

                persistenceConnection.StartUndoTransaction();
                session.SelectedDelivery.Add2UndoTransaction();
                Navigate("deliveryExtraServicesView");
                await Task.CompletedTask;
            } );
        }

        public async void FinishDeliveryClicked()
        {
            await ExecuteProtected("FinishDelivery", async () =>
            {
                // proceed stays false unless the confirming callback has run by the time
                // QueueDialog's task completes, so a dialog closed any other way cancels the
                // finish.
                bool proceed = false;

                await dialog.QueueDialog(
                    IDialogService.DialogType.Question,
                    IDialogService.DialogButtons.OKCancel,
                    null,
                    manager.GetString("DIALOG_COMPLETE_DELIVERY"),
                    new Func<Task>[]
                    {
                        async () =>
                        {
                            proceed = true;
                            await Task.CompletedTask;
                        },
                        async () =>
                        {
                            proceed = false;
                            await Task.CompletedTask;
                        }
                    }
                );

                if (!proceed) return;

                await dialog.ShowSpinnerAndRunTaskAsync(
                    async () =>
                    {
                        try
                        {
                            // GM deliveries use the GM finish command. All others use
                            // FinishDelivery, which gets the date that ShowDetails wrote into the
                            // delivery and the online flag.
                            if (session.SelectedDelivery.IsGmDelivery)
                            {
                                FinishDeliveryGmOperation operation = new FinishDeliveryGmOperation(sessionService);
                                FinishDeliveryGm command = new FinishDeliveryGm(operation, session.SelectedDelivery);
                                var controller = CreateWorkflowController(command);
                                controller.Process();
                            }
                            else
                            {
                                FinishDeliveryOperation operation = new FinishDeliveryOperation(log, session, dialog, manager, persistenceConnection, sessionService);
                                FinishDelivery command = new FinishDelivery(operation, session.SelectedDelivery, session.SelectedDelivery.DeliveryDate, session.BabelIsOnline);
                                var controller = CreateWorkflowController(command);
                                controller.Process();
                            }

                            // After a successful finish the transaction goes back to the plain
                            // delivery kind for the current mode, and PrintNote chooses the next
                            // view.
                            session.Transaction.Transaction = session.BabelIsOnline ? Transactions.OnlineDelivery : Transactions.OfflineDelivery;
                            log.Debug(this, "deliveryMainView - Delivery finished");
                            PrintNote();
                        }
                        catch (NoDeliveryCreatedException ex)
                        {
                            log.Debug(this, "deliveryMainView -" + ex.Message);
                            Navigate("deliveryEnterDeliveryNumberView");
                        }
                        catch (ActionAbortedException ex)
                        {
                            log.Debug(this, "deliveryMainView -" + ex.Message);
                        }
                        catch (Exception ex)
                        {
                            log.Error(this, nameof(DeliveryMainAction) + " - FinishDelivery", ex);
                        }

                        await Task.CompletedTask;
                    }
                );
            } );
        }

        /// <summary>
        /// Stores the delivery for printing first, so that either target view can read it. An empty
        /// DELIVER_SKIP_PRINT_LANGUAGE value, or the value "X" for a user allowed the
        /// print-after-creation transaction, leads to language selection. "X" without that right,
        /// or any other value, goes to entering the next delivery number.
        /// </summary>
        private void PrintNote()
        {
            
                string printLanguage = session.User.GetParameterValue("DELIVER_SKIP_PRINT_LANGUAGE");
                bool printDocument = session.User.Credentials.IsValidTransaction(Transactions.PrintDeliveryAfterCreation);
                session.Delivery4Printing = session.SelectedDelivery;

                if (printLanguage.Equals(String.Empty))
                {
                    Navigate("deliverySelectPrintLanguageView");
                    return;
                }
                if (printLanguage.Equals("X"))
                {
                    if (printDocument)
                    {
                        Navigate("deliverySelectPrintLanguageView");
                        return;
                    }
                }

                Navigate("deliveryEnterDeliveryNumberView");
        }

        /// <summary>
        /// Primes the image manager with the delivery number and asks it to load images before the
        /// picture screen opens. When there is no image manager it navigates anyway.
        /// </summary>
        public void TakeCylinderPictureClicked()
        {
            if (imageManager != null)
            {
                imageManager.DeliveryNumber = session.SelectedDelivery.Number;
                imageManager.NeedToLoadImages = true;
            }
            NavigateTakeCylinderPicture();
        }

        /// <summary>
        /// The callback holds only a weak reference, so the registry does not keep this action
        /// alive. If the action has already been collected, the callback does nothing.
        /// </summary>
        private async void NavigateTakeCylinderPicture() 
        {
            var weakThis = new WeakReference<DeliveryMainAction>(this);

            var callbackId = callback.Register<int>((counter) =>
            {
                if (!weakThis.TryGetTarget(out var vm)) return;
                vm.RefreshImageCounterAsync(counter);
            });

            // The registered id is passed as a navigation parameter so the picture screen can
            // report a new count back through the registry.
            var parameters = new Dictionary<string, object>
            {
                ["callbackId"] = callbackId
            };

            await navigator.Call("deliveryTakeCylinderPictureView", parameters);
        }

        /// <summary>
        /// Returns 0 when there is no delivery, the delivery number is blank, or there is no image
        /// manager. Otherwise it counts LoadLastPictures on a worker thread, treating a null result
        /// as 0. Any exception is logged and also gives 0, so the badge hides instead of failing.
        /// </summary>
        private async Task RefreshPhotoCountFromImagesAsync()
        {
            try
            {
                if (session?.SelectedDelivery == null)
                {
                    PhotoCount = 0;
                    return;
                }

                var dn = session.SelectedDelivery.Number;
                if (string.IsNullOrWhiteSpace(dn))
                {
                    PhotoCount = 0;
                    return;
                }

                if (imageManager == null)
                {
                    PhotoCount = 0;
                    log.Debug(this, "RefreshPhotoCountFromImagesAsync: imageManager is null");
                    return;
                }

                // The assignment runs after the await, so PhotoCount and its badge notification
                // follow the load that just finished.
                PhotoCount = await Task.Run(() => imageManager.LoadLastPictures(dn)?.Count ?? 0);
            }
            catch (Exception ex)
            {
                log.Error(this, "RefreshPhotoCountFromImagesAsync failed", ex);
                PhotoCount = 0;
            }
        }

        /// <summary>
        /// Posts the assignment to the main thread, so the PhotoCount notifications are raised
        /// there whatever thread called the callback. The method returns without waiting for the
        /// posted work.
        /// </summary>
        private async Task RefreshImageCounterAsync(int counter)
        {
            uIDispatcher.BeginInvokeOnMainThread(() =>
            {
                PhotoCount = counter;
            });

            await Task.CompletedTask;
        }

        public void PreviewDeliveryClicked()
        {
            Navigate("deliveryPreviewView");
        }

        /// <summary>
        /// Offline, suspension is always allowed. Online, it requires the CompletePicking right and
        /// no inbound containers, and an existing delivery is then allowed. A new delivery is
        /// allowed only when something was scanned and it is a stock, SDO, or SDO-with-transport
        /// delivery. For example, a new stock delivery with nothing scanned returns false.
        /// </summary>
        public bool AllowsSuspension()
        {

            Delivery delivery = session.SelectedDelivery;

            if (delivery == null) return false;
            if (!session.BabelIsOnline)
            {
                return true;
            }
            // if the scanner does not have permissions for this feature
            if (!session.User.Credentials.IsValidTransaction(Transactions.CompletePicking))
            {
                return false;
            }
            
            if (delivery.HasInboundContainers)
            {
                return false;
            }

            if (delivery.IsNew) //newly created Delivery from stock is mutable, can be saved/suspended
            {
                if (!delivery.HasAnythingScanned)
                {
                    return false;
                }
                if (delivery.IsStock)
                {
                    return true;
                }
                if (delivery.IsSdo)
                {
                    return true;
                }
                if (delivery.IsSdoWithTransport)
                {
                    return true;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// A new delivery opens the header-text entry view. An existing one loads its header text
        /// for the UI culture's two-letter code in upper case, such as "EN", and shows it in a
        /// Heads dialog together with the delivery number. When that text is empty, nothing is
        /// shown.
        /// </summary>
        public async void HeaderTextClicked()
        {
            await ExecuteProtected("HeaderText", async () =>
            {
                await dialog.ShowSpinnerAndRunTaskAsync(
                    async () =>
                    {
                        if (session.SelectedDelivery.IsNew)
                        {
                            Navigate("deliveryEnterHeaderTextView");
                        }
                        else
                        {
                            string txt = session.SelectedDelivery.GetHeaderText(cultureInfo.TwoLetterISOLanguageName.ToUpper());
                            if (!txt.Equals(string.Empty))
                            {
                                await dialog.QueueDialog(IDialogService.DialogType.Heads, txt, session.SelectedDelivery.Number, null, null);
                            }
                        }
                        await Task.CompletedTask;
                    }
                );
            } );
        }
    }
}
