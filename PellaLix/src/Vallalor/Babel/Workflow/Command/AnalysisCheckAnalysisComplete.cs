using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    /// <summary>
    /// Command, um abzuchecken, ob die Analyse gerade aktiv ist.
    /// </summary>
    class AnalysisCheckAnalysisComplete : ICommand
    {
        /// <summary>
        /// Operation
        /// </summary>
        private AnalysisCheckAnalysisCompleteOperation operation;

        /// <summary>
        /// Konstruktor. Setzt Operation.
        /// </summary>
        /// <param name="operation">Operation</param>
        public AnalysisCheckAnalysisComplete(AnalysisCheckAnalysisCompleteOperation operation)
        {
            // This command takes no data, so the operation must hold all the state it checks.
            this.operation = operation;
        }

        /// <summary>
        /// Fuehrt den Command aus.
        /// </summary>
        public void Execute()
        {
            // Nothing runs until Execute, so the check reflects the state at execution time.
            operation.Operate();
        }
    }
}
