/*
 * Detaches a cylinder from a pallet and saves the pallet. Invalid arguments throw to the caller.
 * Any exception from the removal or the save is caught and shown as a yellow dialog with its
 * message instead of being rethrown.
 */
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;

namespace Vallalor.Babel.Workflow.Operation
{
    public class RemoveContainerFromPalletOperation
    {
        private IDialogService dialog;
        private ISession session;
        private IBabelSessionService sessionService;


        public RemoveContainerFromPalletOperation(IDialogService dialog, ISession session, IBabelSessionService sessionService)
        {
            this.dialog = dialog ?? throw new ArgumentNullException(nameof(dialog));
            this.session = session ?? throw new ArgumentNullException(nameof(session));
            this.sessionService = sessionService ?? throw new ArgumentNullException(nameof(sessionService));
        }

        public void Operate(Pallet pallet, Cylinder cylinder)
        {

            // Blocks the caller until the async body, including any error dialog, has finished.
            OperateAsync(pallet, cylinder).GetAwaiter().GetResult();
        }

        private async Task OperateAsync(Pallet pallet, Cylinder cylinder)
        {
            if (pallet == null)
            {
                throw new ArgumentNullException(nameof(pallet));
            }

            if (cylinder == null)
            {
                throw new ArgumentNullException(nameof(cylinder));
            }

            if (pallet.Cylinder == null)
            {
                throw new InvalidOperationException("Pallet does not have a cylinder collection initialized.");
            }

            try
            {
                // The result of Remove is not checked, so the cylinder's pallet reference is
                // cleared and the pallet saved either way.
                pallet.Cylinder.Remove(cylinder);
                cylinder.Pallet = null;
                // Only the pallet is passed to the save call.
                sessionService.SaveContainer(pallet);
            }
            catch (Exception ex)
            {
                if (dialog != null)
                {
                    await dialog.QueueDialog(IDialogService.DialogType.Yellow, null, ex.Message);
                }
            }

        }
    }
}
