/*
 * Binds a Filling and an inspection plan string and passes them to
 * ReadProcessOrderOperation.Operate when Execute runs.
 */
using Vallalor.Babel.Process;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class ReadProcessOrder : ICommand
    {
        private ReadProcessOrderOperation operation;
        private Filling filling;
        private string inspectionPlan;

        public ReadProcessOrder(ReadProcessOrderOperation operation, Filling filling, string inspectionPlan)
        {
            this.operation = operation;
            this.filling = filling;
            this.inspectionPlan = inspectionPlan;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            // Both values are forwarded without checks, so a null Filling or plan reaches the
            // operation as it is.
            this.operation.Operate(this.filling, this.inspectionPlan);
        }
    }
}
