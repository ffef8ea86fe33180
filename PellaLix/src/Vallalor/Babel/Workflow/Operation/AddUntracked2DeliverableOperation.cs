using BabelGlobalInterface.Interface;
using PellaLix.Session;
using PellaLix.Session.Service;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Workflow.Helper;
using Vallalor.Babel.Workflow.Helper.Picking;
using Vallalor.Babel.Workflow.Helper.PO;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace Vallalor.Babel.Workflow.Operation
{
    /// <summary>
    /// Adds an untracked item to a delivery, a purchase order or a picked deliverable through the
    /// untracked helper that fits the document. An item that is not needed is added as extra load
    /// when allowed, otherwise the workflow is aborted.
    /// </summary>
    public class AddUntracked2DeliverableOperation
    {
        private readonly IDialogService dialog;
        private readonly ISession session;
        private readonly IBabelSessionService sessionService;
        private readonly IBabelResourceManager manager;

        public AddUntracked2DeliverableOperation(IDialogService dialog, ISession session, IBabelSessionService sessionService, IBabelResourceManager manager)
        {
            this.dialog = dialog;
            this.session = session;
            this.sessionService = sessionService;
            this.manager = manager;
        }

        /// <summary>
        /// Delivery or pick-up note. With autoExtraLoad the extra load question is skipped.
        /// </summary>
        public void Operate(Delivery delivery, IUntracked untracked, DeliveryItemType deliveryItemType, bool autoExtraLoad)
        {
            if (untracked == null)
                throw new ActionAbortedException();

            AddUntracked(DeliveringHelperFactory.GetInstance(deliveryItemType, delivery, untracked), autoExtraLoad);
        }

        /// <summary>
        /// Purchase order.
        /// </summary>
        public void Operate(PurchaseOrder purchaseOrder, IUntracked untracked)
        {
            if (untracked == null)
                throw new ActionAbortedException();

            AddUntracked(PurchaseOrderFactory.GetInstance(purchaseOrder, untracked, session, sessionService, manager, dialog), false);
        }

        /// <summary>
        /// Picking: the status is the stock status of the picked item ("01" empty, "02" full).
        /// </summary>
        public void Operate(IDeliverable deliverable, IUntracked untracked, string status)
        {
            if (untracked == null)
                throw new ActionAbortedException();

            AddUntracked(PickingHelperFactory.GetInstance(deliverable, untracked, status), false);
        }

        /// <summary>
        /// Needed quantities (and removals, which are always needed) are added directly. Otherwise
        /// the item is added as extra load if the helper allows it and the user agrees.
        /// </summary>
        private void AddUntracked(IUntrackedHelper helper, bool autoExtraLoad)
        {
            if (!helper.IsCorrectDivision().GetAwaiter().GetResult())
            {
                throw new ActionAbortedException();
            }

            try
            {
                if (helper.UntrackedNeeded())
                {
                    helper.AddUntracked();
                    return;
                }

                if (!helper.AllowsUntrackedAsExtraLoad())
                {
                    helper.ShowNotNeededInformation();
                    throw new ActionAbortedException();
                }

                if (!autoExtraLoad && !helper.ShowNotNeededDialog())
                {
                    throw new ActionAbortedException();
                }

                helper.AddUntrackedAsExtraload();
            }
            catch (InsufficientStockException e)
            {
                // Not enough stock: nothing is added, the user sees the stock message.
                dialog.QueueDialog(IDialogService.DialogType.ERROR, null, e.Message).GetAwaiter().GetResult();
                throw new ActionAbortedException();
            }
        }
    }
}
