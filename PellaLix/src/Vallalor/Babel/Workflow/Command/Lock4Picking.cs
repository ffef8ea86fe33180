/*
 * Internal command that passes an IDeliverable to Lock4PickingOperation.Operate when executed.
 * Only code in the same assembly can create it, and the deliverable is forwarded without checks.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    internal class Lock4Picking : ICommand
    {
        private Lock4PickingOperation operation;
        private IDeliverable deliverable;

        public Lock4Picking(Lock4PickingOperation operation, IDeliverable deliverable)
        {
            this.operation = operation;
            this.deliverable = deliverable;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            this.operation.Operate(this.deliverable);
        }
    }
}
