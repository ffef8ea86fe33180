using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    /// <summary>
    /// Command, um eine Charge mit einem Analyse verknuepfen zu koennen.
    /// </summary>
    public class AnalyseContainer : ICommand
    {
        /// <summary>
        /// Operation
        /// </summary>
        private AnalyseContainerOperation operation;

        /// <summary>
        /// Chargeable
        /// </summary>
        private IBatchable chargeable;
        
        /// <summary>
        /// Konstruktor. Setzt Operation und Chargeable.
        /// </summary>
        /// <param name="operation">Operation</param>
        /// <param name="chargeable">Chargeable</param>
        public AnalyseContainer(AnalyseContainerOperation operation, IBatchable chargeable)
        {
            // Only stores the arguments. The analysis link is made in the operation when Execute
            // runs.
            this.operation = operation;
            this.chargeable = chargeable;
        }

        /// <summary>
        /// Fuehrt den Command aus.
        /// </summary>
        public void Execute()
        {
            // The batchable object is handed over unchanged, and the operation decides how to link
            // it to an analysis.
            operation.Operate(chargeable);
        }
    }
}
