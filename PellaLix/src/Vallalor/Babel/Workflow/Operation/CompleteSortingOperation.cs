/*
 * Finishes a sorting step for a goods movement. When both a pallet and a cylinder list are given,
 * the pallet's cylinders are replaced by the list and saved before the movement is completed.
 * Cleanup runs even when completion fails, and the failure is raised only afterwards.
 */
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace Vallalor.Babel.Workflow.Operation
{
    public class CompleteSortingOperation
    {
        private PellaLix.Session.Service.IBabelSessionService sessionService = null!;
        private PellaLix.Session.ISession session = null!;

        public CompleteSortingOperation(PellaLix.Session.Service.IBabelSessionService sessionService, PellaLix.Session.ISession session)
        {
            this.sessionService = sessionService;
            this.session = session;
        }

        public void Operate(BO.IGoodsMovement goodsMovement, BO.Pallet? pallet, List<BO.Cylinder>? cylinders)
        {
            if (pallet != null && cylinders != null)
            {
                pallet.Cylinder.Clear();
                foreach (BO.Cylinder cylinder in cylinders)
                {
                    pallet.Cylinder.Add(cylinder);
                }
                // A failed save throws before sorting is attempted.
                if (!sessionService.SaveContainer(pallet))
                {
                    throw new PalletisationFailedException();
                }
            }
            // The failure is held back so that the movement or the scanned deliverable is still
            // cleared below.
            bool error = !sessionService.CompleteSorting(goodsMovement);
            if (pallet != null && cylinders != null)
            {
                goodsMovement.Clear();
            }
            else
            {
                session.ScannedDeliverable = null;
            }
            if (error)
            {
                throw new ActionAbortedException();
            }
        }
    }
}
