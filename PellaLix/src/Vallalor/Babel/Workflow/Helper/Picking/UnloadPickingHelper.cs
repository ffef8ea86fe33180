/*
 * Picking helper for an UnloadCollection that hands each operation to the collection. A container
 * is needed when the collection says so. Adding a container, normally or as extra load, adds it to
 * the collection, and removing it takes it out again. Any container is accepted as extra load, and
 * the container-state check does nothing.
 */
using System;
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
    public class UnloadPickingHelper : APickingHelper
    {
        /// <summary>
        /// Set only through the Deliverable setter; a deliverable that is not an UnloadCollection
        /// leaves it null.
        /// </summary>
        UnloadCollection collection;
        public UnloadPickingHelper(IDeliverable deliverable, IContainer container,
            ILoggingService logging, ISession session, IBabelSessionService sessionService, 
            IDialogService dialog, IBabelResourceManager manager)
            : base(deliverable, container, logging, session, sessionService, dialog, manager)
        {
        }

        public override BO.IDeliverable Deliverable
        {
            get { return this.collection; }
            set { this.collection = value as UnloadCollection; }
        }

        /// <summary>
        /// Checks if the container is needed by the specific deliverable document helper.
        /// </summary>
        /// <returns>True if it is needed. Otherwise false.</returns>
        public override Task<bool> ContainerNeeded()
        {
            return Task.FromResult(collection.Needs(container));
        }

        public override bool AllowsContainerAsExtraLoad()
        {
            return true;
        }

        public override void AddContainer()
        {
            collection.Add(container);
        }

        /// <summary>
        /// Check if a container is already picked.
        /// </summary>
        /// <returns>True if the container is already picked. Otherwise false.</returns>
        public override bool ContainerIsAlreadyPicked()
        {
            // The container counts as picked as soon as any item reports it; every item is assumed
            // to implement IPickable.
            foreach (IItem item in Deliverable.Items)
            {
                if ((item as IPickable).ContainerIsAlreadyPicked(this.Container))
                {
                    return true;
                }
            }
            return false;
        }

        public override void RemovePickedContainer()
        {
            collection.Remove(container);
        }

        /// <summary>
        /// Sets the container as extra-load.
        /// </summary>
        public override Task AddContainerAsExtraload()
        {
            // Extra load is treated the same as a regular add.
            collection.Add(container);
            return Task.CompletedTask ;
        }

        public override Task<IWorkflowController> ProcessPallet(IContainerAction containerAction)
        {
            return null;
        }


        /// <summary>
        /// No state check is done for unloading; the completed task lets the workflow continue.
        /// </summary>
        public override Task CheckContainerState(String status)
        {
            return Task.CompletedTask;
        }

       
    }
}
