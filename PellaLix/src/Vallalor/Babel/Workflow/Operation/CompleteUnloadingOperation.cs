/*
 * Completes an unloading through the session service and reports the returned identifier in a
 * success dialog. An empty identifier means failure and raises ActionAbortedException.
 */
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace Vallalor.Babel.Workflow.Operation
{
    public class CompleteUnloadingOperation
    {
        private Interface.IBabelResourceManager manager = null!;
        private PellaLix.Session.Service.IBabelSessionService sessionService = null!;
        private BabelGlobalInterface.Interface.IDialogService dialog = null!;

        public CompleteUnloadingOperation(Interface.IBabelResourceManager manager, PellaLix.Session.Service.IBabelSessionService sessionService, BabelGlobalInterface.Interface.IDialogService dialog)
        {
            this.manager = manager;
            this.sessionService = sessionService;
            this.dialog = dialog;
        }

        public void Operate()
        {
            string unloadingID = sessionService.CompleteUnloading();
            if (!unloadingID.Equals(string.Empty))
            {
                ShowDalog(unloadingID);
                return;
            }

            throw new ActionAbortedException();
        }

        /// <summary>
        /// Declared async void, so Operate returns without waiting for the dialog and cannot catch
        /// exceptions raised while showing it.
        /// </summary>
        private async void ShowDalog(string unloadingID)
        {
            await dialog.QueueDialog(BabelGlobalInterface.Interface.IDialogService.DialogType.Success, null, string.Format(manager.GetString("DIALOG_UNLOADING_CREATED"), unloadingID));
        }
    }
}
