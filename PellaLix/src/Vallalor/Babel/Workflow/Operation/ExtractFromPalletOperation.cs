/*
 * Detaches a cylinder from its pallet on both sides of the link, then persists the pallet, either
 * as a container update or as a plain save as the caller's flag chooses. A failed save is reported
 * in a queued error dialog and rethrown, so the caller still sees the failure.
 */
using Vallalor.Babel.BO;
using BabelGlobalInterface.Interface;
using PellaLix.Session;
using PellaLix.Session.Service;

namespace Vallalor.Babel.Workflow.Operation
{
    public class ExtractFromPalletOperation
    {
        private IDialogService dialog;
        private ISession session;
        private IBabelSessionService sessionService;

        public ExtractFromPalletOperation(IDialogService dialog, ISession session, IBabelSessionService sessionService)
        {
            this.dialog = dialog;
            this.session = session;
            this.sessionService = sessionService;
        }

        public void Operate(Pallet pallet, Cylinder cylinder, bool updateMovement)
        {
            // Cleared before persisting, so the cylinder no longer points at the pallet whatever
            // the save outcome.
            cylinder.Pallet = null;

            if (pallet.Cylinder.Contains(cylinder))
                pallet.Cylinder.Remove(cylinder);

            try
            {
                if (updateMovement) {
                    sessionService.UpdateContainer(pallet);
                }
                else {
                    sessionService.SaveContainer(pallet);
                }
            }
            catch (Exception ex)
            {
                dialog.QueueDialog(IDialogService.DialogType.ERROR, null, ex.Message);
                throw ex;
            }
        }
    }
}
