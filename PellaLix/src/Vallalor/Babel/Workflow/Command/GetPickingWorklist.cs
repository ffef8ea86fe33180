/*
 * Holds a GetPickingWorklistOperation and calls its parameterless Operate on Execute. The command
 * keeps no state besides the operation and returns nothing.
 */
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class GetPickingWorklist : ICommand
    {
        private GetPickingWorklistOperation operation;

        public GetPickingWorklist(GetPickingWorklistOperation operation)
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
