/*
 * Stores an OfflineTicket and a dbAction flag and passes both to
 * DropOfflineTicketOperation.Operate when executed.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class DropOfflineTicket : ICommand
    {
        private DropOfflineTicketOperation operation;
        private OfflineTicket ot;
        /// <summary>
        /// Only forwarded; any difference between true and false lies in the operation, not here.
        /// </summary>
        private bool dbAction;

        public DropOfflineTicket(DropOfflineTicketOperation operation, OfflineTicket ot, bool dbAction)
        {
            this.operation = operation;
            this.ot = ot;
            this.dbAction = dbAction;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            operation.Operate(ot, dbAction);
        }
    }
}
