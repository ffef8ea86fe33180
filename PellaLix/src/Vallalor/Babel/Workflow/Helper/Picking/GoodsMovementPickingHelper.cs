/*
 * Adapts the shared picking flow to goods movements. It checks whether the goods movement accepts
 * the scanned container, or a pallet and each cylinder on it, adds accepted containers to the
 * movement, and turns a rejection into an error dialog. ContainerNeeded stores the rejection
 * reason and the rejected container in fields that ShowNotNeededInformation later reads, so
 * ContainerNeeded must run first. CheckContainerState chooses, by kind of movement, which status
 * the base class checks, if any, and extra loads are always refused.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using PellaLix.Session.Service;
using BabelGlobalUtil;
using StringUtil = Vallalor.Babel.Util.StringUtil;

namespace Vallalor.Babel.Workflow.Helper.Picking
{
	public class GoodsMovementPickingHelper : APickingHelper
	{
		private IGoodsMovement goodsMovement;
		/// <summary>
		/// Reason returned by the last AllowsContainer call. After ContainerNeeded returns true it
		/// equals None, because every check made on the way passed.
		/// </summary>
		private GmAllowsError allowsError;
		/// <summary>
		/// First container that ContainerNeeded rejected. A later success does not clear it, so the
		/// message code tests allowsError as well.
		/// </summary>
		private IContainer disallowedContainer;

		private List<IContainer> containers = new List<IContainer>();

		public GoodsMovementPickingHelper(IDeliverable deliverable, IContainer container, ILoggingService logging,
			PellaLix.Session.ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager) : base(deliverable, container, logging, session, sessionService, dialog, manager)
		{
		}

		public override IDeliverable Deliverable
		{
			get { return goodsMovement; }
			// Any deliverable that is not an IGoodsMovement leaves this field null.
			set { goodsMovement = value as IGoodsMovement; }
		}

		public override Task<bool> ContainerNeeded()
		{
			// The pallet is checked as a whole first, then each of its cylinders in order, and the
			// first rejection stops the loop. For example, with three cylinders where the second
			// is refused, disallowedContainer is that cylinder and the third is never checked.
			if (pallet != null)
			{
				allowsError = goodsMovement.AllowsContainer(pallet);

				if (!allowsError.Equals(GmAllowsError.None))
				{
					disallowedContainer = this.pallet;
					
					return Task.FromResult(false);
				}

				foreach (Cylinder cylinder in pallet.Cylinder)
				{
					allowsError = goodsMovement.AllowsContainer(cylinder);

					if (!allowsError.Equals(GmAllowsError.None))
					{
						disallowedContainer = cylinder;

						return Task.FromResult(false);
					}
				}
			}
			else
			{
				allowsError = goodsMovement.AllowsContainer(this.container);

				if (!allowsError.Equals(GmAllowsError.None))
				{
					disallowedContainer = this.container;
					
					return Task.FromResult(false);
				}
			}
			
			
			return Task.FromResult(true);
		}

		public override void AddContainer()
		{
			// Follows the order of ContainerNeeded: the pallet first, then each of its cylinders,
			// or else the single container.
			if (this.pallet != null)
			{
				goodsMovement.Add(this.pallet);

				foreach (Cylinder cylinder in this.pallet.Cylinder)
				{
					goodsMovement.Add(cylinder);
				}
			}
			else
			{
				goodsMovement.Add(this.container);
			}
		}

		public override Task AddContainerAsExtraload()
		{
			return Task.CompletedTask;
		}

		public override bool AllowsContainerAsExtraLoad()
		{
			return false;
		}

		public override Task CheckContainerState(string status)
		{
			// Rededication checks the state of the product with the movement's MatNr. It passes
			// "01" when that product exists and is empty, and "02" otherwise, including when no
			// product is found.
			if (goodsMovement is ProductRededicationMovement)
			{
				var product = sessionService.GetProduct(((ProductRededicationMovement) this.goodsMovement).MatNr);
				
				return base.CheckContainerState(product != null && product.IsEmpty ? "01" : "02");
			}

			// A scrap movement that allows all containers skips the state check.
			if (goodsMovement is ScrapMovement && ((ScrapMovement) this.goodsMovement).AllowAllContainers)
			{
				return Task.CompletedTask; 
			}

			// && binds tighter than ||, so every ToBlockedStockMovement skips the check, but an
			// OutOfBlockedStockMovement skips it only when its Number is "343".
			if (goodsMovement is ToBlockedStockMovement || goodsMovement is OutOfBlockedStockMovement && this.goodsMovement.Number.Equals("343"))
			{
				return Task.CompletedTask;
			}

			if (goodsMovement is ChangeStoreLocMovement)
			{
				ChangeStoreLocMovement move = (ChangeStoreLocMovement) this.goodsMovement;

				// A storage location change with "0002" on either side is checked against "01".
				// Any other change skips the check.
				if ("0002".Equals(move.To) || "0002".Equals(move.From))
				{
					return base.CheckContainerState("01");
				}

				return Task.CompletedTask;
			}

			// All other movements check the status the caller passed in.
			return base.CheckContainerState(status);
		}

		public override async Task ShowNotNeededInformation(Func<Task>[] actions)
		{
			// Only a rejection recorded by ContainerNeeded produces the goods movement error.
			// Otherwise the base class shows its own information with the given actions.
			if (!allowsError.Equals(GmAllowsError.None) && this.disallowedContainer != null)
			{
				string message = string.Format(manager.GetString("INFO_NOT_NECESSARY_FOR_GM"), this.disallowedContainer.Barcode);

				string notAllowedInfo = string.Empty;
				
				// Adds a reason-specific text to the general message. A reason not listed here
				// leaves that text empty, so the message ends with a bare space.
				switch (this.allowsError)
				{
					case GmAllowsError.Plant:
						notAllowedInfo = string.Format(manager.GetString("GM_WRONG_PLANT"), this.disallowedContainer.Plant);
						break;
					case GmAllowsError.Status:
						notAllowedInfo = string.Format(manager.GetString("GM_WRONG_STATUS"), this.disallowedContainer.IsFull ? manager.GetString("FULL") : manager.GetString("EMPTY"));
						break;
					case GmAllowsError.StorageLocation:
						notAllowedInfo = string.Format(manager.GetString("GM_WRONG_STLOC"), this.disallowedContainer.StorageLocText);
						break;
					case GmAllowsError.Stocktype:
						notAllowedInfo = string.Format(manager.GetString("GM_WRONG_STOCKTYPE"), this.disallowedContainer.StockType);
						break;
					case GmAllowsError.Containertype:
						notAllowedInfo = string.Format(manager.GetString("GM_WRONG_CONTAINERTYPE"), this.disallowedContainer.GetNameString());
						break;
					case GmAllowsError.NotFillable:
						notAllowedInfo = manager.GetString("GM_NOT_FILLABLE");
						break;
					case GmAllowsError.IncompatibleProduct:
						notAllowedInfo = manager.GetString("GM_INCOMPATIBLE_PRODUCT");
						break;
					case GmAllowsError.NotAuthorized4FullMaterial:
						notAllowedInfo = StringUtil.GetProductNotAllowedErrorMsg(this.disallowedContainer.FullProduct);
						break;
					case GmAllowsError.NotAuthorized4EmptyMaterial:
						notAllowedInfo = StringUtil.GetProductNotAllowedErrorMsg(this.disallowedContainer.EmptyProduct);
						break;
				}

				message = message + " " + notAllowedInfo;
				
				// The actions are not offered in this case; only the error dialog is queued.
				await this.dialog.QueueDialog(IDialogService.DialogType.ERROR, null, message);

				return;
			}

			await base.ShowNotNeededInformation(actions);
		}
	}
}
