/*
 * Completes toll manufacturing for a purchase order, optionally with a pallet filled with
 * cylinders, and then unlocks all locks. When a pallet and cylinders were given, the order is
 * reloaded from the service. The locally entered reference number, selected item and batch data
 * are copied onto the fresh copy, which becomes the session's scanned deliverable.
 */
using Vallalor.Babel.Workflow.Operation.Exceptions;
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Workflow.Operation
{
    public class CompleteTollPalletisationOperation
    {
        private PellaLix.Session.ISession session = null!;
        private PellaLix.Session.Service.IBabelSessionService sessionService = null!;

        public CompleteTollPalletisationOperation(PellaLix.Session.ISession session, PellaLix.Session.Service.IBabelSessionService sessionService)
        {
            this.session = session;
            this.sessionService = sessionService;
        }

        public void Operate(BO.PurchaseOrder purchaseOrder, BO.Pallet? pallet, List<BO.Cylinder>? cylinders)
        {
            // The stock correction movement is completed first, and its result is not checked.
            sessionService.CompleteSorting(purchaseOrder.StockCorrectionMvt);
            if (pallet != null && cylinders != null)
            {
                // Cylinders are appended to whatever the pallet already holds.
                foreach (BO.Cylinder cylinder in cylinders)
                {
                    pallet.Cylinder.Add(cylinder);
                }
            }
            // On failure the exception is thrown before UnlockAll runs.
            if (!sessionService.CompleteTollManufacturing(purchaseOrder, pallet))
            {
                throw new ActionAbortedException();
            }

            sessionService.UnlockAll();

            if (pallet != null && cylinders != null)
            {
                // Reloaded by number and date; a missing order raises LoadPickableException.
                BO.PurchaseOrder? purchaseOrderTmp = sessionService.GetPurchaseOrder(purchaseOrder.Number, purchaseOrder.Date);
                if (purchaseOrderTmp == null)
                {
                    throw new LoadPickableException();
                }
                purchaseOrderTmp.RefDocNo = purchaseOrder.RefDocNo;
                // The selected item is matched by item number because the reloaded order has its
                // own item objects.
                if (purchaseOrder.SelectedItem != null)
                {
                    foreach (BO.PurchaseOrderItem item in purchaseOrderTmp.Items)
                    {
                        if (item.ItemNumber.Equals(purchaseOrder.SelectedItem.ItemNumber))
                        {
                            purchaseOrderTmp.SelectedItem = item;
                            break;
                        }
                    }
                }
                foreach (BO.PurchaseOrderItem itemOrder in purchaseOrder.Items)
                {
                    // Only batch-managed items get their charge and expiry date carried over to
                    // the reloaded order.
                    if (itemOrder.Product.IsBatchManaged)
                    {
                        foreach (BO.PurchaseOrderItem itemTmp in purchaseOrderTmp.Items)
                        {
                            if (itemTmp.ItemNumber.Equals(itemOrder.ItemNumber))
                            {
                                itemTmp.Charge = itemOrder.Charge;
                                itemTmp.ExpireDate = itemOrder.ExpireDate;
                                break;
                            }
                        }
                    }
                }
                session.ScannedDeliverable = purchaseOrderTmp;
            }
        }
    }
}
