/*
 * Starts unloading for the scanned offline ticket. A ticket with neither complete deliveries nor a
 * shipment gets an error dialog and LoadPickableException. Otherwise the session service's
 * unloading result becomes session.ScannedDeliverable, and a null result raises
 * ActionAbortedException.
 */
using System.Text;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using BabelGlobalInterface.Interface;
using PellaLix.Session;
using Vallalor.Babel.BO.Persistence;
using PellaLix.Session.Service;

namespace Vallalor.Babel.Workflow.Operation
{
    public class UnloadingOperation
    {
        private IBabelResourceManager manager;
        private IDialogService dialog;
        private ISession session;
        private IBabelSessionService sessionService;

        public UnloadingOperation(IBabelResourceManager manager, IDialogService dialog, ISession session, IBabelSessionService sessionService)
        {
            this.manager = manager;
            this.dialog = dialog;
            this.session = session;
            this.sessionService = sessionService;
        }

        public void Operate()
        {
            OfflineTicket ticket = session.ScannedOfflineTicket;
            if (ticket.CompleteDeliveries.Count == 0 && ticket.Shipment == null)
            {
                dialog.QueueDialog(IDialogService.DialogType.Error, null, manager.GetString("ERROR_NO_DELIVERABLE_SELECTED")).GetAwaiter().GetResult();
                throw new LoadPickableException();
            }
            session.ScannedDeliverable = sessionService.GetUnloading();
            // ScannedDeliverable has already been overwritten with null when this throws.
            if (session.ScannedDeliverable == null)
                throw new ActionAbortedException();
        }
    }
}
