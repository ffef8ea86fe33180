/*
 * Collects the deliverables scanned for a sorting run in two lists, fulls and empties, and turns
 * their items into ContainerListPosition rows. Each row carries the selection type it came from
 * and a position type taken from the item and deliverable classes. Status chooses which list
 * GetContainer expands. Rows are rebuilt on every call and are never stored. The area also gathers
 * missing-movement entries per container and exposes lists of added and removed positions that
 * callers use directly.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Vallalor.Babel.Util;
using Vallalor.Babel.BO;
using Vallalor.Babel.Process;

namespace Vallalor.Babel.Process
{
    public class SortingArea
    {
        private List<IContainer> container = new List<IContainer>();
        /// <summary>
        /// RemovedContainer returns this live list, so changes made by callers persist here.
        /// </summary>
        private List<ContainerListPosition> removedContainer = new List<ContainerListPosition>();
        private List<SapWas.ZMCT_MISSING_MVT> missingMvt = new List<SapWas.ZMCT_MISSING_MVT>();
        private List<ContainerListPosition> addedContainer = new List<ContainerListPosition>();
        /// <summary>
        /// Holds deliverables in insertion order. AddDeliverable keeps duplicates out, and
        /// GetDeliverables(type) hands both lists out directly.
        /// </summary>
        private List<IDeliverable> fulls = new List<IDeliverable>();
        List<IDeliverable> empties = new List<IDeliverable>();

        /// <summary>
        /// Exposed through BookingDate; AddMissingMvtEntry takes its own date argument instead.
        /// </summary>
        private String bookingDate;
        private SelectionItemType selectionItemType;

        public SortingArea(string date)
        {
            this.bookingDate = date;
        }

        public List<SapWas.ZMCT_MISSING_MVT> MissingMvt
        {
            get { return missingMvt; }
        }
        public string BookingDate
        {
            get { return bookingDate; }
        }

        public List<ContainerListPosition> GetAllScannedContainer()
        {
            List<ContainerListPosition> containerList = new List<ContainerListPosition>();
            // Empties come before fulls. Within each, rows follow deliverable order, then item
            // order, then container index.
            InitEmpties(containerList);
            InitFulls(containerList);

            return containerList;
        }

        /// <summary>
        /// Gets container depending on the current SelectionType
        /// </summary>
        /// <returns>container List</returns>
        public List<ContainerListPosition> GetContainer()
        {
            List<ContainerListPosition> containerList = new List<ContainerListPosition>();
            // Any Status other than Fulls or Empties yields an empty list.
            switch (Status)
            {
                case SelectionItemType.Fulls:
                    InitFulls(containerList);
                    break;
                case SelectionItemType.Empties:
                    InitEmpties(containerList);
                    break;
            }
            
            return containerList;
        }

        public void InitEmpties(List<ContainerListPosition> clps)
        {
            ContainerListPosition clp = null;
            foreach (IDeliverable d in empties)
            {
                // A deliverable is skipped only when it is a ChangeStoreLocMovement whose To is
                // "0002" and it is not also a ChangePlantMovement. All others are expanded,
                // including such a movement with any other target.
                if (!(d is ChangeStoreLocMovement) || !(d as ChangeStoreLocMovement).To.Equals("0002") || (d is ChangePlantMovement))
                {
                    foreach (IItem item in d.Items)
                    {
                        // Delivery items list their delivered containers and always map to
                        // Delivery. Every other item lists its picked containers instead.
                        if (item is DeliveryItem)
                        {
                            for (int i = 0; i < (item as DeliveryItem).DeliveredContainerCount; i++)
                            {
                                clp = new ContainerListPosition((item as DeliveryItem).GetDeliveredContainer(i));
                                clp.PositionType = ContainerListPositionType.Delivery;
                                clp.Status = SelectionItemType.Empties;
                                clps.Add(clp);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < item.PickedContainerCount; i++)
                            {
                                clp = new ContainerListPosition(item.GetPickedContainer(i));
                                // GMItem rows take their type from the deliverable.
                                // CostcenterMovement is checked before ProductionOrderMovement, so
                                // a deliverable matching both gets CostCenter. All other items are
                                // marked Unchanged.
                                if (item is GMItem)
                                {
                                    if (d is CostcenterMovement)
                                    {
                                        clp.PositionType = ContainerListPositionType.CostCenter;
                                    }
                                    else if (d is ProductionOrderMovement)
                                    {
                                        clp.PositionType = ContainerListPositionType.ProductionOrder;
                                    }
                                    else
                                    {
                                        clp.PositionType = ContainerListPositionType.GoodsMovement;
                                    }
                                }
                                else
                                {
                                    clp.PositionType = ContainerListPositionType.Unchanged;
                                }
                                clp.Status = SelectionItemType.Empties;
                                clps.Add(clp);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same expansion as InitEmpties but with Fulls status and no store-location filter, so
        /// every full deliverable contributes rows. It appends to the caller's list rather than
        /// clearing it.
        /// </summary>
        public void InitFulls(List<ContainerListPosition> clps)
        {
            ContainerListPosition clp = null;
            foreach (IDeliverable d in fulls)
            {
                foreach (IItem item in d.Items)
                {
                    if (item is DeliveryItem)
                    {
                        for (int i = 0; i < (item as DeliveryItem).DeliveredContainerCount; i++)
                        {
                            clp = new ContainerListPosition((item as DeliveryItem).GetDeliveredContainer(i));
                            clp.Status = SelectionItemType.Fulls;
                            clp.PositionType = ContainerListPositionType.Delivery;
                            clps.Add(clp);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < item.PickedContainerCount; i++)
                        {
                            clp = new ContainerListPosition(item.GetPickedContainer(i));
                            clp.Status = SelectionItemType.Fulls;
                            if (item is GMItem)
                            {
                                if (d is CostcenterMovement)
                                {
                                    clp.PositionType = ContainerListPositionType.CostCenter;
                                }
                                else if (d is ProductionOrderMovement)
                                {
                                    clp.PositionType = ContainerListPositionType.ProductionOrder;
                                }
                                else
                                {
                                    clp.PositionType = ContainerListPositionType.GoodsMovement;
                                }
                            }
                            else
                            {
                                clp.PositionType = ContainerListPositionType.Unchanged;
                            }
                            clps.Add(clp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored list itself, so callers add and remove entries in place.
        /// </summary>
        public virtual List<ContainerListPosition> RemovedContainer
        {
            get
            {
                return removedContainer;
            }
        }

        public virtual List<ContainerListPosition> AddedContainer
        {
            get
            {
                return addedContainer;
            }
        }

        /// <summary>
        /// Selection-Type
        /// </summary>
        public virtual SelectionItemType Status
        {
            set { selectionItemType = value; }
            get { return selectionItemType; }
        }

        /// <summary>
        /// Ready2Process
        /// </summary>
        public bool Ready2Process
        {
            get
            {
                // True as soon as any deliverable is registered, even if its items hold no
                // containers.
                return fulls.Count + empties.Count > 0;
            }
        }

        /// <summary>
        /// Returns the numbers of rows
        /// </summary>
        public int ContainerCount
        {
            get
            {
                // Rebuilds all rows from both lists on every read, so the cost grows with the
                // number of scanned containers. Read it once and keep the value when looping.
                return GetAllScannedContainer().Count;
            }
        }

        /// <summary>
        /// Adds a deliverable
        /// </summary>
        /// <param name="deliverable"></param>
        /// <param name="type"></param>
        public virtual void AddDeliverable(IDeliverable deliverable, SelectionItemType type)
        {
            switch (type)
            {
                case SelectionItemType.Fulls:
                    // Contains uses the deliverable's equality, so registering the same
                    // deliverable twice under one type is ignored. It can still be registered
                    // under both types, and types other than Fulls and Empties are ignored.
                    if (!fulls.Contains(deliverable))
                    {
                        fulls.Add(deliverable);
                    }
                    break;

                case SelectionItemType.Empties:
                    if (!empties.Contains(deliverable))
                    {
                        empties.Add(deliverable);
                    }
                    break;
            }
        }

        /// <summary>
        /// Removes a deliverable
        /// </summary>
        /// <param name="deliverable"></param>
        /// <param name="selectionItemType"></param>
        public virtual void RemoveDeliverable(IDeliverable deliverable, SelectionItemType selectionItemType)
        {
            List<IDeliverable> deliverables = null;
            switch (selectionItemType)
            {
                case SelectionItemType.Fulls:
                    deliverables = fulls;
                    break;
                case SelectionItemType.Empties:
                    deliverables = empties;
                    break;
            }

            // An unknown type leaves deliverables null, and an unregistered deliverable is not in
            // the list; in both cases nothing happens.
            if (deliverables != null &&
                deliverables.Contains(deliverable))
            {
                deliverables.Remove(deliverable);
            }
        }

        /// <summary>
        /// Returns a list containing the desired deliverable type.
        /// If the type is neither fulls nor empties, null is returned.
        /// </summary>
        /// <param name="type">Type of deliverables to return</param>
        /// <returns></returns>
        public List<IDeliverable> GetDeliverables(SelectionItemType type)
        {
            switch (type)
            {
                case SelectionItemType.Fulls:
                    // Returns the internal list, not a copy, so adding to it bypasses the
                    // duplicate check in AddDeliverable.
                    return fulls;
                case SelectionItemType.Empties:
                    return empties;
            }

            return null;
        }

        public List<IDeliverable> GetDeliverables()
        {
            // Builds a new list with empties first, so changing it does not affect the area.
            List<IDeliverable> deliverables = new List<IDeliverable>();
            deliverables.AddRange(empties);
            deliverables.AddRange(fulls);

            return deliverables;
        }

        public List<Delivery> GetDeliveries()
        {
            List<Delivery> deliveries = new List<Delivery>();

            foreach (IDeliverable d in empties)
            {
                // Keeps only Delivery instances, empties before fulls. A delivery registered under
                // both types appears twice.
                if (d is Delivery)
                {
                    deliveries.Add(d as Delivery);
                }
            }

            foreach (IDeliverable d in fulls)
            {
                if (d is Delivery)
                {
                    deliveries.Add(d as Delivery);
                }
            }

            return deliveries;
        }


        /// <summary>
        /// Adds a new missing goods movement entry to the list
        /// </summary>
        /// <param name="container">container that has to be added to the goods movement</param>
        public void AddMissingMvtEntry(IContainer container, String bookingDate)
        {
            SapWas.ZMCT_MISSING_MVT entry = new SapWas.ZMCT_MISSING_MVT();
            // Adds one entry per call with no duplicate check, so adding the same container twice
            // leaves two entries. The passed booking date becomes the return date, and MatNrEmpty
            // fills the material field.
            entry.COMPANYCODE = container.CompanyCode;
            entry.CONTAINERID = container.ContainerId;
            entry.WERKS = container.Plant;
            entry.RETURNDATE = bookingDate;
            entry.STORAGELOCATION = container.StorageLoc;
            entry.MATNR = container.MatNrEmpty;

            MissingMvt.Add(entry);
        }

        /// <summary>
        /// Removes an entry of the missing goods movement
        /// </summary>
        /// <param name="container">container that has to be removed from the goods movement</param>
        public void RemoveMissingMvtEntry(IContainer container)
        {
            foreach (SapWas.ZMCT_MISSING_MVT entry in MissingMvt)
            {
                // Matches on container id only and removes the first match; later entries with the
                // same id stay.
                if (entry.CONTAINERID.Equals(container.ContainerId))
                {
                    MissingMvt.Remove(entry);
                    // Leaving the loop right after Remove is required, because continuing a
                    // foreach over a modified List throws InvalidOperationException.
                    break;
                }
            }
        }
    }
}
