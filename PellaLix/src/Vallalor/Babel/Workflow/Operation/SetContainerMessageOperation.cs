/*
 * Passes a container message and a delete flag to the session service, and turns a false result
 * into ActionAbortedException so the action stops.
 */
using System;
using PellaLix.Session;
using PellaLix.Session.Service;
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace Vallalor.Babel.Workflow.Operation
{
    public class SetContainerMessageOperation
    {
        private IBabelSessionService sessionService;

        public SetContainerMessageOperation(IBabelSessionService sessionService)
        {
            this.sessionService = sessionService;
        }
        public void Operate(ContainerMessage message, Boolean delete)
        {
            if (!sessionService.SetContainerMessage(message, delete))
                throw new ActionAbortedException();
        }
    }
}
