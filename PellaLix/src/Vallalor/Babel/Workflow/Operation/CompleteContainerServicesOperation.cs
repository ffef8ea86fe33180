/*
 * Completes container services through the session service and turns a false result into
 * ActionAbortedException.
 */
using Vallalor.Babel.BO;
using PellaLix.Session.Service;
using Vallalor.Babel.Process;

namespace Vallalor.Babel.Workflow.Operation
{
    public class CompleteContainerServicesOperation
    {
        private IBabelSessionService sessionService;

        public CompleteContainerServicesOperation(IBabelSessionService sessionService)
        {
            this.sessionService = sessionService;
        }

        public void Operate(ContainerServices containerServices, bool updateEntries)
        {
            // updateEntries is passed through unchanged.
            if (!sessionService.CompleteContainerServices(containerServices, updateEntries))
                throw new Exceptions.ActionAbortedException();
        }
    }
}
