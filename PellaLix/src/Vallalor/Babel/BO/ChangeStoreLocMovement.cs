/*
 * Describes a goods movement between two storage locations inside the session's plant, and always
 * reports the ToOtherStorageLocation move type. AllowsContainer accepts a container that sits in
 * either location and has stock type "1". PopulateNewItem fills a new item with the session plant
 * on both sides and the two locations.
 */
using System;
using Vallalor.Babel.BO;

namespace Vallalor.Babel.BO
{
	public class ChangeStoreLocMovement : AGoodsMovement   
	{
		private string fromStorageLocation;
		private string targetStorageLocation;
		
		public string From {
			get { return fromStorageLocation; }
		}
		public string To {
			get { return targetStorageLocation; }
		}

		 
		protected override void PopulateNewItem(GMItem item) {
			item.Plant = session.Plant.Werks;
			item.MovePlant = session.Plant.Werks;
			item.StorageLocation = fromStorageLocation;
			item.MoveStoreLoc = targetStorageLocation;
			item.MoveType = ToOtherStorageLocation;
		}
		#region Constructor

		public ChangeStoreLocMovement(string fromStorageLocation, string targetStorageLocation) {
			this.fromStorageLocation = fromStorageLocation;
			this.targetStorageLocation = targetStorageLocation;
		}
		
		#endregion

		public override string Number {
			get { return ToOtherStorageLocation; }
			set {}
		}

		 
		public override GmAllowsError AllowsContainer(IContainer container) {
			//can only be done for stote location specific containers
			if (!fromStorageLocation.Equals(container.StorageLoc) &&
					!targetStorageLocation.Equals(container.StorageLoc))
				return GmAllowsError.StorageLocation;

			// The location test runs first, so a container in neither location reports
			// StorageLocation even when its stock type is also wrong.
			if (!container.StockType.Equals("1")) {
				return GmAllowsError.Stocktype;
			}

			return GmAllowsError.None;
		}
	}
}
