/*
 * Binds a pallet, a cylinder and an updateMovement flag and passes them to
 * ExtractFromPalletOperation.Operate when Execute runs.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class ExtractFromPallet : ICommand
    {
        private ExtractFromPalletOperation operation;
        private Pallet pallet;
        private Cylinder cylinder;
        private bool updateMovement;

        public ExtractFromPallet(ExtractFromPalletOperation operation, Pallet pallet, Cylinder cylinder, bool updateMovement)
        {
            this.operation = operation;
            this.pallet = pallet;
            this.cylinder = cylinder;
            this.updateMovement = updateMovement;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            // The arguments go in constructor order, and the flag comes straight from the caller
            // with no default.
            this.operation.Operate(pallet, cylinder, this.updateMovement);
        }
    }
}
