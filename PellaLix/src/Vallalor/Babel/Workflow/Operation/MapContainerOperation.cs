/*
 * Replaces a scanned temporary container with an existing container through the session service,
 * then clears the existing container's lock fields and offline flag and removes the temporary
 * container from the session.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using PellaLix.Session.Service;
using PellaLix.Session;

namespace Vallalor.Babel.Workflow.Operation;

//----------------------------------------------------------------------
public class MapContainerOperation
{
    private ISession session;
    private IBabelSessionService sessionService;

    //-----------------------------------------------------------------
    public MapContainerOperation(ISession session, IBabelSessionService sessionService)
    {
        this.session = session;
        this.sessionService = sessionService;
    }

    public void Operate(IContainer temporaryContainer, IContainer existingContainer)
    {
        string state = sessionService.MapContainer(temporaryContainer, existingContainer);
        // An empty state means the mapping failed. State "01" sets a batchable existing container
        // to empty, and any other state leaves its contents unchanged.
        if (state.Equals(string.Empty))
        {
            throw new ActionAbortedException();
        }
        else if (state.Equals("01") && existingContainer is IBatchable ifull)
        {
            ifull.SetEmpty();
        }
        existingContainer.LockNumber = existingContainer.LockUser = existingContainer.LockType = existingContainer.LockUserType = string.Empty;
        existingContainer.CheckResult.OfflineFlag = string.Empty;
        // Cleared only after a successful mapping, so on failure the temporary container stays in
        // the session.
        session.ScannedTemporaryContainer = null;
    }
}
