/*
 * Wraps a purchase order and the operation that completes it as an ICommand, so the completion
 * runs only when Execute is called.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    /// <summary>
    /// Command, um die Lohnfertigung abzuschliessen.
    /// </summary>
    class CompleteTollmanufactoring : ICommand
    {
        /// <summary>
        /// Bestellung
        /// </summary>
        private PurchaseOrder purchaseOrder;

        /// <summary>
        /// Operation
        /// </summary>
        private CompleteTollmanufactoringOperation operation;
        
        public CompleteTollmanufactoring(CompleteTollmanufactoringOperation operation, PurchaseOrder purchaseOrder)
        {
            this.purchaseOrder = purchaseOrder;
            this.operation = operation;
        }

        public void Execute()
        {
            // Forwards the order stored by the constructor; each call to Execute runs the
            // operation again.
            this.operation.Operate(this.purchaseOrder);
        }
    }
}
