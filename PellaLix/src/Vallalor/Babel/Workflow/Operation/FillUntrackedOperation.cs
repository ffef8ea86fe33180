/*
 * Completes the session's open fill batch, first asking the operator to confirm with a warning
 * when the batch's product is batch managed. The warning text comes from the static
 * getTextOverride delegate when it is set, otherwise from CompanyCodeSpecificTextUtil, and an
 * empty text aborts at once. Completion is left to the session service: on success the session's
 * FillBatch is cleared, on failure an error dialog is shown and ActionAbortedException is thrown.
 */
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using static BabelGlobalInterface.Interface.IDialogService;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.Process;
using Vallalor.Babel.Util;
using System.Threading.Tasks;
using System;

namespace Vallalor.Babel.Workflow.Operation
{
    public class FillUntrackedOperation
    {
        private IBabelResourceManager manager;
        private IDialogService dialog;
        private ISession session;
        private IBabelSessionService sessionService;
        /// <summary>
        /// Static hook that replaces the text lookup for every instance while it is set; it
        /// receives the same text id and flag that the normal lookup would get.
        /// </summary>
        public static Func<TextId, bool, string>? getTextOverride;

        public FillUntrackedOperation(IBabelResourceManager manager, IDialogService dialog, ISession session, IBabelSessionService sessionService)
        {
            this.manager = manager ?? throw new ArgumentNullException(nameof(manager));
            this.dialog = dialog ?? throw new ArgumentNullException(nameof(dialog));
            this.session = session ?? throw new ArgumentNullException(nameof(session));
            this.sessionService = sessionService ?? throw new ArgumentNullException(nameof(sessionService));
        }

        public void Operate(Filling filling)
        {
            if (filling is null) return;

            // Without an open fill batch there is nothing to complete, so the call returns
            // silently instead of failing.
            if (this.session.FillBatch is null) return;

            if (this.session.FillBatch.GetFilling().Product.IsBatchManaged)
            {
                string text = getTextOverride != null
                    ? getTextOverride(TextId.FillingMedical, true)
                    : CompanyCodeSpecificTextUtil.instance.GetText(TextId.FillingMedical, true);
                if (!text.Equals(String.Empty))
                {
                    // The dialog is awaited synchronously; the first callback (OK) just lets the
                    // method continue, and the second (Cancel) throws ActionAbortedException,
                    // which is how a cancel is signalled.
                    this.dialog.QueueDialog(DialogType.WARNING, DialogButtons.OKCANCEL, null, text, new Func<Task>[2]
                    {
                        async () => await Task.CompletedTask,
                        () => throw new ActionAbortedException()
                    }, false).GetAwaiter().GetResult();
                }
                else
                {
                    // With no warning text the confirmation cannot be shown, so the operation
                    // aborts rather than completing a batch-managed filling that was never
                    // confirmed.
                    throw new ActionAbortedException();
                }
            }

            if (this.sessionService.CompleteFilling(this.session.FillBatch))
            {
                // The batch is cleared only on success; a failed completion leaves it in the
                // session.
                this.session.FillBatch = null;
            }
            else
            {
                this.dialog.QueueDialog(DialogType.ERROR, null, this.manager.GetString("ERROR_COMPLETE_FILLING"), null, null, false).GetAwaiter().GetResult();

                throw new ActionAbortedException();
            }
        }
    }
}
