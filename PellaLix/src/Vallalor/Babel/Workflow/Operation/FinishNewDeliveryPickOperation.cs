/*
 * Picks a new delivery online between calls to SetNewNumber and ResetNewNumber. IsStock and
 * IsStockCC deliveries use PickOnlineDelivery4P2P, and every other delivery uses
 * PickOnlineDelivery.
 */
using PellaLix.Session.Service;
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using System;

namespace Vallalor.Babel.Workflow.Operation
{
    public class FinishNewDeliveryPickOperation
    {
        private IBabelSessionService sessionService;

        public FinishNewDeliveryPickOperation(IBabelSessionService sessionService)
        {
            this.sessionService = sessionService;
        }

        public void Operate(Delivery delivery)
        {
            Boolean result = false;

            delivery.SetNewNumber();

            if (delivery.IsStock || delivery.IsStockCC)
            {
                result = sessionService.PickOnlineDelivery4P2P(delivery);
            }
            else
            {
                result = sessionService.PickOnlineDelivery(delivery);
            }

            delivery.ResetNewNumber();

            // The number has already been reset at this point, so a failed pick throws
            // ActionAbortedException after ResetNewNumber has run.
            if (!result)
            {
                throw new ActionAbortedException();
            }
        }
    }
}
