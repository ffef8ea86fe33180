/*
 * Adds a scanned container to a delivery through a delivering helper chosen by item type, runs a
 * fixed chain of checks, and finally decides whether to unlock the container. Pallets, and
 * cylinders standing on a pallet, first go through the helper's pallet processing, which may
 * return a workflow controller that runs after the checks. Failed checks throw marker exceptions
 * that are turned into dialogs, container removal, or adding the container as extra load. The
 * unlockContainer field carries the result across these steps. It starts each run as true, becomes
 * false only when the container was actually added, and if it is still true at the end the helper
 * unlocks the container.
 */
using System;
using System.Diagnostics.Contracts;
using System.Threading.Tasks;
using PellaLix.Session;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Workflow.Helper;
using Vallalor.Babel.Workflow.Helper.Delivering;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Workflow.Operation
{
	public class DeliverContainerOperation
	{
		private IBabelResourceManager manager;

		private ISession session;

		private IDialogService dialog;

		public DeliverContainerOperation(
			IBabelResourceManager manager,
			ISession session,
			IDialogService dialog)
		{
			// Each dependency is required; a null one fails at construction rather than at first
			// use.
			this.manager = manager ?? throw new ArgumentNullException(nameof(manager));
			this.session = session ?? throw new ArgumentNullException(nameof(session));
			this.dialog = dialog ?? throw new ArgumentNullException(nameof(dialog));
		}

		/// <summary>
		/// Reset at the start of RunAsync; paths that do not assign it keep that initial value.
		/// </summary>
		private bool unlockContainer = true;

		/// <summary>
		/// Synchronous entry point that blocks on RunAsync and lets any exception from it reach the
		/// caller. action may be null.
		/// </summary>
		public void Operate(
			Delivery delivery, 
			IContainer container, 
			DeliveryItemType deliveryItemType,
			IContainerAction? action)
		{
			ArgumentNullException.ThrowIfNull(delivery, nameof(delivery));
			ArgumentNullException.ThrowIfNull(container, nameof(container));

			try
			{
				RunAsync(delivery, container, deliveryItemType, action).GetAwaiter().GetResult();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public async Task RunAsync(
			Delivery delivery,
			IContainer container,
			DeliveryItemType deliveryItemType,
			IContainerAction? action)
		{
			IWorkflowController wc = null;

			// Virtual hook, so a subclass can supply its own helper.
			IDeliveringHelper helper = GetHelperFactory(delivery, container, deliveryItemType);
			
			if (helper == null)
			{
				throw new ArgumentNullException(nameof(helper), "HelperFactory returned null.");
			}

			// Both values are reset on every run because this instance keeps them between calls.
			this.session.PalletProcessingMode = Vallalor.Babel.Dialog.PalletDialogResult.None;
			this.unlockContainer = true;

			PalletisedContainerScannedException palletisedContainerScannedException = null;

			// If scanned container is a pallet or a cylinder on pallet
			if (container is Pallet || (container is Cylinder cylinder && cylinder.Pallet != null))
			{
				try
				{
					// BreakPalletException still supplies a controller. A cancelled
					// PalletisedContainerScannedException leaves at once with no unlock. Any other
					// result is kept and raised later in the check chain.
					wc = await ProccessPallet(action, wc, helper);
				}
				catch (BreakPalletException e)
				{
					wc = e.Wc;
				}
				catch (PalletisedContainerScannedException e)
				{
					// If user cancelled the process stop any further operation and exit
					if (e.Result == Vallalor.Babel.Dialog.PalletDialogResult.Cancelled)
					{
						throw e;
					}
					// If user scanned a container on a pallet, pod a warning and continue processing
					else
					{
						palletisedContainerScannedException = e;
					}
				}
				catch(GotoMdmException)
				{
					throw;
				}
			}

			// The checks run in this order, and the first failing one skips all later ones,
			// including ContainerNeeded and AddContainer.
			try
			{
				if (helper.ContainerIsAlreadyDelivered())
				{
					throw new ContainerAlreadyDeliveredException();
				}

				if (helper.ContainerIsAlreadyProcessed())
				{
					throw new ContainerAlreadyProcessedException();
				}

				if (!helper.IsForDelivery())
				{
					helper.ShowNotForDeliverDialog();
					throw new ActionAbortedException();
				}

				if (!await helper.IsForTransaction())
				{
					helper.ShowNotForTransactionDialog();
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

				// Raised only after the delivered, processed, delivery, transaction, division and
				// customer checks pass. None of the catches below handle it, so it leaves RunAsync
				// before wc.Process and the unlock step.
				if (palletisedContainerScannedException != null) 
				{
					throw palletisedContainerScannedException;
				}
	
				if (!await helper.ContainerNeeded())
				{
					throw new ContainerNotNeededException();
				}

				// On insufficient stock an error dialog is shown, the container is removed without
				// the flag RemoveDeliveredContainer gets in the already-delivered case, and it
				// stays marked for unlock.
				try
				{
					helper.AddContainer();
					this.unlockContainer = false;
				}
				catch (InsufficientStockException e)
				{
					await dialog.QueueDialog(
						IDialogService.DialogType.Error,
						null,
						e.Message);

					this.unlockContainer = true;
					helper.RemoveDeliveredContainer(false);
				}
			}
			catch (ContainerAlreadyDeliveredException)
			{
				HandleAlreadyDeliveredException(helper);
			}
			catch (ContainerAlreadyProcessedException)
			{
				helper.ShowAlreadyProcessedDialog();
			}
			catch (ContainerNotNeededException)
			{
				await HandleNotNeededException(helper);
			}
			catch (ActionAbortedException)
			{
				this.unlockContainer = true;
			}

			// The pallet controller runs only when no exception escaped the checks.
			if (wc != null)
			{
				wc.Process();
			}

			if(this.unlockContainer)
			{
				helper.UnlockContainer();
			}
		}

		protected virtual IDeliveringHelper GetHelperFactory(
			Delivery delivery, 
			IContainer container,
			DeliveryItemType deliveryItemType)
		{
			return DeliveringHelperFactory.GetInstance(deliveryItemType, delivery, container);
		}

		/// <summary>
		/// Virtual hook around the helper's pallet processing. The incoming wc is overwritten by
		/// the helper's result.
		/// </summary>
		protected virtual async Task<IWorkflowController> ProccessPallet(
			IContainerAction action, 
			IWorkflowController wc,
			IDeliveringHelper helper)
		{
			wc = await helper.ProcessPallet(action);

			return wc;
		}

		/// <summary>
		/// Removes the container only when the dialog returns true. In both cases unlockContainer
		/// remains true, because this exception is thrown before AddContainer can clear it.
		/// </summary>
		private void HandleAlreadyDeliveredException(IDeliveringHelper helper)
		{
			if (helper.ShowAlreadyDeliveredDialog().GetAwaiter().GetResult())
			{
				helper.RemoveDeliveredContainer(true);

				this.unlockContainer = true;
			}
		}

		/// <summary>
		/// Used when the container is not needed for the delivery. Adding it as extra load keeps it
		/// locked. Stock, storage location or abort errors leave it marked for unlock, with a
		/// dialog for the first two.
		/// </summary>
		private async Task HandleNotNeededException(IDeliveringHelper helper)
		{
			try
			{
				await helper.AddContainerAsExtraload();
				this.unlockContainer = false;
			}
			catch (InsufficientStockException e)
			{
				await dialog.QueueDialog(
					IDialogService.DialogType.Error,
					null,
					e.Message);

				this.unlockContainer = true;
			}
			catch (WrongStorageLocationException e)
			{
				await dialog.QueueDialog(
					IDialogService.DialogType.Error,
					null,
					e.Message);

				this.unlockContainer = true;
			}
			catch (ActionAbortedException)
			{
				this.unlockContainer = true;
			}
		}
	}
}
