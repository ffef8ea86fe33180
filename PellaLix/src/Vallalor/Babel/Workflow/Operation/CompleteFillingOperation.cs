/*
 * Completes a fill batch through the session service and turns a false result into
 * ActionAbortedException.
 */
using Vallalor.Babel.BO;
using PellaLix.Session.Service;
using Vallalor.Babel.Process;

namespace Vallalor.Babel.Workflow.Operation
{
    public class CompleteFillingOperation
    {
        private IBabelSessionService sessionService;

        public CompleteFillingOperation(IBabelSessionService sessionService)
        {
            this.sessionService = sessionService;
        }

        public void Operate(FillBatch fillBatch)
        {
            if (!sessionService.CompleteFilling(fillBatch))
                throw new Exceptions.ActionAbortedException();
        }
    }
}
