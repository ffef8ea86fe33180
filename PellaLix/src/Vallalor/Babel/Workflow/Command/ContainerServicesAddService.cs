/*
 * Defers adding a service. The constructor keeps the ContainerServices target, the IService and
 * the askForRemoval flag, and Execute forwards them to
 * ContainerServicesAddServiceOperation.Operate in that order.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Process;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class ContainerServicesAddService : ICommand
    {
        private ContainerServicesAddServiceOperation operation;
        private ContainerServices containerServices;
        private IService service;
        /// <summary>
        /// Passed through untouched; this class never reads it, so its effect depends entirely on
        /// the operation.
        /// </summary>
        private bool askForRemoval;

        public ContainerServicesAddService(ContainerServicesAddServiceOperation operation, ContainerServices containerServices, IService service, bool askForRemoval)
        {
            this.operation = operation;
            this.containerServices = containerServices;
            this.service = service;
            this.askForRemoval = askForRemoval;
        }

        /// <summary>
        /// Execute the Operate method
        /// </summary>
        public void Execute()
        {
            this.operation.Operate(containerServices, service, askForRemoval);
        }
    }
}
