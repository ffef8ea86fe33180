/*
 * Finishes a delivery synchronization, then commits the undo transaction on the persistence
 * connection, which happens on every path that does not throw.
 */
using System;
using System.Collections.Generic;
using PellaLix.Session;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.BO.Util;

namespace Vallalor.Babel.Workflow.Operation
{
    public class SyncDeliveryOperation
    {
        private ISession session;
        private IPersistenceConnection connection;

        public SyncDeliveryOperation(ISession session, IPersistenceConnection connection) 
        {
            this.session = session;
            this.connection = connection;
        }
        public void Operate(Delivery delivery, DeliveryItemType deliveryItemType) 
        {
            // remove open claims if the claim-delivery shall be closed
            if (session.SelectedClaim != null && session.SelectedClaim.ParentNumber.Equals(delivery.Number)
                                              && session.SelectedClaim.UpdateFlag.Equals("I") && session.SelectedClaim.Items.Count == 0)
            {
                // Detaches an empty selected claim flagged "I" from this delivery by clearing its
                // parent link and removing it from Claims. Auto-services are then skipped for this
                // call.
                session.SelectedClaim.ParentNumber = String.Empty;
                delivery.Claims.Remove(session.SelectedClaim);
            }
            else if (delivery.IsSdo || delivery.IsReturnEmpties || delivery.IsCashSales 
                || delivery.IsCashSalesEc || delivery.IsClaim || delivery.IsSdoWithTransport)
            {
                // This runs only for the listed delivery kinds, and only when no claim was
                // detached above.
                AutoServiceUtil.instance.ProcessAutoService(delivery, deliveryItemType);
            }
            connection.CommitUndoTransaction();
        }
    }
}
