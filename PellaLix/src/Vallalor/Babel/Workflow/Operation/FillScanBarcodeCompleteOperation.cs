/*
 * Completes a fill scan: the session's fill batch first applies its product correction, then every
 * given container is stamped with the batch's storage location and has its fill counter raised by
 * one. The batch's storage location must be set, or reading its number throws.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using PellaLix.Session;

namespace Vallalor.Babel.Workflow.Operation
{
    public class FillScanBarcodeCompleteOperation
    {
        private IBabelResourceManager manager;
        private ISession session;

        public FillScanBarcodeCompleteOperation(IBabelResourceManager manager, ISession session)
        {
            this.manager = manager;
            this.session = session;
        }

        public void Operate(List<IBatchable> container)
        {
            session.FillBatch.PerformProductCorrection();
            string strLocStore = session.FillBatch.StorageLocation.Number;
            foreach (IBatchable cont in container)
            {
                cont.StorageLoc = strLocStore;
                cont.FillCounter = cont.FillCounter + 1;
            }
        }
    }
}
