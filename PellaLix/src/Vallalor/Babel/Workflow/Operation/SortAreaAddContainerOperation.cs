/*
 * Adds a scanned container to a sorting area through a helper that SortingAreaHelperFactory
 * chooses for the area and the container's list position. The helper decides whether the container
 * can be processed. If another transaction already holds it, the user is asked whether to remove
 * it; confirming calls the helper's RemoveContainer and then the optional onContainerRemoved
 * callback with the barcode. A pallet carrying cylinders, or a cylinder on a pallet, has its
 * pallet broken by a nested BreakPallet workflow before processing. UpdateException is rethrown,
 * and other exceptions propagate unchanged.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Vallalor.Babel.BO;
using Vallalor.Babel.Process;
using Vallalor.Babel.Workflow.Helper.SortingArea;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Workflow;
using BabelGlobalInterface.Interface;
using PellaLix.Session;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using PellaLix.Session.Service;
using PellaLix.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Interface;
using PellaLix.Session.Util;

namespace Vallalor.Babel.Workflow.Operation
{
    public class SortAreaAddContainerOperation
    {
        private IBabelResourceManager manager;
        private IDialogService dialog;
        private ISession session;
        private IBabelSessionService sessionService;
        /// <summary>
        /// Optional callback that receives the barcode of a container removed after confirmation;
        /// when it is null, no notification happens.
        /// </summary>
        private readonly Action<string>? onContainerRemoved;
        public SortAreaAddContainerOperation(
            IBabelResourceManager manager,
            IDialogService dialog,
            ISessionManager sessionManager,
            IBabelSessionService sessionService,
            Action<string>? onContainerRemoved = null)
        {
            this.manager = manager;
            this.dialog = dialog;
            this.session = sessionManager.GetSession();
            this.sessionService = sessionService;
            this.onContainerRemoved = onContainerRemoved;
        }
        public void Operate(SortingArea sortArea, IContainer container, IContainerAction action)
        {
            ContainerListPosition pos = new ContainerListPosition(container);

            ISortingAreaHelper helper = SortingAreaHelperFactory.GetInstance(sortArea, pos);

            // When no helper exists for this area and position, the scan is ignored without any
            // message.
            if (helper == null)
                return;

            try
            {
                if(!helper.IsProcessable)
                {
                    dialog.QueueDialog(IDialogService.DialogType.Info, null, String.Format(manager.GetString("SORT_AREA_NOT_PROCESSABLE"), pos.Barcode)).GetAwaiter().GetResult();
                    return;
                }

                // A non-null result is a helper for the other transaction. It replaces the current
                // helper, so the removal callback in the catch block acts on it.
                ISortingAreaHelper newHelper = helper.ProcessedByAnotherTransaction();
                if (newHelper != null)
                {
                    helper = newHelper;
                    throw new ContainerAlreadyProcessedException();
                }
                // Operator precedence groups this as (pallet with cylinders) || (cylinder on a
                // pallet).
                if (container is Pallet && ((Pallet)container).Cylinder.Count > 0 || container is Cylinder && ((Cylinder)container).Pallet != null)
                {
                    // A pallet is broken itself; for a cylinder, the pallet that carries it is
                    // broken.
                    Pallet palletc = container as Pallet;
                    
                    if (container is Cylinder)
                        palletc = ((Cylinder)container).Pallet;
                    IWorkflowController controller = new WorkflowController(new BreakPallet(new BreakPalletOperation(sessionService, dialog), palletc, false));
                    controller.Process(false);
                }
                helper.ProcessContainer();
            }
            catch (ContainerAlreadyProcessedException ex)
            {
                String containerType = String.Empty;
                // Maps the container type code to a localized label for the message; a code not
                // listed leaves the label empty.
                switch (container.ContainerType)
                {
                    case "01":
                        containerType = manager.GetString("CYLINDER");
                        break;
                    case "02":
                        containerType = manager.GetString("BUNDLE");
                        break;
                    case "04":
                        containerType = manager.GetString("ICEBIN");
                        break;
                    case "03":
                        containerType = manager.GetString("PALLET");
                        break;
                    case "05":
                        containerType = manager.GetString("GENERIC_CONTAINER");
                        break;
                }
                // Only the confirming callback is supplied; it removes the container through the
                // current helper and then notifies onContainerRemoved.
                dialog.QueueDialog(IDialogService.DialogType.Confirmation, IDialogService.DialogButtons.YesNo, null, String.Format(manager.GetString("ERROR_CONTAINER_ALREADY_DELIVERED"), containerType, container.Barcode), new Func<Task>[] { () => {
                    helper.RemoveContainer();
                    this.onContainerRemoved?.Invoke(container.Barcode);
                    return Task.CompletedTask; } }).GetAwaiter().GetResult();
                return;
            }
            catch (UpdateException ex)
            {
                // An UpdateException is passed on to the caller.
                throw;
            }
        }
    }
}
