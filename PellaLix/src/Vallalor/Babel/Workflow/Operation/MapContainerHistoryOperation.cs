/*
 * Links a container id to a temporary barcode in the container history through the session
 * service, and turns a false result into ActionAbortedException so that the workflow aborts the
 * action.
 */
using Vallalor.Babel.Workflow.Operation.Exceptions;
using PellaLix.Session.Service;

namespace Vallalor.Babel.Workflow.Operation;

//------------------------------------------------------------
public class MapContainerHistoryOperation
{
    private IBabelSessionService sessionService;

    //-----------------------------------------------
    public MapContainerHistoryOperation(IBabelSessionService sessionService)
    {
        this.sessionService = sessionService;
    }

    //-------------------------------------------------
    public void Operate(string containerid, string tempBarcode)
    {
        if (!sessionService.MapContainerHistory(containerid, tempBarcode))
        {
            throw new ActionAbortedException();
        }
    }
}
