/*
 * Sets a testing date on a list of containers through the session service; a false result aborts
 * with ActionAbortedException. The class and Operate are internal to the assembly.
 */
using System.Collections.Generic;
using PellaLix.Session;
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using PellaLix.Session.Service;

namespace Vallalor.Babel.Workflow.Operation
{
    class SetScheduledTestingDateOperation
    {
        private IBabelSessionService sessionService;

        public SetScheduledTestingDateOperation(IBabelSessionService sessionService)
        {
            this.sessionService = sessionService;
        }

        internal void Operate(List<IContainer> containers, string testingDate)
        {
            if (!sessionService.SetTestingDate(containers, testingDate))
                throw new ActionAbortedException();
        }
    }
}
