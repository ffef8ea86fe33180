using Vallalor.Babel.Process;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    /// <summary>
    /// Command, um einen Vorgang Analyse komplett abzuschliessen.
    /// </summary>
    public class CompleteAnalysis : ICommand
    {
        /// <summary>
        /// Operation
        /// </summary>
        private CompleteAnalysisOperation operation;
		/// <summary>
		/// Analysing
		/// </summary>
		private Analysing analysing;
        
		/// <summary>
		/// Konstruktor. Setzt Operation und Analysing.
		/// </summary>
		/// <param name="operation">Operation</param>
		/// <param name="analysing">Analysing</param>
		public CompleteAnalysis(CompleteAnalysisOperation operation, Analysing analysing)
		{            
			// Only stores the arguments. The analysis is completed when Execute runs.
			this.operation = operation;
			this.analysing = analysing;
		}

		/// <summary>
		/// Fuehrt den Command aus.
		/// </summary>
		public void Execute()
		{
            // The whole Analysing process object goes to the operation, which closes it.
            operation.Operate(analysing);
		}
    }
}
