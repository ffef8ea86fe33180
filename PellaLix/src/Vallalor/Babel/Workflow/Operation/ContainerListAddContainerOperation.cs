/*
 * Adds a container, tagged with its return plant, to the session's container list. Scanning a
 * container that is already listed asks the user instead. Confirming removes the entry and unlocks
 * the container, so a second scan works as a toggle-off.
 */
using Vallalor.Babel.BO;
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Workflow.Operation
{
    public class ContainerListAddContainerOperation
    {
        private Interface.IBabelResourceManager manager = null!;
        private PellaLix.Session.ISession session = null!;
        private PellaLix.Session.Service.IBabelSessionService sessionService = null!;
        private BabelGlobalInterface.Interface.IDialogService dialog = null!;

        public ContainerListAddContainerOperation(Interface.IBabelResourceManager manager, PellaLix.Session.ISession session, PellaLix.Session.Service.IBabelSessionService sessionService, BabelGlobalInterface.Interface.IDialogService dialog)
        {
            this.manager = manager;
            this.sessionService = sessionService;
            this.session = session;
            this.dialog = dialog;
        }

        public void Operate(BO.IContainer container, string returnPlant)
        {
            ContainerListPosition clp = new ContainerListPosition(container, returnPlant);
            // Whether two positions match is decided by ContainsItem on the list process.
            if (session.ContainerListProcess.ContainsItem(clp))
            {
                // Blocks until the user answers. The first callback removes the position and
                // releases the container's lock; the second changes nothing.
                dialog.QueueDialog(
                    IDialogService.DialogType.Question,
                    IDialogService.DialogButtons.OkCancel,
                    null,
                    manager.GetString("BARCODE_ALREADY_SCANNED"),
                    new Func<Task>[]
                    {
                        async () =>
                        {
                            session.ContainerListProcess.RemoveItem(clp);
                            sessionService.UnlockContainer(container);
                            await Task.CompletedTask;
                        },
                        async () =>
                        {
                            await Task.CompletedTask;
                        }
                    }).GetAwaiter().GetResult();

                // Either answer ends here, so a duplicate is never added a second time.
                return;
            }

            session.ContainerListProcess.AddItem(clp);
        }
    }
}
