/*
 * Wraps GetPlantsOperation so its parameterless Operate can run through ICommand; Execute stores
 * nothing and returns nothing.
 */
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class GetPlants : ICommand
    {
        private GetPlantsOperation operation;

        public GetPlants(GetPlantsOperation operation)
        {
            this.operation = operation;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            this.operation.Operate();
        }
    }
}
