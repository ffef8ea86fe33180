/*
 * Records a picked container together with its inventory error on the current item of an inventory
 * deliverable, and throws ContainerNotNeededException when no item is current. It works only when
 * the deliverable is an Inventory.
 */
using PellaLix.Session;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Exceptions;

namespace Vallalor.Babel.Workflow.Operation
{
    public sealed class InventoryContainerOperation
    {
        public void Operate(IContainer container, IDeliverable deliverable, InventoryError error)
        {
            Inventory inventory = deliverable as Inventory;
            if (inventory.CurrentItem == null)
            {
                throw new ContainerNotNeededException();
            }
            inventory.CurrentItem.AddPickedContainer(container, error);
        }
    }
}
