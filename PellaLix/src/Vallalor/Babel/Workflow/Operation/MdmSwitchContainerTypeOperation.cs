/*
 * Toggles a container between full and not full and saves it through the session service, passing
 * noDeaggregation along. When a batchable container becomes not full, its batch number and
 * best-before date are blanked before the save. If the backend refuses, the flag is flipped back,
 * the batch values are restored and ActionAbortedException is thrown.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using PellaLix.Session.Service;

namespace Vallalor.Babel.Workflow.Operation;

//-------------------------------------------------------
public class MdmSwitchContainerTypeOperation
{
    private IBabelSessionService sessionService;

    //-------------------------------------------------
    public MdmSwitchContainerTypeOperation(IBabelSessionService sessionService)
    {
        this.sessionService = sessionService;
    }

    public void Operate(IContainer container, bool noDeaggregation)
    {
        // Hold the blanked values for the rollback; they stay empty when nothing was blanked.
        string batchNumber = string.Empty;
        string bestBeforeDate = string.Empty;
        container.IsFull = !(container.IsFull);

        if ((container is IBatchable) && !container.IsFull)
        {   // To set the final switch to non-full on the backend, make the batch entries blank...
            batchNumber = (container as IBatchable).BatchNumber;
            bestBeforeDate = (container as IBatchable).BestBeforeDate;
            (container as IBatchable).BatchNumber = string.Empty;
            (container as IBatchable).BestBeforeDate = string.Empty;
        }

        if (!sessionService.UpdateContainer(container, noDeaggregation))
        {
            container.IsFull = !(container.IsFull);
            // After the flag is flipped back, IsFull is true only when the container was being
            // emptied, which is the same case that blanked the batch values.
            if ((container is IBatchable) && container.IsFull)
            {   // ... and re-add them locally if switch failed on the backend.
                (container as IBatchable).BatchNumber = batchNumber;
                (container as IBatchable).BestBeforeDate = bestBeforeDate;
            }
            throw new ActionAbortedException();
        }
    }
}
