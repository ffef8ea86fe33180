/*
 * Binds a temporary and an existing container and passes them to MapContainerOperation.Operate
 * when Execute runs.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class MapContainer : ICommand
    {
        private IContainer temporaryContainer;
        private IContainer existingContainer;
        private MapContainerOperation operation;

        /// <summary>
        /// Both parameters are IContainer, so the compiler cannot catch a swap; the temporary
        /// container comes first here and in Operate.
        /// </summary>
        public MapContainer(MapContainerOperation operation, IContainer temporaryContainer, IContainer existingContainer)
        {
            this.operation = operation;
            this.existingContainer = existingContainer;
            this.temporaryContainer = temporaryContainer;
        }

        /// <summary>
        /// Executes the Operate method
        /// </summary>
        public void Execute()
        {
            this.operation.Operate(temporaryContainer, existingContainer);
        }
    }
}
