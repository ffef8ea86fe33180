/*
 * Completes the purchase order's stock correction movement, ignoring its result, then completes
 * toll manufacturing without a pallet and unlocks everything. A failed completion throws
 * ActionAbortedException and skips the unlock.
 */
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace Vallalor.Babel.Workflow.Operation
{
    public class CompleteTollmanufactoringOperation
    {
        private PellaLix.Session.Service.IBabelSessionService sessionService = null!;

        public CompleteTollmanufactoringOperation(PellaLix.Session.Service.IBabelSessionService sessionService)
        {
            this.sessionService = sessionService ?? throw new ArgumentNullException(nameof(sessionService));
        }

        public void Operate(BO.PurchaseOrder purchaseOrder)
        {
            sessionService.CompleteSorting(purchaseOrder.StockCorrectionMvt);
            if (!sessionService.CompleteTollManufacturing(purchaseOrder, null))
            {
                throw new ActionAbortedException();
            }

            sessionService.UnlockAll();
        }
    }
}
