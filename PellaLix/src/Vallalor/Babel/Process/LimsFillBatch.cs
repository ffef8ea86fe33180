/*
 * Provides a single-filling batch: one LimsFilling is created with the batch, and containers are
 * added to it, listed, counted, removed and checked for duplicates by container id or barcode.
 * Unlike FillBatch there is no product map, pallet handling or product correction. All views read
 * the current filling's container list.
 */
using PellaLix.Session;
using Vallalor.Babel.BO;

namespace Vallalor.Babel.Process
{
    public class LimsFillBatch
    {
        private ISession session;
        private LimsFilling filling;

        public LimsFillBatch(ISession session) 
        {
            this.session = session;
            this.filling = new LimsFilling(session);
        }

        public virtual LimsFilling Filling {
            get { return filling; }
        }

        public virtual List<IBatchable> Container {
            get {
                // A new list on each call, so changing it leaves the filling's containers
                // unchanged.
                List<IBatchable> container = new List<IBatchable>();

                container.AddRange(filling.Container);
                return container;
            }
        }

        public virtual Int32 CountContainer()
        {
            return filling.Container.Count;
        }

        public virtual List<ContainerListPosition> ContainerListPositions {
            get {
                // Every container gets a position, whether palletized or not, and each position
                // carries the filling's product.
                List<ContainerListPosition> listPositions = new List<ContainerListPosition>();
                foreach (var container in filling.Container) {
                    listPositions.Add(new ContainerListPosition(container as IContainer, filling.Product));
                }
                return listPositions;
            }
        }

        private void ClearFillings()
        {
            // Replaces the filling with a new empty one, dropping its containers, quantities and
            // order data.
            filling = new LimsFilling(session);
        }

        public void AddContainer(IBatchable container)
        {
            // No duplicate check is made here. ContainerAlreadyScanned is the separate test.
            filling.Container.Add(container);
        }

        public virtual void RemoveContainer(IContainer container)
        {
            foreach (var item in filling.Container) {
                // Removes only the first container matching by barcode or id. The immediate return
                // ends the enumeration after the list has changed.
                if (item.Barcode.Equals(container.Barcode) || item.ContainerId.Equals(container.ContainerId)) {
                    filling.Container.Remove(item);
                    return;
                }
            }
        }

        public virtual bool ContainerAlreadyScanned(IContainer container)
        {
            foreach (var b in filling.Container) {
                if (b.ContainerId.Equals(container.ContainerId) || b.Barcode.Equals(container.Barcode)) {
                    return true;
                }
            }
            return false;
        }
    }
}
