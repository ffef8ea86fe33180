/*
 * Asks the session service to load the available batches for one material number; nothing is
 * returned, so the results stay wherever the service keeps them.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Process;
using System;
using PellaLix.Session.Service;

namespace Vallalor.Babel.Workflow.Operation
{
    public class GetAvailabeBatchsOperation
    {
        private IBabelSessionService sessionService;

        public GetAvailabeBatchsOperation(IBabelSessionService sessionService)
        {
            this.sessionService = sessionService;
        }

        public void Operate(String material)
        {
            this.sessionService.LoadAvailableBatchs(material);
        }
    }
}
