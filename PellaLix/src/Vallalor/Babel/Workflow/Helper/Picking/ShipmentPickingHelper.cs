/*
 * Picking helper for a Shipment that works through the shipment's ItemCollection. ContainerNeeded
 * asks the collection whether it needs the affected containers and passes the helper's extraload
 * list along. That list is later reused by the not-needed dialogs and by the extra-load permission
 * check. AddContainer then commits the collection's changed items, records each container as
 * picked and resets the assignment, so it relies on an earlier needs check having filled
 * ChangedItems. Full IceBins are handled twice over, once as containers and once through their
 * content as an untracked quantity.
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
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace Vallalor.Babel.Workflow.Helper.Picking
{
    public class ShipmentPickingHelper : APickingHelper
    {
        /// <summary>
        /// Set only through the Deliverable setter; a deliverable that is not a Shipment leaves it
        /// null.
        /// </summary>
        private Shipment shipment;
        /// <summary>
        /// Handed to ItemCollection.Needs and then read by the dialogs and
        /// AllowsContainerAsExtraLoad.
        /// </summary>
        private List<IContainer> extraload = new List<IContainer>();

        public ShipmentPickingHelper(IDeliverable deliverable,
            IContainer container,
            ILoggingService logging, ISession session, IDialogService dialog,
            IBabelResourceManager manager, IBabelSessionService sessionService)
            : base(deliverable, container, logging, session, sessionService, dialog, manager)
        {
        }

        public override IDeliverable Deliverable
        {
            get { return this.shipment; }
            set { this.shipment = value as Shipment; }
        }

        public override bool ContainerIsAlreadyPicked()
        {
            // For a pallet, a hit on either the pallet itself or any of its cylinders counts as
            // already picked.
            if (pallet != null)
            {
                if (this.shipment.ContainerIsAlreadyPicked(pallet))
                {
                    return true;
                }
                foreach (Cylinder c in pallet.Cylinder)
                {
                    if (this.shipment.ContainerIsAlreadyPicked(c))
                    {
                        return true;
                    }
                }
            }
            else
            {
                return this.shipment.ContainerIsAlreadyPicked(container);
            }
            return false;
        }

        public override Task<bool> ContainerNeeded()
        {
            // A full IceBin is needed only if the shipment needs the bin and also needs its
            // content, checked by an untracked picking helper with status "02".
            if (this.container is IceBin && container.IsFull)
            {
                return Task.FromResult(this.shipment.ItemCollection.Needs(AffectedContainers, extraload) 
                    && PickingHelperFactory.GetInstance(shipment, ((IceBin)this.container).Content, "02")
                    .UntrackedNeeded());
            }

            return Task.FromResult(this.shipment.ItemCollection.Needs(AffectedContainers, extraload));
        }

        public override void AddContainer()
        {
            // Changed items not yet in Items are added before their quantities are updated, so
            // each one exists in the item table.
            foreach (DictionaryEntry e in this.shipment.ItemCollection.ChangedItems)
            {
                if (!this.shipment.ItemCollection.Items.ContainsKey(e.Key))
                {
                    this.shipment.ItemCollection.Items.Add(e.Key, e.Value);
                }

                QuantityCacheItem qci = e.Value as QuantityCacheItem;
                foreach (IContainer cont in qci.Container)
                {
                    // Actual grows by one per assigned container, and each container is recorded
                    // on the shipment.
                    qci.Actual++;
                    this.shipment.AddPickedContainer(cont);

                    if (cont is IceBin && cont.IsFull)
                    {
                        // A full IceBin's content is also booked as a picked untracked quantity.
                        this.shipment.AddPickedUntracked(((IceBin)cont).Content);
                    }
                }
            }
            // Clears the container assignments left behind by the needs check once they have been
            // committed.
            this.shipment.ItemCollection.ResetAssignment();
        }


        public override Task AddContainerAsExtraload()
        {
            // Availability of all changed items is checked before anything is committed as extra
            // load.
            sessionService.CheckAvailability(this.shipment.ItemCollection.ChangedItems.Values);
            AddContainer();
            return Task.CompletedTask ;
        }

        public override void RemovePickedContainer()
        {
            if (pallet != null)
            {
                // Removing a pallet also removes each of its cylinders from the picked set.
                this.shipment.RemovePickedContainer(pallet);
                foreach (Cylinder c in pallet.Cylinder)
                {
                    this.shipment.RemovePickedContainer(c);
                }
            }
            else
            {

                this.shipment.RemovePickedContainer(container);

                if (this.container is IceBin && this.container.IsFull)
                {

                    // Reversing a full IceBin books its content again with a negated quantity,
                    // which cancels the earlier untracked pick.
                    IUntracked unpack = new MassProduct(((IceBin)this.container).Content.Product, ((IceBin)this.container).Content.BatchNumber);
                    unpack.Quantity = -((IceBin)this.container).Content.Quantity;
                    this.shipment.AddPickedUntracked(unpack);
                }
            }
        }

        public override Task<bool> ShowNotNeededDialog(Func<Task>[] actions)
        {
            return base.ShowNotNeededDialog(this.extraload, actions);
        }

        public override async Task ShowNotNeededInformation(Func<Task>[] actions)
        {
            await base.ShowNotNeededInformation(this.extraload, actions);
        }


        /// <summary>
        /// Check if Container is full and configurable.
        /// </summary>
        /// <returns>False if Container is full and configurable. Otherwise true.</returns>
        public override bool AllowsContainerAsExtraLoad()
        {
            foreach (IContainer cont in this.extraload)
            {
                // Any full extra-load container with a configurable product blocks extra load,
                // whatever the base rules say.
                if (cont.IsFull && cont.FullProduct.IsConfigurable)
                {
                    return false;
                }
            }

            return base.AllowsContainerAsExtraLoad();
        }

        /// <summary>
        /// Execute Pallet processing.
        /// In case no dialog should be shown,
        /// PalletProcessingMode is set to PlaceOnlyPalletMode.
        /// </summary>
        public override Task<IWorkflowController> ProcessPallet(IContainerAction containerAction)
        {
            if (container is Pallet && session.User.ParameterActive("PICK_PALLET_NO_DIALOG"))
            {
                //In case of expediting a pallet containing cylinders 
                //the cylinders remain in the pallet. Go to expediting.
                if (((Pallet)container).Cylinder.Count == 0 || !ContainerIsAlreadyPicked())
                {
                    session.PalletProcessingMode = PalletDialogResult.PlaceOnlyPalletMode;
                 }
            }

            return base.ProcessPallet(containerAction);
        }
    }


}
