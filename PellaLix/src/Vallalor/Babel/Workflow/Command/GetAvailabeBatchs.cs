/*
 * Stores a material string and passes it to GetAvailabeBatchsOperation.Operate when Execute runs.
 * The command stores no result of its own.
 */
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class GetAvailabeBatchs : ICommand
    {
        private GetAvailabeBatchsOperation operation;
        private string material;

        public GetAvailabeBatchs(GetAvailabeBatchsOperation operation, string material)
        {
            this.operation = operation;
            this.material = material;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            this.operation.Operate(this.material);
        }
    }
}
