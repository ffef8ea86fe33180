/*
 * Collects the start date, time and distance of an offline tour and passes them, with the scanned
 * ticket's shipment, to a SetStartPerformanceData command that a WorkflowController processes.
 * Perform sets the localized texts and then resets the inputs through InitData. Date and time
 * edits go through their property setters, which hand the text to FinishInputAsync and the
 * StringUtil conversion helpers. The distance stays plain text until OK parses it. OkClicked runs
 * its checks inside ExecuteProtected and runs the workflow under a spinner.
 */
using Autofac;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using System;
using System.Text;
using System.Threading.Tasks;
using static BabelGlobalInterface.Interface.IDialogService;
using StringUtil = Vallalor.Babel.Util.StringUtil;

namespace PellaLix.Action
{
    /// <summary>
    /// Screen that records the start date, time and odometer reading of an offline delivery tour.
    /// On success it moves on to delivery number entry.
    /// </summary>
    public class DeliveryStartPerformanceDataAction : AAction
    {
        /// <summary>
        /// Injected connection; it is used only when OK builds the
        /// SetStartPerformanceDataOperation.
        /// </summary>
        private IPersistenceConnection persistenceConnection;

        [Inject]
        public DeliveryStartPerformanceDataAction(ActionConfig actionConfig, IPersistenceConnection persistenceConnection)
            : base(actionConfig)
        {
            this.persistenceConnection = persistenceConnection;
        }

        /// <summary>
        /// Sets the title and label texts first, then calls InitData, so each call also replaces
        /// any values entered earlier with fresh defaults.
        /// </summary>
        public override void Perform()
        {
            NavigationFormTitle = manager.GetString("OFFLINEDELIVERY");
            OkButtonText = manager.GetString("OK");
            DateLabelText = manager.GetString("DATE");
            TimeLabelText = manager.GetString("TIME");
            DistanceLabelText = manager.GetString("LABEL_START_MILES");
            DistanceUnitLabelText = manager.GetString("UNIT");
            NavigationActionText = string.Empty;
            InitData();
        }

        private void InitData()
        {
            // Defaults to the current local date and time in StringUtil's formats. The unit is
            // fixed to KM, and OK does nothing until a distance is entered.
            DateTime date = DateTime.Now;
            // These assignments go through the DateValue and TimeValue setters, so the default
            // text is also scheduled for conversion like typed input.
            DateValue = StringUtil.GetSapDateString(date);
            TimeValue = StringUtil.GetSapTimeString(date);
            DistanceUnit = "KM";
            Distance = string.Empty;
        }

        /// <summary>
        /// Because the method is async void, callers cannot await it and get control back at its
        /// first await.
        /// </summary>
        public virtual async void OkClicked()
        {
            await ExecuteProtected("SetStartPerformanceData", async () =>
            {
                // Without a scanned offline ticket shipment, or with any field empty, OK returns
                // silently.
                if (session.ScannedOfflineTicket?.Shipment is null
                    || string.IsNullOrEmpty(Distance)
                    || string.IsNullOrEmpty(DistanceUnit)
                    || string.IsNullOrEmpty(DateValue)
                    || string.IsNullOrEmpty(TimeValue))
                {
                    return;
                }
                // The spinner covers only the workflow run and navigation, after every
                // precondition above has passed.
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    // decimal.Parse uses the current culture. Non-numeric input throws
                    // FormatException, which the general catch logs. An ArgumentException is
                    // swallowed without logging, and in both cases the screen does not navigate.
                    try
                    {
                        ((IWorkflowController)new WorkflowController(
                            new SetStartPerformanceData(
                                new SetStartPerformanceDataOperation(manager, dialog, session, persistenceConnection),
                                DateValue,
                                TimeValue,
                                decimal.Parse(this.Distance),
                                DistanceUnit,
                                session.ScannedOfflineTicket.Shipment
            ))).Process();

                        // Reached only when Process returns without throwing.
                        this.Navigate("deliveryEnterDeliveryNumberView");
                    }
                    catch (ArgumentException) { }
                    catch (Exception ex)
                    {
                        // This catch shows no dialog itself and leaves the screen in place, so the
                        // user can correct the input and press OK again.
                        log.Error(this, "DeliveryPerformanceDataAction - OkClicked", ex, nameof(OkClicked));
                        // Completes at once and does not change the flow.
                        await Task.CompletedTask;
                    }
                });
            });
        }

        /// <summary>
        /// On a failed conversion DateValue keeps the typed text. A successful assignment re-enters
        /// the setter, and its equality check ends the cycle once conversion returns its input
        /// unchanged.
        /// </summary>
        private Task UserInputDateValueToDate(string text)
        {
            try
            {
                // Gets the text that the setter stored, and any exception from the conversion is
                // caught below.
                string date = StringUtil.ConvertDate(text);
                DateValue = date;
            }
            catch (Exception) { }

            // The work is synchronous, so a completed task is returned to match the handler
            // signature that FinishInputAsync takes.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Same rule as for the date: failed conversions keep the typed text.
        /// </summary>
        private Task UserInputTimeValueToTime(string text)
        {
            try
            {
                // A successful conversion re-enters the TimeValue setter in the same way as the
                // date handler.
                string time = StringUtil.ConvertTime(text);
                TimeValue = time;
            }
            catch (Exception) { }

            return Task.CompletedTask;
        }

        private string barcode;
        public string Barcode
        {
            get { return barcode; }
            set { barcode = value; OnPropertyChanged(nameof(Barcode)); }
        }
        /// <summary>
        /// Kept as raw text. An empty value makes OK return without doing anything, and the number
        /// is parsed only when OK runs.
        /// </summary>
        private string distance;
        public string Distance
        {
            get { return distance; }
            set { distance = value; OnPropertyChanged(nameof(Distance)); }
        }
        /// <summary>
        /// Set to KM by InitData and passed unchanged to the workflow command.
        /// </summary>
        private string distanceUnit;
        public string DistanceUnit
        {
            get { return distanceUnit; }
            set { distanceUnit = value; OnPropertyChanged(nameof(DistanceUnit)); }
        }
        private string barcodeLabelText;
        public string BarcodeLabelText
        {
            get { return barcodeLabelText; }
            set
            {
                barcodeLabelText = value;
                OnPropertyChanged(nameof(BarcodeLabelText));
            }
        }
        private string cancelButtonText;
        public string CancelButtonText
        {
            get { return cancelButtonText; }
            set
            {
                cancelButtonText = value;
                OnPropertyChanged(nameof(CancelButtonText));
            }
        }
        private string checkButtonText;
        public string CheckButtonText
        {
            get { return checkButtonText; }
            set
            {
                checkButtonText = value;
                OnPropertyChanged(nameof(CheckButtonText));
            }
        }
        private string okButtonText;
        public string OkButtonText
        {
            get { return okButtonText; }
            set
            {
                okButtonText = value;
                OnPropertyChanged(nameof(OkButtonText));
            }
        }
        private string dateLabelText;
        public string DateLabelText
        {
            get { return dateLabelText; }
            set
            {
                dateLabelText = value;
                OnPropertyChanged(nameof(DateLabelText));
            }
        }
        /// <summary>
        /// Starts as an empty string, so the first non-empty assignment always passes the setter's
        /// equality check.
        /// </summary>
        private string dateTimeValue = string.Empty;
        public string DateValue
        {
            get
            {
                return dateTimeValue;
            }
            set
            {
                // Skipping unchanged values stops the setter from rescheduling conversion of the
                // same text.
                if (value == dateTimeValue)
                {
                    return;
                }

                dateTimeValue = value;
                OnPropertyChanged(nameof(DateValue));
                // Notifies the view first, then hands the text to UserInputDateValueToDate through
                // FinishInputAsync. A reformatted result comes back through this setter and is
                // only stored again if it differs.
                FinishInputAsync(value, UserInputDateValueToDate, 3);
            }
        }
        /// <summary>
        /// Starts as null, so any first assignment, even an empty string, differs and passes the
        /// equality check.
        /// </summary>
        private string timeValue;
        public string TimeValue
        {
            get
            {
                return timeValue;
            }
            set
            {
                // Same guard as for the date, so the value returned by the conversion does not
                // schedule another conversion of the same text.
                if (value == timeValue)
                {
                    return;
                }

                timeValue = value;
                OnPropertyChanged(nameof(TimeValue));
                // Schedules UserInputTimeValueToTime for the new text in the same way as the date
                // setter.
                FinishInputAsync(value, UserInputTimeValueToTime, 3);
            }
        }
        private string distanceLabelText;
        public string DistanceLabelText
        {
            get { return distanceLabelText; }
            set
            {
                distanceLabelText = value;
                OnPropertyChanged(nameof(DistanceLabelText));
            }
        }
        private string timeLabelText;
        public string TimeLabelText
        {
            get { return timeLabelText; }
            set
            {
                timeLabelText = value;
                OnPropertyChanged(nameof(TimeLabelText));
            }
        }
        /// <summary>
        /// Label text only; the unit value is held in DistanceUnit.
        /// </summary>
        private string distanceUnitLabelText;
        public string DistanceUnitLabelText
        {
            get { return distanceUnitLabelText; }
            set
            {
                distanceUnitLabelText = value;
                OnPropertyChanged(nameof(DistanceUnitLabelText));
            }
        }
    }
}
