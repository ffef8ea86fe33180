/*
 * Stores a delivery number and passes it to an IPrintContainerTagOperation when Execute runs.
 */
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class PrintContainerTag : ICommand
    {
        /// <summary>
        /// Typed as the interface, so any implementation of IPrintContainerTagOperation can be
        /// supplied.
        /// </summary>
        private IPrintContainerTagOperation operation;
        private string deliveryNo;

        public PrintContainerTag(IPrintContainerTagOperation operation, string deliveryNo)
        {
            this.operation = operation;
            this.deliveryNo = deliveryNo;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            this.operation.Operate(deliveryNo);
        }
    }
}
