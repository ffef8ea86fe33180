/*
 * Wraps a single container in a GiWithoutOrderMovement for its plant and completes that movement
 * through CompleteSorting without checking the result. It then clears the container's
 * BookSapGoodsReceipt flag.
 */
using Vallalor.Babel.BO;

namespace Vallalor.Babel.Workflow.Operation
{
    public class ContainerMdmBookSapGoodsReceiptOperation
    {
        private PellaLix.Session.Service.IBabelSessionService sessionService = null!;

        public ContainerMdmBookSapGoodsReceiptOperation(PellaLix.Session.Service.IBabelSessionService sessionService)
        {
            this.sessionService = sessionService;
        }

        public void Operate(IContainer container)
        {
            GiWithoutOrderMovement movement = new GiWithoutOrderMovement(container.Plant);
            movement.Add(container);
            sessionService.CompleteSorting(movement);
            container.BookSapGoodsReceipt = false;
        }
    }
}
