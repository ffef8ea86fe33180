/*
 * Binds an order number, a sales order number and a sales item, and passes them to
 * ReadLimsDocumentOperation.Operate when Execute runs.
 */
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class ReadLimsDocument : ICommand
    {
        private ReadLimsDocumentOperation operation;
        private string orderNumber;
        private string salesOrderNumber;
        private string salesItem;

        public ReadLimsDocument(ReadLimsDocumentOperation operation, string orderNumber, string salesOrderNumber, string salesItem)
        {
            this.operation = operation;
            this.orderNumber = orderNumber;
            this.salesOrderNumber = salesOrderNumber;
            this.salesItem = salesItem;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            // All three are strings passed by position in constructor order, so swapping two here
            // would compile and go unnoticed.
            this.operation.Operate(this.orderNumber, this.salesOrderNumber, this.salesItem);
        }
    }
}
