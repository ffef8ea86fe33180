/*
 * Wraps one call to CompleteTollPalletisationOperation.Operate as an ICommand. The constructor
 * stores the purchase order, pallet and cylinders, and Execute later hands them over unchanged.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;
using System.Collections.Generic;

namespace Vallalor.Babel.Workflow.Command
{
    /// <summary>
    /// Internal, so only code in the same assembly can create or run it.
    /// </summary>
    internal class CompleteTollPalletisation : ICommand
    {
        private CompleteTollPalletisationOperation operation;
        private PurchaseOrder purchaseOrder;
        private Pallet pallet;
        private List<Cylinder> cylinders;

        public CompleteTollPalletisation(CompleteTollPalletisationOperation operation, PurchaseOrder purchaseOrder, Pallet pallet, List<Cylinder> cylinders)
        {
            this.purchaseOrder = purchaseOrder;
            this.operation = operation;
            this.pallet = pallet;
            // Only the list reference is kept, so items the caller adds or removes before Execute
            // reach Operate.
            this.cylinders = cylinders;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            this.operation.Operate(this.purchaseOrder, this.pallet, this.cylinders);
        }
    }
}
