/*
 * Submits a Lims fill batch through the session service and turns a false result into
 * ActionAbortedException, so callers only ever see failure as that exception.
 */
namespace Vallalor.Babel.Workflow.Operation
{
    internal class CompleteLimsOperation
    {
        private PellaLix.Session.Service.IBabelSessionService sessionService = null!;

        public CompleteLimsOperation(PellaLix.Session.Service.IBabelSessionService sessionService)
        {
            this.sessionService = sessionService;
        }

        public void Operate(Vallalor.Babel.Process.LimsFillBatch fillbatch)
        {
            if (!sessionService.CompleteLims(fillbatch))
            {
                throw new Vallalor.Babel.Workflow.Operation.Exceptions.ActionAbortedException();
            }
        }
    }
}
