using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using PellaLix.Workflow;

namespace Vallalor.Babel.Workflow.Helper.Picking
{
    /// <summary>
    /// Abstract picking helper class.
    /// </summary>
    public abstract class APickingHelper : AHelper, IPickingHelper
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="deliverable">Deliverable object.</param>
        /// <param name="container">Container.</param>
        /// <param name="logging">Logging service.</param>
        /// <param name="session">Session object.</param>
        /// <param name="sessionService">Babel session service.</param>
        /// <param name="dialog">Dialog service.</param>
        public APickingHelper(IDeliverable deliverable, IContainer container, ILoggingService logging, ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager)
            : base(deliverable, container, logging, session, sessionService, dialog, manager)
        {
        }

        /// <summary>
        /// Method checks if the container has to be palletised.
        /// </summary>
        /// <returns>True if container has to be palletised.</returns>
        public override byte PalletDialogButtons2Display
        {
            // Bit flags for the pallet dialog: 1 is always set, 4 when a cylinder was scanned, 2
            // when the pallet holds cylinders, and 8 when nothing is picked yet and the user may
            // palletise. For example, an unpicked pallet with 3 cylinders and palletisation rights
            // gives 1|2|8 = 11. The container must be a Pallet or a Cylinder that has a pallet.
            get
            {
                Pallet pallet = container as Pallet;
                byte status = 1;

                // if a cylinder is scanned then switch to the corresponding pallet.
                if (container is Cylinder)
                {
                    status |= 4;
                    pallet = (container as Cylinder).Pallet;
                }

                if (pallet.Cylinder.Count > 0)
                {
                    status |= 2;
                }

                if (!ContainerIsAlreadyPicked() &&
                    session.User.Credentials.IsValidTransaction(Transactions.Palletisation))
                {
                    status |= 8;
                }

                // Only the base bit means there is nothing to offer, so 0 is returned and
                // ProcessPallet shows no dialog.
                if (status == 1)
                {
                    return 0;
                }

                return status;
            }
        }

        /// <summary>
        /// Checks if a container is already picked.
        /// </summary>
        /// <returns>True if one of the checked containers is already picked.</returns>
        public virtual bool ContainerIsAlreadyPicked()
        {
            List<IContainer> affectedContainers = AffectedContainers;

            foreach (IItem outItem in Deliverable.Items)
            {
                IPickable outboundItem = outItem as IPickable;

                foreach (IContainer affectedContainer in affectedContainers)
                {
                    // Items that are not IPickable are skipped; the first picked match among the
                    // affected containers ends the search.
                    if (outboundItem != null && outboundItem.ContainerIsAlreadyPicked(affectedContainer))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Removes a container from a deliverable's item (item needed for already done picking).
        /// </summary>
        public virtual void RemovePickedContainer()
        {
            foreach (IItem item in Deliverable.Items)
            {
                IPickable pItem = item as IPickable;

                // With a pallet set, the pallet and each of its cylinders are taken off the item,
                // and the single-container path below is skipped.
                if (pallet != null)
                {
                    if (pItem != null && pItem.ContainerIsAlreadyPicked(pallet))
                    {
                        pItem.RemovePickedContainer(pallet);
                    }

                    foreach (Cylinder cylinder in pallet.Cylinder)
                    {
                        if (pItem != null && pItem.ContainerIsAlreadyPicked(cylinder))
                        {
                            pItem.RemovePickedContainer(cylinder);
                        }
                    }
                    continue;
                }

                if (pItem != null && pItem.ContainerIsAlreadyPicked(Container))
                {
                    pItem.RemovePickedContainer(Container);
                }
                else if (Container is IceBin && item.MatNr.Equals((Container as IceBin).ContentMatNr))
                {
                    item.QuantityActual -= (Container as IceBin).ActualAmount;
                }
            }
        }

        /// <summary>
        /// Adds a contained list of items and containers to the picking processes.
        /// </summary>
        /// <param name="mapping">Hashtable mapping containers and items.</param>
        public override void AddMappedContainer(ContainerItemMapping mapping)
        {
            foreach (DictionaryEntry entry in mapping.Mapping)
            {
                IContainer container = entry.Key as IContainer;
                IPickable pickable = entry.Value as IPickable;

                pickable.AddPickedContainer(container);

                // An ice bin whose content was mapped during mapping also gets that content added
                // as untracked material.
                if (container is IceBin && (container as IceBin).ContentMapped)
                {
                    PickingHelperFactory.GetInstance(Deliverable,
                        (container as IceBin).Content, "02").AddUntracked();
                }
            }
        }

        /// <summary>
        /// Unlocks the container.
        /// </summary>
        public void UnlockContainer()
        {
            sessionService.UnlockContainer(container);
        }

        /// <summary>
        /// Shows a dialog listing the already processed container.
        /// </summary>
        /// <returns>True if list item is selected, false if cancel selected.</returns>
        public virtual async Task<bool> ShowAlreadyPickedDialog()
        {
            // The first action sets true and the second sets false; if neither runs, false is
            // returned.
            var alreadyPickedResult = false;

            await dialog.QueueDialog(
                IDialogService.DialogType.Normal, 
                null, 
                string.Format(manager.GetString("ERROR_CONTAINER_ALREADY_PICKED"), container.Barcode), 
                null,
                [async () =>
                    {
                        alreadyPickedResult = true;
                        await Task.CompletedTask;
                    },
                    async () =>
                    {
                        alreadyPickedResult = false;
                        await Task.CompletedTask;
                    }]);

            return alreadyPickedResult;
        }

        /// <summary>
        /// Checks if the delivery is on the correct division level.
        /// </summary>
        /// <returns>True if delivery is on the correct delivery division level.</returns>
        public virtual bool IsCorrectDivision()
        {
            // The base accepts every delivery; subclasses narrow this.
            return true;
        }

        /// <summary>
        /// Checks if the container is assigned to the correct customer.
        /// </summary>
        /// <returns>True if container is assigned to the correct customer.</returns>
        public virtual bool IsCorrectCustomer()
        {
            // The base accepts every customer; subclasses narrow this.
            return true;
        }

        /// <summary>
        /// Handles the scanned pallet.
        /// </summary>
        /// <returns></returns>
        public override async Task<IWorkflowController> ProcessPallet(IContainerAction containerAction)
        {
            // Stays null when the scanned container is neither a pallet nor a cylinder.
            session.ScannedPallet = container as Pallet;

            // if a cylinder is scanned then switch to the corresponding pallet.
            if (container is Cylinder)
            {
                Cylinder cylinder = container as Cylinder;
                session.ScannedPallet = cylinder.Pallet;
            }

            try
            {
                if (PalletDialogButtons2Display != 0)
                {
                    // A mode already set in the session is reused, so the dialog only appears
                    // while the mode is none. DeliveryPickingHelper presets repalletisation to
                    // skip it.
                    session.PalletProcessingMode = session.PalletProcessingMode == PalletDialogResult.none
                        ? await palletDialog.QueuePalletDialog(PalletDialogButtons2Display, null)
                        : session.PalletProcessingMode;

                    switch (session.PalletProcessingMode)
                    {
                        case PalletDialogResult.repalletisation:
                            if (!await CheckPalletisedContainers(containerAction))
                            {
                                throw new PalletisedContainerScannedException(PalletDialogResult.palletContent);
                            }
                            break;
                        case PalletDialogResult.remove:
                            // Expects a Cylinder. It is detached from its pallet and the pallet
                            // field cleared, so later steps treat it as a single container.
                            WorkflowController removeController = new WorkflowController(
                                new RemoveContainerFromPallet(new RemoveContainerFromPalletOperation(dialog, session, sessionService), session.ScannedPallet, container as Cylinder));

                            (container as Cylinder).Pallet = null;
                            pallet = null;
                            return removeController;
                        case PalletDialogResult.breakp:
                            // The break controller is handed up inside BreakPalletException rather
                            // than returned.
                            WorkflowController breakController = new WorkflowController(new BreakPallet(new BreakPalletOperation(sessionService, dialog), session.ScannedPallet, false));

                            // cylinders also still have a pallet property. Since we break the pallet there can be no more cylinder and pallet relation.
                            if (container is Cylinder)
                            {
                                (container as Cylinder).Pallet = null;
                            }

                            pallet = null;
                            throw new BreakPalletException(breakController);
                        case PalletDialogResult.cancel:
                            throw new PalletisedContainerScannedException(PalletDialogResult.cancel);
                        default:
                            throw new PalletisedContainerScannedException(PalletDialogResult.palletContent);
                    }
                }
            }
            catch(Exception e)
            {
                // These exceptions are workflow signals and go to the caller. Any other error is
                // only logged, and null is returned.
                if (e is PalletisedContainerScannedException || e is BreakPalletException || e is GotoMdmException)
                {
                    throw e;
                }
                else
                {
                    log.Error(this, "APickingHelper - ProcessPalett", e, "ProcessPallet", 221);
                }
            }

            // Null both when no dialog was needed and after a logged error.
            return null;
        }

        /// <summary>
        /// Checks state of container and/or palletised containers.
        /// </summary>
        /// <param name="status">Correct container state.</param>
        /// <returns>True if container/containers are in the correct state. False otherwise.</returns>
        public virtual async Task CheckContainerState(string status)
        {
            // When a pallet is set, every cylinder on it is checked instead of the scanned
            // container.
            if (Pallet != null)
            {
                await CheckPalletisedContainerState(status);
            }
            else
            {
                await CheckContainerState(status, container);
            }
        }

        /// <summary>
        /// Checks the state of the given container.
        /// </summary>
        /// <param name="status">Correct container state.</param>
        /// <param name="container2check">BO.IContainer</param>
        /// <returns>True if container is in correct state.</returns>
        protected virtual Task CheckContainerState(string status, IContainer container2check)
        {
            // Types "03" and "05", and type "04" with status "01", are accepted without comparing
            // the state.
            if (container2check.ContainerType.Equals("03")
                   || container2check.ContainerType.Equals("05")
                   || (container2check.ContainerType.Equals("04") && container2check.Status.Equals("01")))
            {
                return Task.CompletedTask;
            }

            if (!container2check.Status.Equals(status))
            {
                // The dialog task is returned so the caller waits for the user's choice.
                return ShowWrongContainerStateDialog(container2check);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Asks the user if he wants to change contains state in MDM.
        /// </summary>
        /// <param name="container">BO.IContainer</param>
        /// <returns>True if the user wants to change state in MDM, false if he wants to perform the task with scanned container.</returns>
        protected virtual async Task ShowWrongContainerStateDialog(IContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container), "Container must not be null.");
            }

            if (session == null || session.User == null)
            {
                throw new InvalidOperationException("Session and Session.User must not be null.");
            }

            Func<Task> yesAction = async () =>
            {
                IWorkflowController mdmController = new WorkflowController(new MdmSwitchContainerType(new MdmSwitchContainerTypeOperation(sessionService), container, true));
                mdmController.Process(false);
                await Task.CompletedTask;
            };

            // The state is switched without asking when the container allows it and either
            // ALERT_CONTAINERSTATE is off or the deliverable is a cross-company purchase order.
            if (container.AllowsContainerStateChange()
                && ((session.User.ParameterActive("ALERT_CONTAINERSTATE")
                    && Deliverable is PurchaseOrder purchaseOrder
                    && purchaseOrder.IsCrossCompany) || !session.User.ParameterActive("ALERT_CONTAINERSTATE")))
            {
                await yesAction();
                return;
            }

            // The placeholders are the barcode, the current state and the opposite state; a full
            // container gives "FULL" then "EMPTY".
            string wrongContainerstateMessage = string.Format(manager.GetString("QUESTION_WRONG_CONTAINERSTATE"),
                container.Barcode,
                container.IsFull ? manager.GetString("FULL") : manager.GetString("EMPTY"),
                container.IsFull ? manager.GetString("EMPTY") : manager.GetString("FULL"));

            // Actions follow Yes/No/Cancel. Yes switches the state in MDM. No keeps the container
            // as it is, except for component or returns-PO deliveries, where it aborts. Cancel
            // always aborts.
            await dialog.QueueDialog(
              IDialogService.DialogType.Question,
              IDialogService.DialogButtons.YesNoCancel,
              null,
              wrongContainerstateMessage,
                  [async () =>
                  {
                      await yesAction();
                  },
                  async () =>
                  {
                      if (Deliverable is Delivery delivery && (delivery.IsComponent || delivery.IsReturnsPO))
                      {
                          throw new ActionAbortedException();
                      }
                      await Task.CompletedTask;
                  },
                  () =>
                  {
                      throw new ActionAbortedException();
                  }
                  ]
            );
        }

        /// <summary>
        /// Check state of palletised containers.
        /// </summary>
        /// <param name="status">Status to check</param>
        /// <returns>True if containers are in the correct state.</returns>
        public virtual async Task CheckPalletisedContainerState(string status)
        {
            // A null cylinder list means there is nothing to check.
            if (Pallet.Cylinder == null)
            {
                return;
            }

            foreach (IContainer c in Pallet.Cylinder)
            {
                // Checked one after another, so an abort on one cylinder stops the rest.
                await CheckContainerState(status, c);
            }
        }

        /// <summary>
        /// Checks if the scanned container is allowed to pick.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsCorrectContainerType() { return true; }
    }
}
