/*
 * Internal command that passes a container and a ContainerServices value to
 * GetContainerServicesOperation.Operate when executed.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Process;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    internal class GetContainerServices : ICommand
    {
        private GetContainerServicesOperation operation;
        private IContainer container;
        private ContainerServices containerServices;

        public GetContainerServices(GetContainerServicesOperation operation, IContainer container, ContainerServices containerServices)
        {
            this.operation = operation;
            this.container = container;
            this.containerServices = containerServices;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            // Execute returns nothing, and the command keeps no result of its own.
            this.operation.Operate(container, containerServices);
        }
    }
}
