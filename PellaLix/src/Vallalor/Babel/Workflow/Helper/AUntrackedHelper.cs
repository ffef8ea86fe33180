/*
 * Base for helpers that handle an untracked product against a deliverable; subclasses supply the
 * deliverable, the untracked item and the add steps. The dialog methods fill resource strings with
 * the product number and the deliverable number. They block the calling thread on the dialog
 * service's tasks instead of returning those tasks. IsCorrectDivision accepts every case by
 * default.
 */
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using System;
using Vallalor.Babel.Workflow.Operation;
using System.Threading.Tasks;
using static BabelGlobalInterface.Interface.IDialogService;

namespace Vallalor.Babel.Workflow.Helper
{
    public abstract class AUntrackedHelper : IUntrackedHelper
    {
        protected readonly PellaLix.Session.ISession session;
        protected readonly IBabelSessionService sessionService;
        protected readonly IBabelResourceManager manager;
        protected readonly IDialogService dialog;

        public abstract IDeliverable Deliverable { get; }
        public abstract IUntracked Untracked { get; }

        public abstract bool UntrackedNeeded();
        public abstract bool AllowsUntrackedAsExtraLoad();

        public abstract void AddUntrackedAsExtraload();

        public abstract void AddUntracked();

        protected AUntrackedHelper(ISession session, IBabelSessionService sessionService, IBabelResourceManager manager, IDialogService dialog)
        {
            this.session = session;
            this.sessionService = sessionService; ;
            this.manager = manager;
            this.dialog = dialog;
        }

        /// <summary>
        /// Queues a question whose two actions complete the result with true and false, then blocks
        /// the caller until one of them runs.
        /// </summary>
        public virtual bool ShowNotNeededDialog()
        {
            var tcs = new TaskCompletionSource<bool>();
            this.dialog.QueueDialog(DialogType.INFOQUESTION, null, string.Format(this.manager.GetString("QUESTION_UNTRACKED_NOT_NECESSARY"), 
                this.Untracked.ProductNumber, 
                this.Deliverable.Number),
                null, new Func<Task>[] {
                    async () =>
                    {
                        // TrySetResult, unlike SetResult, does not throw if the other action has
                        // already completed the source.
                        tcs.TrySetResult(true);
                        await Task.CompletedTask;
                    },
                    async () =>
                    {
                        tcs.TrySetResult(false);
                        await Task.CompletedTask; 
                    } 
                }).GetAwaiter().GetResult();
            return tcs.Task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Queues the information text and blocks only until QueueDialog's task finishes; there is
        /// no answer to wait for.
        /// </summary>
        public void ShowNotNeededInformation()
        {
            this.dialog.QueueDialog(DialogType.INFO, null, string.Format(this.manager.GetString("INFO_UNTRACKED_NOT_NECESSARY"), 
                this.Untracked.ProductNumber, 
                this.Deliverable.Number),
                null, null).GetAwaiter().GetResult();
        }

        /// <summary>
        /// The default accepts any division; subclasses can override it with a real check.
        /// </summary>
        public virtual Task<bool> IsCorrectDivision()
        {
            return Task.FromResult(true);
        }
    }
}
