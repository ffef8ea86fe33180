/*
 * Adds a container to a ContainerServices process, keeping its Container, AddedContainer and
 * RemovedContainer lists in step. Pallets are rejected. A cylinder still on a pallet first goes
 * through a pallet dialog, which either runs a remove-from-pallet workflow, runs a break-pallet
 * workflow, or cancels the add. A barcode already in the list triggers an OkCancel question whose
 * confirm branch moves the entry to RemovedContainer and unlocks the container.
 */
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.BO;
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Workflow.Operation
{
    public class ContainerServicesAddContainerOperation
    {
        private readonly ILoggingService log;
        private Interface.IBabelResourceManager manager = null!;
        private PellaLix.Session.ISession session = null!;
        private BabelGlobalInterface.Interface.IDialogService dialog = null!;
        /// <summary>
        /// Same object as dialog, seen through IPalletDialog; set in the constructor.
        /// </summary>
        private IPalletDialog palletDialog = null!;

        private PellaLix.Session.Service.IBabelSessionService sessionService = null!;

        public ContainerServicesAddContainerOperation(ILoggingService log, Interface.IBabelResourceManager manager, PellaLix.Session.ISession session, BabelGlobalInterface.Interface.IDialogService dialog, PellaLix.Session.Service.IBabelSessionService sessionService)
        {
            this.log = log;
            this.manager = manager;
            this.session = session;
            this.sessionService = sessionService;
            this.dialog = dialog;

            // The injected dialog service must also implement IPalletDialog; otherwise
            // construction fails with InvalidOperationException.
            if (dialog is IPalletDialog)
            {
                palletDialog = (IPalletDialog)dialog;
            }
            else
            {
                throw new InvalidOperationException("The dialog is not of type IPalletDialog.");
            }
        }

        public void Operate(BO.IContainer container, Process.ContainerServices containerServices)
        {
            if (container is BO.Pallet)
            {
                throw new WrongContainerTypeException(container.GetNameString());
            }

            //check if container is a cylinder and is stored on a pallet
            if (container is BO.Cylinder && ((Cylinder)container).Pallet != null)
            {
                //show popup for the standard procedure
                PalletDialogResult dialogResult = palletDialog.QueuePalletDialog(6, null).GetAwaiter().GetResult();

                // Results other than YES_MANUAL and NO_AUTO cancel the add without touching the
                // lists.
                if (dialogResult == PalletDialogResult.YES_MANUAL)
                {
                    //yes, the workflow on Manual mode should be used

                    try
                    {
                        //remove the container from the pallet
                        RemoveContainerFromPallet removeFromPallet = new RemoveContainerFromPallet(new RemoveContainerFromPalletOperation(dialog, session, sessionService), ((Cylinder)container).Pallet!, (Cylinder)container);

                        IWorkflowController workflowControllerRemoveFromPallet = CreateWorkflowController(removeFromPallet);
                        // Any exception from building or running this sub-workflow is only logged,
                        // and the add still continues below.
                        workflowControllerRemoveFromPallet.Process(false);
                    }
                    catch (Exception exc)
                    {
                        log.Error(this, "TestAddContainerOperation - Operate(1)", exc, nameof(Operate), 70);
                    }
                }

                else if (dialogResult == PalletDialogResult.NO_AUTO)
                {
                    //no, the whole pallet should be broken

                    try
                    {
                        // Failures here are logged the same way, and the container is still added
                        // afterwards.
                        BreakPallet breakPallet = new BreakPallet(new BreakPalletOperation(sessionService, dialog), ((Cylinder)container).Pallet!, false);

                        IWorkflowController workflowControllerBreakPallet = CreateWorkflowController(breakPallet);
                        workflowControllerBreakPallet.Process(false);
                    }
                    catch (Exception exc)
                    {
                        log.Error(this, "TestAddContainerOperation - Operate(2)", exc, nameof(Operate), 83);
                    }
                }
                else
                {
                    return;
                }
            }

            // The position is built up front but is added only if no existing entry has the same
            // barcode.
            BO.ContainerListPosition clp = new BO.ContainerListPosition(container);
            foreach (BO.ContainerListPosition pos in containerServices.Container)
            {
                // Duplicates are matched by barcode string, not by object identity.
                if (container.Barcode.Equals(pos.Barcode))
                {
                    // Blocks until the user answers. Confirming removes the existing entry,
                    // records it as removed and releases the container's lock; Cancel leaves the
                    // lists unchanged.
                    dialog.QueueDialog(
                        IDialogService.DialogType.Question,
                        IDialogService.DialogButtons.OkCancel,
                        null,
                        manager.GetString("BARCODE_ALREADY_SCANNED"),
                        new Func<Task>[]
                        {
                            async () =>
                            {
                                containerServices.Container.Remove(pos);
                                containerServices.RemovedContainer.Add(pos);
                                sessionService.UnlockContainer(container);
                                await Task.CompletedTask;
                            },
                            async () =>
                            {
                                await Task.CompletedTask;
                            }
                        }
                    ).GetAwaiter().GetResult();

                    // Either answer ends the add, so a duplicate is never inserted twice.
                    return;
                }
            }
            // Both lists receive the same position object.
            containerServices.Container.Add(clp);
            containerServices.AddedContainer.Add(clp);
        }

        /// <summary>
        /// Virtual factory for the controller that runs the sub-workflows; a subclass can override
        /// it to supply a different controller.
        /// </summary>
        protected virtual IWorkflowController CreateWorkflowController(ICommand command)
        {
            return new PellaLix.Workflow.WorkflowController(command);
        }
    }
}
