/*
 * Goods movement out of blocked or claimed stock for one storage location, container status and
 * stock type fixed at construction. AllowsContainer screens each container against the user's
 * product rights and these values. PopulateNewItem fills each new item from the same values and
 * the session plant.
 */
using System;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Interface;


namespace Vallalor.Babel.BO
{
	/// <summary>
	/// Zusammenfassung für OutOfBlockedStockMovement.
	/// </summary>
	public class OutOfBlockedStockMovement : AGoodsMovement
	{
		
		

		private string storageLocation;
		private string containerStatus;
		private string stockType;


		
		public OutOfBlockedStockMovement(string storageLocation, string containerStatus, string stockType)
		{
			this.containerStatus = containerStatus;
			this.storageLocation = storageLocation;
			this.stockType = stockType;
		}

		public virtual string StockType
		{
			get { return stockType; }
		}
		public virtual string StorageLocation
		{
			get { return storageLocation; }
		}
		public virtual string Status
		{
			get { return containerStatus; }
		}

		protected override void PopulateNewItem(GMItem item)
		{
			// Source and target plant and storage location are set to the same values, so the
			// movement stays within one plant and storage location.
			item.Plant = session.Plant.Werks;
			item.MovePlant = session.Plant.Werks;
			item.StorageLocation = storageLocation;
			item.MoveStoreLoc = storageLocation;
			item.MoveType = Number;
			item.ContainerStatus = containerStatus;
			item.StockType = stockType;
			// SalesOrder must be non-null here; a non-empty sales order sets the special stock
			// indicator.
			if (!item.SalesOrder.Equals(string.Empty))
			{
				item.SpecStock = "E";
			}
		}

		public override string Number
		{
			get
			{
				// Stock type "3" selects FromBlocked and any other value FromClaimed; the setter
				// ignores assignments.
				if (!this.stockType.Equals("3"))
				{
					return FromClaimed;
				}
				else
				{
					return FromBlocked;
				}
			}
			set { }
		}

		public override GmAllowsError AllowsContainer(IContainer container)
		{
			// Checks run in a fixed order and the first failure is returned, so a missing product
			// right is reported before a status, location or stock type mismatch.
			if (!session.User.IsAllowedToHandleProduct(container.EmptyProduct))
			{
				return GmAllowsError.NotAuthorized4EmptyMaterial;
			}
			if (!session.User.IsAllowedToHandleProduct(container.FullProduct))
			{
				return GmAllowsError.NotAuthorized4FullMaterial;
			}
			// An empty container is refused for target status "02" when its full product uses
			// batch or split valuation.
			if ((!container.IsFull) && ("02".Equals(this.containerStatus)) && (container.FullProduct.IsBatchOrSplitValuation))
			{
				return GmAllowsError.Status;
			}
			if (!this.storageLocation.Equals(container.StorageLoc))
			{
				return GmAllowsError.StorageLocation;
			}
			if (!container.StockType.Equals(this.stockType))
			{
				return GmAllowsError.Stocktype;
			}

			return GmAllowsError.None;
		}
	}
}
