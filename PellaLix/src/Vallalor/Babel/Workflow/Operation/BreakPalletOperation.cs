/*
 * Breaks up a pallet: every cylinder loses its link to the pallet, the pallet's cylinder list is
 * cleared, and the pallet is stored through UpdateContainer or SaveContainer. A storage failure is
 * shown to the user in a dialog and then thrown on.
 */
using System;
using BabelGlobalInterface.Interface;
using PellaLix.Session.Service;
using Vallalor.Babel.BO;

namespace Vallalor.Babel.Workflow.Operation
{
    public class BreakPalletOperation
    {
        private readonly IBabelSessionService sessionService;
        private readonly IDialogService dialog;

        public BreakPalletOperation(IBabelSessionService sessionService, IDialogService dialog)
        {
            this.sessionService = sessionService;
            this.dialog = dialog;
        }

        public void Operate(Pallet pallet, bool updateMovement)
        {
            // Each cylinder's back-reference is cleared before the list is emptied, so no cylinder
            // still points to this pallet.
            foreach (Cylinder cyl in pallet.Cylinder)
                cyl.Pallet = null;
            pallet.Cylinder.Clear();

            try
            {
                // updateMovement picks UpdateContainer; otherwise SaveContainer is used.
                if (updateMovement)
                    this.sessionService.UpdateContainer(pallet);
                else
                    this.sessionService.SaveContainer(pallet);
            }
            catch (Exception e)
            {
                // The cylinders are already detached in memory when this error is reported.
                dialog.QueueDialog(IDialogService.DialogType.Info, null, e.Message, null, null).GetAwaiter().GetResult();
                throw e;
            }
        }
    }
}
