/*
 * Creates the untracked helper for a purchase order and applies its rules for taking untracked
 * quantity into the order's items. GetInstance always builds an UntrackedPurchaseOrderHelper.
 * UntrackedNeeded compares the untracked quantity with the open quantity of the order items that
 * share its product number. AddUntracked hands the untracked record to those items in list order.
 * Purchase orders never accept untracked quantity as an extra load.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Util;
using Vallalor.Babel.Interface;
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Workflow.Helper.PO
{
    public class PurchaseOrderFactory
    {
        /// <summary>
        /// When the deliverable is not a PurchaseOrder, the as cast passes null to the helper
        /// instead of throwing.
        /// </summary>
        public static IUntrackedHelper GetInstance(IDeliverable deliverable, IUntracked untracked, ISession session, IBabelSessionService sessionService, IBabelResourceManager manager, IDialogService dialog)
        {
            return new UntrackedPurchaseOrderHelper(deliverable as PurchaseOrder, untracked, session, sessionService, manager, dialog);
        }
    }

    public class UntrackedPurchaseOrderHelper : AUntrackedHelper
    {
        private PurchaseOrder purchaseOrder;
        private IUntracked untracked;

        public override IDeliverable Deliverable
        {
            get
            {
                return purchaseOrder;
            }
        }

        public override IUntracked Untracked
        {
            get
            {
                return untracked;
            }
        }

        public UntrackedPurchaseOrderHelper(PurchaseOrder purchaseOrder, IUntracked untracked, ISession session, IBabelSessionService sessionService, IBabelResourceManager manager, IDialogService dialog) 
            : base(session, sessionService, manager, dialog)
        {
            this.purchaseOrder = purchaseOrder;
            this.untracked = untracked;
        }

        /// <summary>
        /// A negative quantity returns true at once. Otherwise the method sums QuantityOrdered
        /// minus QuantityActual over the items whose MatNr equals the untracked product number, and
        /// returns true when the quantity fits within that sum. Example: items of 10 ordered/4
        /// actual and 5 ordered/5 actual give 6, so a quantity of 6 returns true and 7 returns
        /// false.
        /// </summary>
        public override bool UntrackedNeeded()
        {
            decimal potentialNet = 0;

            if (untracked.Quantity < 0)
            {
                return true;
            }

            foreach (PurchaseOrderItem item in purchaseOrder.Items)
            {
                if (item.MatNr.Equals(untracked.ProductNumber))
                {
                    potentialNet += (item.QuantityOrdered - item.QuantityActual);
                }
            }

            if (untracked.Quantity <= potentialNet)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Always false, and AddUntrackedAsExtraload below does nothing, so purchase orders have no
        /// extra-load path.
        /// </summary>
        public override bool AllowsUntrackedAsExtraLoad()
        {
            return false;
        }

        public override void AddUntrackedAsExtraload()
        {
        }

        /// <summary>
        /// Each item with a matching MatNr receives the untracked record. The zero check runs after
        /// every item, matching or not, so a quantity already at zero stops after the first item. A
        /// quantity that never reaches zero reaches all matching items.
        /// </summary>
        public override void AddUntracked()
        {
            foreach (PurchaseOrderItem item in purchaseOrder.Items)
            {
                if (item.MatNr.Equals(untracked.ProductNumber))
                {
                    item.AddPickedUntracked(untracked);
                }
                if (untracked.Quantity == 0)
                {
                    return;
                }
            }
        }
    }
}
