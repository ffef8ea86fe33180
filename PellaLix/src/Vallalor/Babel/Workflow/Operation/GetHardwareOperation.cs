/*
 * Looks up a hardware product by number and stores it, wrapped in a MassProduct, as the session's
 * ScannedUntracked. ScannedUntracked is cleared first, so an unknown number leaves it null instead
 * of keeping the previous scan.
 */
using PellaLix.Session;
using PellaLix.Session.Service;
using Vallalor.Babel.BO;

namespace Vallalor.Babel.Workflow.Operation
{
    public class GetHardwareOperation
    {
        private ISession session;
        private IBabelSessionService sessionService;

        public GetHardwareOperation(ISession session, IBabelSessionService sessionService)
        {
            this.session = session;
            this.sessionService = sessionService;
        }

        public void Operate(string productNumber)
        {
            session.ScannedUntracked = null;
            Hardware hardware = sessionService.GetHardware(productNumber);

            if (hardware != null)
            {
                session.ScannedUntracked = new MassProduct(hardware.Product);
            }
        }
    }
}
