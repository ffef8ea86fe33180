using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    /// <summary>
    /// Command, um einer gefuellten Charge und den darin enthaltenen Containern eine 
    /// offene Analyse zuzuordnen.
    /// </summary>
    class AnalysisGetBatchContainer : ICommand
    {
        /// <summary>
        /// Operation
        /// </summary>
        private AnalysisGetBatchContainerOperation operation;

        /// <summary>
        /// Konstruktor. Setzt Operation.
        /// </summary>
        /// <param name="operation">Operation</param>
        public AnalysisGetBatchContainer(AnalysisGetBatchContainerOperation operation)
        {
            // This command takes no data, so the operation itself knows the batch and its
            // containers.
            this.operation = operation;
        }

        /// <summary>
        /// Fuehrt den Command aus.
        /// </summary>
        public void Execute()
        {
            // Nothing runs until Execute, so the batch is read at execution time.
            operation.Operate();
        }
    }
}
