using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    /// <summary>
    /// Command, um aus einem Vorgriffsfuellung Positionen in einen Abholschein zu oeffnen.
    /// </summary>
    public class AddBarcodesSavedForOrder : ICommand
    {
        /// <summary>
        /// Lieferschein
        /// </summary>
        private Delivery delivery;

        /// <summary>
        /// Operation
        /// </summary>
        private AddBarcodesSavedForOrderOperation operation;
	
        /// <summary>
        /// Konstruktor. Setzt Operation und Lieferschein.
        /// </summary>
        /// <param name="operation">Operation</param>
        /// <param name="delivery">Lieferschein</param>
        public AddBarcodesSavedForOrder(AddBarcodesSavedForOrderOperation operation, Delivery delivery)
        {
            // Only stores the arguments. The operation runs later, when Execute is called.
            this.operation = operation;
            this.delivery = delivery;
        }

        /// <summary>
        /// Fuehrt den Command aus.
        /// </summary>
        public void Execute()
        {
            // The whole note goes to the operation, which decides which saved barcodes to add.
            operation.Operate(delivery);
        }
    }
}
