using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    /// <summary>
    /// Command, um den Fuellvorgang zu beginnen.
    /// </summary>
    public class CheckFillingAddContainer : ICommand
    {
        /// <summary>
        /// Operation
        /// </summary>
        private CheckFillingAddContainerOperation operation;

        /// <summary>
        /// The container to be filled, held as IBatchable so the operation can assign it to a
        /// batch.
        /// </summary>
        private IBatchable container;
	
        /// <summary>
        /// Konstruktor. Setzt Operation und Container.
        /// </summary>
        /// <param name="operation">Operation</param>
        public CheckFillingAddContainer(CheckFillingAddContainerOperation operation, IBatchable container)
        {
            this.operation = operation;
            this.container = container;
        }

        /// <summary>
        /// Fuehrt den Command aus.
        /// </summary>
        public void Execute()
        {
            // Filling starts only when Execute runs, with the container stored at construction.
            operation.Operate(container);
        }
    }
}
