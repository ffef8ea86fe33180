/*
 * Validates the start-of-trip input for a shipment, stores date, time, start mileage and distance
 * unit on it and persists it with UpdateShipment. Every failed check throws ArgumentException; the
 * format, distance and unit checks first show an error dialog. The shipment is untouched until all
 * checks pass. The StartMileage saved here is what the end-data operation later subtracts from its
 * reading.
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
    public class SetStartPerformanceDataOperation
    {
        private IBabelResourceManager manager; 
        private IDialogService dialog;
        private ISession session;
        private IPersistenceConnection persistenceConnection;

        public SetStartPerformanceDataOperation(IBabelResourceManager manager, IDialogService dialog, ISession session, IPersistenceConnection connection)
        {
            this.manager = manager;
            this.dialog = dialog;
            this.session = session;
            this.persistenceConnection = connection;
        }
        public void Operate(Shipment shipment, String date, String time, Decimal distance, String distanceUnit)
        {
            if(shipment == null)
                throw new ArgumentException();
            if(date.Equals(String.Empty))
                throw new ArgumentException();
            try
            {
                // The converted date and time replace the raw strings and are what gets stored.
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
                dialog.QueueDialog(IDialogService.DialogType.Error, null, manager.GetString("WRONG_TIME_FORMAT")).GetAwaiter().GetResult();
                throw new ArgumentException();
            }
            // Only a positive reading is accepted; zero is rejected too.
            if (distance <= decimal.Zero)
            {
                dialog.QueueDialog(IDialogService.DialogType.Error, null, manager.GetString("WRONG_DISTANCE")).GetAwaiter().GetResult();
                throw new ArgumentException();
            }
            // Both null and empty units are rejected; the dialog shown has an empty message.
            if (distanceUnit == null || distanceUnit.Equals(String.Empty))
            {
                dialog.QueueDialog(IDialogService.DialogType.Error, null, String.Empty).GetAwaiter().GetResult();
                throw new ArgumentException();
            }

            shipment.StartDate = date;
            shipment.StartTime = time;
            shipment.StartMileage = distance;
            shipment.DistanceUnit = distanceUnit;
            persistenceConnection.UpdateShipment(shipment);
        }
    }
}
