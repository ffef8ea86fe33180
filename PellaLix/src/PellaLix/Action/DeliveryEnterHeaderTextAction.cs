/*
 * Lets the user edit a delivery's header text for one text id in the current UI language. Perform
 * first seeds the delivery's header text from the ship-to customer's default text when none exists
 * yet. It then loads the text ids from that default text, selects the first one and shows its
 * text. Reset copies the default text for the selected id back into the delivery. OK saves the
 * edited text under the selected id and steps back. Cancel asks first and returns its answer
 * through a TaskCompletionSource.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.ImageManager;
using Vallalor.Babel.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Linq;

namespace PellaLix.Action
{
    /// <summary>
    /// delivery text action
    /// </summary>
    public class DeliveryEnterHeaderTextAction : AAction
    {
        /// <summary>
        /// Set in Perform so that the selection made while loading ids does not load the text
        /// twice. It is cleared by the first non-null selection; if the list is empty, it stays set
        /// until the next non-null selection.
        /// </summary>
        private bool ignoreIdSelectionChanges;
        /// <summary>
        /// Captured once in the constructor, e.g. "de" becomes "DE"; used as the language key for
        /// reading, saving and resetting texts.
        /// </summary>
        private string uppercasedISOLanguageName;
        private string manufacturerName;
        private ComboBoxItem selectedId;
        private ObservableCollection<ComboBoxItem> idsList = new ObservableCollection<ComboBoxItem>();
        private string headerText;
        private string okButtonText;
        private string resetButtonText;
        private string textIdLabelText;
        private string headerTextLabelText;

        [Inject]
        public DeliveryEnterHeaderTextAction(ActionConfig actionConfig, IImageManager imageManager)
            : base(actionConfig)
        {
            uppercasedISOLanguageName = languages.ActualCultureInfo.TwoLetterISOLanguageName.ToUpper();
        }

        /// <summary>
        /// Seeds the delivery only when it has no header text and its customer has a default text;
        /// an existing header text is never overwritten here.
        /// </summary>
        private void InitDefaultHeaderText()
        {
            if (session.SelectedDelivery.HeaderText == null
                && session.SelectedDelivery.ShipToCustomer?.DefaultCustomerText != null)
            {
                session.SelectedDelivery.HeaderText = DefaultCustomerHeaderText;
            }
        }

        public override void Perform()
        {
            ignoreIdSelectionChanges = true;

            NavigationFormTitle = manager.GetString("ONLINEDELIVERY");
            NavigationActionText = manager.GetString("DELIVERY_HEADER_TEXT");

            HeaderTextLabelText = $"{manager.GetString("DELIVERY_HEADER_TEXT")} ({uppercasedISOLanguageName})";
            OkButtonText = manager.GetString("OK");
            TextIdLabelText = manager.GetString("HEADER_TEXT_ID");
            ResetButtonText = manager.GetString("RESET_EDIT");

            InitDefaultHeaderText();
            ShowDetails();
        }

        /// <summary>
        /// Builds a new object on every read from the default text's lines, so Reset always starts
        /// from the unedited customer text.
        /// </summary>
        protected Vallalor.Babel.BO.DeliveryHeaderText DefaultCustomerHeaderText =>
            new Vallalor.Babel.BO.DeliveryHeaderText(
                session.SelectedDelivery.ShipToCustomer.DefaultCustomerText.GetLines().ToList(), string.Empty);

        #region Operations

        #region Init Controls

        private void ShowDetails()
        {
            InitIds();
            ShowHeaderText();
        }

        /// <summary>
        /// Empties the current list, then replaces it with a new collection. With no customer or no
        /// default text, the list is empty and SelectedId becomes null.
        /// </summary>
        private void InitIds()
        {
            if (IdsList != null && IdsList.Count > 0)
            {
                IdsList.Clear();
            }
            IEnumerable<ComboBoxItem> ids = session.SelectedDelivery.ShipToCustomer?.DefaultCustomerText?.GetTextIds()
                ?? Enumerable.Empty<ComboBoxItem>();

            IdsList = new ObservableCollection<ComboBoxItem>(ids);
            // The setter calls OnTextIdSelected; with ignoreIdSelectionChanges set by Perform,
            // that call returns early and ShowDetails shows the text itself.
            SelectedId = ids.FirstOrDefault();
        }

        /// <summary>
        /// Without a selected id, HeaderText keeps its previous value.
        /// </summary>
        private void ShowHeaderText()
        {
            if (string.IsNullOrEmpty(SelectedId?.Value))
            {
                return;
            }
            log.Debug(this, "ShowHeaderText(textId: " + SelectedId?.Value + " )");

            string text = session.SelectedDelivery.GetHeaderText(SelectedId?.Value, uppercasedISOLanguageName);

            HeaderText = text;

        }
        #endregion

        #region Reset

        /// <summary>
        /// Needs both a selected id and non-empty text. It takes the default text for the id and
        /// language, writes it into the delivery's header text, then shows it again.
        /// </summary>
        private void ResetHeaderText()
        {
            if (string.IsNullOrEmpty(SelectedId?.Value) || string.IsNullOrEmpty(HeaderText))
            {
                return;
            }

            string editedText = DefaultCustomerHeaderText.GetTextForEdition(SelectedId.Value, uppercasedISOLanguageName);
            session.SelectedDelivery.HeaderText.SetText(SelectedId.Value, uppercasedISOLanguageName, editedText);
            ShowHeaderText();
        }
        #endregion

        #region OK

        /// <summary>
        /// On success, the text is saved, the field is emptied and navigation steps back one
        /// screen. On failure, the error is logged, an error dialog is shown and the user stays on
        /// this screen.
        /// </summary>
        public async void OkClicked()
        {
            try
            {
                SaveText(SelectedId?.Value);

                HeaderText = string.Empty;
                log.Debug(this, $"DeliveryEnterHeaderTextAction -> OkClicked -> SaveText(id: {SelectedId?.Value}).");
                navigator.HistoryStepBack();
            }
            catch(Exception ex)
            {
                log.Error(this, "DeliveryEnterHeaderTextAction -> OkClicked", ex);
                await dialog.QueueDialog(
                            IDialogService.DialogType.Error,
                            null,
                            manager.GetString("ERR_HEADER_TEXT_CANT_BE_SAVED"));
            }
        }

        private void SaveText(string id)
        {
            // An empty text or id saves nothing, so clearing the field does not store an empty
            // text.
            if (string.IsNullOrEmpty(HeaderText) || string.IsNullOrEmpty(id))
            {
                return;
            }

            session.SelectedDelivery.SetHeaderText(id, uppercasedISOLanguageName, HeaderText);
        }
        #endregion

        #region Cancel
        /// <summary>
        /// Bridges the dialog callbacks to a return value. The first callback resets the text and
        /// yields false, the second yields true. The method returns only once one of them has run.
        /// </summary>
        public async override Task<bool> CancelClicked()
        {
            var tcs = new TaskCompletionSource<bool>();
            log.Debug(this, "DeliveryEnterHeaderTextAction -> CancelClicked");
            await dialog.QueueDialog(IDialogService.DialogType.Warning,
                IDialogService.DialogButtons.OK_Cancel,
                null,
                manager.GetString("DIALOG_COMPLETE_HEADERTEXT"),
                new System.Func<Task>[]
                {
                    async () =>
                    {
                        ResetClicked();
                        tcs.TrySetResult(false);
                        await Task.CompletedTask;
                    },
                    async () =>
                    {
                        tcs.TrySetResult(true);
                        await Task.CompletedTask;
                    },
                });

            return await tcs.Task;
        }
        #endregion

        #region Control Selections
        /// <summary>
        /// Null items are ignored and do not clear ignoreIdSelectionChanges.
        /// </summary>
        private void OnTextIdSelected(ComboBoxItem item)
        {
            if (item == null)
            {
                return;
            }

            log.Debug(this, $"DeliveryEnterHeaderTextAction -> OnTextIdSelected(value: {item.Value}, Descr: {item.Descr})");

            if (ignoreIdSelectionChanges)
            {
                ignoreIdSelectionChanges = false;
                return;
            }

            ShowHeaderText();
        }
        #endregion

        #region Buttons
        private void ResetClicked()
        {
            ResetHeaderText();
        }
        #endregion
        #endregion

        #region Properties
        public string ManufacturerName
        {
            get
            {
                return manufacturerName;
            }

            set
            {
                if (manufacturerName != value)
                {
                    manufacturerName = value;
                    OnPropertyChanged("ManufacturerName");
                }
            }
        }

        /// <summary>
        /// The setter always calls OnTextIdSelected, even when the same item is set again, so the
        /// text is reloaded.
        /// </summary>
        public ComboBoxItem SelectedId
        {
            get { return selectedId; }
            set
            {
                selectedId = value;
                OnPropertyChanged("SelectedId");
                OnTextIdSelected(selectedId);
            }
        }

        public ObservableCollection<ComboBoxItem> IdsList
        {
            get { return idsList; }
            set
            {
                idsList = value;
                OnPropertyChanged("IdsList");
            }
        }

        /// <summary>
        /// Raises a change only when the value differs, as do the label text properties below.
        /// </summary>
        public virtual string HeaderText
        {
            get { return headerText; }
            set
            {
                if (headerText != value)
                {
                    headerText = value;
                    OnPropertyChanged(nameof(HeaderText));
                }
            }
        }

        public string OkButtonText
        {
            get { return okButtonText; }
            set
            {
                if (okButtonText != value)
                {
                    okButtonText = value;
                    OnPropertyChanged(nameof(OkButtonText));
                }
            }
        }

        public string ResetButtonText
        {
            get { return resetButtonText; }
            set
            {
                if (resetButtonText != value)
                {
                    resetButtonText = value;
                    OnPropertyChanged(nameof(ResetButtonText));
                }
            }
        }

        public string TextIdLabelText
        {
            get { return textIdLabelText; }
            set
            {
                if (textIdLabelText != value)
                {
                    textIdLabelText = value;
                    OnPropertyChanged(nameof(TextIdLabelText));
                }
            }
        }

        public string HeaderTextLabelText
        {
            get { return headerTextLabelText; }
            set
            {
                if (headerTextLabelText != value)
                {
                    headerTextLabelText = value;
                    OnPropertyChanged(nameof(HeaderTextLabelText));
                }
            }
        }
        #endregion
    }
}
