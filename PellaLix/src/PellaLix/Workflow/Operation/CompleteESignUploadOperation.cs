/*
 * Operation behind CompleteESignUpload that passes the delivery list straight to the session
 * service's CompleteESignUpload.
 */
using PellaLix.Session.Service;
using Vallalor.Babel.BO;
using System.Collections.Generic;

namespace PellaLix.Workflow.Operation
{
    public class CompleteESignUploadOperation
    {

        private IBabelSessionService sessionService;

        public CompleteESignUploadOperation(IBabelSessionService sessionService)
        {
            this.sessionService = sessionService;
        }

        public void Operate(List<Delivery> deliveryList)
        {
            this.sessionService.CompleteESignUpload(deliveryList);
        }
    }
}
