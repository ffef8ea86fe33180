/*
 * A goods movement for one production order, identified by its movement number, which also drives
 * equality and hashing. Every container is allowed. Picked containers and untracked quantities are
 * merged into an existing item of this movement type that accepts them. Otherwise a new item is
 * numbered, filled by PopulateNewItem and appended to Items.
 */
using System;
using Vallalor.Babel.Util;
using Vallalor.Babel.Interface;
using Vallalor.Babel.BO;

namespace Vallalor.Babel.BO
{
    public class ProductionOrderMovement : AGoodsMovement
    {
        ProductionOrder productionOrder;
        String number;

        public ProductionOrderMovement(String number, ProductionOrder productionOrder)
        {
            this.number = number;
            this.productionOrder = productionOrder;
        }

        /// <summary>
        /// Sets fixed values on every new item: session plant, stock type "1", location "0001" and
        /// the order id. MoveType is set to Number here, and that is what Add and AddUntracked
        /// later match on.
        /// </summary>
        protected override void PopulateNewItem(GMItem item)
        {
            item.Plant = session.Plant.Werks;
            item.StockType = "1";
            item.StorageLocation = "0001";
            item.MoveType = Number;
            item.OrderId = productionOrder.Id;
        }

        public override GmAllowsError AllowsContainer(IContainer container)
        {
            return GmAllowsError.None;
        }

        public override String Number
        {
            get
            {
                return number;
            }
            set
            {
                this.number = value;
            }
        }

        public override void Add(IContainer container)
        {
            Boolean handled = false;

            foreach (GMItem g in Items)
            {
                if (g.MoveType.Equals(Number) && g.Accepts(container))
                {
                    g.AddPickedContainer(container);
                    handled = true;
                    break;
                }
            }
            if (!handled)
            { // it was not found so we need to create new item 

                // Only cylinders and bundles carry a batch. Any other container starts an item
                // with an empty batch.
                String batch = String.Empty;
                if (container is Cylinder)
                {
                    batch = ((Cylinder)container).BatchNumber;
                }
                else if (container is Bundle)
                {
                    batch = ((Bundle)container).BatchNumber;
                }
                // The material is the full or empty number, chosen by the container's current
                // state. The item is populated before it joins Items, so a later container it
                // accepts finds it by MoveType.
                GMItem item = new GMItem(GetNextItemNumber(), container.IsFull ? container.MatNrFull : container.MatNrEmpty, container.IsFull, batch, container.AufNr, container.PosNr);
                PopulateNewItem(item);
                item.AddPickedContainer(container);
                Items.Add(item);
            }
        }

        public override void AddUntracked(IUntracked untracked, string batchnunmber)
        {
            Boolean handled = false;

            foreach (GMItem g in Items)
            {
                if (g.MoveType.Equals(Number) && g.Accepts(untracked, batchnunmber))
                {
                    // A match returns at once. Handled is never set here, so the block below runs
                    // only when no item matched.
                    g.QuantityActual += untracked.Quantity;
                    return;
                }
            }
            if (!handled)
            { 
                // it was not found so we need to create new item 
                GMItem item = new GMItem(GetNextItemNumber(), untracked.Product.ProductNumber, untracked.Product.IsFull, batchnunmber, "", "");
                PopulateNewItem(item);
                // Later merges above add quantity without touching this unit.
                item.Unit = untracked.Unit;
                item.QuantityActual += untracked.Quantity;
                Items.Add(item);
            }
        }    

        /// <summary>
        /// Two movements are equal when their numbers are equal. Changing Number after storing a
        /// movement in a hashed collection also changes its hash code.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            if ((obj == null) || ! (obj is ProductionOrderMovement))
            {
                return false;
            }
            return number.Equals((obj as ProductionOrderMovement).number);
        }

        public override Int32 GetHashCode()
        {
            return number.GetHashCode();
        }

    }
}
