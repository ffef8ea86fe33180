/*
 * Books containers into cost-center or production-order goods movements that the sorting area
 * holds under the position's status. ProcessContainer reuses a movement whose kind matches the
 * position type and whose posting date equals the booking date, or creates and registers one. It
 * then adds the container and records the position as added when the area is on that status.
 * RemoveContainer takes the container out of the movement's items and drops the movement once none
 * of its items hold a picked container. IsAlreadyProcessed looks up the item for the container's
 * material.
 */
using System;
using System.Collections.Generic;
using PellaLix.Session;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Process;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.Workflow.Helper.SortingArea
{
    public abstract class ASortingAreaOnlineDeliveryHelper : ASortingAreaHelper
    {
        #region abstracts
        protected abstract void SetPositionType();
        #endregion

        #region constructors
        public ASortingAreaOnlineDeliveryHelper(ContainerListPosition container, Process.SortingArea sortingArea, ExternalReturn externalReturn, ISession session, IBabelResourceManager manager, ILoggingService logging)
            : base(container, sortingArea, externalReturn, session, manager, logging)
        {
            // Runs inside the base-class constructor chain before any subclass constructor body,
            // so an override can rely only on fields already set by the base constructor.
            this.SetPositionType();
        }
        #endregion

        #region methods
        public override void ProcessContainer()
        {
            IGoodsMovement goodsMovement = this.GetGoodsMovement();

            if (goodsMovement == null)
            {
                // The lock number serves as the cost center for cost-center positions; for other
                // positions it is converted to the internal production-order format.
                if (this.clp.PositionType == ContainerListPositionType.CostCenter)
                    goodsMovement = new CostcenterMovement("202", this.container.LockNumber);
                else
                {
                    ProductionOrder po = new ProductionOrder(StringUtil.ConvertProductionOrderNumberToInternalFormat(this.container.LockNumber));
                    goodsMovement = new ProductionOrderMovement("262", po);
                }

                // Setting the posting date lets GetGoodsMovement find this same movement for the
                // next container with the same booking date.
                goodsMovement.PostingDate = this.BookingDate;
                sortingArea.AddDeliverable(goodsMovement, this.clp.Status);
            }

            try
            {
                //Change Emptied to Full for Online Delivery of empties
                if (this.container.IsFull && clp.Status == SelectionItemType.Empties)
                {
                    this.container.Status = "01";
                }
                // Add throws ContainerAlreadyPickedException when the container is already in the
                // movement; the catch below handles it.
                goodsMovement.Add(this.container);

                // Positions are listed as added only while the area is working on the position's
                // own status.
                if (sortingArea.Status == this.clp.Status)
                    sortingArea.AddedContainer.Add(this.clp);
            }
            catch (ContainerAlreadyPickedException e)
            {
                // A duplicate pick surfaces as ContainerAlreadyProcessedException; any other
                // exception is logged and rethrown.
                throw new ContainerAlreadyProcessedException();
            }
            catch (Exception e)
            {
                log.Error(this, "SortingAreaOnlineDeliveryHelper - ProcessContainer", e, "ProcessContainer", 64);
                throw;
            }
        }

        public override void RemoveContainer()
        {
            IDeliverable goodsMovement = this.GetGoodsMovement();

            if (goodsMovement != null)
                this.RemoveContainerFromGoodsMovement((IGoodsMovement)goodsMovement);
        }

        /// <summary>
        /// Removes the container from every item that holds it and totals the picked containers
        /// left across all items. Example: items hold 1 and 0 containers; after removing this
        /// container the total is 0, so the whole movement is removed from the area.
        /// </summary>
        private void RemoveContainerFromGoodsMovement(IGoodsMovement goodsMovement)
        {
            int pickedContainerCount = 0;
            foreach (GMItem item in goodsMovement.Items)
            {
                if (item.ContainerIsAlreadyPicked(this.container))
                {
                    item.RemovePickedContainer(this.container);

                    // The Contains check keeps the position from being listed twice when several
                    // items held the container.
                    if (sortingArea.Status == this.clp.Status && !sortingArea.RemovedContainer.Contains(this.clp))
                        sortingArea.RemovedContainer.Add(this.clp);
                }

                pickedContainerCount += item.PickedContainerCount;
            }

            if (pickedContainerCount == 0)
                sortingArea.RemoveDeliverable(goodsMovement, this.clp.Status);
        }

        public override bool IsAlreadyProcessed()
        {
            IGoodsMovement gm = this.GetGoodsMovement();

            if (gm == null)
                return false;

            GMItem item = this.GetGMItem(gm);

            return (item != null && item.ContainerIsAlreadyPicked(this.container));
        }

        /// <summary>
        /// Returns the first deliverable under the position's status whose type fits the position
        /// type and whose posting date equals BookingDate. Returns null when the list is null or
        /// nothing matches.
        /// </summary>
        protected virtual IGoodsMovement GetGoodsMovement()
        {
            List<IDeliverable> deliverables = sortingArea.GetDeliverables(this.clp.Status);

            if (deliverables != null)
            {
                foreach (IDeliverable item in deliverables)
                {
                    if (item is CostcenterMovement && this.clp.PositionType == ContainerListPositionType.CostCenter
                        && ((CostcenterMovement)item).PostingDate.Equals(this.BookingDate))
                        return item as IGoodsMovement;
                    if (item is ProductionOrderMovement && this.clp.PositionType == ContainerListPositionType.ProductionOrder
                        && ((ProductionOrderMovement)item).PostingDate.Equals(this.BookingDate))
                        return item as IGoodsMovement;
                }
            }
            return null;
        }

        protected GMItem GetGMItem(IGoodsMovement gm)
        {
            string materialNr = string.Empty;
            SelectionItemType state = this.clp.Status;
            materialNr = this.container.MatNrFull;

            // Empties positions match on the container's empty material number; all others match
            // on its full material number.
            if (state == SelectionItemType.Empties)
                materialNr = this.container.MatNrEmpty;

            foreach (GMItem item in gm.Items)
            {
                if (item.MatNr.Equals(materialNr))
                    return item;
            }

            return null;
        }
        #endregion
    }
}
