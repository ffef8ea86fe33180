/*
 * Asks the session service to lock a deliverable for picking and turns a refusal into
 * ActionAbortedException, so callers continue only once the lock is held.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using PellaLix.Session.Service;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.Interface;
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Workflow.Operation;

internal class Lock4PickingOperation
{
    private IBabelSessionService sessionService;

    public Lock4PickingOperation(IBabelSessionService sessionService)
    {
        this.sessionService = sessionService;
    }

    public void Operate(IDeliverable deliverable)
    {
        if (!sessionService.Lock4Picking(deliverable))
        {
            throw new ActionAbortedException();
        }
    }
}
