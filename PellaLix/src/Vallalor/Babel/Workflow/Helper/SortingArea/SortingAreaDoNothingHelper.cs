/*
 * Keeps containers of Unchanged positions on one ContainerList deliverable per position status in
 * the sorting area. ProcessContainer finds the list through GetContainerList, creating and
 * registering it on first use, and adds the container to its first item. RemoveContainer takes the
 * container off and unregisters the list when it becomes empty. IsAlreadyProcessed looks the
 * container up on the same list. The area's AddedContainer and RemovedContainer lists only change
 * when the area's status equals the position's status.
 */
using System.Collections.Generic;
using PellaLix.Session;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Process;

namespace Vallalor.Babel.Workflow.Helper.SortingArea
{
    /// <summary>
    /// Records containers that stay unchanged on one ContainerList per status, which holds a single
    /// item.
    /// </summary>
    public class SortingAreaDoNothingHelper : ASortingAreaHelper
    {
        public SortingAreaDoNothingHelper(ContainerListPosition container, Process.SortingArea sortingArea, ExternalReturn externalReturn, ISession session, IBabelResourceManager manager, ILoggingService logging)
            : base(container, sortingArea, externalReturn, session, manager, logging)
        {
            this.type = ContainerListPositionType.Unchanged;
        }
        
        public override void ProcessContainer()
        {
            ContainerList containerList = this.GetContainerList();

            if (containerList == null)
            {
                containerList = new ContainerList();
                // The list is created with exactly one item, and ProcessContainer always adds to
                // Items[0].
                containerList.Items.Add(new ContainerListItem());
                sortingArea.AddDeliverable(containerList, this.clp.Status);
            }
            ContainerListItem cli = containerList.Items[0] as ContainerListItem;

            try
            {
                // Adding a container already on the item raises
                // ContainerAlreadyDeliveredException, which is caught below.
                cli.Add(this.container);

                // The container is booked either way, but a position whose status differs from the
                // area's current status is not recorded in AddedContainer.
                if (sortingArea.Status == this.clp.Status)
                    sortingArea.AddedContainer.Add(this.clp);
            }
            catch (ContainerAlreadyDeliveredException e)
            {
                // Callers see a duplicate as ContainerAlreadyProcessedException, the same
                // exception the delivery helpers raise.
                throw new ContainerAlreadyProcessedException();
            }
        }

        public override void RemoveContainer()
        {
            ContainerList containerList = this.GetContainerList();

            // The list is dropped once none of its items has a picked container left.
            int pickedContainerCount = 0;
            foreach (ContainerListItem item in containerList.Items)
            {
                if (item.ContainerIsAlreadyPicked(this.container))
                {
                    item.Remove(this.container);

                    if (sortingArea.Status == this.clp.Status)
                        sortingArea.RemovedContainer.Add(this.clp);
                }

                // The count is taken after removal, so it reflects what is left: one item holding
                // only this container gives 0, and the list is dropped.
                pickedContainerCount += item.PickedContainerCount;
            }

            if (pickedContainerCount == 0)
                sortingArea.RemoveDeliverable(containerList, this.clp.Status);
        }
        /// <summary>
        /// Returns the first ContainerList registered for the position's status, or null.
        /// </summary>
        private ContainerList GetContainerList()
        {
            List<IDeliverable> deliverables = sortingArea.GetDeliverables(this.clp.Status);

            if (deliverables != null)
            {
                foreach (IDeliverable deliverable in deliverables)
                    if (deliverable is ContainerList)
                        return deliverable as ContainerList;
            }

            return null;
        }

        public override bool IsAlreadyProcessed()
        {
            ContainerList containerList = this.GetContainerList();

            if (containerList == null)
                return false;

            // Every item is checked, although ProcessContainer only ever fills Items[0].
            foreach (ContainerListItem item in containerList.Items)
            {
                if (item.ContainerIsAlreadyPicked(this.container))
                    return true;
            }

            return false;
        }
    }
}
