/*
 * Base for helpers that book or unbook one container-list position in a sorting area. The
 * constructor captures the position, its container, the sorting area, an optional external return
 * and the session services. Subclasses supply ProcessContainer, RemoveContainer and
 * IsAlreadyProcessed against the deliverables the area keeps per status. Shared members pick the
 * booking date and check whether the area's status allows scanning and whether the container has
 * the master data needed for processing. They also look for the container already booked under the
 * other Empties/Fulls status, so a helper for that status can be returned.
 */
using PellaLix.Session;
using Vallalor.Babel.BO;
using Vallalor.Babel.Config;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Process;
using System.Collections.Generic;

namespace Vallalor.Babel.Workflow.Helper.SortingArea
{
    public abstract class ASortingAreaHelper : ISortingAreaHelper
    {
        #region fields

        protected ISession session;
        protected IBabelResourceManager manager;
        protected ContainerListPosition clp;
        protected IContainer container;
        protected Process.SortingArea sortingArea;
        protected readonly ILoggingService log;
        protected ContainerListPositionType type;
        /// <summary>
        /// Optional; when not null, its delivery date replaces the sorting area's booking date in
        /// BookingDate.
        /// </summary>
        protected ExternalReturn externalReturn;

        #endregion

        #region abstracts
        public abstract void ProcessContainer();
        public abstract void RemoveContainer();
        public abstract bool IsAlreadyProcessed();
        #endregion

        #region constructors
        public ASortingAreaHelper(ContainerListPosition container, Process.SortingArea sortingArea, ExternalReturn externalReturn, ISession session, IBabelResourceManager manager, ILoggingService logging)
        {
            this.sortingArea = sortingArea;
            this.clp = container;
            // The container is read from the position once here, and later code uses this field
            // rather than clp.Container.
            this.container = this.clp.Container;
            this.externalReturn = externalReturn;
            this.session = session;
            this.manager = manager;
            this.log = logging;
        }
        #endregion

        #region methods

        public ContainerListPosition Clp
        { get { return this.clp; } }

        /// <summary>
        /// Getter method which determines the <see cref="string"/> value for the booking date by checking the field <see cref="externalReturn"/>, otherwise the booking date of the sorting area is used.
        /// </summary>
        public virtual string BookingDate
        {
            get
            {
                if (externalReturn != null)
                    return externalReturn.DeliveryDate;

                return sortingArea.BookingDate;
            }
        }

        public bool IsScannableTransaction(Process.SortingArea sortingArea)
        {
            // Only the None status blocks scanning; every other status value returns true.
            if (sortingArea.Status == SelectionItemType.None)
                return false;
            return true;
        }

        /// <summary>
        /// Returns a helper for the status under which this container is already booked, or null.
        /// Example: area and position are both Fulls, so only Empties is searched; if a delivery
        /// item or picked item there holds the container, the factory is called with the area
        /// status set to Empties and that helper is returned.
        /// </summary>
        public ISortingAreaHelper ProcessedByAnotherTransaction()
        {
            // Searches only when the area is on the position's own status and that status is not
            // None.
            if (sortingArea.Status == clp.Status && clp.Status != SelectionItemType.None)
            {
                List<SelectionItemType> states = new List<SelectionItemType>();

                if (sortingArea.Status != SelectionItemType.Empties)
                    states.Add(SelectionItemType.Empties);

                if (sortingArea.Status != SelectionItemType.Fulls)
                    states.Add(SelectionItemType.Fulls);

                // The factory reads the helper kind from sortingArea.Status, so the status is
                // switched to the found state for the call and restored before returning.
                SelectionItemType originalStatus = sortingArea.Status;

                foreach (SelectionItemType state in states)
                {
                    foreach (IDeliverable deliverable in sortingArea.GetDeliverables(state))
                    {
                        foreach (IItem item in deliverable.Items)
                        {
                            // Delivery items record delivered containers and other items record
                            // picked ones, so each kind is checked with its own method.
                            if (item is DeliveryItem)
                            {
                                if (((DeliveryItem)item).ContainerIsAlreadyDelivered(this.container))
                                {
                                    sortingArea.Status = state;
                                    ISortingAreaHelper result = SortingAreaHelperFactory.GetInstance(sortingArea, this.clp);
                                    sortingArea.Status = originalStatus; //change it back
                                    return result;
                                }
                            }
                            else
                            {
                                if (item.ContainerIsAlreadyPicked(this.container))
                                {
                                    sortingArea.Status = state;
                                    ISortingAreaHelper result = SortingAreaHelperFactory.GetInstance(sortingArea, this.clp);
                                    sortingArea.Status = originalStatus; //change it back
                                    return result;
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        public bool IsProcessable
        {
            get
            {
                // A container needs plant, storage location, stock type and status filled; any one
                // equal to an empty string makes it unprocessable.
                if (this.container.Plant.Equals(string.Empty)
                   || this.container.StorageLoc.Equals(string.Empty)
                   || this.container.StockType.Equals(string.Empty)
                   || this.container.Status.Equals(string.Empty))
                    return false;

                return true;
            }
        }

        #endregion
    }
}
