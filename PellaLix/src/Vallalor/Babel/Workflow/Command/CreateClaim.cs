/*
 * Packages the number, description and delivery type for a claim and passes them as three strings
 * to CreateClaimOperation.Operate when Execute runs.
 */
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class CreateClaim : ICommand
    {
        private CreateClaimOperation operation;
        private string number;
        private string description;
        private string deliveryType;

        public CreateClaim(CreateClaimOperation operation, string number, string description, string deliveryType)
        {
            this.operation = operation;
            this.number = number;
            this.description = description;
            this.deliveryType = deliveryType;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            // All three are strings, so the compiler cannot catch arguments swapped between this
            // call and the constructor.
            this.operation.Operate(number, description, deliveryType);
        }
    }

}
