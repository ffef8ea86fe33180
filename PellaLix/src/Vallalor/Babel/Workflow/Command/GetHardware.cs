/*
 * Stores a product number and passes it to GetHardwareOperation.Operate when Execute runs.
 */
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class GetHardware : ICommand
    {
        private GetHardwareOperation operation;
        /// <summary>
        /// The constructor overwrites the empty default, so a null argument reaches Operate as
        /// null.
        /// </summary>
        private string productNumber = string.Empty;

        public GetHardware(GetHardwareOperation operation, string productNumber)
        {
            this.operation = operation;
            this.productNumber = productNumber;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            this.operation.Operate(this.productNumber);
        }
    }
}
