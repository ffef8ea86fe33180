/*
 * Untracked counterpart of UnloadPickingHelper: need, add and extra-load add all go straight to
 * the UnloadCollection, and extra load is always allowed.
 */
using System;
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace Vallalor.Babel.Workflow.Helper.Picking
{
    public class UnloadUntrackedPickingHelper : AUntrackedHelper
    {
        UnloadCollection collection;
        IUntracked untracked;
        String status;
        public UnloadUntrackedPickingHelper(IDeliverable deliverable, IUntracked untracked, string status,
            ISession session, IBabelSessionService sessionService, IBabelResourceManager manager, IDialogService dialog)
            : base(session, sessionService, manager, dialog)
        {
            // A deliverable that is not an UnloadCollection leaves the collection null.
            this.collection = deliverable as UnloadCollection;
            this.untracked = untracked;
            this.status = status;
        }

        public override IDeliverable Deliverable
        {
            get { return this.collection; }
        }
        public override IUntracked Untracked
        {
            get
            {
                return this.untracked;
            }
        }

        public override bool UntrackedNeeded()
        {
            return this.collection.Needs(this.untracked);
        }

        public override void AddUntracked()
        {
            collection.Add(this.untracked);
        }

        public override bool AllowsUntrackedAsExtraLoad()
        {
            return true;
        }

        public override void AddUntrackedAsExtraload()
        {
            // Extra load adds to the collection exactly as AddUntracked does.
            collection.Add(this.untracked);
        }
    }

}
