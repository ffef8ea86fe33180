/*
 * Fetches the last customer movement of a barcode from the session service and keeps it for
 * reading through LastCustomerMovement. The three flags are passed through unchanged, and the
 * property stays null until Operate has run.
 */
using PellaLix.Session.Service;
using Vallalor.Babel.BO;

namespace Vallalor.Babel.Workflow.Operation
{
    public class GetLastCustomerMovementOperation
    {
        private ContainerMovement lastCustomerMovement;

        private IBabelSessionService sessionService;

        public GetLastCustomerMovementOperation(IBabelSessionService sessionService)
        {
            this.sessionService = sessionService;
        }

        public ContainerMovement LastCustomerMovement { get { return this.lastCustomerMovement; } }

        public void Operate(string barcode, bool deliverMvt, bool returnMvt, bool claimMvt)
        {
            this.lastCustomerMovement = this.sessionService.GetLastCustomerMovement(barcode, deliverMvt, returnMvt, claimMvt);
        }
    }
}
