/*
 * Binds a FillBatch and a label quantity and passes them to PrintLabelOperation.Operate when
 * Execute runs.
 */
using Vallalor.Babel.Process;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class PrintLabel : ICommand
    {
        private PrintLabelOperation operation;
        private FillBatch fillBatch;
        private int quantity;

        public PrintLabel(PrintLabelOperation operation, FillBatch fillBatch, int quantity)
        {
            this.operation = operation;
            this.fillBatch = fillBatch;
            // The quantity is stored as given; zero or negative values are not checked here.
            this.quantity = quantity;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            this.operation.Operate(this.fillBatch, this.quantity);
        }
    }
}
