/*
 * Internal command that passes a Filling to FillUntrackedOperation.Operate when executed; only
 * code in the same assembly can create it.
 */
using Vallalor.Babel.Process;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    internal class FillUntracked : ICommand
    {
        private FillUntrackedOperation operation;
        private Filling filling;

        public FillUntracked(FillUntrackedOperation operation, Filling filling)
        {
            this.operation = operation;
            this.filling = filling;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            // The Filling given at construction is forwarded without checks.
            this.operation.Operate(this.filling);
        }
    }
}
