/*
 * Returns the testing container list, keyed by string, directly from the session service without
 * caching it, so each call asks the service again.
 */
using PellaLix.Session;
using PellaLix.Session.Service;
using Vallalor.Babel.BO.Util;
using System.Collections.Generic;

namespace Vallalor.Babel.Workflow.Operation
{
    public class GetTestingContainerListOperation
    {
        private IBabelSessionService sessionService;

        public GetTestingContainerListOperation(IBabelSessionService sessionService)
        {
            this.sessionService = sessionService;
        }

        public Dictionary<string, TestingListViewItem> Operate()
        {
            return this.sessionService.GetTestingContainerList();
        }
    }
}
