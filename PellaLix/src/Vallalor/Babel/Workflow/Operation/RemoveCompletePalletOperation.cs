/*
 * Undoes the picking of the currently scanned pallet. In a picking transaction, it removes the
 * pallet and its cylinders from the scanned deliverable, which may be a shipment or a delivery,
 * and then clears ScannedPallet. In any other transaction nothing changes.
 */
using PellaLix.Session;
using Vallalor.Babel.BO;

namespace Vallalor.Babel.Workflow.Operation
{
    public class RemoveCompletePalletOperation
    {
        private ISession session;

        public RemoveCompletePalletOperation(ISession session)
        {
            this.session = session;
        }

        public void Operate()
        {
            // A missing session or transaction is reported as NullReferenceException, with a
            // message naming what is missing.
            if (session == null)
            {
                throw new NullReferenceException(
                    "Session must not be null."
                );
            }

            if (session.Transaction == null)
            {
                throw new NullReferenceException(
                    "Transaction must not be null."
                );
            }

            if (session.Transaction.Transaction == Transaction.Transactions.Picking)
            {
                if (session.ScannedPallet == null)
                {
                    session.ScannedPallet = null;
                    return;
                }

                // A deliverable of neither type removes nothing, but ScannedPallet is still
                // cleared at the end.
                if (session.ScannedDeliverable is Shipment)
                {
                    Shipment shipment = session.ScannedDeliverable as Shipment;


                    // Entfernt alle Zylinder, wenn Palette gelöscht wird
                    if (session.ScannedPallet.Cylinder != null)
                    {
                        // For a shipment, each cylinder is removed before the pallet itself,
                        // without checking whether it was picked.
                        foreach (IContainer container in session.ScannedPallet.Cylinder)
                        {
                            shipment.RemovePickedContainer(container);
                        }
                    }
                    shipment.RemovePickedContainer(session.ScannedPallet);
                }
                else if (session.ScannedDeliverable is Delivery)
                {
                    Delivery delivery = session.ScannedDeliverable as Delivery;
                    if (delivery != null && delivery.Items != null)
                    {
                        // For a delivery, each item is asked whether it holds the container before
                        // removal. The pallet goes first, then every cylinder is checked against
                        // every item, so a container picked under several items is removed from
                        // each.
                        foreach (DeliveryItem item in delivery.Items)
                        {
                            if (item!= null && item.ContainerIsAlreadyPicked(session.ScannedPallet))
                            {
                                item.RemovePickedContainer(session.ScannedPallet);
                            }
                        }

                        if (session.ScannedPallet.Cylinder != null)
                        {  
                            foreach (Cylinder cyl in session.ScannedPallet.Cylinder)
                            {
                                foreach (DeliveryItem item in delivery.Items)
                                {
                                    if (item != null && item.ContainerIsAlreadyPicked(cyl))
                                    {
                                        item.RemovePickedContainer(cyl);
                                    }
                                }
                            }
                        }
                    }
                }

                session.ScannedPallet = null;
            }
        }
    }
}
