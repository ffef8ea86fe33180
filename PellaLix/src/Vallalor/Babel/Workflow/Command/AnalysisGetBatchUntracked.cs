using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    /// <summary>
    /// Command, um einer gefuellten Charge und einem Untracked einen offenen Analyse
    /// zuzuordnen.
    /// </summary>
    public class AnalysisGetBatchUntracked : ICommand
    {
        /// <summary>
        /// Operation
        /// </summary>
        private AnalysisGetBatchUntrackedOperation operation;

        /// <summary>
        /// Konstruktor. Setzt Operation.
        /// </summary>
        /// <param name="operation">Operation</param>
        public AnalysisGetBatchUntracked(AnalysisGetBatchUntrackedOperation operation)
        {
            // This command takes no data, so the operation itself knows the batch and the
            // untracked material.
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
