/*
 * Captures a deliverable, a container, a status string, an IContainerAction and a
 * knownPalletProcessingMode flag, and passes them to PickContainerOperation.Operate when Execute
 * runs.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Process;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class PickContainer : ICommand
    {
        private PickContainerOperation operation;
        private IContainer container;
        private string status;
        private IDeliverable deliverable;
        private IContainerAction action;
        private bool knownPalletProcessingMode;

        public PickContainer(PickContainerOperation operation, IDeliverable deliverable, IContainer container, string status, IContainerAction action, bool knownPalletProcessingMode)
        {
            this.operation = operation;
            this.container = container;
            this.status = status;
            this.deliverable = deliverable;
            this.action = action;
            this.knownPalletProcessingMode = knownPalletProcessingMode;
        }

        /// <summary>
        /// Executes the Operate method
        /// </summary>
        public void Execute()
        {
            // The order differs from the constructor, which takes the deliverable first, while
            // Operate receives the container, the status and then the deliverable. Each field is
            // named explicitly, so the values still match their parameters.
            this.operation.Operate(container, status, deliverable, action, knownPalletProcessingMode);
        }
    }
}
