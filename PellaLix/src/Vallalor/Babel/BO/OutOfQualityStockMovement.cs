/*
 * Goods movement out of quality stock, with a move type and an optional target material fixed at
 * construction. Ice bins are routed to the base class's ice bin handling. Each new item gets the
 * session plant, a default storage location when none is set, status "02" and stock type "1".
 */
using System;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Interface;


namespace Vallalor.Babel.BO
{
	/// <summary>
	/// Zusammenfassung für OutOfQualityStockMovement.
	/// </summary>
	public class OutOfQualityStockMovement : AGoodsMovement
	{
		private string moveType;
		private string moveMat;


		public OutOfQualityStockMovement(string moveType)
		{
			this.moveType = moveType;
			// Without a target material, MoveMatNr is filled with an empty string.
			moveMat = string.Empty;
		}

		public OutOfQualityStockMovement(string moveType, string moveMat)
		{
			this.moveType = moveType;
			this.moveMat = moveMat;
		}


		public override void Add(IContainer container)
		{
			if (container is IceBin)
			{
				base.AddIcebin(container as IceBin);
				return;
			}
			base.Add(container);
		}

		protected override void PopulateNewItem(GMItem item)
		{
			item.Plant = session.Plant.Werks;
			item.MovePlant = session.Plant.Werks;
			// A null or empty storage location is replaced by "0001" before it is copied to the
			// target storage location.
			if ((item.StorageLocation == null) || (item.StorageLocation.Equals(string.Empty)))
			{
				item.StorageLocation = "0001";
			}
			item.MoveStoreLoc = item.StorageLocation;
			item.MoveType = moveType;
			item.MoveMatNr = moveMat;
			item.ContainerStatus = "02";
            item.StockType = "1";
		}

		public override GmAllowsError AllowsContainer(IContainer container)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public override string Number
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
			set
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}
	}
}
