/*
 * Holds a CompleteUnloadingOperation and calls its parameterless Operate when executed, so callers
 * can trigger the step through ICommand.
 */
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class CompleteUnloading : ICommand
    {
        private CompleteUnloadingOperation operation;

        public CompleteUnloading(CompleteUnloadingOperation operation)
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
