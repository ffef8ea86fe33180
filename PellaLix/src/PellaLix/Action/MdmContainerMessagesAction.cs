/*
 * Lets the user attach free-text or predefined messages, with an optional expiry date, to the
 * container held in the session, and delete messages from it. InitData picks that container by the
 * selected type and rebuilds the pick lists on the UI thread. LoadMessagesFromServer fetches the
 * predefined messages into availableMessages. Each assign or delete sends a SetContainerMessage
 * command through a WorkflowController, then mirrors the change in the container's own Messages
 * list and calls InitData again. Every list entry is a display string of type, " - " and text, and
 * GetMessageFromSelection maps such a string back to a message object.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using System.Collections.ObjectModel;

namespace PellaLix.Action
{
    public class MdmContainerMessagesAction : AAction
    {
        /// <summary>
        /// Container whose messages are edited. InitData sets it from the typed session slot; the
        /// assign, delete and lookup methods read it.
        /// </summary>
        private IContainer container;
        /// <summary>
        /// Predefined messages from the server. AssignStandardMessage looks up selections here, and
        /// each server load replaces the list.
        /// </summary>
        private List<ContainerMessage> availableMessages;
        /// <summary>
        /// Length of the display prefix: a one-character type plus " - ". Example: "I - Check"
        /// minus 4 characters leaves "Check".
        /// </summary>
        private const int selectionTypePrefix = 4;
        private readonly IUIDispatcherService uIDispatcherService;
        private bool withTemplateCheckBoxVisible;
        private string messageType;
        private string messageTypeLabelText;
        private string standardMessage;
        private string freeTextMessage;
        /// <summary>
        /// Starts empty, so ConvertExpiryDate treats a message as having no expiry until the user
        /// types one.
        /// </summary>
        private string expiryDate = string.Empty;
        private string expiryDateLabelText;
        private string deleteMessageLabelText;
        private string deleteMessageButtonText;
        private string assignMessageLabelText;
        private string assignFreeTextMessageButtonText;
        private string assignStandardMessageButtonText;
        private string deleteMessage;

        [Inject]
        public MdmContainerMessagesAction(ActionConfig actionConfig, IUIDispatcherService uIDispatcherService)
            : base(actionConfig)
        {
            this.DeleteMessegeItems = new ObservableCollection<string>();
            this.FreeTextMessegeTypeItems = new ObservableCollection<string>();
            this.StandardMessagesItems = new ObservableCollection<string>();
            this.uIDispatcherService = uIDispatcherService;
        }

        #region properties

        public bool WithTemplateCheckBoxVisible
        {
            get => this.withTemplateCheckBoxVisible;

            set
            {
                if (this.withTemplateCheckBoxVisible != value)
                {
                    this.withTemplateCheckBoxVisible = value;
                    this.OnPropertyChanged("WithTemplateCheckBoxVisible");
                }
            }
        }

        public string MessageType
        {
            get => this.messageType;
            set
            {
                if (messageType != value)
                {
                    messageType = value;
                    this.OnPropertyChanged("MessageType");
                }
            }
        }

        public string MessageTypeLabelText
        {
            get => this.messageTypeLabelText;
            set
            {
                if (messageTypeLabelText != value)
                {
                    messageTypeLabelText = value;
                    this.OnPropertyChanged("MessageTypeLabelText");
                }
            }
        }

        public string StandardMessagesItem
        {
            get => this.standardMessage;
            set
            {
                if (standardMessage != value)
                {
                    standardMessage = value;
                    this.OnPropertyChanged("StandardMessagesItem");
                }
            }
        }

        public string FreeTextMessage
        {
            get => this.freeTextMessage;
            set
            {
                if (freeTextMessage != value)
                {
                    freeTextMessage = value;
                    this.OnPropertyChanged("FreeTextMessage");
                }
            }
        }

        public string ExpiryDate
        {
            get => this.expiryDate;
            set
            {
                // UserInputExpiryDateToDate, handed to FinishInputAsync below, sets this property
                // again with the converted text. This early return on equal values ends that
                // re-entry once conversion leaves the text unchanged.
                if (value == this.expiryDate)
                {
                    return;
                }

                this.expiryDate = value;

                this.OnPropertyChanged("ExpiryDate");
                this.FinishInputAsync(value, this.UserInputExpiryDateToDate, 3);
            }
        }

        public string ExpiryDateLabelText
        {
            get => this.expiryDateLabelText;
            set
            {
                if (this.expiryDateLabelText != value)
                {
                    this.expiryDateLabelText = value;
                    this.OnPropertyChanged("ExpiryDateLabelText");
                }
            }
        }

        public string DeleteMessageLabelText
        {
            get => this.deleteMessageLabelText;
            set
            {
                if (this.deleteMessageLabelText != value)
                {
                    this.deleteMessageLabelText = value;
                    this.OnPropertyChanged("DeleteMessageLabelText");
                }
            }
        }

        public string DeleteMessageButtonText
        {
            get => this.deleteMessageButtonText;
            set
            {
                if (deleteMessageButtonText != value)
                {
                    deleteMessageButtonText = value;
                    this.OnPropertyChanged("DeleteMessageButtonText");
                }
            }
        }

        public string AssignMessageLabelText
        {
            get => this.assignMessageLabelText;
            set
            {
                if (assignMessageLabelText != value)
                {
                    assignMessageLabelText = value;
                    this.OnPropertyChanged("AssignMessageLabelText");
                }
            }
        }

        public string AssignFreeTextMessageButtonText
        {
            get => this.assignFreeTextMessageButtonText;
            set
            {
                if (assignFreeTextMessageButtonText != value)
                {
                    assignFreeTextMessageButtonText = value;
                    this.OnPropertyChanged("AssignFreeTextMessageButtonText");
                }
            }
        }

        public string AssignStandardMessageButtonText
        {
            get => this.assignStandardMessageButtonText;
            set
            {
                if (assignStandardMessageButtonText != value)
                {
                    assignStandardMessageButtonText = value;
                    this.OnPropertyChanged("AssignStandardMessageButtonText");
                }
            }
        }

        public string DeleteMessage
        {
            get => this.deleteMessage;
            set
            {
                if (deleteMessage != value)
                {
                    deleteMessage = value;
                    this.OnPropertyChanged("DeleteMessage");
                }
            }
        }

        public ObservableCollection<string> DeleteMessegeItems
        {
            get;
            private set;
        }

        /// <summary>
        /// Null values are ignored. The extra notification on the collection property comes on top
        /// of the collection's own change events; the two methods below follow the same pattern.
        /// </summary>
        public void AddDeleteMessegeItems(string value)
        {
            if (value != null)
            {
                this.DeleteMessegeItems.Add(value);
                this.OnPropertyChanged("DeleteMessegeItems");
            }
        }

        public ObservableCollection<string> FreeTextMessegeTypeItems
        {
            get;
            private set;
        }

        public void AddFreeTextMessegeTypeItems(string value)
        {
            if (value != null)
            {
                this.FreeTextMessegeTypeItems.Add(value);
                this.OnPropertyChanged("FreeTextMessegeTypeItems");
            }
        }

        public ObservableCollection<string> StandardMessagesItems
        {
            get;
            private set;
        }

        public void AddStandardMessagesItems(string value)
        {
            if (value != null)
            {
                this.StandardMessagesItems.Add(value);
                this.OnPropertyChanged("StandardMessagesItems");
            }
        }
        #endregion

        

        
        /// <summary>
        /// Only fills the fixed label texts. The container and the lists are loaded later, in
        /// TasksOnInitialization.
        /// </summary>
        public override void Perform()
        {
            this.requiresTasksOnInitialization = true;
            this.NavigationFormTitle = this.manager.GetString("MASTERDATA_MAINTENANCE");
           this.SetNavigationActionText();
            this.AssignFreeTextMessageButtonText = this.manager.GetString("ASSIGN_FREE_TEXT_MESSAGE");
            this.AssignStandardMessageButtonText = this.manager.GetString("ASSIGN_STANDARD_MESSAGE");
            this.DeleteMessageButtonText = this.manager.GetString("DELETE");
            this.AssignMessageLabelText = this.manager.GetString("ASSIGN_MESSAGE");
            this.DeleteMessageLabelText = this.manager.GetString("DELETE_MESSAGE");
            this.ExpiryDateLabelText = this.manager.GetString("EXPIRY_DATE");
            this.MessageTypeLabelText = this.manager.GetString("MESSAGE_TYPE");
        }

        private void SetNavigationActionText()
		{
            // Cylinder and any unlisted type map to null, which leaves NavigationActionText as it
            // was.
            string navText = this.session.SelectedContainerType switch
            {
                ContainerType.Bundle    => "MAINTAIN_BUNDLE_DATA",
                ContainerType.IceBin    => "MAINTAIN_ICEBIN_DATA",
                ContainerType.Pallet    => "MAINTAIN_PALLET_DATA",
                ContainerType.Generic   => "MAINTAIN_GENERIC",
                _                       => null
            };
            if (navText != null)
                this.NavigationActionText = this.manager.GetString(navText);
        }

		/// <summary>
		/// InitData(false) only rebuilds the local lists. The predefined messages are then fetched
		/// once, by the explicit LoadMessagesFromServer call.
		/// </summary>
		protected override async Task TasksOnInitialization()
        {
            this.InitData(false);
            this.LoadMessagesFromServer();
            await Task.CompletedTask;
        }

        /// <summary>
        /// Rebuilds the pick lists from the session's container. loadMessagesFromServer also
        /// refetches the predefined messages. preserveSelection puts back the previous standard and
        /// delete selections if they still appear in the rebuilt lists; every assign and delete
        /// calls it with both set to true.
        /// </summary>
        private void InitData(bool loadMessagesFromServer, bool preserveSelection = false)
        {
            // Selections are captured before any rebuild because the queued UI updates below may
            // replace them.
            string prevStandard = preserveSelection ? this.StandardMessagesItem : null;
            string prevDelete = preserveSelection ? this.DeleteMessage : null;

            this.container = this.session.SelectedContainerType switch
            {
                ContainerType.Bundle => this.session.ScannedBundle,
                ContainerType.Cylinder => this.session.ScannedCylinder,
                ContainerType.IceBin => this.session.ScannedIceBin,
                ContainerType.Pallet => this.session.ScannedPallet,
                ContainerType.Generic => this.session.ScannedGenericContainer,
                _ => null,
            };

            // With no loaded container for the selected type there is nothing to edit, so the user
            // is sent back and no list is touched.
            if (this.container == null)
            {
                this.navigator.HistoryStepBack();
                return;
            }

            // The collections are bound to controls, so they are changed on the UI thread. This
            // block is only queued, so the rest of this method may run before it has executed.
            this.uIDispatcherService.BeginInvokeOnMainThread(() =>
            {
                this.DeleteMessegeItems.Clear();
                foreach (var message in this.container.Messages)
                {
                    this.DeleteMessegeItems.Add(message.MessageType + " - " + message.MessageText);
                }

                // On a load without server fetch, the last predefined message is preselected. With
                // a server fetch, LoadMessagesFromServer does the same after refilling the list.
                if (!loadMessagesFromServer && this.StandardMessagesItems.Any())
                {
                    this.StandardMessagesItem = this.StandardMessagesItems.Last();
                }

                // The first existing message is preselected only when nothing is selected, so an
                // existing choice survives a rebuild.
                if (string.IsNullOrEmpty(this.DeleteMessage) && this.container.Messages.Any())
                {
                    var message = this.container.Messages.First();
                    this.DeleteMessage = message.MessageType + " - " + message.MessageText;
                }

                if (string.IsNullOrEmpty(this.MessageType))
                {
                    this.FreeTextMessegeTypeItems.Clear();
                    this.FreeTextMessegeTypeItems.Add("I");
                    this.FreeTextMessegeTypeItems.Add("E");
                    this.MessageType = "I";
                }
            });

            if (loadMessagesFromServer)
            {
                this.LoadMessagesFromServer();
            }

            // Queued after the rebuild and server-load blocks. If the dispatcher runs queued work
            // in order, this overrides their default selections with the earlier ones, as long as
            // those still exist.
            if (preserveSelection)
            {
                this.uIDispatcherService.BeginInvokeOnMainThread(() =>
                {
                    if (!string.IsNullOrEmpty(prevStandard) && this.StandardMessagesItems.Contains(prevStandard))
                    {
                        this.StandardMessagesItem = prevStandard;
                    }

                    if (!string.IsNullOrEmpty(prevDelete) && this.DeleteMessegeItems.Contains(prevDelete))
                    {
                        this.DeleteMessage = prevDelete;
                    }
                });
            }
        }

        /// <summary>
        /// The server call runs on the calling thread, and only the list update is queued to the UI
        /// thread. A null result leaves the standard list empty and availableMessages null.
        /// </summary>
        private void LoadMessagesFromServer()
        {
            this.availableMessages = this.sessionService.GetContainerMessages();
            this.uIDispatcherService.BeginInvokeOnMainThread(() =>
            {
                this.ClearStandardMessagesItems();
                if (this.availableMessages != null)
                {
                    foreach (var message in this.availableMessages)
                    {
                        string value = message.MessageType + " - " + message.MessageText;
                        this.AddStandardMessagesItems(value);
                    }

                    if (this.StandardMessagesItems.Any())
                    {
                        this.StandardMessagesItem = this.StandardMessagesItems.Last();
                    }
                }
            });
        }

        /// <summary>
        /// Clears only a non-empty list, so an empty list raises no reset notification.
        /// </summary>
        private void ClearStandardMessagesItems()
        {
            if (this.StandardMessagesItems?.Any() == true)
            {
                this.StandardMessagesItems.Clear();
            }
        }

        /// <summary>
        /// Converts the expiry date first; on a bad date an error dialog has already been shown and
        /// nothing is saved. An empty free text does nothing.
        /// </summary>
        public async void AssignFreeTextMessage()
        {
            var convertPassed = await this.ConvertExpiryDate();
            if (!convertPassed)
            {
                return;
            }

            if (!string.IsNullOrEmpty(this.FreeTextMessage))
            {
                await this.dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    ContainerMessage message = new ContainerMessage();

                    // If either value is empty, an error dialog is shown and nothing is saved.
                    if (string.IsNullOrEmpty(this.MessageType) || string.IsNullOrEmpty(this.FreeTextMessage))
                    {
                        await this.dialog.QueueDialog(
                            IDialogService.DialogType.Error,
                            message: this.manager.GetString("ERROR_MISSING_MESSAGE_TEXT_TYPE"));
                        return;
                    }

                    message.ContainerId = this.container.ContainerId;
                    message.MessageText = this.FreeTextMessage;
                    message.MessageType = this.MessageType;
                    message.ExpiryDate = this.ExpiryDate;

                    var setMessageOp = new SetContainerMessageOperation(this.sessionService);
                    // The final argument is false for assigning here and in AssignStandardMessage,
                    // and true in DeleteMessageClicked.
                    var command = new SetContainerMessage(setMessageOp, message, false);
                    var abortAction = new WorkflowController(command);
                    try
                    {
                        abortAction.Process();
                    }
                    catch (ActionAbortedException)
                    {
                        // An aborted workflow leaves the local container and the lists unchanged.
                        return;
                    }

                    // The local Messages list is updated before InitData, so the rebuilt delete
                    // list contains the new entry. That entry is selected after the queued rebuild
                    // has run.
                    this.Add2ContainerObject(message);
                    // Capture the just-saved entry's display string before
                    // InitData rebuilds the combo.
                    string newDeleteEntry = message.MessageType + " - " + message.MessageText;
                    this.InitData(true, preserveSelection: true);
                    this.uIDispatcherService.BeginInvokeOnMainThread(() =>
                    {
                        if (this.DeleteMessegeItems.Contains(newDeleteEntry))
                        {
                            this.DeleteMessage = newDeleteEntry;
                        }
                    });

                    // After a save the field is empty, so a repeated click returns at the
                    // non-empty check without saving again.
                    this.FreeTextMessage = string.Empty;

                    await Task.CompletedTask;
                });
            }
        }

        /// <summary>
        /// Unlike the free-text path, this writes the expiry date and ContainerId into the chosen
        /// predefined message object itself. That same instance is then stored in the container's
        /// Messages.
        /// </summary>
        public async void AssignStandardMessage()
        {
            if (!await this.ConvertExpiryDate())
            {
                return;
            }

            if (!string.IsNullOrEmpty(this.StandardMessagesItem))
            {
                await this.dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    ContainerMessage selectedMessage = this.GetMessageFromSelection(this.StandardMessagesItem, this.availableMessages);
                    // A selection with no matching predefined message returns silently.
                    if (selectedMessage == null)
                    {
                        return;
                    }

                    // Reads the field directly; ConvertExpiryDate has already written the
                    // converted date into it through the property.
                    selectedMessage.ExpiryDate = this.expiryDate;

                    var workflowController = new WorkflowController(new SetContainerMessage(new SetContainerMessageOperation(this.sessionService), selectedMessage, false));
                    try
                    {
                        workflowController.Process();
                        this.Add2ContainerObject(selectedMessage);
                        // Capture this save's display string before InitData
                        // rebuilds the combo.
                        string newDeleteEntry = selectedMessage.MessageType + " - " + selectedMessage.MessageText;
                        this.InitData(true, preserveSelection: true);
                        this.uIDispatcherService.BeginInvokeOnMainThread(() =>
                        {
                            if (this.DeleteMessegeItems.Contains(newDeleteEntry))
                            {
                                this.DeleteMessage = newDeleteEntry;
                            }
                        });
                    }
                    catch (ActionAbortedException exception)
                    {
                        this.log.Error(this, nameof(this.AssignStandardMessage), exception);
                    }

                    await Task.CompletedTask;
                });   
            }
        }

        /// <summary>
        /// Only a DeleteMessage text that matches one of the container's own Messages can be
        /// deleted. An empty selection or no match does nothing inside the spinner.
        /// </summary>
        public async void DeleteMessageClicked()
        {
            await this.dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                if (!string.IsNullOrEmpty(this.DeleteMessage))
                {
                    var selectedMessage = this.GetMessageFromSelection(this.DeleteMessage, this.container.Messages);
                    if (selectedMessage != null)
                    {
                        var setMessageOp = new SetContainerMessageOperation(this.sessionService);
                        var command = new SetContainerMessage(setMessageOp, selectedMessage, true);
                        var abortAction = new WorkflowController(command);
                        try
                        {
                            abortAction.Process();
                        }
                        catch (ActionAbortedException)
                        {
                            return;
                        }

                        // Removes the first local message with the same MessageNumber. The break
                        // is needed because changing the list while the foreach goes on would
                        // throw.
                        foreach (var message in this.container.Messages)
                        {
                            if (message.MessageNumber.Equals(selectedMessage.MessageNumber))
                            {
                                this.container.Messages.Remove(message);
                                break;
                            }
                        }

                        // preserveSelection restores only entries still present in the rebuilt
                        // lists, which excludes the deleted one.
                        this.InitData(true, preserveSelection: true);
                    }
                }

                await Task.CompletedTask;
            });
        }

        private ContainerMessage GetMessageFromSelection(string selection, List<ContainerMessage> messages)
        {
            string selectedMessagetype;
            ContainerMessage selectedMessage = null;
            if (selection.StartsWith("E"))
            {
                selectedMessagetype = "E";
            }
            else
            {
                selectedMessagetype = "I";
            }

            // Strip the "E - " / "I - " prefix so the Equals below
            // compares against just MessageText.
            selection = selection.Substring(selectionTypePrefix);

            foreach (var message in messages)
            {
                if (message.MessageType.Equals(selectedMessagetype) && message.MessageText.Equals(selection))
                {
                    selectedMessage = message;
                    selectedMessage.ContainerId = this.container.ContainerId;
                    break;
                }
            }

            return selectedMessage;
        }

        /// <summary>
        /// No expiry date counts as success. Otherwise the converted date is written back through
        /// the property. Any conversion failure shows a WRONG_DATE_FORMAT dialog and returns false,
        /// so callers save nothing.
        /// </summary>
        private async Task<bool> ConvertExpiryDate()
        {
            if (!string.IsNullOrEmpty(this.ExpiryDate))
            {
                try
                {
                    this.ExpiryDate = StringUtil.ConvertDate(this.ExpiryDate);
                    return true;
                }
                catch
                {
                    await this.dialog.QueueDialog(
                        IDialogService.DialogType.Error,
                        message: this.manager.GetString("WRONG_DATE_FORMAT"));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Keeps at most one local message per MessageNumber. An existing one with the same number
        /// is removed and the new one is appended at the end. Removal happens after the loop, so
        /// the list is not changed while it is being enumerated.
        /// </summary>
        private void Add2ContainerObject(ContainerMessage msg)
        {
            ContainerMessage similarMsg = null;
            foreach (ContainerMessage intMsg in this.container.Messages)
            {
                if (intMsg.MessageNumber.Equals(msg.MessageNumber))
                {
                    similarMsg = intMsg;
                    break;
                }
            }

            if (similarMsg != null)
            {
                this.container.Messages.Remove(similarMsg);
            }

            this.container.Messages.Add(msg);
        }

        /// <summary>
        /// Callback for typed expiry input: a valid date is written back in converted form. Invalid
        /// text stays as typed until ConvertExpiryDate rejects it on save. Always returns a
        /// completed task.
        /// </summary>
        public Task UserInputExpiryDateToDate(string text)
        {
            try
            {
                string sValue = StringUtil.ConvertDate(text);

                this.ExpiryDate = sValue;
            }
            catch (Exception)
            {
                return Task.CompletedTask;
            }

            return Task.CompletedTask;
        }
    }
}
