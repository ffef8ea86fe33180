/*
 * Lets the user pick a scrap reason for the goods movement held in session.ScannedDeliverable. The
 * reason is written as that movement's HeaderText, used to build the sorting title, and the screen
 * then moves on to container scanning. During initialization the four options are loaded into
 * Reasons on the main thread. Choosing Other shows a free-text box whose text becomes the header
 * text. The SelectedReason and OtherTextBoxText setters both re-announce IsOkButtonEnabled so the
 * button state follows every change.
 */
using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using BabelGlobalInterface.Interface;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using Vallalor.Babel.Util;

namespace PellaLix.Action
{
    public class ScrapContainerEnterReasonAction : AAction
    {
        private readonly IUIDispatcherService uIDispatcher;

        /// <summary>
        /// Filled by InitPickerReason, which clears it first so that running initialization again
        /// adds no duplicates.
        /// </summary>
        public ObservableCollection<ReasonOption> Reasons { get; } = [];

        [Inject]
        public ScrapContainerEnterReasonAction(ActionConfig actionConfig, IUIDispatcherService uIDispatcher) :
            base(actionConfig)
        {
            requiresTasksOnInitialization = true;
            showSpinnerOnPerformTasksInit = false;
            this.uIDispatcher = uIDispatcher;
        }

        private string okButtonText;

        public string OkButtonText
        {
            get => okButtonText;
            set
            {
                okButtonText = value;
                OnPropertyChanged("OkButtonText");
            }
        }

        private string selectHeaderLabelText;

        public string SelectHeaderLabelText
        {
            get => selectHeaderLabelText;
            set
            {
                selectHeaderLabelText = value;
                OnPropertyChanged("SelectHeaderLabelText");
            }
        }

        public enum Headertext
        {
            SoldToCustomer,
            Faulty,
            Burnout,
            Other
        }

        private ReasonOption selectedReason;

        /// <summary>
        /// The order matters: the selection is announced first, then the Other box's visibility is
        /// updated (which may clear its text), and only then is the enable state re-announced.
        /// </summary>
        public ReasonOption SelectedReason
        {
            get => selectedReason;
            set
            {
                selectedReason = value;
                OnPropertyChanged("SelectedReason");

                ChangeVisibiltyOtherReason();

                OnPropertyChanged("IsOkButtonEnabled");
            }
        }

        /// <summary>
        /// Key drives the logic in OkClicked, while Value is the localized text shown to the user.
        /// </summary>
        public sealed class ReasonOption
        {
            public Headertext Key { get; }
            public string Value { get; }

            public ReasonOption(Headertext key, string value) => (Key, Value) = (key, value);
        }

        private string otherTextBoxText = default;

        public string OtherTextBoxText
        {
            get => otherTextBoxText;
            set
            {
                otherTextBoxText = value;
                OnPropertyChanged("OtherTextBoxText");
                OnPropertyChanged("IsOkButtonEnabled");
            }
        }

        private bool otherTextBoxTextVisibility = default;

        public bool OtherTextBoxTextVisibility
        {
            get => otherTextBoxTextVisibility;
            set
            {
                otherTextBoxTextVisibility = value;
                OnPropertyChanged("OtherTextBoxTextVisibility");
            }
        }
        
        /// <summary>
        /// True when a reason is chosen and it is either not Other or has non-blank text; for
        /// example, Other with "  " gives false, while Faulty gives true whatever the text box
        /// holds.
        /// </summary>
        public bool IsOkButtonEnabled => SelectedReason != null && (SelectedReason.Key != Headertext.Other || !string.IsNullOrWhiteSpace(OtherTextBoxText));

        public override void Perform()
        {
            NavigationActionText = manager.GetString("SCRAP_SELECT_HEADER_TEXT_ACTION");
            OkButtonText = manager.GetString("OK");
            SelectHeaderLabelText = manager.GetString("SCRAP_SELECT_HEADER_TEXT");
        }

        protected override async Task TasksOnInitialization()
        {
            // Runs on the main thread because Reasons and the SelectedReason notifications are
            // bound to the UI.
            await uIDispatcher.BeginInvokeOnMainThreadAsync(() =>
            {
            
                InitPickerReason();
                OnPropertyChanged("IsOkButtonEnabled");
                return Task.CompletedTask;
            });
            await base.TasksOnInitialization();
        }

        private void InitPickerReason()
        {
            Reasons.Clear();
            Reasons.Add(new ReasonOption(Headertext.SoldToCustomer, manager.GetString("SCRAP_HEADER_TEXT_SOLD_TO_CUSTOMER")));
            Reasons.Add(new ReasonOption(Headertext.Faulty, manager.GetString("SCRAP_HEADER_TEXT_FAULTY")));
            Reasons.Add(new ReasonOption(Headertext.Burnout, manager.GetString("SCRAP_HEADER_TEXT_BURNOUT")));
            Reasons.Add(new ReasonOption(Headertext.Other, manager.GetString("OTHER")));
            // Preselects the first option, SoldToCustomer, so the OK button is enabled as soon as
            // the list appears.
            SelectedReason = Reasons.Count > 0 ? Reasons[0] : null;
        }

        private void ChangeVisibiltyOtherReason()
        {
            OtherTextBoxTextVisibility = SelectedReason?.Key == Headertext.Other;

            // Moving away from Other clears the typed text, so picking Other again starts with an
            // empty box.
            if (OtherTextBoxTextVisibility == false)
            {
                OtherTextBoxText = null;
            }
        }

        public async void OkClicked()
        {
            if (SelectedReason == null)
            {
                return;
            }

            // Without a goods movement in the session there is nothing to label, so the method
            // logs the case and steps back.
            if (session.ScannedDeliverable is not Vallalor.Babel.BO.IGoodsMovement scannedContainer)
            {
                log.Debug(this, "ScrapContainerEnterReasonAction - OkClicked: Goods movement is unavailable in session");
                navigator.HistoryStepBack();
                return;
            }

            switch (SelectedReason.Key)
            {
                case Headertext.SoldToCustomer:
                    // This case stores the fixed text "SELLING", while Faulty and Burnout store
                    // their localized display strings.
                    scannedContainer.HeaderText = "SELLING";
                    break;
                case Headertext.Faulty:
                    scannedContainer.HeaderText = manager.GetString("SCRAP_HEADER_TEXT_FAULTY");
                    break;
                case Headertext.Burnout:
                    scannedContainer.HeaderText = manager.GetString("SCRAP_HEADER_TEXT_BURNOUT");
                    break;
                case Headertext.Other:
                    {
                        // Checked again here because OkClicked can run whatever the button's
                        // enable state is; the user gets an info dialog and stays on the screen.
                        if (string.IsNullOrWhiteSpace(OtherTextBoxText))
                        {
                            await dialog.QueueDialog(IDialogService.DialogType.Info, null, manager.GetString("SCRAP_SELECT_HEADER_TEXT"));
                            return;
                        }

                        scannedContainer.HeaderText = OtherTextBoxText;
                    }
                    break;
            }

            // Stops without navigating when the chosen text turns out blank.
            if (string.IsNullOrWhiteSpace(scannedContainer.HeaderText))
            {
                return;
            }

            session.SortingTitle = string.Format(manager.GetString("SORT_TITLE_SCRAP_CONTAINER"), scannedContainer.HeaderText);
            
            Navigate("sortScanContainersView");
        }
    }
}
