/*
 * Toggles a container in an extended testing. A new barcode is added to both Container and
 * AddedContainer; a barcode already listed can, on confirmation, move to RemovedContainer and be
 * unlocked. Pallets are refused with WrongContainerTypeException. A cylinder on a pallet first
 * needs a pallet dialog choice to remove it from the pallet or break the pallet; any other choice
 * ends without changes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Process;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using BabelGlobalInterface.Interface;
using PellaLix.Session;
using PellaLix.Session.Service;
using PellaLix.Workflow;
using Vallalor.Babel.Workflow.Command;

namespace Vallalor.Babel.Workflow.Operation
{
    public class TestAddContainerOperation
    {
        private ILoggingService log;
        private IBabelResourceManager manager;
        private IDialogService dialog;
        private ISession session;
        private IBabelSessionService sessionService;
        private IPalletDialog palletDialog;

        public TestAddContainerOperation(ILoggingService log, IBabelResourceManager manager, IDialogService dialog, ISession session, IBabelSessionService sessionService)
        {
            this.log = log;
            this.manager = manager;
            this.dialog = dialog;
            this.session = session;
            this.sessionService = sessionService;
            // The dialog service must also implement IPalletDialog, because RunAsync uses the
            // pallet dialog; otherwise construction fails.
            if (dialog is IPalletDialog pd)
            {
                palletDialog = pd;
            }
            else
            {
                throw new InvalidOperationException("The dialog is not of type IPalletDialog.");
            }
        }
        public void Operate(IContainer container, ExtendedTesting testing)
        {
            try
            {
                // This waits synchronously for RunAsync; GetResult rethrows the original exception
                // rather than an AggregateException.
                RunAsync(container, testing).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private async Task RunAsync(IContainer container, ExtendedTesting testing)
        {
            if (container is Pallet)
                throw new WrongContainerTypeException(container.GetNameString());

            if (((container is Cylinder) && ((Cylinder)container).Pallet != null))
            {
                switch (await palletDialog.QueuePalletDialog(6, null))
                {
                    case Vallalor.Babel.Dialog.PalletDialogResult.Remove:
                        // Failures of the nested workflow are only logged, and the container is
                        // still added to the testing afterwards.
                        try
                        {
                            IWorkflowController controlle = new WorkflowController(new RemoveContainerFromPallet(new RemoveContainerFromPalletOperation(dialog, session, sessionService), ((Cylinder)container).Pallet, ((Cylinder)container)));
                            controlle.Process(false);
                        }
                        catch (Exception ex)
                        {
                            log.Error(this, "TestAddContainerOperation - Operate(1)", ex);
                        }
                        break;
                    case Vallalor.Babel.Dialog.PalletDialogResult.Break:
                        try
                        {
                            IWorkflowController controller = new WorkflowController(new BreakPallet(new BreakPalletOperation(sessionService, dialog), ((Cylinder)container).Pallet, false));
                            controller.Process(false);
                        }
                        catch (Exception ex)
                        {
                            log.Error(this, "TestAddContainerOperation - Operate(2)", ex);
                        }
                        break;
                    // Any other dialog result ends the operation without touching the testing.
                    default:
                        return;
                }
            }
            ContainerListPosition p = new ContainerListPosition(container);
            foreach (ContainerListPosition pos in testing.Container)
            {
                // Duplicates are matched by barcode. The first callback removes the existing
                // entry, records it as removed and unlocks the container; the second changes
                // nothing. Either way, the scan is not added again.
                if (container.Barcode.Equals(pos.Barcode))
                {
                    await dialog.QueueDialog(IDialogService.DialogType.Confirmation, IDialogService.DialogButtons.YesNo, null, manager.GetString("BARCODE_ALREADY_SCANNED"),
                        new Func<Task>[] {
                        async () => {
                            testing.Container.Remove(pos);
                            testing.RemovedContainer.Add(pos);
                            sessionService.UnlockContainer(container);
                            await Task.CompletedTask;
                        },
                        async () => {
                            await Task.CompletedTask;
                        } });
                    return;
                }
            }
            // A new container goes into both lists, so AddedContainer tracks additions separately
            // from the full Container list.
            testing.Container.Add(p);
            testing.AddedContainer.Add(p);
        }
    }
}
