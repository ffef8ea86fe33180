/*
 * Builds a single goods movement for a finished delivery and hands it to the session service
 * through CompleteSorting. A cost-center delivery uses a CostcenterMovement with the type pair
 * 201/202, and any other delivery uses a ProductionOrderMovement with 261/262. The delivered
 * containers of tracked items and the untracked entries of all other items are added to that one
 * movement object. The movement's Number is switched for each item while adding and is set back to
 * the new type before submission.
 */
using System;
using PellaLix.Session.Service;
using Vallalor.Babel.BO;

namespace Vallalor.Babel.Workflow.Operation
{
    public class FinishDeliveryGmOperation
    {
        private IBabelSessionService sessionService;

        public FinishDeliveryGmOperation(
            IBabelSessionService sessionService)
        {
            this.sessionService = sessionService;
        }

        public void Operate(Delivery delivery)
        {
            String gmOldType = String.Empty;
            String gmNewType = String.Empty;
            IGoodsMovement gm = null;

            if (delivery.IsCostCenter)
            {
                gmNewType = "201";
                gmOldType = "202";
                gm = new CostcenterMovement(gmNewType, delivery.Costcenter.Id);
            }
            else
            {
                gmNewType = "261";
                gmOldType = "262";
                gm = new ProductionOrderMovement(gmNewType, delivery.ProductionOrder);
            }

            foreach (DeliveryItem item in delivery.Items)
            {
                // Items that delivered anything or are services are added under the new type and
                // the rest under the old one; for example, a cost-center item with nothing
                // delivered is added while Number is 202.
                if (item.IsAnyDeliver || item.IsService)
                {
                    gm.Number = gmNewType;
                }
                else
                {
                    gm.Number = gmOldType;
                }
                if (item.IsTracked)
                {
                    foreach (IContainer item2 in item.DeliveredContainer)
                    {
                        gm.Add(item2);
                    }
                }
                else
                {
                    foreach (IUntracked item2 in item.Untracked)
                    {
                        // The entry's quantity is overwritten with the delivered quantity, and its
                        // unit is set to the product's sales unit when a product is known; this
                        // changes the delivery's own entries.
                        item2.Quantity = item2.QuantityDelivered;
                        if (item2.Product != null)
                        {
                            item2.Unit = item2.Product.SalesUnit;
                        }
                        gm.AddUntracked(item2, item2.BatchNumber);
                    }
                }
            }

            // The loop leaves Number at whatever the last item chose, so it is reset here and the
            // submitted movement always carries the new type.
            gm.Number = gmNewType;
            gm.HeaderText = delivery.CustomerOrderNumber;
            sessionService.CompleteSorting(gm);
        }
    }
}
