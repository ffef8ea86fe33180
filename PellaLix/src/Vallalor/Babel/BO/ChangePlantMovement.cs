/*
 * Extends the storage location movement with a source and a target plant taken from the
 * constructor instead of the session plant. Number reports P2P, or P2PNoSapUpdate when constructed
 * with sapUpdate false. That same value is written as the move type of each new item. Containers
 * are checked only against the source storage location.
 */
namespace Vallalor.Babel.BO
{
	public class ChangePlantMovement : ChangeStoreLocMovement
	{
		private string fromPlant;
		private string toPlant;
		private bool sapUpdate = true;

		/// <summary>
		/// This overload leaves sapUpdate at true.
		/// </summary>
		public ChangePlantMovement(string fromStorageLocation, string targetStorageLocation, string fromPlant, string toPlant) :
				base(fromStorageLocation, targetStorageLocation) {
			this.fromPlant = fromPlant;
			this.toPlant = toPlant;
		}

		public ChangePlantMovement(string fromStorageLocation, string targetStorageLocation, string fromPlant, string toPlant, bool sapUpdate) :
				base(fromStorageLocation, targetStorageLocation) {
			this.fromPlant = fromPlant;
			this.toPlant = toPlant;
			this.sapUpdate = sapUpdate;
		}
		
		public override string Number {
			get { 
				if(!sapUpdate) {
					return P2PNoSapUpdate;
				}else{
					return P2P;
				}
			}
			set {} 
		}

		public string FromPlant {
			get { return fromPlant; }
		}

		public string TargetPlant {
			get { return toPlant; }
		}
		
		/// <summary>
		/// Unlike the base check, neither the target location nor the stock type is tested.
		/// </summary>
		public override GmAllowsError AllowsContainer(IContainer container) {
			//can only be done for stote location specific containers
			if (!From.Equals(container.StorageLoc))
				return GmAllowsError.StorageLocation;

			return GmAllowsError.None;
		}

		protected override void PopulateNewItem(GMItem item) {
			item.Plant = FromPlant;
			item.MovePlant = TargetPlant;
			item.StorageLocation = From;
			item.MoveStoreLoc = To;
			item.MoveType = Number;
		}
	}
}
