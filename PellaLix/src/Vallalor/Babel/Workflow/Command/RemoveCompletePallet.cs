/*
 * Wraps RemoveCompletePalletOperation so its parameterless Operate can run through ICommand; the
 * command holds no state besides the operation.
 */
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class RemoveCompletePallet : ICommand
    {
        private RemoveCompletePalletOperation operation;

        public RemoveCompletePallet(RemoveCompletePalletOperation operation)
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
