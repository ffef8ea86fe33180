/*
 * Stores a container and a ContainerServices value, then passes both to
 * ContainerServicesAddContainerOperation.Operate when Execute runs, so the ICommand caller needs
 * no knowledge of the operation's parameters.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Process;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class ContainerServicesAddContainer : ICommand
    {
        private ContainerServicesAddContainerOperation operation;
        private IContainer container;
        /// <summary>
        /// Holds the ContainerServices value given to the constructor; it becomes the second
        /// argument to Operate.
        /// </summary>
        private ContainerServices testing;

        public ContainerServicesAddContainer(ContainerServicesAddContainerOperation operation, IContainer container, ContainerServices testing)
        {
            this.operation = operation;
            this.container = container;
            this.testing = testing;
        }

        /// <summary>
        /// Execute the Operate method
        /// </summary>
        public void Execute()
        {
            this.operation.Operate(container, testing);
        }
    }
}
