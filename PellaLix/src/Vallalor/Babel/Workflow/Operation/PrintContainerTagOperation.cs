/*
 * Fetches container tag print data for a delivery number from the session service, using the
 * current session id, and keeps the result for callers to read through PrintContainerTagData.
 */
using Vallalor.Babel.BO;
using PellaLix.Session.Service;
using Vallalor.Babel.BO.Persistence;
using PellaLix.Session;

namespace Vallalor.Babel.Workflow.Operation;

//--------------------------------------------------------------------
public class PrintContainerTagOperation : IPrintContainerTagOperation
{
    private ISession session;
    private IBabelSessionService sessionService;
    /// <summary>
    /// Null until Operate has run; each call replaces the earlier result, so callers read the
    /// property after Operate.
    /// </summary>
    private PrintContainerTagData printContainerTagData;

    //---------------------------------------------
    public PrintContainerTagOperation(ISession session, IBabelSessionService sessionService)
    {
        this.session = session;
        this.sessionService = sessionService;
    }

    //------------------------------------------------------------
    public PrintContainerTagData PrintContainerTagData { get => printContainerTagData; }

    //-----------------------------------------------------------------------------------
    public void Operate(string deliveryNo)
    {
        string sessionid = this.session.SessionId;
        this.printContainerTagData = this.sessionService.CompletePrintContainerTagData(sessionid, deliveryNo, null, null);
    }
}
