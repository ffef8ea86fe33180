using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    /// <summary>
    /// Command, um Barcode neu zu setzen.
    /// </summary>
    public class ChangeBarcode : ICommand
    {
        /// <summary>
        /// Operation
        /// </summary>
        private ChangeBarcodeOperation operation;

        /// <summary>
        /// Container
        /// </summary>
        private IContainer container;

        /// <summary>
        /// Barcode
        /// </summary>
        private string barcode;
	
        /// <summary>
        /// Konstruktor. Setzt Operation, Container und scanned Barcode.
        /// </summary>
        /// <param name="operation">Operation</param>
        /// <param name="container">Container</param>
        public ChangeBarcode(ChangeBarcodeOperation operation, IContainer container, string barcode)
        {
            this.operation = operation;
            this.container = container;
            // The scanned barcode is stored as given, and the operation handles any check of it.
            this.barcode = barcode;
        }

        /// <summary>
        /// Fuehrt den Command aus.
        /// </summary>
        public void Execute()
        {
            // The container and the new barcode reach the operation together, so it can set the
            // barcode in one step.
            operation.Operate(container, barcode);
        }
    }
}
