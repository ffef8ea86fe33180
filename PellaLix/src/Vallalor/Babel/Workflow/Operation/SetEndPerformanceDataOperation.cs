/*
 * Validates the end-of-trip input for a shipment, writes it onto the shipment and persists it
 * through UpdateShipment. Each invalid field ends in an ArgumentException, several of them after a
 * dialog that is awaited synchronously. Nothing is written to the shipment until every check
 * passes. The stored distance is the end reading minus the shipment's StartMileage, so the start
 * data must already be set.
 */
using System;
using System.Text;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using BabelGlobalInterface.Interface;
using PellaLix.Session;
using Vallalor.Babel.Util;
using Vallalor.Babel.BO.Persistence;

namespace Vallalor.Babel.Workflow.Operation
{
    public class SetEndPerformanceDataOperation
    {
        private IBabelResourceManager manager; 
        private IDialogService dialog;
        private ISession session;
        private IPersistenceConnection persistenceConnection;

        public SetEndPerformanceDataOperation(IBabelResourceManager manager, IDialogService dialog, ISession session, IPersistenceConnection persistenceConnection)
        {
            this.manager = manager;
            this.dialog = dialog;
            this.session = session;
            this.persistenceConnection = persistenceConnection;
        }
        /// <summary>
        /// The distance argument is treated as an end reading. For example, StartMileage 1200 and
        /// distance 1350 store Distance 150; any distance of 1200 or less is rejected.
        /// </summary>
        public void Operate(Shipment shipment, String date, String time, decimal distance, String distanceUnit, decimal rest, String endPlant)
        {
            if(shipment == null)
                throw new ArgumentException();
            if(date.Equals(String.Empty))
                throw new ArgumentException();
            try
            {
                // The converted date and time replace the raw input and are the values stored.
                date = StringUtil.ConvertDate(date);
            }
            catch(Exception e)
            {
                dialog.QueueDialog(IDialogService.DialogType.Error, null, manager.GetString("WRONG_DATE_FORMAT")).GetAwaiter().GetResult();
                throw new ArgumentException();
            }
            if(time.Equals(String.Empty))
                throw new ArgumentException();
            try
            {
                time = StringUtil.ConvertTime(time);
            }
            catch(Exception e)
            {
                dialog.QueueDialog(IDialogService.DialogType.Info, manager.GetString("WRONG_TIME_FORMAT"), null).GetAwaiter().GetResult();
                throw new ArgumentException();
            }
            if (distance <= shipment.StartMileage)
            {
                dialog.QueueDialog(IDialogService.DialogType.Info, String.Format(manager.GetString("WRONG_END_MILEAGE"), shipment.StartMileage, distanceUnit), null).GetAwaiter().GetResult();
                throw new ArgumentException();
            }
            if(distanceUnit.Equals(String.Empty))
            {
                dialog.QueueDialog(IDialogService.DialogType.Error, null, String.Empty).GetAwaiter().GetResult();
                throw new ArgumentException();
            }

            // EndPlant stays empty when the trip ends at the session's own plant; only a different
            // plant is stored.
            if (endPlant.Equals(session.Plant.Werks))
            {
                shipment.EndPlant = string.Empty;
            }
            else
            {
                shipment.EndPlant = endPlant;
            }

            shipment.EndDate = date;
            shipment.EndTime = time;
            shipment.Distance = distance - shipment.StartMileage;
            shipment.DistanceUnit = distanceUnit;
            shipment.RestPeriod = rest;
            // All fields are set before persisting, so the shipment object is already changed if
            // UpdateShipment throws.
            persistenceConnection.UpdateShipment(shipment);
        }
    }
}
