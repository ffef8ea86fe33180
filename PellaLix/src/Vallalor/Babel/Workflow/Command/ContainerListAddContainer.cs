/*
 * Defers a call to ContainerListAddContainerOperation.Operate. The container and return plant
 * given at construction are stored and passed unchanged, in that order, when Execute runs.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class ContainerListAddContainer : ICommand
    {
        private ContainerListAddContainerOperation operation;
        private IContainer container;
        private string returnPlant;

        public ContainerListAddContainer(ContainerListAddContainerOperation operation, IContainer container, string returnPlant)
        {
            this.operation = operation;
            this.container = container;
            this.returnPlant = returnPlant;
        }

        /// <summary>
        /// Execute the Operate method
        /// </summary>
        public void Execute()
        {
            // Nothing is checked here, so a null container or plant reaches Operate as it is.
            this.operation.Operate(this.container, this.returnPlant);
        }
    }
}
