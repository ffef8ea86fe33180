/*
 * Drives the delivery print screen: it fills labels and the print-language list from the session
 * delivery, then handles print, calling-card, e-sign, finish and cancel clicks. Perform runs
 * SetupUI first, so the delivery field is set before the calling-card check and the language list
 * are computed; the finish button state is set later, in the initialization-task hook. Print and
 * calling-card clicks build a context that copies some current values and wraps the rest in
 * callbacks, then hand it to an Android or Windows strategy. E-signing stores the signer name and
 * free text on the delivery, creates the session's e-sign object and opens the e-sign view, which
 * reports back through a registered callback.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Resources;
using PellaLix.Data.Objects;
using PellaLix.Printing.ESign.Strategy;
using PellaLix.Printing.ESign.Strategy.Android;
using PellaLix.Printing.ESign.Strategy.Windows;
using PellaLix.Workflow;
using PellaLix.Workflow.Command;
using PellaLix.Workflow.Operation;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil.Util;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.ImageManager;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Printing.ESign;
using Vallalor.Babel.Printing.Layout;
using Vallalor.Babel.Printing.Printer;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow;
using PellaLix.Action.Abstract;

namespace PellaLix.Action
{
    /// <summary>
    /// Provides actions for the view for selecting a printing language, setting delivery parameters,
    /// e-signing, and printing delivery details.
    /// </summary>
    public class DeliverySelectPrintLanguageAction : AAction
    {
        /// <summary>
        /// Delivery this view was set up for, copied from session.Delivery4Printing in SetupUI; the
        /// button checks return early or false while it is null.
        /// </summary>
        private Delivery? delivery = null;

        /// <summary>
        /// Backing list bound to the language combo box; InitData changes it in place rather than
        /// replacing it.
        /// </summary>
        private ObservableCollection<string> languagesList = new ObservableCollection<string>();

        /// <summary>
        /// Supplies the e-sign object and the stored signature image; the image decides whether
        /// finishing or uploading is allowed on Android.
        /// </summary>
        private readonly IESignFactory eSignFactory;
        private readonly IPrinterFactory printerFactory;
        private readonly IPrintLayoutFactory printLayoutFactory;
        private readonly IPersistenceConnection persistenceConnection;
        private readonly IHardwareType hardwareType;
        /// <summary>
        /// Registry used to hand the e-sign view a callback id, so the result can come back to this
        /// action without the view holding a direct reference to it.
        /// </summary>
        private readonly ICallbackRegistry callback;

        #region Properties

        /// <summary>
        /// The collection representing possible print languages
        /// </summary>
        public ObservableCollection<string> Languages
        {
            get
            {
                return languagesList;
            }
            set
            {
                // Notifies only when a different collection instance is assigned; adding or
                // clearing items is reported by the ObservableCollection itself.
                if (languagesList != value)
                {
                    languagesList = value;
                    OnPropertyChanged("Languages");
                }
            }
        }
        
        private bool callingCardButtonEnabled;

        /// <summary>
        /// The enabled flag of the calling card button
        /// </summary>
        public bool CallingCardButtonEnabled
        {
            get
            {
                return callingCardButtonEnabled;
            }
            set
            {
                callingCardButtonEnabled = value;
                OnPropertyChanged("CallingCardButtonEnabled");
            }
        }

        private string callingCardButtonText;

        /// <summary>
        /// The description of the calling card button
        /// </summary>
        public string CallingCardButtonText
        {
            get
            {
                return callingCardButtonText;
            }
            set
            {
                callingCardButtonText = value;
                OnPropertyChanged("CallingCardButtonText");
            }
        }

        /// <summary>
        /// When checked, a signer name is not required to start e-signing, and without
        /// PrintSignature the recipient name is stored as empty.
        /// </summary>
        private bool customerAbsentCheckBoxChecked;

        /// <summary>
        /// The flag whether the delivery to customer cannot be confirmed by customer
        /// </summary>
        public bool CustomerAbsentCheckBoxChecked
        {
            get
            {
                return customerAbsentCheckBoxChecked;
            }
            set
            {
                customerAbsentCheckBoxChecked = value;
                OnPropertyChanged("CustomerAbsentCheckBoxChecked");
            }
        }

        private string customerAbsentCheckBoxText;

        /// <summary>
        /// The description of the customer absent checkbox
        /// </summary>
        public string CustomerAbsentCheckBoxText
        {
            get
            {
                return customerAbsentCheckBoxText;
            }
            set
            {
                customerAbsentCheckBoxText = value;
                OnPropertyChanged("CustomerAbsentCheckBoxText");
            }
        }

        private string enterNameLabelText;

        /// <summary>
        /// The description of the field for entering the signer's name
        /// </summary>
        public string EnterNameLabelText
        {
            get
            {
                return enterNameLabelText;
            }
            set
            {
                enterNameLabelText = value;
                OnPropertyChanged("EnterNameLabelText");
            }
        }

        private bool eSignButtonEnabled;

        /// <summary>
        /// The enabled flag of the e-signing button
        /// </summary>
        public bool ESignButtonEnabled
        {
            get
            {
                return eSignButtonEnabled;
            }
            set
            {
                eSignButtonEnabled = value;
                OnPropertyChanged("ESignButtonEnabled");
            }
        }

        private string eSignButtonText;

        /// <summary>
        /// The description of the e-signing button
        /// </summary>
        public string ESignButtonText
        {
            get
            {
                return eSignButtonText;
            }
            set
            {
                eSignButtonText = value;
                OnPropertyChanged("ESignButtonText");
            }
        }

        /// <summary>
        /// Set through RefreshAsync when the e-sign view reports back through the registered
        /// callback.
        /// </summary>
        private bool isESignExist;

        /// <summary>
        /// The flag indicating whether an electronic signature exists
        /// </summary>
        public bool IsESignExist
        {
            get
            {
                return isESignExist;
            }
            set
            {
                isESignExist = value;
                OnPropertyChanged("IsESignExist");
            }
        }

        private bool finishDeliveryButtonEnabled;

        /// <summary>
        /// The enabled flag of the finish delivery button
        /// </summary>
        public bool FinishDeliveryButtonEnabled
        {
            get
            {
                return finishDeliveryButtonEnabled;
            }
            set
            {
                finishDeliveryButtonEnabled = value;
                OnPropertyChanged("FinishDeliveryButtonEnabled");
            }
        }

        private string finishDeliveryButtonText;

        /// <summary>
        /// The description of the finish delivery button
        /// </summary>
        public string FinishDeliveryButtonText
        {
            get
            {
                return finishDeliveryButtonText;
            }
            set
            {
                finishDeliveryButtonText = value;
                OnPropertyChanged("FinishDeliveryButtonText");
            }
        }

        private string freeText;

        /// <summary>
        /// The free text content for the SAP CRM
        /// </summary>
        public string FreeText
        {
            get
            {
                return freeText;
            }
            set
            {
                freeText = value;
                OnPropertyChanged("FreeText");
            }
        }

        private string freeTextLabelText;

        /// <summary>
        /// The text label for the free text field
        /// </summary>
        public string FreeTextLabelText
        {
            get
            {
                return freeTextLabelText;
            }
            set
            {
                freeTextLabelText = value;
                OnPropertyChanged("FreeTextLabelText");
            }
        }

        /// <summary>
        /// Used as a culture name when the e-sign object is created, so ESignClicked does nothing
        /// while it is empty.
        /// </summary>
        private string language;

        /// <summary>
        /// The language to use for printing
        /// </summary>
        public string Language
        {
            get
            {
                return language;
            }
            set
            {
                language = value;
                OnPropertyChanged("Language");
            }
        }

        private string persistence;

        /// <summary>
        /// The persistence for printing
        /// </summary>
        public string Persistence
        {
            get
            {
                return persistence;
            }
            set
            {
                persistence = value;
                OnPropertyChanged("Persistence");
            }
        }

        private string printButtonText;

        /// <summary>
        /// The print button text
        /// </summary>
        public string PrintButtonText
        {
            get
            {
                return printButtonText;
            }
            set
            {
                printButtonText = value;
                OnPropertyChanged("PrintButtonText");
            }
        }

        /// <summary>
        /// Loaded from the user's DELIVER_PRINT_ESIGNATURE parameter in SetupUI; when set, the
        /// signer name is stored even if the customer-absent box is checked.
        /// </summary>
        private bool printSignature;

        /// <summary>
        /// The flag whether electronic signature should be printed on delivery note
        /// </summary>
        public bool PrintSignature
        {
            get
            {
                return printSignature;
            }
            set
            {
                printSignature = value;
                OnPropertyChanged("PrintSignature");
            }
        }

        private string selctLanguageLabelText;

        /// <summary>
        /// The select language description for language selection
        /// </summary>
        public string SelctLanguageLabelText
        {
            get
            {
                return selctLanguageLabelText;
            }
            set
            {
                selctLanguageLabelText = value;
                OnPropertyChanged("SelctLanguageLabelText");
            }
        }

        private string signerName;

        /// <summary>
        /// The signer name for e-signature and delivery confirmation
        /// </summary>
        public string SignerName
        {
            get
            {
                return signerName;
            }
            set
            {
                signerName = value;
                OnPropertyChanged("SignerName");
            }
        }

        /// <summary>
        /// Flag whether a new delivery was selected. True when selected delivery has changed since entering this view.
        /// </summary>
        private bool DeliveryInProgressHasChanged
        {
            get
            {
                // True when no delivery was recorded yet or the session now points to another
                // delivery object; compares object identity, not delivery numbers.
                return delivery == null || !delivery.IsSameObjectInstance(session.Delivery4Printing);
            }
        }
        #endregion

        [Inject]
        public DeliverySelectPrintLanguageAction(ActionConfig actionConfig,
            IImageManager imageManager,
            IESignFactory eSignFactory,
            IPrinterFactory printerFactory,
            IPrintLayoutFactory printLayoutFactory,
            IPersistenceConnection persistenceConnection,
            IHardwareType hardwareType,
            ICallbackRegistry callback)
            : base(actionConfig)
        {
            this.eSignFactory = eSignFactory;
            this.printerFactory = printerFactory;
            this.printLayoutFactory = printLayoutFactory;
            this.persistenceConnection = persistenceConnection;
            this.hardwareType = hardwareType;
            this.callback = callback;

            // Marks this action as needing initialization tasks; the override of
            // PerformTasksOnInitializationAsync below is where the finish button state is worked
            // out.
            requiresTasksOnInitialization = true;
        }

        /// <summary>
        /// Performing the command.
        /// </summary>
        public override void Perform()
        {
            // SetupUI must run first: it assigns the delivery field, and
            // CanEnableCallingCardButton returns false while that field is null.
            SetupUI();
            CallingCardButtonEnabled = CanEnableCallingCardButton();
            InitData();
        }

        /// <summary>
        /// (Re)initialization of UI after changed delivery/container selection
        /// </summary>
        protected void SetupUI()
        {
            // Without a user or a delivery to print nothing is set up, and the delivery field
            // keeps its previous value.
            if (session.User == null || session.Delivery4Printing == null)
            {
                return;
            }

            delivery = session.Delivery4Printing;

            CustomerAbsentCheckBoxChecked = false;
            // The screen title reflects whether the session is online or offline.
            if (session.BabelIsOnline)
            {
                NavigationFormTitle = manager.GetString("ONLINEDELIVERY");
            }
            else
            {
                NavigationFormTitle = manager.GetString("OFFLINEDELIVERY");
            }
            NavigationActionText = manager.GetString("CUSTOMERDETAILS_BUTTON_PRINT");

            SelctLanguageLabelText = manager.GetString("LANGUAGE");
            PrintButtonText = manager.GetString("CUSTOMERDETAILS_BUTTON_PRINT");
            CallingCardButtonText = manager.GetString("PRINT_CALLING_CARD");
            FinishDeliveryButtonText = manager.GetString("CUSTOMERDETAILS_BUTTON_COMPLETE");

            EnterNameLabelText = manager.GetString("ENTER_NAME");
            ESignButtonText = manager.GetString("ESIGN");
            FreeTextLabelText = manager.GetString("FREE_TEXT");
            CustomerAbsentCheckBoxText = manager.GetString("ESIGN_CUSTOMER_ABSENT");

            PrintSignature = session.User.ParameterActive("DELIVER_PRINT_ESIGNATURE");

            // A changed delivery starts with empty signer name and free text; otherwise the values
            // already stored on the delivery are shown again.
            if (DeliveryInProgressHasChanged)
            {
                SignerName = string.Empty;
                FreeText = string.Empty;
            }
            else
            {
                SignerName = session.Delivery4Printing.RecipientName;
                FreeText = session.Delivery4Printing.FreeText;
            }

            // E-signing is offered only outside the PC configuration and never for GM deliveries.
            ESignButtonEnabled = !babelConfig.IsBabelPc && !delivery.IsGmDelivery;
        }

        override protected async Task PerformTasksOnInitializationAsync()
        {
            await base.PerformTasksOnInitializationAsync();
            // Runs after the base initialization tasks, so the finish button reflects the
            // signature file state when the view opens.
            UpdateFinishDeliveryButtonEnabledState();
        }

        /// <summary>
        /// Checks whether the button "Complete delivery" is enabled in this view. Called on  view initialization.
        /// Also called after electronic signature was created.
        /// </summary>
        protected void UpdateFinishDeliveryButtonEnabledState()
        {
            if (session.User == null || delivery == null)
            {
                return;
            }

            // The signature is never mandatory in the PC configuration; otherwise the user's rule
            // decides, based on online state and whether the delivery is a replenishment.
            bool electronicSignatureMandatory = (!babelConfig.IsBabelPc && session.User.IsESignMandatory(session.BabelIsOnline, session.SelectedDelivery.IsReplenishment));

            FinishDeliveryButtonEnabled = !electronicSignatureMandatory;

            // Off Android and for GM deliveries the button is always enabled, whatever the
            // mandatory rule says.
            if (!hardwareType.IsAndroid)
            {
                FinishDeliveryButtonEnabled = true;
                return;
            }

            if (delivery.IsGmDelivery)
            {
                FinishDeliveryButtonEnabled = true;
                return;
            }

            // Example on Android, non-GM: with the signature mandatory and no stored image, bytes
            // is null and the button stays disabled; once an image exists it is enabled. If the
            // signature is not mandatory the button was already enabled above.
            if (electronicSignatureMandatory)
            {
                // enable button only if signature already exists in file system
                byte[]? bytes = eSignFactory.GetImageAsByteArray(session.SelectedDelivery.CreationNumber, session.SelectedDelivery.IsReplenishment);
                FinishDeliveryButtonEnabled = (bytes != null); 
            }
        }
        
        /// <summary>
        /// Checks whether the button "Calling card" is enabled in this view. Called on view initialization.
        /// </summary>
        protected bool CanEnableCallingCardButton()
        {
            if (session.User == null || delivery == null)
            {
                return false;
            }

            // All six conditions must hold. The calling card needs the user parameter, a delivery
            // that is not new, an empty parent number, an eligible delivery type, nothing
            // delivered yet and at least one rejection reason in the session.
            bool parameterCallingCard = session.User.ParameterActive("DELIVER_DELETE_NO_REJECTION");
            bool isDeliveryOpened = !delivery.IsNew;
            bool isDeliveryFormerPartialDelivery = delivery.ParentNumber.Equals(string.Empty);
            bool isCorrectDeliveryType = IsEligibleDeliveryType(delivery);
            bool hasNothingBeingDelivered = !delivery.HasAnythingDelivered;
            bool hasRejections = session.Rejections.Count > 0;

            return parameterCallingCard && isDeliveryOpened && isDeliveryFormerPartialDelivery && isCorrectDeliveryType && hasNothingBeingDelivered && hasRejections;
        }

        private bool IsEligibleDeliveryType(Delivery delivery)
        {
            // Any one of these delivery type flags makes the delivery eligible for a calling card.
            return delivery.IsCashSales || delivery.IsCashSalesEc || delivery.IsClaim
                || delivery.IsFreeOfCharge || delivery.IsReturnEmpties || delivery.IsSdo
                || delivery.IsSdoWithTransport;
        }

        /// <summary>
        /// Initializes the language combo box
        /// </summary>
        private void InitData()
        {
            // Clearing first keeps repeated Perform calls from adding the same languages twice.
            if (Languages.Count > 0)
            {
                Languages.Clear();
            }

            // If the language source or its list is missing, the combo box stays empty and
            // Language keeps its previous value.
            if (languages?.Langs != null)
            {
                foreach (string lang in languages.Langs)
                {
                    Languages.Add(lang);
                }

                // Preselects the entry GetSapConnector returns for the current culture's
                // two-letter code in upper case, e.g. a culture "de" is looked up as "DE".
                Language = languages.GetSapConnector(cultureInfo.TwoLetterISOLanguageName.ToUpper());
            }
        }

        /// <summary>
        /// Command executed when clicking the print button.
        /// </summary>
        public async void PrintClicked()
        {
            // Printing needs both a delivery to print and a logged-in user; otherwise the click is
            // ignored.
            if (session.Delivery4Printing == null || session.User == null)
            {
                return;
            }

            // The strategy chosen by hardware type carries out the whole print flow from the
            // context built below.
            var strategy = CreatePrintClickStrategy();
            await strategy.ExecuteAsync();
        }

        private IPrintClickStrategy CreatePrintClickStrategy()
        {
            // Values such as printSignature, signerName and language are copied at click time,
            // while the set and clear callbacks read or change the session and this action when
            // the strategy calls them.
            var ctx = new PrintClickContext
            {
                t = key => manager.GetString(key),
                alertAsync = async key =>
                    await dialog.QueueDialog(IDialogService.DialogType.ALERT, null, manager.GetString(key)),
                withSpinnerAsync = async work => await dialog.ShowSpinnerAndRunTaskAsync(work, null),
                withSpinnerAndImageAsync = async (work, imageResource) =>
                    await dialog.ShowSpinnerAndRunTaskAsync(work, null, 360000, true, imageResource),

                hasDeliveryForPrinting = session.Delivery4Printing != null,
                printSignature = PrintSignature,
                signerName = SignerName,
                language = Language,
                eSignFactory = eSignFactory,
                isBabelPc = babelConfig.IsBabelPc,
                isGmDelivery = session.SelectedDelivery.IsGmDelivery,

                session = session,
                manager = manager,
                languages = languages,
                printerFactory = printerFactory,
                printLayoutFactory = printLayoutFactory,
                persistenceConnection = persistenceConnection,
                setDeliveryFreeText = () => SetDeliveryFreeText(),
                setDeliverySignerName = () => SetDeliverySignerName(),
                dialog = dialog,
                log = log,
                clearRejection = () =>
                {
                    // The rejection is cleared only if a delivery to print still exists when the
                    // strategy calls this.
                    if (session.Delivery4Printing != null)
                    {
                        session.Delivery4Printing.Rejection = null;
                    }
                }
            };

            // Android devices use the MAUI strategy; any other hardware uses the Windows strategy.
            return hardwareType.IsAndroid
                ? new AndroidMauiPrintClickStrategy(ctx)
                : new WindowsPrintClickStrategy(ctx);
        }

        /// <summary>
        /// Command executed when clicking the calling card button.
        /// </summary>
        public async void CallingCardClicked()
        {
            if (session.Delivery4Printing == null)
            {
                return;
            }

            // The whole choice-and-print sequence runs inside the spinner dialog with the printer
            // animation image.
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                var items = new List<IMultipleChoiceItem>();
                foreach (var rejection in session.Rejections)
                {
                    // Each session rejection is offered as a choice; the cast assumes every
                    // rejection implements IMultipleChoiceItem.
                    items.Add((IMultipleChoiceItem)rejection);
                }
                // Sorting before building the texts keeps the button order and the items list in
                // step, so button index n maps to items[n].
                items.Sort(new MultipleChoiceItemSortAscending());
                var buttonsTexts = BabelGlobalUtil.StringUtil.GetMultipleChoiceTexts(items);

                IMultipleChoiceItem? selectedItem = null;
                // Each button function stores the item at its own index; the chosen button decides
                // which rejection is used.
                var functions = buttonsTexts.Select((buttonText, index) => new Func<Task>(async () =>
                {
                    selectedItem = items[index];
                    await Task.CompletedTask;
                })).ToArray();

                // The dialog is waited on synchronously, so selectedItem is already set by the
                // chosen button before the check below.
                dialog.QueueDialog(
                    IDialogService.DialogType.ITEM_LIST,
                    null,
                    manager.GetString("PRINT_CALLING_CARD_REASON"),
                    buttonsTexts,
                    functions
                ).GetAwaiter().GetResult();

                // If the dialog closes without a choice, nothing is assigned or printed.
                if (selectedItem != null)
                {
                    // The selected item becomes the delivery's rejection before printing, so the
                    // calling card printout can use it.
                    session.Delivery4Printing.Rejection = selectedItem as Rejection;
                    var strategy = CreatePrintClickStrategy();
                    await strategy.ExecutePrintinngCommandAsync();
                }
                await Task.CompletedTask;
            }, null, 360000, true, "icon_zebra_printer_animation.gif");
        }

        /// <summary>
        /// Command executed when clicking the eSigning button.
        /// </summary>
        public async void ESignClicked()
        {
            // An empty Language would leave no culture for the e-sign object, so the click is
            // ignored.
            if (session.Delivery4Printing == null || string.IsNullOrEmpty(Language))
            {
                return;
            }

            // A name is required unless the customer-absent box is checked, e.g. empty name with
            // the box unchecked shows the alert and stops.
            if (string.IsNullOrEmpty(SignerName) && !CustomerAbsentCheckBoxChecked)
            {
                await dialog.QueueDialog(IDialogService.DialogType.ALERT, null, manager.GetString("ERROR_ENTER_NAME"));
                return;
            }

            // Dropping the previous e-sign object ensures each click works with a new one.
            if (session.ESign != null)
            {
                session.ESign = null; // to create a new instance afterwards
            }

            // The delivery is updated before the e-sign object is created, so the factory receives
            // a delivery that already holds the entered name and free text.
            SetDeliverySignerName();
            SetDeliveryFreeText();

            // Language must be a valid culture name here; CultureInfo throws for an unknown one.
            var esign = eSignFactory.GetESign(sessionService, SignerName, session.Delivery4Printing, new System.Globalization.CultureInfo(Language));
            // If the factory returns null, session.ESign stays null after the reset above.
            if (esign != null)
            {
                session.ESign = esign;
            }

            // Navigation is started without awaiting it; the discard keeps the click handler from
            // waiting on the e-sign view.
            _ = NavigateToEsign();
        }

        private async Task NavigateToEsign()
        {
            // A weak reference keeps the registered callback from holding this action alive; if
            // the action is gone, the callback does nothing.
            var weakThis = new WeakReference<DeliverySelectPrintLanguageAction>(this);
            string callbackId = callback.Register<bool>((isEsignExist) =>
            {
                if (!weakThis.TryGetTarget(out var self))
                {
                    return;
                };
                // The returned task is not awaited; RefreshAsync only sets IsESignExist and
                // completes at once.
                self.RefreshAsync(isEsignExist);
            });

            // The e-sign view receives only the callback id and uses it to report whether a
            // signature exists.
            var args = new Dictionary<string, object>
            {
                ["callbackId"] = callbackId
            };
            await navigator.Call("deliveryESignView", args);
        }

        public Task RefreshAsync(bool status)
        {
            // Raises the property change so bindings on IsESignExist update after the e-sign view
            // reports back.
            IsESignExist = status;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Command executed when clicking the finish delivery button.
        /// </summary>
        public async void FinishDeliveryClicked()
        {
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                // Signature checks and uploads happen only on Android; other hardware goes
                // straight to the next view.
                if (hardwareType.IsAndroid)
                {
                    byte[]? bytes = eSignFactory.GetImageAsByteArray(session.SelectedDelivery.CreationNumber,
                        session.SelectedDelivery.IsReplenishment);

                    // Example: e-sign available, not GM, skip parameter off and no stored image
                    // means the flag is set so the delivery can be finished after signing, and the
                    // upload below is skipped.
                    if (IsElectronicSignatureUploadRequired() && bytes == null)
                    {
                        session.FinishAfterESign = true;
                        Navigate("deliveryEnterDeliveryNumberView");
                        return;
                    }
                    
                    // An existing image is uploaded only while online; offline, navigation
                    // continues without uploading.
                    if (session.BabelIsOnline && bytes != null)
                    {
                        // The upload command runs for the selected delivery only, through a
                        // workflow controller like other commands.
                        var deliveries = new List<Delivery>() { session.SelectedDelivery };
                        var operation = new CompleteESignUploadOperation(sessionService);
                        var command = new CompleteESignUpload(operation, deliveries);
                        var controller = CreateWorkflowController(command);
                        controller.Process(false);
                    }
                }

                // Reached both after an upload and when no upload was needed, including all
                // non-Android hardware.
                Navigate("deliveryEnterDeliveryNumberView");
                await Task.CompletedTask;
            }, manager.GetString("SPINNER_DIALOG_TEXT"));
        }
        
        /// <summary>
        /// Checks whether an upload of the electronic signature is required
        /// </summary>
        /// <returns>Returns <code>true</code> if an upload of the electronic signature is required, otherwise <code>false</code>.</returns>
        private bool IsElectronicSignatureUploadRequired()
        {
            // All three must hold: e-sign available in the configuration, not a GM delivery, and
            // the user's skip-print-language parameter off.
            bool isESignAvailable = babelConfig.IsESignAvailable;
            bool isGmDelivery = IsGmDelivery();
            bool skipPrintLanguage = session.User.ParameterActive("DELIVER_SKIP_PRINT_LANGUAGE");

            return isESignAvailable && !isGmDelivery && !skipPrintLanguage;
        }
        
        /// <summary>
        /// Checks if the selected delivery is a GM delivery
        /// </summary>
        /// <returns><code>true</code> if the delivery is a GM delivery, otherwise <code>false</code>.</returns>
        private bool IsGmDelivery()
        {
            return session.SelectedDelivery.IsGmDelivery;
        }
            
        
        /// <summary>
        /// Sets the signer's name in the currently selected delivery for print
        /// </summary>
        private void SetDeliverySignerName()
        {
            // An empty signer name leaves the recipient name already on the delivery unchanged.
            if (string.IsNullOrEmpty(SignerName) || session.Delivery4Printing == null)
            {
                return;
            }

            // With signature printing on, the entered name is stored even if the customer-absent
            // box is checked; otherwise a checked box stores an empty name, e.g. "Smith" with the
            // box checked becomes "".
            if (PrintSignature)
            {
                session.Delivery4Printing.RecipientName = SignerName;
            }
            else
            {
                session.Delivery4Printing.RecipientName = CustomerAbsentCheckBoxChecked ? string.Empty : SignerName;
            }
        }
        
        /// <summary>
        /// Sets the free text in the currently selected delivery for print
        /// </summary>
        private void SetDeliveryFreeText()
        {
            // Empty free text does not overwrite text already stored on the delivery.
            if (session.Delivery4Printing == null || string.IsNullOrEmpty(FreeText))
            {
                return;
            }

            session.Delivery4Printing.FreeText = FreeText;
        }
        
        /// <summary>
        /// Command executed when pressing back/cancel button.
        /// </summary>
        public override async Task<bool> CancelClicked()
        {
            // Only the first TrySetResult takes effect, so later calls leave the result unchanged.
            var canExitTcs = new TaskCompletionSource<bool>();

            // Leaving is allowed when there is no delivery to print or the delivery is not open.
            if (session.Delivery4Printing == null)
            {
                canExitTcs.TrySetResult(true);
            }

            if (session.Delivery4Printing != null && !session.Delivery4Printing.IsOpen)
            {
                canExitTcs.TrySetResult(true);
            }

            // Only sets the result when neither check above did, so an open delivery blocks
            // leaving the view.
            canExitTcs.TrySetResult(false);

            return await canExitTcs.Task;
        }
    }
}
