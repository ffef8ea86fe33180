using Vallalor.Babel.Process;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    /// <summary>
    /// Command, um einen Vorgang Fuellen komplett abzuschliessen.
    /// </summary>
    class CompleteFilling : ICommand
    {
        /// <summary>
        /// Operation
        /// </summary>
        private CompleteFillingOperation operation;
		/// <summary>
		/// FillBatch
		/// </summary>
		private FillBatch fillBatch;

		/// <summary>
		/// Konstruktor. Setzt Operation und FillBatch.
		/// </summary>
		/// <param name="operation">Operation</param>
		/// <param name="fillBatch">FillBatch</param>
		public CompleteFilling(CompleteFillingOperation operation, FillBatch fillBatch)
		{            
			this.operation = operation;
			// Only stores the arguments. The filling is completed when Execute runs.
			this.fillBatch = fillBatch;
		}

		/// <summary>
		/// Fuehrt den Command aus.
		/// </summary>
		public void Execute()
		{
			// The whole fill batch goes to the operation, which closes the filling.
			operation.Operate(fillBatch);
		}
    }
}
