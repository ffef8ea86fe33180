using Vallalor.Babel.Process;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    /// <summary>
    /// Command, um den Vorgang Services an einem Container komplett beenden zu koennen.
    /// </summary>
    class CompleteContainerServices : ICommand
    {
        /// <summary>
        /// Operation
        /// </summary>
        private CompleteContainerServicesOperation operation;
		/// <summary>
		/// ContainerServices
		/// </summary>
		private ContainerServices containerServices;
		/// <summary>
		/// Boolean for updateing entries
		/// </summary>
		private bool updateEntries;

		/// <summary>
		/// Konstruktor. Setzt Operation, ContainerServices und UpdateEntries.
		/// </summary>
		/// <param name="operation">Operation</param>
		/// <param name="containerServices">ContainerServices</param>
		public CompleteContainerServices(CompleteContainerServicesOperation operation, ContainerServices containerServices, bool updateEntries)
		{            
			this.operation = operation;
			this.containerServices = containerServices;
            // The flag is passed through unchanged and tells the operation whether the entries are
            // updated as well.
            this.updateEntries = updateEntries;
		}

		/// <summary>
		/// Fuehrt den Command aus.
		/// </summary>
		public void Execute()
		{
			// The services are completed only when Execute runs, not when the command is built.
			operation.Operate(containerServices, updateEntries);
		}
    }
}
