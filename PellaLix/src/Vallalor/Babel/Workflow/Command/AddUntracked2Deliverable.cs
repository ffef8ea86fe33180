using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    /// <summary>
    /// Command, um eine Untracked zu einem Abhol- oder Lieferschein hinzuzufügen.
    /// </summary>
    public class AddUntracked2Deliverable : ICommand
    {
        /// <summary>
        /// Operation
        /// </summary>
        private AddUntracked2DeliverableOperation operation;

        /// <summary>
        /// Deliverable
        /// </summary>
        private IDeliverable deliverable;
        
        /// <summary>
        /// UntrackedItem
        /// </summary>
        private IUntracked untracked;

        /// <summary>
        /// DeliveryItemType
        /// </summary>
        private DeliveryItemType deliveryItemType;

        /// <summary>
        /// Autoextraload
        /// </summary>
        private bool autoExtraLoad;

        /// <summary>
        /// Pallet-Status wird bei Rückgabe benötigt
        /// </summary>
        private string status = string.Empty;
	
        /// <summary>
        /// Konstruktor. Setzt Operation, Abhol- oder Lieferschein, Untracked, DeliveryItemType und AutoExtraLoad.
        /// </summary>
        /// <param name="operation">Operation</param>
        /// <param name="deliverable">Abhol- oder Lieferschein</param>
        /// <param name="untracked">Untracked</param>
        /// <param name="deliveryItemType">DeliveryItemType</param>
        /// <param name="autoExtraLoad">Autoextraload</param>
        public AddUntracked2Deliverable(AddUntracked2DeliverableOperation operation, IDeliverable deliverable,
            IUntracked untracked, DeliveryItemType deliveryItemType, bool autoExtraLoad)
        {
            this.operation = operation;
            this.deliverable = deliverable;
            this.untracked = untracked;
            this.deliveryItemType = deliveryItemType;
            this.autoExtraLoad = autoExtraLoad;
        }

        /// <summary>
        /// Konstruktor. Setzt Operation, Bestellung und Untracked.
        /// </summary>
        /// <param name="operation">Operation</param>
        /// <param name="deliverable">Bestellung</param>
        /// <param name="untracked">Untracked</param>
        public AddUntracked2Deliverable(AddUntracked2DeliverableOperation operation, PurchaseOrder deliverable,
            IUntracked untracked)
        {
            // This purchase-order constructor leaves the item type at its default and
            // autoExtraLoad false. Execute passes neither for purchase orders.
            this.operation = operation;
            this.deliverable = deliverable;
            this.untracked = untracked;
        }

        /// <summary>
        /// Konstruktor. Setzt Operation, Abhol- oder Lieferschein, Untracked und Status.
        /// </summary>
        /// <param name="operation">Operation</param>
        /// <param name="deliverable">Abhol- oder Lieferschein</param>
        /// <param name="untracked">Untracked</param>
        /// <param name="status">Pallet-Status</param>
        public AddUntracked2Deliverable(AddUntracked2DeliverableOperation operation, IDeliverable deliverable,
            IUntracked untracked, string status)
        {
            // A non-empty status sends Execute to the pallet-status overload, whatever the
            // deliverable is.
            this.operation = operation;
            this.deliverable = deliverable;
            this.untracked = untracked;
            this.status = status;
        }

        /// <summary>
        /// Fuehrt den Command aus.
        /// </summary>
        public void Execute()
        {
            // The status starts empty, so only the status constructor can take this path. The
            // status takes priority over the deliverable type.
            if (!status.Equals(string.Empty))
            {
                operation.Operate(deliverable, untracked, status);
            }
            else
            if (deliverable is Delivery)
            {
                // Only notes get the item type and the auto extra load flag.
                operation.Operate(deliverable as Delivery, untracked, deliveryItemType, autoExtraLoad);
            }
            else
            {
                // Every deliverable that is not a Delivery goes to the purchase-order overload.
                operation.Operate(deliverable as PurchaseOrder, untracked);
            }
        }
    }
}
