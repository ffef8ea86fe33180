using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    /// <summary>
    /// Command, um eine Palette aufzulösen.
    /// </summary>
    public class BreakPallet : ICommand
    {
        /// <summary>
        /// Operation
        /// </summary>
        private BreakPalletOperation operation;

        /// <summary>
        /// Palette
        /// </summary>
        private Pallet pallet;

        /// <summary>
        /// UpdateMovement
        /// </summary>
        private bool updateMovement;

        /// <summary>
        /// Konstruktor. Setzt Operation, Palette und UpdateMovement.
        /// </summary>
        /// <param name="operation">Operation</param>
        /// <param name="pallet">Palette</param>
        public BreakPallet(BreakPalletOperation operation, Pallet pallet, bool updateMovement)
        {
            this.operation = operation;
            this.pallet = pallet;
            // The flag is passed through unchanged and tells the operation whether to update the
            // goods movement as well.
            this.updateMovement = updateMovement;
        }

        /// <summary>
        /// Fuehrt den Command aus.
        /// </summary>
        public void Execute()
        {
            // The pallet is broken up only when Execute runs, not when the command is built.
            operation.Operate(pallet, updateMovement);
        }
    }
}
