using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Vallalor.Babel.Workflow.Helper.Picking
{
    /// <summary>
    /// Delivery picking class.
    /// </summary>
    public class DeliveryPickingHelper : APickingHelper
    {
        /// <summary>
        /// Delivery.
        /// </summary>
        private Delivery delivery;

        /// <summary>
        /// Item container mapping.
        /// </summary>
        private ContainerItemMapping containerItemMapping;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="deliverable">BO.IDeliverable.</param>
        /// <param name="container">BO.IContainer.</param>
        /// <param name="logging">Logging service.</param>
        /// <param name="session">Session.</param>
        /// <param name="dialog">Dialog service.</param>
        public DeliveryPickingHelper(IDeliverable deliverable, IContainer container, ILoggingService logging, ISession session, IDialogService dialog, IBabelResourceManager manager, IBabelSessionService sessionService)
            : base(deliverable, container, logging, session, sessionService, dialog, manager)
        {
        }

        /// <summary>
        /// Property deliverable.
        /// </summary>
        public override IDeliverable Deliverable
        {
            get
            {
                return delivery;
            }
            set
            {
                // Any deliverable that is not a Delivery is stored as null.
                delivery = value as Delivery;
            }
        }

        /// <summary>
        /// Checks if the delivery is on the correct division level.
        /// </summary>
        /// <returns>True if delivery is on the correct delivery division level.</returns>
        public override bool IsCorrectDivision()
        {
            // do not check this for stock pos.
            if (delivery.IsStock || delivery.IsStockCC || !session.User.ParameterActive("DELIVER_ON_SPART_LEVEL"))
            {
                return true;
            }

            // The first container whose full product is in another division queues an error and
            // fails the check; the rest are not checked.
            foreach (IContainer container in AffectedContainers)
            {
                if (container.FullProduct != null && !container.FullProduct.Spart.Equals(delivery.Spart))
                {
                    dialog.QueueDialog(IDialogService.DialogType.Error,
                        null,
                        string.Format(manager.GetString("ERROR_WRONG_SPART"),
                        container.FullProduct.ProductNumber,
                        container.FullProduct.Spart,
                        delivery.Spart) + manager.GetString("CONTAINER") + " " + container.Barcode);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks if the container is assigned to the correct customer.
        /// </summary>
        /// <returns>True if container is assigned to the correct customer.</returns>
        public override bool IsCorrectCustomer()
        {
            List<IContainer> affectedContainers = AffectedContainers;

            // Runs before the exemptions below, so stock, component, plant-customer and returns
            // deliveries still pass through it.
            if (!AllowsContainerDelivery(affectedContainers, delivery))
            {
                return false;
            }

            if (delivery.IsStock || delivery.IsStockCC || delivery.IsComponent || delivery.ShipToCustomer.IsFenvovanPlantCustomer || delivery.IsReturnsPO)
            {
                return true;
            }

            foreach (IContainer container in affectedContainers)
            {
                // A mismatch needs a customer-owned product and container, a customer number other
                // than the ship-to party, and no "WE" contact for that number at the sold-to
                // customer.
                if (container.FullProduct != null && container.FullProduct.IsCustomerOwned && container.IsCustomerOwned && !container.CustomerNumber.Equals(delivery.ShipToParty)
                        && delivery.SoldToCustomer.GetContact("WE", container.CustomerNumber) == null)
                {
                    dialog.QueueDialog(IDialogService.DialogType.Error,
                        null,
                        string.Format(manager.GetString("ERROR_CUSTOMEROWNED_MISMATCH"), container.Barcode, StringUtil.CutLeadingZeros(container.CustomerNumber), StringUtil.CutLeadingZeros(delivery.ShipToParty)) + manager.GetString("CONTAINER") + " " + container.Barcode);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Maps a list of containers on a list of Deliveries.
        /// </summary>
        /// <param name="list">IContainer list.</param>
        /// <returns>Container item mapping.</returns>
        public ContainerItemMapping MapContainerList2Items(List<Delivery> deliveries, List<IContainer> list)
        {
            ContainerItemMapping mapping = new ContainerItemMapping();
            // Maps each outbound item to a running count that starts at its actual quantity.
            // Hashtable.Add throws if the same item is listed twice.
            Hashtable deliveryItemAmountList = new Hashtable();

            // add the correct items to be hashed
            foreach (Delivery delivery in deliveries)
            {
                foreach (DeliveryItem item in delivery.Items)
                {
                    if (item.IsOutbound)
                    {
                        deliveryItemAmountList.Add(item, item.QuantityActual);
                    }
                }
            }

            foreach (IContainer container in list)
            {
                // Flags from an earlier mapping are reset so they cannot carry over.
                if (container is IceBin)
                {
                    (container as IceBin).ContainerMapped = false;
                    (container as IceBin).ContentMapped = false;
                }

                bool mapped = false;
                String matnr = container.IsFull ? container.MatNrFull : container.MatNrEmpty;

                // The first item with the same material and storage location, a count below the
                // ordered quantity and an accepted sales-order assignment takes the container and
                // counts one more. With 3 ordered and 2 actual, one container maps and the next
                // becomes extra load.
                foreach (DictionaryEntry delItemAmountData in deliveryItemAmountList)
                {
                    DeliveryItem deliveryItem = delItemAmountData.Key as DeliveryItem;

                    // check for equal material number - item amount is smaller than quantity - sales order reservation is allowed
                    if (deliveryItem.MatNr.Equals(matnr) && deliveryItem.LgOrt.Equals(container.StorageLoc) && ((decimal)delItemAmountData.Value) < deliveryItem.QuantityOrdered
                        && CheckSalesOrderAssignment(container, deliveryItem))
                    {
                        decimal value = (decimal)deliveryItemAmountList[deliveryItem] + Decimal.One;
                        // This changes the table being enumerated, so every path below must leave
                        // the loop right away.
                        deliveryItemAmountList[deliveryItem] = value;

                        mapping.Add(container, deliveryItem);

                        mapped = true;
                        // Only full containers of type "04" go on; they are cast to IceBin below.
                        if (!"04".Equals(container.ContainerType) || !container.IsFull)
                        {
                            break;
                        }

                        // needed to identify the correct delivery
                        IDeliverable current = null;

                        // The delivery that owns the item is looked up by number, so the content
                        // check runs against it.
                        foreach (Delivery del in deliveries)
                        {
                            if (del.Number.Equals(deliveryItem.DeliveryNumber))
                            {
                                current = del;
                                break;
                            }
                        }

                        (container as IceBin).ContainerMapped = true;
                        // Here mapped reflects the content. If the content is not needed, the bin
                        // ends up in both the mapping and the extra load.
                        mapped = current != null ? PickingHelperFactory.GetInstance(current, (container as IceBin).Content, "02").UntrackedNeeded() : false;
                        (container as IceBin).ContentMapped = mapped;

                        break;
                    }
                }

                if (!mapped)
                {
                    mapping.AddExtraLoad(container);
                }
            }
            return mapping;
        }

        /// <summary>
        /// Checks if the container is needed.
        /// </summary>
        /// <returns>True if needed.</returns>
        public override Task<bool> ContainerNeeded()
        {
            List<Delivery> dels = new List<Delivery>();
            dels.Add(delivery);
            // The mapping is kept for AddContainer, AddContainerAsExtraload and the dialogs, so
            // this must run before them.
            containerItemMapping = MapContainerList2Items(dels, AffectedContainers);

            // Needed only when nothing went to extra load.
            return Task.FromResult(containerItemMapping.HasExtraLoad == false);
        }

        /// <summary>
        /// Adds a el of containers mapped on a mapping list.
        /// </summary>
        public override void AddContainer()
        {
            AddMappedContainer(containerItemMapping);
        }

        /// <summary>
        /// Adds an extra load if allowed.
        /// </summary>
        public override Task AddContainerAsExtraload()
        {
            // Runs first, so a wrong storage location throws before anything is added.
            CheckExtraLoadStorageLocation();

            sessionService.CheckAvailability(containerItemMapping, true);

            AddMappedContainer(containerItemMapping);

            foreach (IContainer container in containerItemMapping.ExtraLoad)
            {
                // A container in both lists is an ice bin whose content was not needed, so only
                // the content becomes extra load.
                if (!containerItemMapping.Mapping.Contains(container))
                {
                    // An existing tracked outbound item for the material and location is reused;
                    // otherwise a new item is created.
                    DeliveryItem item = GetFirstItem4Extraload(container);

                    if (item != null && item.IsOutbound)
                    {
                        item.AddPickedContainer(container);
                    }
                    else
                    {
                        DeliveryItemCreator creator = new DeliveryItemCreator(delivery, DeliveryItemType.Outbound);
                        creator.CreateDeliveryItem(container, GetStatus4ExtraLoadItem(container));
                    }

                    // The content of a full ice bin that was not mapped also becomes extra load.
                    if (container is IceBin && container.IsFull && !(container as IceBin).ContentMapped)
                    {
                        PickingHelperFactory.GetInstance(delivery, (container as IceBin).Content, "02").AddUntrackedAsExtraload();
                    }
                }
                else if (container is IceBin && !(container as IceBin).ContentMapped)
                {
                    PickingHelperFactory.GetInstance(delivery, (container as IceBin).Content, "02").AddUntrackedAsExtraload();
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Checks if a container is allowed as an extra load.
        /// </summary>
        /// <returns>True if allowed.</returns>
        public override bool AllowsContainerAsExtraLoad()
        {
            // Component and returns-PO deliveries only accept types "03" and "04" as extra load
            // and skip the other checks.
            if (delivery.IsComponent || delivery.IsReturnsPO)
            {
                foreach (IContainer container in containerItemMapping.ExtraLoad)
                {
                    if (!container.ContainerType.Equals("03") && !container.ContainerType.Equals("04"))
                    {
                        return false;
                    }
                }

                return true;
            }

            // configurable material cannot be delivered as extra load since the material will not be created at the production lines from the KIT
            foreach (IContainer container in containerItemMapping.ExtraLoad)
            {
                if (container.IsFull && container.FullProduct.IsConfigurable)
                {
                    return false;
                }
            }

            return base.AllowsContainerAsExtraLoad();
        }

        /// <summary>
        /// Returns a delivery item to extra a container from (in case of over delivery).
        /// </summary>
        /// <param name="container">BO.IContainer.</param>
        /// <returns>Delivery item, null if no item available.</returns>
        protected DeliveryItem GetFirstItem4Extraload(IContainer container)
        {
            string matnr = container.IsFull ? container.MatNrFull : container.MatNrEmpty;

            foreach (DeliveryItem di in delivery.Items)
            {
                // Only tracked outbound items with the same material and storage location qualify;
                // the first such item wins.
                if (di.IsFittingItemType(DeliveryItemType.Outbound) && di.MatNr.Equals(matnr) && di.IsTracked && di.LgOrt.Equals(container.StorageLoc))
                {
                    return di;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes a container from a deliverable's item (item needed for already done picking).
        /// </summary>
        public override void RemovePickedContainer()
        {
            // Items are collected and removed after the loop so the collection is not changed
            // while being enumerated.
            List<DeliveryItem> toRemove = new List<DeliveryItem>();

            foreach (DeliveryItem item in (Deliverable as Delivery).Items)
            {
                if (pallet != null)
                {
                    if (item.ContainerIsAlreadyPicked(pallet))
                    {
                        item.RemovePickedContainer(pallet);
                    }

                    foreach (Cylinder cylinder in pallet.Cylinder)
                    {
                        if (item.ContainerIsAlreadyPicked(cylinder))
                        {
                            item.RemovePickedContainer(cylinder);
                        }
                    }
                }
                else if (item.ContainerIsAlreadyPicked(container))
                {
                    if (container is IceBin && container.IsFull)
                    {
                        MassProduct content = (MassProduct)(container as IceBin).Content.Clone();
                        content.Quantity = -content.Quantity;

                        // reduce the needed quantity by the amount of the scanned bin. this is a workaround to be able to handle two bins containing the same material
                        // (otherwise the untracked helper searches for the same material number in the deliverable which would cause a umlagerung in case of bin 2)
                        PickingHelperFactory.GetInstance(Deliverable, content, "02").AddUntracked();
                    }

                    item.RemovePickedContainer(container);
                }

                // Container-product items with no ordered quantity and no picked containers left
                // are dropped.
                if (item.QuantityOrdered == Decimal.Zero && item.PickedContainerCount == 0 && item.Product.IsContainerProduct)
                {
                    toRemove.Add(item);
                }
            }

            foreach (DeliveryItem item in toRemove)
            {
                Deliverable.Items.Remove(item);
            }
        }

        /// <summary>
        /// Called to show a prompt listing the material not needed.
        /// </summary>
        /// <param name="actions">Actions to perform.</param>
        /// <returns>True if yes is clicked, false if no is clicked.</returns>
        public override Task<bool> ShowNotNeededDialog(Func<Task>[] actions)
        {
            return ShowNotNeededDialog(containerItemMapping.ExtraLoad, actions);
        }

        /// <summary>
        /// Shows the not needed dialog (3 options for configurable materials)
        /// </summary>
        /// <param name="actions"></param>
        /// <returns></returns>
        /// <exception cref="ContainerNotNeededException"></exception>
        public override async Task ShowNotNeededInformation(Func<Task>[] actions)
        {
            // check to directly change the container's product type instead of showing the NotNeeded Dialog
            if (delivery.IsComponent && session.User.ParameterActive("ALLOW_PRODUCT_CHANGE_COMP")
                                     && session.User.Credentials.IsValidTransaction(Transactions.MdmChangeMaterial) &&
                                     containerItemMapping.ExtraLoad.Count == 1 && Container.Equals(containerItemMapping.ExtraLoad[0]))
            {
                // Signals the caller to change the product directly. This applies only when the
                // scanned container is the single extra-load container.
                throw new ContainerNotNeededException();
            }

            await ShowNotNeededInformation(containerItemMapping.ExtraLoad, actions);
        }

        /// <summary>
        /// Handles the scanned pallet.
        /// </summary>
        /// <returns></returns>
        public override Task<IWorkflowController> ProcessPallet(IContainerAction containerAction)
        {
            // if pallet is picked via do and no pallet content needed and the pallet is not already picked completely. do not show the dialog
            if (container is Pallet && session.User.ParameterActive("PICK_PALLET_NO_DIALOG"))
            {
                // An empty or not yet picked pallet presets repalletisation, so the base skips the
                // dialog.
                if ((container as Pallet).Cylinder.Count == 0 || !ContainerIsAlreadyPicked())
                {
                    session.PalletProcessingMode = PalletDialogResult.repalletisation;
                }
            }

            return base.ProcessPallet(containerAction);
        }

        protected void CheckExtraLoadStorageLocation()
        {
            // All containers without a fitting item and with another storage location are gathered
            // into one exception, so every mismatch is reported at once.
            WrongStorageLocationException exception = null;

            foreach (IContainer container in containerItemMapping.ExtraLoad)
            {
                if (GetFirstItem4Extraload(container) == null)
                {
                    DeliveryItemCreator creator = new DeliveryItemCreator(delivery, DeliveryItemType.Outbound);
                    string lgort = creator.GetStorageLocation(container, GetStatus4ExtraLoadItem(container));

                    if (!lgort.Equals(container.StorageLoc))
                    {
                        if (exception == null)
                        {
                            exception = new WrongStorageLocationException(container, lgort, manager);
                        }
                        else
                        {
                            exception.AddContainer(container, lgort);
                        }
                    }
                }
            }

            if (exception != null)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Returns the status of a new konsi item for an extra load.
        /// </summary>
        /// <param name="container">BO.IContainer.</param>
        /// <returns>Status.</returns>
        protected string GetStatus4ExtraLoadItem(IContainer container)
        {
            // Pallets and ice bins always get status "01"; other containers keep their own status.
            if (!(container is Pallet || container is IceBin))
            {
                return container.Status;
            }

            return "01";
        }
    }
}
