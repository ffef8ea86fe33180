/*
 * Adapts the shared picking flow to stock counting. A scanned container is needed only when it
 * matches an item of the inventory; that item, and for ice bins the item of their content, then
 * receives the container. ContainerNeeded sets inventory.CurrentItem and
 * inventory.IceBinContentItem, which AddContainer reads, so both must be called in that order for
 * the same container. State checks depend on container type. A wrong state either stops with an
 * error or offers a dialog that runs MdmSwitchContainerType on the container. Extra loads and
 * pallet state checks are switched off, and the division check always passes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using PellaLix.Session.Service;
using PellaLix.Workflow;
using BabelGlobalUtil;

namespace Vallalor.Babel.Workflow.Helper.Picking
{
	public class InventoryPickingHelper : APickingHelper
	{
		private Inventory inventory;

		private List<IContainer> containers = new List<IContainer>();

		public InventoryPickingHelper(IDeliverable deliverable, IContainer container, ILoggingService logging, PellaLix.Session.ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager) : base(deliverable, container, logging, session, sessionService, dialog, manager)
		{
		}

		public override IDeliverable Deliverable
		{
			get { return this.inventory; }
			// Any deliverable that is not an Inventory leaves this field null.
			set { this.inventory = value as Inventory; }
		}

		public override byte PalletDialogButtons2Display
		{
			get
			{
				// Returns 0 for every inventory, whatever the pallet.
				return 0;
			}
		}
		
		public override Task<bool> ContainerNeeded()
		{
			// Clears the matches left by an earlier container, so a failed search cannot leave a
			// stale item behind.
			inventory.CurrentItem = null;
			inventory.IceBinContentItem = null;
			string batchNumber = string.Empty;
			string salesOrder = string.Empty;
			string salesOrderItem = string.Empty;

			// ContainerStatus "02" selects the container's full product; any other status selects
			// its empty product.
			Product product = this.inventory.ContainerStatus.Equals("02") ? this.container.FullProduct : this.container.EmptyProduct;
			Product icebinContentProduct = container is IceBin ? ((IceBin) container).ContentProduct : null;

			// The batch number is read only for batch or split valued products, and only from
			// cylinders, bundles and ice bins. In every other case it stays empty, so below only
			// items with an empty Batch can match.
			if (product.IsBatchOrSplitValuation || (icebinContentProduct != null && icebinContentProduct.IsBatchOrSplitValuation))
			{
				if (container is Cylinder)
				{
					batchNumber = ((Cylinder) container).BatchNumber;
				}
				else if (container is Bundle)
				{
					batchNumber = ((Bundle) container).BatchNumber;
				}
				else if (container is IceBin)
				{
					batchNumber = ((IceBin) container).BatchNumber;
				}
			}

			// Sales order and item are compared only for products whose Configurable flag is "X".
			// Otherwise they stay empty and must match empty values on the item.
			if (product.Configurable.Equals("X"))
			{
				salesOrder = container.AufNr;
				salesOrderItem = container.PosNr;
			}

			// The first item with the same material, batch and sales order data wins, and ice bins
			// skip the batch comparison. For example, a cylinder with a batch-valued full product,
			// status "02" and batch B1 matches only an item for that product with Batch B1.
			foreach (InventoryItem item in this.inventory.Items)
			{

				if (item.MatNr.Equals(product.ProductNumber))
				{

					if (container is IceBin || item.Batch.Equals(batchNumber))
					{

						if (salesOrder.Equals(item.SalesOrder) && salesOrderItem.Equals(item.SalesOrderItem))
						{
							this.inventory.CurrentItem = item;
							break;
						}
					}
				}
			}

			// For a matched ice bin counted with status "02", also looks for the item of its
			// content product with the same batch number. That batch number is empty unless batch
			// handling applied above.
			if (inventory.CurrentItem != null && this.inventory.ContainerStatus.Equals("02") && icebinContentProduct != null)
			{
				foreach (InventoryItem item in this.inventory.Items)
				{
					if (item.MatNr.Equals(icebinContentProduct.ProductNumber) && item.Batch.Equals(batchNumber))
					{
						this.inventory.IceBinContentItem = item;
						break;
					}
				}	
			}

			return Task.FromResult(inventory.CurrentItem != null);
		}

		public override bool ContainerIsAlreadyPicked()
		{
			return this.inventory.ContainerIsAlreadyPicked(this.container);
		}

		public override void AddContainer()
		{
			// An ice bin can be recorded twice, under the item of its own product and under its
			// content item, each time with the inventory's Error value.
			if (this.inventory.CurrentItem != null)
			{
				this.inventory.CurrentItem.AddPickedContainer(this.container, this.inventory.Error);
			}

			if (this.inventory.IceBinContentItem != null)
			{
				this.inventory.IceBinContentItem.AddPickedContainer(this.container, this.inventory.Error);
			}
		}

		public override Task AddContainerAsExtraload()
		{
			return Task.CompletedTask;
		}

		public override Task CheckContainerState(string status)
		{
			// Types other than "03" and "04" must have the requested status. Type "04" is checked
			// only when its status is not "01", and type "03" is never checked. For example, a
			// type "04" container with status "01" passes for any requested status.
			if (!this.container.ContainerType.Equals("04") && !this.container.ContainerType.Equals("03"))
			{
				if (!container.Status.Equals(status))
				{
					return ShowWrongContainerStateDialog(container);
				}
			}
			else if (this.container.ContainerType.Equals("04") && !this.container.Status.Equals("01"))
			{
				if (!container.Status.Equals(status))
				{
					return ShowWrongContainerStateDialog(container);
				}
			}

			return Task.CompletedTask;
		}
		
		protected override async Task ShowWrongContainerStateDialog(IContainer container)
		{
			if (container == null)
			{
				throw new ArgumentNullException(nameof(container));
			}

			string explanation;
			
			// A user who may not change the container's state only gets an error naming the
			// current and the opposite state.
			if (!this.session.User.IsAllowedToChangeContainerState(container.IsFull))
			{
				string message = string.Format(
				                               manager.GetString("ERROR_WRONG_CONTAINER_STATE"),
				                               cop(container.IsFull),
				                               cop(!container.IsFull));

				dialog.QueueDialog(IDialogService.DialogType.ERROR, null, message).GetAwaiter().GetResult();

				return;
			}

			// An empty container is refused with a specific error when its full product needs
			// batch or configuration data, or when it is of type "04", tested in that order. Other
			// empty containers go on to the question below.
			if (container.IsEmpty)
			{
				string resKey = null;

				if (container.FullProduct.IsBatchOrSplitValuation)
				{
					resKey = "ERROR_WRONG_CONTAINER_STATE_BATCH";
				}
				else if (container.FullProduct.IsConfigurable)
				{
					resKey = "ERROR_WRONG_CONTAINER_STATE_CONF";
				}
				else if ("04".Equals(container.ContainerType))
				{
					resKey = "ERROR_WRONG_CONTAINER_STATE_ICEBIN";
				}

				if (!string.IsNullOrEmpty(resKey))
				{
					dialog.QueueDialog(IDialogService.DialogType.ERROR, null, manager.GetString(resKey)).GetAwaiter().GetResult();

					return;
				}
			}

			explanation = string.Format(
			                            manager.GetString("QUESTION_WRONG_CONTAINERSTATE"),
			                            container.Barcode,
			                            cop(container.IsFull),
			                            cop(!container.IsFull));

			// The dialog is waited on synchronously. OK runs MdmSwitchContainerType for this
			// container through a new WorkflowController; Cancel throws ActionAbortedException to
			// abort the action.
			dialog.QueueDialog(
			                   IDialogService.DialogType.WARNING,
			                   IDialogService.DialogButtons.OK_CANCEL,
			                   null,
			                   explanation,
			                   new Func<Task>[]
			                   {
				                   //---------------- OK -------------------------------------
				                   async () =>
				                   {
					                   WorkflowController controller = new WorkflowController(
					                                                                          new MdmSwitchContainerType(
					                                                                                  new MdmSwitchContainerTypeOperation(this.sessionService),
					                                                                                  container,
					                                                                                  true));

					                   controller.Process(false);

					                   await Task.CompletedTask;
				                   },
				                   //---------------- NOT OK --------------------
				                   () =>
				                   {
					                   throw new ActionAbortedException();
				                   }
			                   }).GetAwaiter().GetResult();
			
			await Task.CompletedTask;
		}

		/// <summary>
		/// Maps a fullness flag to the localised FULL or EMPTY text used in the messages above.
		/// </summary>
		private string cop(bool isFull)
		{
			if (isFull)
			{
				return manager.GetString("FULL");
			}

			return manager.GetString("EMPTY");
		}

		public override bool AllowsContainerAsExtraLoad()
		{
			return false;
		}

		/// <summary>
		/// Division is not checked for inventories.
		/// </summary>
		public override bool IsCorrectDivision()
		{
			return true;
		}

		/// <summary>
		/// Pallet state is not checked for inventories.
		/// </summary>
		public override Task CheckPalletisedContainerState(string status)
		{
			return Task.CompletedTask;
		}
	}
}
