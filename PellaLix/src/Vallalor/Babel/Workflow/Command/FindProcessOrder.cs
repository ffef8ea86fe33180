/*
 * Stores a process order name and passes it unchanged to FindProcessOrderOperation.Operate when
 * Execute runs, so the lookup happens at execution, not at construction.
 */
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class FindProcessOrder : ICommand
    {
        private FindProcessOrderOperation operation;
        private string processOrderName;

        public FindProcessOrder(FindProcessOrderOperation operation, string processOrderName)
        {
            this.operation = operation;
            this.processOrderName = processOrderName;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            this.operation.Operate(this.processOrderName);
        }
    }
}
