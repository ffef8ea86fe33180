/*
 * Collects end performance data for the ticket scanned into the session: distance, date, time,
 * optional rest time and end plant. It then submits the data through a workflow. Perform lets the
 * base screen set up first, then replaces labels and blanks Distance and EndPlant. OkClicked
 * checks the session ticket and required inputs, then runs a SetEndPerformanceData command around
 * a SetEndPerformanceDataOperation under a spinner, and then navigates to the offline sync view.
 * RestTime is rebuilt on every read from RestTimeHour and RestTimeMinute.
 */
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using BabelGlobalInterface.Interface;
using PellaLix.Data.Objects;
using System;
using System.Threading.Tasks;

namespace PellaLix.Action
{
    public class DeliveryEndPerformanceDataAction : DeliveryStartPerformanceDataAction
    {
        /// <summary>
        /// Kept here as well as handed to the base so OkClicked can give it to the
        /// SetEndPerformanceDataOperation it builds.
        /// </summary>
        private readonly IPersistenceConnection persistenceConnection;
        private string endPlant;
        private string endPlantLabelText;
        private string restDescriptionLabelText;
        private string endPlantlabelText;
        private string restLabelText;
        private string restTimeHour;
        private string restTimeMinute;

        [Inject]
        public DeliveryEndPerformanceDataAction(ActionConfig actionConfig, IPersistenceConnection persistenceConnection) : base(actionConfig, persistenceConnection)
        {
            this.persistenceConnection = persistenceConnection;
        }


        public override void Perform()
        {
            // Base setup runs first, so the assignments below overwrite whatever it put into the
            // distance label, Distance and the other fields set here.
            base.Perform();
            DistanceLabelText = manager.GetString("LABEL_END_MILES");
            RestLabelText = manager.GetString("LABEL_RESTTIME");
            RestDescriptionLabelText = manager.GetString("HH_MM");
            EndPlantlabelText = manager.GetString("ENDPLANT");
            Distance = string.Empty;
            EndPlant = string.Empty;
        }

        //needs async to display spinner because he executes remotely
        public override async void OkClicked()
        {
            await ExecuteProtected("SetEndPerformanceData", async () =>
            {
                // Only ticket, shipment, Distance, DistanceUnit, DateValue and TimeValue are
                // required; EndPlant and RestTime appear in the log but are never checked, so
                // leaving them empty still submits. A missing required value ends the click with
                // just a debug log and no dialog.
                if (session.ScannedOfflineTicket == null || session.ScannedOfflineTicket.Shipment == null ||
                        string.IsNullOrEmpty(Distance) || string.IsNullOrEmpty(DistanceUnit) ||
                        string.IsNullOrEmpty(DateValue) || string.IsNullOrEmpty(TimeValue))
                {
                    log.Debug(this, $"SetEndPerformanceData validation failed - ScannedOfflineTicket: {session.ScannedOfflineTicket != null}, " +
                        $"Shipment: {session.ScannedOfflineTicket?.Shipment != null}, Distance: {!string.IsNullOrEmpty(Distance)}, " +
                        $"EndPlant: {!string.IsNullOrEmpty(EndPlant)}, DistanceUnit: {!string.IsNullOrEmpty(DistanceUnit)}, " +
                        $"RestTime: {!string.IsNullOrEmpty(RestTime)}, DateValue: {!string.IsNullOrEmpty(DateValue)}, " +
                        $"TimeValue: {!string.IsNullOrEmpty(TimeValue)}");
                    return;
                }

                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    try
                    {
                        // A blank RestTime submits 0, and an unparsable one is logged and also
                        // falls back to 0. For example, hour "2" and minute "45" give "24500",
                        // which parses to 24500.
                        decimal restTime = 0;
                        if (!string.IsNullOrEmpty(RestTime) && !decimal.TryParse(RestTime, out restTime))
                        {
                            log.Debug(this, "Invalid RestTime format: " + RestTime + ", using 0");
                            restTime = 0;
                        }

                        // decimal.Parse is unguarded, so a non-numeric Distance throws here and
                        // reaches the general catch below without navigating. EndPlant is sent
                        // upper-cased, or as string.Empty when blank.
                        IWorkflowController workflowController = new PellaLix.Workflow.WorkflowController(new SetEndPerformanceData(new SetEndPerformanceDataOperation(manager, dialog, session, persistenceConnection), DateValue, TimeValue,
                            decimal.Parse(Distance), DistanceUnit, restTime,
                            string.IsNullOrEmpty(EndPlant) ? string.Empty : EndPlant.ToUpper(), session.ScannedOfflineTicket.Shipment));
                        // Navigation below is reached only if Process returns without throwing.
                        workflowController.Process();

                        Navigate("deliverySyncOfflineDeliveryView");
                    }
                    catch (ArgumentException) { await Task.CompletedTask; }
                    catch (System.Exception e)
                    {
                        // Any failure other than an ArgumentException is logged and the user stays
                        // on this view; an ArgumentException is swallowed without a log.
                        log.Error(this, "DeliveryEndPerformanceDataAction - OkClicked", e);
                    }
                });
            });
        }

        /// <summary>
        /// Cancel is never refused; the result is always true.
        /// </summary>
        public override async Task<bool> CancelClicked()
        {
            return await Task.FromResult(true);
        }

        /// <summary>
        /// Every setter in this class raises OnPropertyChanged only when the value actually
        /// differs, so assigning the same text again does not notify the view.
        /// </summary>
        public string EndPlant
        {
            get { return endPlant; }
            set
            {
                if (endPlant != value)
                {
                    endPlant = value;
                    OnPropertyChanged("EndPlant");
                }
            }
        }

        public string EndPlantLabelText
        {
            get { return endPlantLabelText; }
            set
            {
                if (endPlantLabelText != value)
                {
                    endPlantLabelText = value;
                    OnPropertyChanged("EndPlantLabelText");
                }
            }
        }

        public string RestDescriptionLabelText
        {
            get { return restDescriptionLabelText; }
            set
            {
                if (restDescriptionLabelText != value)
                {
                    restDescriptionLabelText = value;
                    OnPropertyChanged("RestDescriptionLabelText");
                }
            }
        }

        public string EndPlantlabelText
        {
            get { return endPlantlabelText; }
            set
            {
                if (endPlantlabelText != value)
                {
                    endPlantlabelText = value;
                    OnPropertyChanged("EndPlantlabelText");
                }
            }
        }

        public string RestLabelText
        {
            get { return restLabelText; }
            set
            {
                if (restLabelText != value)
                {
                    restLabelText = value;
                    OnPropertyChanged("RestLabelText");
                }
            }
        }

        /// <summary>
        /// Read-only and recomputed on each get: empty unless both hour and minute are non-empty.
        /// Otherwise it is the hour text, then the minute padded or cut to two characters, then
        /// "00". "1" and "5" give "10500"; "02" and "305" give "023000", because only the first two
        /// minute characters are kept.
        /// </summary>
        public string RestTime
        {
            get
            {
                if (string.IsNullOrEmpty(RestTimeHour) || string.IsNullOrEmpty(RestTimeMinute))
                    return string.Empty;

                int? len = RestTimeMinute?.Length;
                if (len == 0)
                    return RestTimeHour + "0000";
                else if (len == 1)
                    return RestTimeHour + "0" + RestTimeMinute + "00";
                else
                    return RestTimeHour + RestTimeMinute?.Substring(0, 2) + "00";
            }
        }

        public string RestTimeHour
        {
            get { return restTimeHour; }
            set
            {
                if (restTimeHour != value)
                {
                    restTimeHour = value;
                    OnPropertyChanged("RestTimeHour");
                }
            }
        }

        public string RestTimeMinute
        {
            get { return restTimeMinute; }
            set
            {
                if (restTimeMinute != value)
                {
                    restTimeMinute = value;
                    OnPropertyChanged("RestTimeMinute");
                }
            }
        }
    }
}
