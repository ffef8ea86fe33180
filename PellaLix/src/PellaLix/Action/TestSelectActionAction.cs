/*
 * Lets the user pick a test outcome (passed, not passed or scheduling a test date) and enter the
 * matching date and certificate number. Perform sets labels, fills empty session dates with
 * defaults, and copies them into NextImpDate and ScheduledTestDate. TasksOnInitialization fills
 * the picker on the main thread. SelectedAction decides which fields are visible and which date
 * ActionDate reads and writes, and typed dates are normalised through FinishInputAsync with the
 * UserInput converters. OKClicked stores the converted dates in the session, then navigates either
 * to container scanning with an assigned test date or to the container list with a new Testing
 * object.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Util;
using Vallalor.Babel.Process;
using PellaLix.Action.Abstract;
using BabelGlobalInterface.Interface;
using PellaLix.Data.Objects;

namespace PellaLix.Action
{
    public class TestSelectActionAction : AAction
    {
        /// <summary>
        /// Used only to build the picker on the main thread.
        /// </summary>
        private readonly IUIDispatcherService uIDispatcher;

        [Inject]
        public TestSelectActionAction(ActionConfig actionConfig, IUIDispatcherService uIDispatcher) : base(actionConfig)
        {
            requiresTasksOnInitialization = true;
            showSpinnerOnPerformTasksInit = false;
            this.uIDispatcher = uIDispatcher;
        }
        /// <summary>
        /// Picker choices, added in this order. TestOk is also the key of an unset KeyValuePair, so
        /// before the picker is filled SelectedAction behaves as a passed test.
        /// </summary>
        public enum TestAction
        {
            TestOk,
            TestNOK,
            ScheduleTestDate
        }

        /// <summary>
        /// Filled by InitActionPicker and bound as the picker's items.
        /// </summary>
        public ObservableCollection<KeyValuePair<TestAction, string>> TestActions { get; set; } = new ObservableCollection<KeyValuePair<TestAction, string>>();

        /// <summary>
        /// Defaults apply only when a session date is exactly the empty string; a null date is
        /// copied as null.
        /// </summary>
        public override void Perform()
        {
            NavigationActionText = manager.GetString("TESTING_SELECT_ACTION");
            NavigationFormTitle = manager.GetString("TESTING");
            TestOKText = manager.GetString("TESTING_PASSED");
            ScrapContainerText = manager.GetString("TESTING_NOT_PASSED");
            TestDateLabelText = manager.GetString("NEW_TEST_DATE");
            AssignTestDateText = manager.GetString("ASSIGN_TESTDATE");
            ScheduledTestDateLabelText = manager.GetString("SCHEDULED_TEST_DATE");
            CertNumberLabelText = manager.GetString("CERTICATENUMBER");
            OkButtonText = manager.GetString("OK");
            if (string.Empty.Equals(session.NextImpDate))
            {
                // The next inspection date defaults to ten years from now, in the format
                // StringUtil.ConvertDate produces.
                session.NextImpDate = StringUtil.ConvertDate(DateTime.Now.AddYears(10));
            }
            if (string.Empty.Equals(session.ScheduledTestDate))
            {
                // The scheduled test date defaults to today.
                session.ScheduledTestDate = StringUtil.ConvertDate(DateTime.Now);
            }
            NextImpDate = session.NextImpDate;
            ScheduledTestDate = session.ScheduledTestDate;
            // The ActionDate getter and setter route by SelectedAction, so this takes the date the
            // current selection maps to.
            ActionDate = ActionDate;
            // Without a session Testing object, the certificate number starts empty.
            CertNumber = session.Testing != null ? session.Testing.CertNumber : string.Empty;
        }

        protected override async Task TasksOnInitialization()
        {
            // Filling the bound collection and setting SelectedAction raise change notices, so
            // this runs on the main thread before the base initialization continues.
            await uIDispatcher.BeginInvokeOnMainThreadAsync(() =>
            {
                InitActionPicker();
                return Task.CompletedTask;
            });
            await base.TasksOnInitialization();
        }

        private string testOKText;
        public string TestOKText
        {
            get
            {
                return testOKText;
            }

            set
            {
                testOKText = value;
                OnPropertyChanged(nameof(TestOKText));
            }
        }

        private string scrapContainerText;
        public string ScrapContainerText
        {
            get
            {
                return scrapContainerText;
            }

            set
            {
                scrapContainerText = value;
                OnPropertyChanged(nameof(ScrapContainerText));
            }
        }

        private string testDateLabelText;
        public string TestDateLabelText
        {
            get
            {
                return testDateLabelText;
            }

            set
            {
                testDateLabelText = value;
                OnPropertyChanged(nameof(TestDateLabelText));
            }
        }

        private string assignTestDateText;
        public string AssignTestDateText
        {
            get
            {
                return assignTestDateText;
            }

            set
            {
                assignTestDateText = value;
                OnPropertyChanged(nameof(AssignTestDateText));
            }
        }

        private string scheduledTestDateLabelText;
        public string ScheduledTestDateLabelText
        {
            get
            {
                return scheduledTestDateLabelText;
            }

            set
            {
                scheduledTestDateLabelText = value;
                OnPropertyChanged(nameof(ScheduledTestDateLabelText));
            }
        }

        private string certNumberLabelText;
        public string CertNumberLabelText
        {
            get
            {
                return certNumberLabelText;
            }

            set
            {
                certNumberLabelText = value;
                OnPropertyChanged(nameof(CertNumberLabelText));
            }
        }

        private string okButtonText;
        public string OkButtonText
        {
            get
            {
                return okButtonText;
            }

            set
            {
                okButtonText = value;
                OnPropertyChanged(nameof(OkButtonText));
            }
        }

        private string certNumber;
        public string CertNumber
        {
            get
            {
                return certNumber;
            }

            set
            {
                certNumber = value;
                OnPropertyChanged(nameof(CertNumber));
            }
        }

        private bool certNumberVisible;
        public bool CertNumberVisible
        {
            get
            {
                return certNumberVisible;
            }

            set
            {
                certNumberVisible = value;
                OnPropertyChanged(nameof(CertNumberVisible));
            }
        }

        private bool visibilityScheduledTestDate;
        public bool VisibilityScheduledTestDate
        {
            get
            {
                return visibilityScheduledTestDate;
            }

            set
            {
                visibilityScheduledTestDate = value;
                OnPropertyChanged(nameof(VisibilityScheduledTestDate));
            }
        }

        /// <summary>
        /// True only for the ScheduleTestDate choice; OKClicked uses it to choose between test-date
        /// assignment and recording a result.
        /// </summary>
        public bool AssignTestDate
        {
            get
            {
                return SelectedAction.Key.Equals(TestAction.ScheduleTestDate);
            }
        }
        /// <summary>
        /// True only for TestOk; it decides both the pass flag and whether a date goes into the new
        /// Testing object.
        /// </summary>
        public bool TestPassed
        {
            get
            {
                return SelectedAction.Key.Equals(TestAction.TestOk);
            }
        }

        private bool visibilityTestDate;
        public bool VisibilityTestDate
        {
            get
            {
                return visibilityTestDate;
            }

            set
            {
                visibilityTestDate = value;
                OnPropertyChanged(nameof(VisibilityTestDate));
            }
        }

        /// <summary>
        /// Backing field of SelectedAction; ChangeVisibility reads it directly.
        /// </summary>
        private KeyValuePair<TestAction, string> selectedAction;

        /// <summary>
        /// Last value written through ActionDate; OKClicked passes this field, not the getter, to
        /// Testing.
        /// </summary>
        private string actionDate = string.Empty;
        public string ActionDate
        {
            // TestOk reads NextImpDate, ScheduleTestDate reads ScheduledTestDate, and TestNOK gets
            // today's date as a short date string in the current culture.
            get
            {
                if (SelectedAction.Key == TestAction.TestOk)
                {
                    return NextImpDate;
                }
                else if (SelectedAction.Key == TestAction.ScheduleTestDate)
                {
                    return ScheduledTestDate;
                }
                return DateTime.Now.ToShortDateString();
            }
            set
            {
                // Writes through to the date the selection maps to, so for TestNOK only actionDate
                // is updated. The equality check compares with actionDate, not with the mapped
                // date, so the mapped property may change even when this setter returns early.
                if (SelectedAction.Key == TestAction.TestOk)
                {
                    NextImpDate = value;
                    OnPropertyChanged(nameof(NextImpDate));
                }
                else if (SelectedAction.Key == TestAction.ScheduleTestDate)
                {
                    ScheduledTestDate = value;
                    OnPropertyChanged(nameof(ScheduledTestDate));
                }
                if (value == actionDate)
                {
                    return;
                }
                actionDate = value;
                OnPropertyChanged(nameof(ActionDate));

                // UserInputActionDateToDate, given to FinishInputAsync, writes the converted text
                // back through this setter; the check above ends that round once the text stops
                // changing.
                FinishInputAsync(value, UserInputActionDateToDate);
            }
        }

        private string nextImpDate = string.Empty;
        public string NextImpDate
        {
            get
            {
                return nextImpDate;
            }

            set
            {
                // UserInputNextTestDateToDate sets this property again with the converted text,
                // and an unchanged value returns here.
                if (value == nextImpDate)
                {
                    return;
                }

                nextImpDate = value;
                OnPropertyChanged(nameof(NextImpDate));

                FinishInputAsync(value, UserInputNextTestDateToDate);
            }
        }

        private string scheduledTestDate = string.Empty;
        public string ScheduledTestDate
        {
            get
            {
                return scheduledTestDate;
            }

            set
            {
                // Guard for the round trip through UserInputScheduledTestDateToDate.
                if (value == scheduledTestDate)
                {
                    return;
                }

                scheduledTestDate = value;
                OnPropertyChanged(nameof(ScheduledTestDate));

                FinishInputAsync(value, UserInputScheduledTestDateToDate);
            }
        }

        public KeyValuePair<TestAction, string> SelectedAction
        {
            get
            {
                return selectedAction;
            }

            set
            {
                // Visibility is updated before SelectedAction's own notice, so the bound fields
                // already match the new choice when that notice arrives.
                selectedAction = value;
                ChangeVisibility();
                OnPropertyChanged(nameof(SelectedAction));
            }
        }

        /// <summary>
        /// Converts the typed text with StringUtil.ConvertDate; if conversion throws, the text
        /// stays as typed, and OKClicked's own conversion later reports WrongDateFormatException.
        /// </summary>
        private Task UserInputScheduledTestDateToDate(string text)
        {
            try
            {
                string convertDate = StringUtil.ConvertDate(text);
                ScheduledTestDate = convertDate;
            }
            catch (Exception)
            {
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Same conversion as above, for NextImpDate.
        /// </summary>
        private Task UserInputNextTestDateToDate(string text)
        {
            try
            {
                string convertDate = StringUtil.ConvertDate(text);
                NextImpDate = convertDate;
            }
            catch (Exception)
            {
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Same conversion as above, for ActionDate.
        /// </summary>
        private Task UserInputActionDateToDate(string text)
        {
            try
            {
                string convertDate = StringUtil.ConvertDate(text);
                ActionDate = convertDate;
            }
            catch (Exception)
            {
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Stores both session dates converted, whichever choice is active. A scheduling choice
        /// also sets session.AssignedTestDate, which the container-scanning screen's Complete step
        /// sends, and stops there; otherwise a Testing object is built and the container list
        /// opens.
        /// </summary>
        public async void OKClicked()
        {
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                try
                {
                    session.NextImpDate = StringUtil.ConvertDate(NextImpDate);
                    session.ScheduledTestDate = StringUtil.ConvertDate(ScheduledTestDate);
                    if (AssignTestDate)
                    {
                        session.AssignedTestDate = StringUtil.ConvertDate(ActionDate);

                        Navigate("testScanContainerView");

                        return;
                    }
                    // The certificate number is trimmed and upper-cased, so " ab12 " becomes
                    // "AB12"; a failed test gets an empty date.
                    session.Testing = new Testing(TestPassed, TestPassed ? (actionDate ?? string.Empty) : string.Empty, CertNumber.Trim().ToUpper(), false, sessionService, session);
                    Navigate("testContainerListView");
                }
                catch (WrongDateFormatException)
                {
                    // A bad date keeps the user on this screen with an error dialog; other errors
                    // are only logged.
                    await dialog.QueueDialog(IDialogService.DialogType.error, null, manager.GetString("WRONG_DATE_FORMAT"));
                }
                catch (Exception e)
                {
                    log.Error(this, "TestSelectActionAction - OKClicked", e);

                }

            });
        }

        private void InitActionPicker()
        {
            // Each call empties the list if needed, adds the three choices and selects TestOk,
            // the first one.
            if (TestActions.Count != 0)
            {
                TestActions.Clear();
            }
            TestActions.Add(new KeyValuePair<TestAction, string>(TestAction.TestOk, manager.GetString("TESTING_PASSED")));
            TestActions.Add(new KeyValuePair<TestAction, string>(TestAction.TestNOK, manager.GetString("TESTING_NOT_PASSED")));
            TestActions.Add(new KeyValuePair<TestAction, string>(TestAction.ScheduleTestDate, manager.GetString("ASSIGN_TESTDATE")));
            SelectedAction = TestActions.FirstOrDefault();
        }

        /// <summary>
        /// Sets the visibility of the date and certificate fields for the current choice. The
        /// certificate number shows only for a passed test, and only when sessionService reports
        /// MdmScreenConfig.CertifNumber as visible.
        /// </summary>
        private void ChangeVisibility()
        {
            var action = selectedAction.Key;
            VisibilityTestDate = action == TestAction.TestOk;
            CertNumberVisible = action == TestAction.TestOk && sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.CertifNumber);
            VisibilityScheduledTestDate = action == TestAction.ScheduleTestDate;
        }
    }
}
