/*
 * Asks the session service to assign an RFID tag to a container id, and raises
 * ActionAbortedException when the service returns false.
 */
using System;
using PellaLix.Session;
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using PellaLix.Session.Service;

namespace Vallalor.Babel.Workflow.Operation
{
    public class SetRfidTagOperation
    {
        private IBabelSessionService sessionService;

        public SetRfidTagOperation(IBabelSessionService sessionService)
        {
            this.sessionService = sessionService;
        }

        public void Operate(String containerId, String rfidTag)
        {
            if (!sessionService.SetRfidTag(containerId, rfidTag))
                throw new ActionAbortedException();
        }
    }
}
