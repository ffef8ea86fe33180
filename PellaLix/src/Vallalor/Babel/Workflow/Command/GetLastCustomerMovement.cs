/*
 * Binds a barcode and three movement flags and passes them to
 * GetLastCustomerMovementOperation.Operate when Execute runs.
 */
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class GetLastCustomerMovement : ICommand
    {
        private GetLastCustomerMovementOperation operation;
        private string barcode;
        private bool deliverMvt;
        private bool returnMvt;
        private bool claimMvt;

        public GetLastCustomerMovement(GetLastCustomerMovementOperation operation, string barcode, bool deliverMvt, bool returnMvt, bool claimMvt)
        {
            this.operation = operation;
            this.barcode = barcode;
            this.deliverMvt = deliverMvt;
            this.returnMvt = returnMvt;
            this.claimMvt = claimMvt;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            // The three bools go in the order deliver, return, claim, matching the constructor.
            // Because all are bool, a reordering here would compile and send the wrong flags.
            this.operation.Operate(this.barcode, this.deliverMvt, this.returnMvt, this.claimMvt);
        }
    }
}
