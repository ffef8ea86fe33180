/*
 * Checks whether a scanned container may be picked for a deliverable and adds it, handing each
 * check and action to a picking helper from the factory. A pallet, or a cylinder standing on one,
 * first goes through the helper's pallet processing, which can return a workflow controller. The
 * checks report problems by throwing exceptions; three known outcomes are mapped to a code and
 * then handled with dialogs: already picked, not needed (with an optional extra load), and already
 * booked. A finally block processes the controller and unlocks the container unless it was added.
 * Operate runs the same logic synchronously on a pool thread.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Helper.Picking;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.Interface;
using BabelGlobalInterface.Interface;
using PellaLix.Session;
using Vallalor.Babel.Dialog;
using System.Threading.Tasks;

namespace Vallalor.Babel.Workflow.Operation;

//--------------------------------------------------------------
public class PickContainerOperation
{
    //-------------------------------------------------------
    private IBabelResourceManager manager;
    private IDialogService dialog;
    private ISession session;

    //-----------------------------------------------------------
    public PickContainerOperation(IBabelResourceManager manager, IDialogService dialog, ISession session)
    {
        this.manager = manager;
        this.dialog = dialog;
        this.session = session;
    }

    //------------------------------------------------------------
    protected virtual IPickingHelper CreateHelper(IDeliverable deliverable, IContainer container)
    {
        return PickingHelperFactory.GetInstance(deliverable, container);
    }

    //--------------------------------------------------------------------------------------------------
    public async Task OperateAsync(IContainer container, string status, IDeliverable deliverable, IContainerAction containerAction, bool knownPalletProcessingMode)
    {
        await RunAsync(container, status, deliverable, containerAction, knownPalletProcessingMode);
    }

    //--------------------------------------------------------------------------------------------------
    public void Operate(IContainer container, string status, IDeliverable deliverable, IContainerAction containerAction, bool knownPalletProcessingMode)
    {
        // Runs on a pool thread and blocks until it finishes; exceptions from RunAsync reach the
        // caller.
        Task.Run(async () =>
               {
                   await RunAsync(container, status, deliverable, containerAction, knownPalletProcessingMode);
               })
               .GetAwaiter()
               .GetResult();
    }

    //--------------------------------------------------------------------------------------------------
    private async Task RunAsync(IContainer container, string status, IDeliverable deliverable, IContainerAction containerAction, bool knownPalletProcessingMode)
    {
        object x = null;
        IWorkflowController wc = null;
        // Starts true, so any path inside the try that does not add the container releases it in
        // the finally block.
        bool unlockContainer = true;

        IPickingHelper helper = CreateHelper(deliverable, container);
        // Unless the caller already knows the pallet mode, the session's mode is reset to Ask
        // before pallet processing.
        if (!knownPalletProcessingMode)
        {
            session.PalletProcessingMode = PalletDialogResult.Ask;
        }
        // Exceptions rethrown from this pallet step leave before the try below, so its finally
        // block does not run for them.
        if ((container is Pallet) || ((container is Cylinder) && ((container as Cylinder).Pallet != null)))
        {
            try
            {
                wc = await helper.ProcessPallet(containerAction);
            }
            catch (PalletisedContainerScannedException pe)
            {
                throw pe;
            }
            catch (BreakPalletException bre)
            {
                // A broken pallet is not an error here: its controller is kept for the finally
                // block, and the checks continue.
                wc = bre.Wc;
            }
            catch (GotoMdmException ge)
            {
                throw ge;
            }
        }

        try
        {
            // Records which known exception was caught: 1 already picked, 2 not needed, 3 already
            // booked, 0 none.
            int k = 0;
            try
            {
                // The already-picked check comes first, so a container that was already picked
                // gets its own dialog and not a type, division or customer refusal.
                if (helper.ContainerIsAlreadyPicked())
                {
                    throw new ContainerAlreadyPickedException();
                }
                if (!helper.IsCorrectContainerType())
                {
                    throw new ActionAbortedException();
                }
                if (!helper.IsCorrectDivision())
                {
                    throw new ActionAbortedException();
                }
                if (!helper.IsCorrectCustomer())
                {
                    throw new ActionAbortedException();
                }
                await helper.CheckContainerState(status);
                if (!(await helper.ContainerNeeded()))
                {
                    throw new ContainerNotNeededException();
                }
                helper.AddContainer();
                // From here on the container belongs to the deliverable, so the finally block must
                // not unlock it.
                unlockContainer = false;
            }
            catch (ContainerAlreadyPickedException cape)
            {
                x = cape;
                k = 1;
            }
            catch (ContainerNotNeededException cnne)
            {
                x = cnne;
                k = 2;
            }
            catch (ContainerAlreadyBookedException cabe)
            {
                x = cabe;
                k = 3;
            }
            catch (ActionAbortedException)
            {
                // An aborted check returns at once; the finally block still processes the
                // controller and unlocks the container.
                unlockContainer = true;
                return;
            }

            switch (k)
            {
                case 1: //ContainerAlreadyPickedException
                    {
                        // If the dialog returns true, the container is taken out of the picking
                        // and unlocked.
                        if (await helper.ShowAlreadyPickedDialog())
                        {
                            helper.RemovePickedContainer();
                            helper.UnlockContainer();
                        }
                        break;
                    }
                case 2: //ContainerNotNeededException
                    {
                        // A container that is not needed can be added as extra load only where the
                        // helper allows it; otherwise an information dialog is shown and the
                        // container is unlocked.
                        if (helper.AllowsContainerAsExtraLoad())
                        {
                            if (!(await helper.ShowNotNeededDialog(null)))
                            {
                                helper.UnlockContainer();
                                break;
                            }
                            else
                            {
                                try
                                {
                                    // A stock or storage-location failure in the extra load is
                                    // shown as an error and leaves the container to be unlocked;
                                    // the return still runs the finally block.
                                    await helper.AddContainerAsExtraload();
                                    unlockContainer = false;
                                }
                                catch (InsufficientStockException knse)
                                {
                                    await dialog.QueueDialog(
                                             IDialogService.DialogType.ERROR,
                                             null,
                                             knse.Message
                                            );

                                    unlockContainer = true;
                                }
                                catch (WrongStorageLocationException wsle)
                                {
                                    await dialog.QueueDialog(
                                         IDialogService.DialogType.ERROR,
                                         null,
                                         wsle.Message
                                        );
                                    unlockContainer = true;
                                }
                                return;
                            }
                        }
                        else
                        {
                            await helper.ShowNotNeededInformation(null);
                            unlockContainer = true;
                        }
                        break;
                    }
                case 3: //ContainerAlreadyBookedException
                    {
                        // The booked exception carries the barcode and order number that are shown
                        // in the message.
                        ContainerAlreadyBookedException cabe = (ContainerAlreadyBookedException)x;

                        await dialog.QueueDialog(
                            IDialogService.DialogType.ERROR,
                            null,
                            string.Format(this.manager.GetString("ERROR_CONTAINER_ALREADY_BOOKED"), cabe.Barcode, cabe.OrderNumber)
                        );
                        unlockContainer = true;
                        break;
                    }
            }
        }
        finally
        {
            if (wc != null)
            {
                // Runs the pallet controller kept earlier, whatever the result of the checks.
                wc.Process(false);
            }

            if (unlockContainer)
            {
                helper.UnlockContainer();
            }

        }
    }
}
