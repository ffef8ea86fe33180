/*
 * Binds a FillBatch, a container and an IContainerAction, and forwards them in that order to
 * FillContainerOperation.Operate when Execute runs.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Process;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class FillContainer : ICommand
    {
        private FillContainerOperation operation;
        /// <summary>
        /// Nothing is validated at construction, so a null batch or container surfaces only when
        /// Operate handles it.
        /// </summary>
        private FillBatch fillBatch;
        private IContainer container;
        private IContainerAction action;

        public FillContainer(FillContainerOperation operation, FillBatch fillBatch, IContainer container, IContainerAction action)
        {
            this.operation = operation;
            this.fillBatch = fillBatch;
            this.container = container;
            this.action = action;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            this.operation.Operate(this.fillBatch, this.container, this.action);
        }
    }
}
