using Vallalor.Babel.Process;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    /// <summary>
    /// Command, um einen Vorgang Fuellen im LIMS komplett abzuschliessen.
    /// </summary>
    class CompleteLims : ICommand
    {
        /// <summary>
        /// Operation
        /// </summary>
        private CompleteLimsOperation operation;
		/// <summary>
		/// FillBatch
		/// </summary>
		private LimsFillBatch fillBatch;

		/// <summary>
		/// Konstruktor. Setzt Operation und FillBatch.
		/// </summary>
		/// <param name="operation">Operation</param>
		/// <param name="fillBatch">FillBatch</param>
		public CompleteLims(CompleteLimsOperation operation, LimsFillBatch fillBatch)
		{            
			this.operation = operation;
			// Only stores the arguments. The LIMS filling is completed when Execute runs.
			this.fillBatch = fillBatch;
		}

		/// <summary>
		/// Fuehrt den Command aus.
		/// </summary>
		public void Execute()
		{
			// The LIMS fill batch goes to the operation, which closes the filling there.
			operation.Operate(fillBatch);
		}
    }
}
