/*
 * Loads the plants from the session service into the session's PlantList, passing an empty string
 * and false unchanged, and then sorts that list in place using its default ordering.
 */
using PellaLix.Session;
using PellaLix.Session.Service;

namespace Vallalor.Babel.Workflow.Operation
{
    public class GetPlantsOperation
    {
        private ISession session;
        private IBabelSessionService sessionService;

        public GetPlantsOperation(ISession session, IBabelSessionService sessionService)
        {
            this.session = session;
            this.sessionService = sessionService;
        }

        public void Operate()
        {
            this.session.PlantList = this.sessionService.GetPlants(string.Empty, false);
            this.session.PlantList.Sort();
        }
    }
}
