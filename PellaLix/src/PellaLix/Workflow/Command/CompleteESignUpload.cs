/*
 * Command that defers completing an e-sign upload: it stores an operation and a delivery list, and
 * Execute forwards the list to the operation.
 */
using PellaLix.Session.Service;
using PellaLix.Workflow.Operation;
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Command;
using System.Collections.Generic;

namespace PellaLix.Workflow.Command
{
    public class CompleteESignUpload : ICommand
    {
        private CompleteESignUploadOperation operation;
        private List<Delivery> deliveryList;

        public CompleteESignUpload(CompleteESignUploadOperation operation, List<Delivery> deliveryList)
        {
            this.operation = operation;
            this.deliveryList = deliveryList;
        }

        /// <summary>
        /// The list is passed as stored, so changes made to it after construction are visible here.
        /// </summary>
        public void Execute()
        {
            this.operation.Operate(this.deliveryList);
        }
    }
}
