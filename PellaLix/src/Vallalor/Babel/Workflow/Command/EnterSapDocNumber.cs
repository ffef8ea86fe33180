/*
 * Keeps a document number string and passes it to EnterSapDocNumberOperation.Operate when Execute
 * runs. The string is forwarded without trimming or validation, so empty or null input reaches the
 * operation.
 */
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class EnterSapDocNumber : ICommand
    {
        private EnterSapDocNumberOperation operation;
        private string sapDocNumber;

        public EnterSapDocNumber(EnterSapDocNumberOperation operation, string sapDocNumber)
        {
            this.operation = operation;
            this.sapDocNumber = sapDocNumber;
        }


        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            this.operation.Operate(this.sapDocNumber);
        }
    }
}
