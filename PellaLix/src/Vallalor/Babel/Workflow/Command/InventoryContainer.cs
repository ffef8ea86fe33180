/*
 * Binds a container, an InventoryError and a session. On Execute it passes the container, the
 * session's ScannedDeliverable and the error to InventoryContainerOperation.Operate.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public sealed class InventoryContainer : ICommand
    {
        InventoryContainerOperation operation;
        IContainer container;
        InventoryError inventoryError;
        private PellaLix.Session.ISession session;

        public InventoryContainer(PellaLix.Session.ISession session, InventoryContainerOperation operation, IContainer container, InventoryError error)
        {
            this.container = container;
            this.operation = operation;
            this.inventoryError = error;
            this.session = session;
        }

        /// <summary>
        /// Executes the Operate method
        /// </summary>
        public void Execute()
        {
            // ScannedDeliverable is read here, not in the constructor, so Operate gets whatever
            // the session holds at execution time.
            this.operation.Operate(this.container, this.session.ScannedDeliverable, this.inventoryError);
        }
    }
}
