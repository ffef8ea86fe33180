/*
 * Looks up a document number, first as a shipment and then as a delivery, and stores the result as
 * the session's scanned deliverable when it passes status and plant checks. A shipment fails when
 * it or any of its deliveries is loaded or already updated, or when any delivery's VStel differs
 * from the session plant's Werks. A single delivery faces the same checks. Each failed check
 * queues a dialog and returns without changing the session. When neither lookup finds anything,
 * ScannedDeliverable is set to null.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using PellaLix.Session;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Interface;
using Vallalor.Babel;
using PellaLix.Session.Service;

namespace Vallalor.Babel.Workflow.Operation
{
	public class EnterSapDocNumberOperation
	{
		private ISession session;

		private IDialogService dialog;

		private IBabelResourceManager manager;

		private IBabelSessionService sessionService;

		public EnterSapDocNumberOperation(
			ISession session,
			IDialogService dialog,
			IBabelResourceManager manager,
			IBabelSessionService sessionService)
		{
			this.session = session;
			this.dialog = dialog;
			this.manager = manager;
			this.sessionService = sessionService;
		}

		public void Operate(string sapDocNumber)
		{
			// The shipment lookup is asynchronous and is blocked on here. The delivery lookup runs
			// only when it yields null.
			IDeliverable deliverable = sessionService
				.GetShipment(sapDocNumber, string.Empty, true).GetAwaiter().GetResult();

			if (deliverable == null)
			{
				deliverable = sessionService.GetDelivery(sapDocNumber, string.Empty, false);
            }
			
			if (deliverable != null)
			{
				if (deliverable is Shipment)
				{
					if (!IsFittingStatus(deliverable))
					{
						return;
					}

					// Stops at the first delivery that fails. The || keeps the plant check from
					// running after a failed status check, so at most one dialog is queued.
					foreach (Delivery transaction in (deliverable as Shipment).Deliveries)
					{
						if (!IsFittingStatus(transaction) || !IsFittingVstel(transaction))
						{
							return;
						}
					}
				}
				else if (deliverable is Delivery)
				{
					if (!IsFittingStatus(deliverable) || !IsFittingVstel(deliverable as Delivery))
					{
						return;
					}
				}
			}
			
			this.session.ScannedDeliverable = deliverable;
		}

		private bool IsFittingVstel(Delivery delivery)
		{
			// Example: a delivery with VStel "1000" scanned while the session plant's Werks is
			// "2000" queues a wrong-plant info dialog showing the delivery number and "1000".
			if (!delivery.VStel.Equals(this.session.Plant.Werks))
			{
				dialog.QueueDialog(
					IDialogService.DialogType.Info,
					null,
					string.Format(
						this.manager.GetString("ERROR_DELIVERY_WRONG_PLANT_PICKING"),
						delivery.Number,
						delivery.VStel));

				return false;
			}

			return true;
		}

		private bool IsFittingStatus(IDeliverable deliverable)
		{
			// Loaded is checked before updated. A loaded document gets an error dialog, keyed by
			// shipment or delivery type, while an updated one gets an info dialog.
			if (deliverable.IsLoaded)
			{
				dialog.QueueDialog(
					IDialogService.DialogType.Error,
					null,
					string.Format(
						this.manager.GetString(deliverable is Shipment ? "ERROR_SHIPMENT_LOADED" : "ERROR_DELIVERY_LOADED"),
						deliverable.Number));

				return false;
			}

			if (deliverable.IsUpdated)
			{
				dialog.QueueDialog(
					IDialogService.DialogType.Info,
					null,
					string.Format(
						this.manager.GetString("ERROR_DELIVERY_ALREADY_PROCESSED"),
					deliverable.Number));

				return false;
			}

			return true;
		}
	}
}
