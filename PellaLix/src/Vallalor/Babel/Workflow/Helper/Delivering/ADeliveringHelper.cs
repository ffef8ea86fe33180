/*
 * Checks scanned containers against a delivery and records them on its items. A pallet counts as
 * itself plus each of its cylinders; any other container counts alone. ContainerNeeded maps those
 * containers onto fitting delivery items and keeps both the mapping and the container list in
 * fields. AddContainer, AddContainerAsExtraload and AllowsContainerAsExtraLoad then work from that
 * stored mapping, so ContainerNeeded has to run before them. The remaining checks return a bool
 * and queue a dialog when they refuse, and RemoveDeliveredContainer takes a recorded container off
 * again. Ice bin contents are handed as untracked goods to a second helper from
 * DeliveringHelperFactory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;

using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.Workflow.Helper.Delivering
{
    /// <summary>
    /// Subclasses supply the transaction and delivery checks and the refusal dialog. The item type
    /// passed to the constructor decides which items count as fitting in every check below.
    /// </summary>
    public abstract class ADeliveringHelper : AHelper, IDeliveringHelper
    {
        /// <summary>
        /// Filled through the Deliverable setter and null when a deliverable that is not a Delivery
        /// is assigned.
        /// </summary>
        private Delivery delivery;
        private DeliveryItemType deliveryItemType;
        /// <summary>
        /// Assigned by ContainerNeeded. AddContainer, AddContainerAsExtraload and
        /// AllowsContainerAsExtraLoad read it, so they depend on ContainerNeeded having run first.
        /// </summary>
        protected ContainerItemMapping containerItemMapping;
        /// <summary>
        /// The containers of the current scan. ContainerNeeded, IsCorrectDivision and
        /// IsCorrectCustomer rebuild it the same way from pallet or container, and
        /// AddContainerAsExtraload iterates it.
        /// </summary>
        private List<IContainer> containers = new List<IContainer>();

        public abstract Task<bool> IsForTransaction();
        public abstract bool IsForDelivery();
        public abstract void ShowNotForTransactionDialog();

        internal ADeliveringHelper(IDeliverable deliverable, IContainer container, DeliveryItemType deliveryItemType, ILoggingService logging, ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager)
            : base(deliverable, container, logging, session, sessionService, dialog, manager)
        {
            this.deliveryItemType = deliveryItemType;
            // Both properties are assigned again after the base constructor; the Deliverable
            // setter is what fills the delivery field used by every method here.
            Container = container;
            Deliverable = deliverable;
        }

        /// <summary>
        /// Returns true without checking for stock or stock CC deliveries, or when
        /// DELIVER_ON_SPART_LEVEL is off. Otherwise an empty delivery Spart is taken from the
        /// scanned container's product first, then from the first listed container with a product.
        /// Any container whose product Spart differs queues an info dialog and returns false.
        /// Example: empty Spart and pallet cylinders with Spart A, A, B gives Spart A, and the
        /// third cylinder is rejected. The Spart written here stays on the delivery until
        /// RemoveDeliveredContainer clears it for claims.
        /// </summary>
        public bool IsCorrectDivision()
        {
            if (delivery.IsStock || delivery.IsStockCC || !session.User.ParameterActive("DELIVER_ON_SPART_LEVEL"))
            {
                return true;
            }
            if (delivery.Spart.Equals(string.Empty) && Container.FullProduct != null)
            {
                delivery.Spart = Container.FullProduct.Spart;
            }
            containers = new List<IContainer>();
            if (pallet != null)
            {
                containers.Add(pallet);
                foreach (Cylinder c in pallet.Cylinder)
                { containers.Add(c); }
            }
            else
            {
                containers.Add(container);
            }
            foreach (IContainer c in containers)
            {
                if (c.FullProduct != null && delivery.Spart.Equals(string.Empty))
                { delivery.Spart = c.FullProduct.Spart; }
                if (c.FullProduct != null && !c.FullProduct.Spart.Equals(delivery.Spart))
                {
                    // The dialog is only queued, not awaited, and false is returned at once.
                    dialog.QueueDialog(
                           IDialogService.DialogType.INFO,
                           null, string.Format(manager.GetString("ERROR_WRONG_SPART"), c.FullProduct.ProductNumber, c.FullProduct.Spart, delivery.Spart) + manager.GetString("CONTAINER") + " " + c.Barcode);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Looks only at items fitting this helper's item type. It returns true as soon as one of
        /// them already holds the pallet, any of its cylinders, or the single container.
        /// </summary>
        public virtual bool ContainerIsAlreadyDelivered()
        {
            foreach (DeliveryItem item in Deliverable.Items)
            {
                if (item.IsFittingItemType(deliveryItemType))
                {
                    if (pallet != null)
                    {
                        if (item.ContainerIsAlreadyDelivered(pallet))
                        {
                            return true;
                        }
                        foreach (Cylinder c in pallet.Cylinder)
                        {
                            if (item.ContainerIsAlreadyDelivered(c))
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        if (item.ContainerIsAlreadyDelivered(Container))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike ContainerIsAlreadyDelivered, this checks items of every type from the whole
        /// scanned offline ticket: its deliveries and their claims, plus the deliveries and claims
        /// of its shipment. Claims with the same number as this delivery are skipped.
        /// </summary>
        public virtual bool ContainerIsAlreadyProcessed()
        {
            List<DeliveryItem> items = new List<DeliveryItem>();
            // The current deliverable's own items are gathered only when the ticket holds no
            // deliveries.
            if (session.ScannedOfflineTicket.Deliveries.Count.Equals(0))
            {
                foreach (DeliveryItem item in Deliverable.Items)
                {
                    items.Add(item);
                }
            }
            foreach (Delivery del in session.ScannedOfflineTicket.Deliveries)
            {
                foreach (DeliveryItem item in del.Items)
                {
                    items.Add(item);
                }
                foreach (Delivery claim in del.Claims)
                {
                    if (!claim.Number.Equals(delivery.Number))
                    {
                        foreach (DeliveryItem item in claim.Items)
                        {
                            items.Add(item);
                        }
                    }
                }
            }
            if (session.ScannedOfflineTicket.Shipment != null)
            {
                foreach (Delivery shipmentdel in session.ScannedOfflineTicket.Shipment.Deliveries)
                {
                    foreach (DeliveryItem item in shipmentdel.Items)
                    {
                        items.Add(item);
                    }
                    foreach (Delivery claim in shipmentdel.Claims)
                    {
                        if (!claim.Number.Equals(delivery.Number))
                        {
                            foreach (DeliveryItem item in claim.Items)
                            {
                                items.Add(item);
                            }
                        }
                    }
                }
            }
            foreach (DeliveryItem item in items)
            {
                if (pallet != null)
                {
                    if (item.ContainerIsAlreadyDelivered(pallet))
                    {
                        return true;
                    }
                    foreach (Cylinder c in pallet.Cylinder)
                    {
                        if (item.ContainerIsAlreadyDelivered(c))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    if (item.ContainerIsAlreadyDelivered(Container))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the item from the deliverable only when its delivered, ordered and picked counts
        /// are all zero; any nonzero count keeps it.
        /// </summary>
        protected void HandleDeliveryItem(DeliveryItem item)
        {
            if (item.QuantityDelivered == 0 && item.QuantityOrdered == 0 && item.PickedContainerCount == 0)
            {
                Deliverable.Items.Remove(item);
            }
        }

        /// <summary>
        /// Takes the scanned pallet with its cylinders, or the single container, off the items that
        /// hold it. For a pallet, every touched item is collected and pruned after the loop,
        /// because HandleDeliveryItem removes from Deliverable.Items, the collection being
        /// enumerated.
        /// </summary>
        public void RemoveDeliveredContainer(bool removeIceBinContent)
        {
            List<DeliveryItem> itemsToHandle = new List<DeliveryItem>();
            foreach (DeliveryItem item in Deliverable.Items)
            {
                if (pallet != null)
                {
                    if (item.ContainerIsAlreadyDelivered(pallet))
                    {
                        item.RemoveDeliveredContainer(pallet);
                        itemsToHandle.Add(item);
                    }
                    foreach (Cylinder c in pallet.Cylinder)
                    {
                        if (item.ContainerIsAlreadyDelivered(c))
                        {
                            item.RemoveDeliveredContainer(c);
                            itemsToHandle.Add(item);
                        }
                    }
                }
                else
                {
                    // A single container is removed from the first matching item only. Leaving
                    // the loop right after HandleDeliveryItem keeps a possible removal from
                    // disturbing it.
                    if (item.ContainerIsAlreadyDelivered(Container))
                    {
                        // A full ice bin's content is taken off as untracked goods. A clone with
                        // negated quantity is added through a helper for the same item type, so a
                        // quantity of 5 is added as -5.
                        if (Container is IceBin && Container.IsFull && removeIceBinContent)
                        {
                            MassProduct content = (MassProduct)((IceBin)Container).Content.Clone();
                            content.Quantity = -content.Quantity;
                            DeliveringHelperFactory.GetInstance(deliveryItemType, delivery, content).AddUntracked();
                        }
                        item.RemoveDeliveredContainer(Container);
                        HandleDeliveryItem(item);
                        break;
                    }
                }
            }
            foreach (DeliveryItem item in itemsToHandle)
            {
                HandleDeliveryItem(item);
            }
            // For claims with DELIVER_ON_SPART_LEVEL, the Spart set by IsCorrectDivision is
            // cleared once no item still has a delivered container, so a later container can set
            // it again. Any item still holding one leaves the Spart unchanged.
            if (session.User.ParameterActive("DELIVER_ON_SPART_LEVEL") && Delivery.IsClaim)
            {
                foreach (DeliveryItem item in Delivery.Items)
                {
                    if (item.DeliveredContainerCount > 0)
                    {
                        return;
                    }
                }
                Delivery.Spart = string.Empty;
            }
        }

        /// <summary>
        /// The setter uses an as-cast, so any deliverable that is not a Delivery leaves the
        /// delivery field null.
        /// </summary>
        public override IDeliverable Deliverable
        {
            get
            {
                return delivery;
            }
            set
            {
                delivery = value as Delivery;
            }
        }

        public void UnlockContainer()
        {
            sessionService.UnlockContainer(container);
        }

        /// <summary>
        /// Online, a container that is not yet processed gets the base value unchanged. Otherwise
        /// the value is 3 for a pallet with cylinders, 1 for a pallet without cylinders and 7 for
        /// any other container, and a computed 1 is returned as 0. Offline the value is computed
        /// without the processed check.
        /// </summary>
        public override byte PalletDialogButtons2Display
        {
            get
            {
                byte palletDialogButtons2Display = 0;
                if (session.BabelIsOnline)
                {
                    if (ContainerIsAlreadyProcessed())
                    {
                        palletDialogButtons2Display = container is Pallet ? (byte)(((Pallet)container).Cylinder.Count > 0 ? 3 : 1) : (byte)7;
                    }
                    else
                    {
                        return base.PalletDialogButtons2Display;
                    }
                }
                else
                {
                    palletDialogButtons2Display = container is Pallet ? (byte)(((Pallet)container).Cylinder.Count > 0 ? 3 : 1) : (byte)7;
                }
                return palletDialogButtons2Display.Equals(1) ? (byte)0 : palletDialogButtons2Display;
            }
        }

        protected Delivery Delivery
        {
            get
            {
                return delivery;
            }
        }

        /// <summary>
        /// Records each mapped container on the item it was mapped to. A full ice bin whose content
        /// was also mapped gets that content added as untracked goods through a helper for the same
        /// item type.
        /// </summary>
        public override void AddMappedContainer(ContainerItemMapping mapping)
        {
            foreach (DictionaryEntry mapentry in mapping.Mapping)
            {
                IContainer c = mapentry.Key as IContainer;
                ((DeliveryItem)mapentry.Value).AddDeliveredContainer(c);
                if (c is IceBin iceBin && c.IsFull && iceBin.ContentMapped)
                {
                    DeliveringHelperFactory.GetInstance(deliveryItemType, delivery, iceBin.Content).AddUntracked();
                }
            }
        }

        /// <summary>
        /// Refuses extra load when an extra container is full of a configurable product, unless the
        /// delivery is a GM delivery and the container's AufNr and PosNr are both empty. A full ice
        /// bin with unmapped content passes only if a helper for that content allows the untracked
        /// goods as extra load. After these checks, new deliveries accept and all others defer to
        /// the base rule.
        /// </summary>
        public override bool AllowsContainerAsExtraLoad()
        {
            foreach (IContainer c in containerItemMapping.ExtraLoad)
            {
                if (c.IsFull && c.FullProduct.IsConfigurable)
                {
                    // if it can be configurable they will be treated at the last step
                    if (!delivery.IsGmDelivery || !c.AufNr.Equals(string.Empty) || !c.PosNr.Equals(string.Empty))
                    {
                        return false;
                    }
                }

                if (c is IceBin iceBin)
                {
                    if (c.IsFull && !iceBin.ContentMapped)
                    {
                        if (!DeliveringHelperFactory.GetInstance(deliveryItemType, delivery, iceBin.Content).AllowsUntrackedAsExtraLoad())
                        { return false; }
                    }
                }
            }

            if (delivery.IsNew)
            {
                return true;
            }
            return base.AllowsContainerAsExtraLoad();
        }

        /// <summary>
        /// Maps each container to the first fitting item whose running count is still below its
        /// ordered quantity; containers left over go to the extra load. Counts start at
        /// QuantityDelivered and each mapping adds one. Example: ordered 2, delivered 1: the first
        /// matching container raises the count to 2 and is mapped, the second fails 2 &lt; 2 and
        /// becomes extra load. Items are tried in Hashtable enumeration order, not list order.
        /// </summary>
        public ContainerItemMapping MapContainerList2Items(Delivery delivery, List<IContainer> list, DeliveryItemType deliveryItemType)
        {
            ContainerItemMapping mapping = new ContainerItemMapping();
            Hashtable itemsQty = new Hashtable();

            foreach (DeliveryItem item in delivery.Items)
            {
                if (item.IsFittingItemType(deliveryItemType))
                {
                    itemsQty.Add(item, item.QuantityDelivered);                    
                }
            }
            foreach (IContainer container in list)
            {
                // Both flags are reset so values from an earlier mapping do not carry over into
                // this one.
                if (container is IceBin)
                {
                    ((IceBin)container).ContainerMapped = false;
                    ((IceBin)container).ContentMapped = false;
                }
                bool isAdded = false;
                // A full container matches items by its full material number, any other container
                // by its empty one.
                string containerMatNr = container.IsFull ? container.MatNrFull : container.MatNrEmpty;
                foreach (DictionaryEntry entry in itemsQty)
                {
                    DeliveryItem item = entry.Key as DeliveryItem;
                    if (item.MatNr.Equals(containerMatNr) && CheckItemLgOrt(container, deliveryItemType, item, delivery) && (decimal)entry.Value < item.QuantityOrdered && CheckSalesOrderAssignment(container, item))
                    {
                        // The picking test passes when the container has no picking number, when
                        // its picking number does not contain the item's delivery number, or when
                        // it equals the item's Oid.
                        if (container.PickingNumber == null || container.PickingNumber.IndexOf(item.DeliveryNumber) < 0 || container.PickingNumber.Equals(item.Oid))
                        {
                            // Each branch leaves the loop right after this update, so the
                            // Hashtable enumeration never continues after the table has changed.
                            itemsQty[item] = ((decimal)itemsQty[item]) + 1;
                            mapping.Add(container, item);
                            // A full container of type "04" is handled as an ice bin. It counts as
                            // added only if a helper for its content reports that untracked goods
                            // are needed; otherwise it stays in the mapping and is also put into
                            // the extra load.
                            if ("04".Equals(container.ContainerType) && container.IsFull)
                            {
                                ((IceBin)container).ContainerMapped = true;
                                isAdded = DeliveringHelperFactory.GetInstance(deliveryItemType, delivery, ((IceBin)container).Content).UntrackedNeeded();
                                ((IceBin)container).ContentMapped = isAdded;
                                break;
                            }
                            isAdded = true;
                            break;
                        }
                    }
                }
                if (!isAdded)
                {
                    mapping.AddExtraLoad(container);
                }
            }
            return mapping;
        }

        /// <summary>
        /// Returns and claims on a customer delivery skip the storage location check. In every
        /// other case the container's StorageLoc must equal the item's LgOrt.
        /// </summary>
        private bool CheckItemLgOrt(IContainer c, DeliveryItemType deliveryItemType, DeliveryItem item, Delivery delivery)
        {
            if (deliveryItemType.Equals(DeliveryItemType.AnyReturn) || deliveryItemType.Equals(DeliveryItemType.Claim))
            {
                if (delivery.IsCustomerDelivery) // returns on customer will be done with original container
                {
                    return true;
                }
            }

            if (c.StorageLoc.Equals(item.LgOrt))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the container list and the mapping that the later add steps read from the fields;
        /// true means no container was left as extra load.
        /// </summary>
        public override Task<bool> ContainerNeeded()
        {
            containers = new List<IContainer>();
            if (pallet != null)
            {
                containers.Add(pallet);
                foreach (Cylinder c in pallet.Cylinder)
                { containers.Add(c); }
            }
            else
            {
                containers.Add(container);
            }
            containerItemMapping = MapContainerList2Items(delivery, containers, deliveryItemType);
            return Task.FromResult(!containerItemMapping.HasExtraLoad);
        }

        public override void AddContainer()
        {
            AddMappedContainer(containerItemMapping);
        }

        /// <summary>
        /// Adds the mapped containers first. Each unmapped one then goes to the first tracked item
        /// with the same material and storage location, or a new item is created for it with a
        /// status from GetStatus4ExtraLoadItem. Relies on the container list and mapping left by
        /// ContainerNeeded.
        /// </summary>
        public override Task AddContainerAsExtraload()
        {
            AddMappedContainer(containerItemMapping);
            foreach (IContainer c in containers)
            {
                if (!containerItemMapping.Mapping.Contains(c))
                {
                    DeliveryItem item = GetFirstItem4Extraload(c);
                    if (item != null)
                    {
                        item.AddDeliveredContainer(c);
                    }
                    else
                    {
                        DeliveryItemCreator creator = new DeliveryItemCreator(delivery, deliveryItemType);
                        item = creator.CreateDeliveryItem(c, GetStatus4ExtraLoadItem(c, deliveryItemType));
                    }
                }
                if (c is IceBin iceBin && c.IsFull && !iceBin.ContentMapped && iceBin.Content.Product != null)
                {
                    // untracked will be created with the adding of iceBin here as extraload, this is the last step                  
                    DeliveringHelperFactory.GetInstance(deliveryItemType, delivery, iceBin.Content).AddUntrackedAsExtraload();
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Example: a full cylinder gets "02", while an empty one or any return gets "01". A pallet
        /// always gets "01", and so does an ice bin except for claims.
        /// </summary>
        protected string GetStatus4ExtraLoadItem(IContainer container, DeliveryItemType deliveryItemType)
        {
            string status = deliveryItemType == DeliveryItemType.AnyReturn || container.IsEmpty ? "01" : "02"; // 01=Pendent, 02=Gepickt, 04=Pack
            if (container is Pallet || (container is IceBin && !deliveryItemType.Equals(DeliveryItemType.Claim)))
            {
                status = "01"; // falls Ware von Eiskiste kommt        
            }
            return status;
        }

        /// <summary>
        /// Passes at once for stock, stock CC, component, GM and returns PO deliveries, and for a
        /// ship-to customer with the plant-customer flag set. Otherwise each customer-owned
        /// container of a customer-owned product must belong to the ship-to party, or to a customer
        /// for which the sold-to customer has a WE contact. The first container failing both is
        /// logged, shown in a blocking info dialog, and makes the method return false.
        /// </summary>
        public virtual bool IsCorrectCustomer()
        {
            if (delivery.IsStock || delivery.IsStockCC || delivery.IsComponent || delivery.IsGmDelivery || (delivery.ShipToCustomer != null && delivery.ShipToCustomer.IsFenvovanPlantCustomer) || delivery.IsReturnsPO)
            {
                return true;
            }

            // für die G&M Retoure Regularulierung geplant: 
            // Nummer in Container ist die von Fenvovan, die User soll sich freigeben dürfen
            // in diesem Fall keine Überprüfung des Kunden
            if (deliveryItemType.Equals(DeliveryItemType.AnyReturn) && session.User.ParameterActive("RETURN_CUST_CONT_UPDATE_OWNER"))
            {
                return true;
            }

            containers = new List<IContainer>();
            if (pallet != null)
            {
                containers.Add(pallet);
                foreach (Cylinder c in pallet.Cylinder)
                {
                    containers.Add(c);
                }
            }
            else
            {
                containers.Add(container);
            }
            foreach (IContainer c in containers)
            {
                if (c.FullProduct != null && c.FullProduct.IsCustomerOwned && c.IsCustomerOwned && !c.CustomerNumber.Equals(delivery.ShipToParty))
                {
                    // Check if container's CustomerNumber has a WE contact for the Sold-To party
                    // This allows containers for child locations (shipping plants) under same Sold-To
                    if (delivery.SoldToCustomer.GetContact("WE", c.CustomerNumber) != null)
                    {
                        // Container customer has WE contact with Sold-To - this is a valid child shipping plant
                        log.Debug(this, $"IsCorrectCustomer - Container {c.Barcode} customer validated via WE contact for customer {StringUtil.CutLeadingZeros(c.CustomerNumber)}");
                        continue;
                    }
                    
                    // Container customer doesn't have WE contact - show error
                    log.Error(this, $"IsCorrectCustomer - REJECTED: Container {c.Barcode} customer mismatch. Container Customer: {StringUtil.CutLeadingZeros(c.CustomerNumber)}, Delivery ShipTo: {StringUtil.CutLeadingZeros(delivery.ShipToParty)}, SoldTo: {delivery.SoldToParty}", null);
                    
                    // GetAwaiter().GetResult() blocks until the queued dialog task completes, and
                    // only then is false returned.
                    dialog.QueueDialog(
                           IDialogService.DialogType.INFO,
                           string.Format(manager.GetString("ERROR_CUSTOMEROWNED_MISMATCH"), c.Barcode, StringUtil.CutLeadingZeros(c.CustomerNumber), StringUtil.CutLeadingZeros(delivery.ShipToParty)), manager.GetString("CONTAINER") + " " + c.Barcode).GetAwaiter().GetResult();
                    return false;
                }
            }
            
            log.Debug(this, $"IsCorrectCustomer - All containers validated for delivery {delivery.Number}");
            return true;
        }

        public virtual bool IsCorrectsWorkflow()
        {
            return true;
        }

        /// <summary>
        /// Nothing to check by default; subclasses may override it.
        /// </summary>
        public virtual Task CheckDeliveryItemWorkflow()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Asks whether the unneeded container is taken as extra load; true means yes.
        /// </summary>
        public virtual bool ShowExtraLoadQuestion()
        {
            return ShowNotNeededDialog((Func<Task>[])null).GetAwaiter().GetResult();
        }

        /// <summary>
        /// False means the container may be used here: its picking number is empty, contains this
        /// delivery's number, or, for a non-stock delivery in a shipment, contains the shipment
        /// number. Matching uses IndexOf, so any substring match counts.
        /// </summary>
        protected bool ContainerPicked4OtherDelivery()
        {
            if (container.PickingNumber.Equals(string.Empty))
            {
                return false;
            }
            if (container.PickingNumber.IndexOf(delivery.Number) > -1)
            {
                return false;
            }
            if (!delivery.IsStock && !delivery.IsStockCC && !delivery.ShipmentNumber.Equals(string.Empty) && container.PickingNumber.IndexOf(delivery.ShipmentNumber) > -1)
            { // only when in shipment
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the first tracked item of this item type with the same material and storage
        /// location, or null. Returns and empty containers use the empty material number; full
        /// containers use the full one.
        /// </summary>
        protected DeliveryItem GetFirstItem4Extraload(IContainer container)
        {
            string matNr = (deliveryItemType == DeliveryItemType.AnyReturn || container.IsEmpty ? container.MatNrEmpty : container.MatNrFull);
            foreach (DeliveryItem itemOnDelivery in delivery.Items)
            {
                if (itemOnDelivery.IsFittingItemType(deliveryItemType) &&
                    itemOnDelivery.MatNr.Equals(matNr) && itemOnDelivery.IsTracked && itemOnDelivery.LgOrt.Equals(container.StorageLoc))
                {
                    return itemOnDelivery;
                }
            }
            return null;
        }

        public void ShowAlreadyProcessedDialog()
        {
            dialog.QueueDialog(
                   IDialogService.DialogType.INFO,
                   null, manager.GetString("ERROR_DELIVERY_ALREADY_DELIVERED")).GetAwaiter().GetResult();
        }

        public DeliveryItemType DeliveryItemType
        {
            get { return deliveryItemType; }
        }

        /// <summary>
        /// Container types outside the five listed leave the type text empty. The first callback
        /// sets the result to true and the second to false; if neither has run when the queued
        /// dialog task completes, false is returned.
        /// </summary>
        public virtual async Task<bool> ShowAlreadyDeliveredDialog()
        {
            string type = string.Empty;
            switch (container.ContainerType)
            {
                case "01":
                    type = manager.GetString("CYLINDER");
                    break;
                case "02":
                    type = manager.GetString("BUNDLE");
                    break;
                case "04":
                    type = manager.GetString("ICEBIN");
                    break;
                case "03":
                    type = manager.GetString("PALLET");
                    break;
                case "05":
                    type = manager.GetString("GENERIC_CONTAINER");
                    break;
            }
            bool result = false;
            await dialog.QueueDialog(IDialogService.DialogType.ERROR, IDialogService.DialogButtons.YES_NO,
                                     null, string.Format(manager.GetString("ERROR_CONTAINER_ALREADY_DELIVERED"), type, container.Barcode),
                                     new Func<Task>[]
                                     {
                                         new Func<Task>(async () =>
                                         {
                                             result = true;
                                             await Task.CompletedTask;
                                         }),
                                         new Func<Task>(async () =>
                                         {
                                             result = false;
                                             await Task.CompletedTask;
                                         })
                                     });
            return result;
        }

        public virtual void ShowNotForDeliverDialog()
        {
            dialog.QueueDialog(IDialogService.DialogType.INFO,
                               null, string.Format(manager.GetString("ERROR_CONTAINER_NOT_FOR_DELIVER"), container.Barcode)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// This message shows the container's stock type rather than its barcode.
        /// </summary>
        public virtual void ShowNotForReturnDialog()
        {
            dialog.QueueDialog(IDialogService.DialogType.INFO,
                               null, string.Format(manager.GetString("GM_WRONG_STOCKTYPE"), ": " + container.GetStockTypeString())).GetAwaiter().GetResult();
        }

        public virtual void ShowNotForClaimDialog()
        {
            dialog.QueueDialog(IDialogService.DialogType.INFO,
                               null, string.Format(manager.GetString("ERROR_CONTAINER_NOT_FOR_CLAIM"), container.Barcode)).GetAwaiter().GetResult();
        }


        public virtual void ShowNotForComponentDialog()
        {
            dialog.QueueDialog(IDialogService.DialogType.INFO,
                               null, string.Format(manager.GetString("ERROR_CONTAINER_NOT_FOR_COMPONENT"), container.Barcode)).GetAwaiter().GetResult();
        }

        public virtual void ShowNotForDeliveryDialog()
        {
            dialog.QueueDialog(IDialogService.DialogType.INFO,
                               null, string.Format(manager.GetString("ERROR_CONTAINER_PICKED_FOR_OTHER_DOC"), container.Barcode)).GetAwaiter().GetResult();
        }

    }

}
