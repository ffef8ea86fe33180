/*
 * Wraps LoadOfflineTicketOperation so its parameterless Operate can run through ICommand; the
 * command carries no other state.
 */
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class LoadOfflineTicket : ICommand
    {
        private LoadOfflineTicketOperation operation;

        public LoadOfflineTicket(LoadOfflineTicketOperation operation)
        {
            this.operation = operation;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            this.operation.Operate();
        }
    }
}
