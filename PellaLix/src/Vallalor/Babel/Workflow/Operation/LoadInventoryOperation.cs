/*
 * Loads an inventory through the session service from its number, storage location, stock type,
 * status and fiscal year, and makes it the session's ScannedDeliverable. All five arguments go to
 * the service unchanged. When the service returns null, ActionAbortedException is thrown before
 * the session is touched, so the previous ScannedDeliverable stays in place.
 */
using PellaLix.Session;
using PellaLix.Session.Service;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace Vallalor.Babel.Workflow.Operation
{
    public class LoadInventoryOperation
    {
        private IBabelSessionService sessionService;
        private ISession session;

        public LoadInventoryOperation(IBabelSessionService sessionService, ISession session)
        {
            this.sessionService = sessionService;
            this.session = session;
        }

        /**
         * the ...id are not null at this point, their nullity check has to be done before 
         */ 
        public void Operate(string inventory, string storageLocation, string stockType, string status, string fiscalYear)
        {
            Inventory inventory2 = sessionService.GetInventory(inventory, storageLocation, stockType, status, fiscalYear);

            if (inventory2 == null)
            {
                throw new ActionAbortedException();
            }

            session.ScannedDeliverable = inventory2;
        }
    }
}
