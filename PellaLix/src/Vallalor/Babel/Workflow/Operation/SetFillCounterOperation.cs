/*
 * Hands the containers and the filling counter to the session service; an exception from the
 * service reaches the caller with its type unchanged.
 */
using System;
using System.Collections.Generic;
using PellaLix.Session;
using Vallalor.Babel.BO;
using PellaLix.Session.Service;

namespace Vallalor.Babel.Workflow.Operation
{
    public class SetFillCounterOperation
    {
        private IBabelSessionService sessionService;

        public SetFillCounterOperation(IBabelSessionService sessionService)
        {
            this.sessionService = sessionService;
        }

        public void Operate(List<IBatchable> containers, int counter)
        {
            try
            {
                sessionService.SetFillingCounter(containers, counter);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
