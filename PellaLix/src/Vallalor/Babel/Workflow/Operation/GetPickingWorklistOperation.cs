/*
 * Loads the deliveries waiting to be picked from the session service and exposes them through the
 * virtual Worklist property. The list starts empty, so reading Worklist before Operate gives an
 * empty list. Operate replaces the list object instead of filling it, so references taken earlier
 * keep the old contents.
 */
using PellaLix.Session;
using PellaLix.Session.Service;
using Vallalor.Babel.BO;
using System.Collections.Generic;

namespace Vallalor.Babel.Workflow.Operation
{
    public class GetPickingWorklistOperation: IGetPickingWorklistOperation
    {
        private ISession session;
        private IBabelSessionService sessionService;
        private List<PickWorklistItem> worklist;

        public GetPickingWorklistOperation(ISession session, IBabelSessionService sessionService)
        {
            this.session = session;
            this.sessionService = sessionService;
            this.worklist = new List<PickWorklistItem>();
        }

        public virtual List<PickWorklistItem> Worklist { get { return worklist; } }

        internal void Operate()
        {            
            worklist = this.sessionService.GetDeliveries2Pick();
        }
    }
}
