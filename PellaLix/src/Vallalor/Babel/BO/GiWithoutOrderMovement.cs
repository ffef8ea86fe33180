/*
 * Goods issue without an order. Number is fixed and ignores assignments, every container is
 * allowed, and each new item gets storage location and move storage location "0001" plus the plant
 * given at construction.
 */
namespace Vallalor.Babel.BO {
	public class GiWithoutOrderMovement : AGoodsMovement {
		private string plant;
		
		public GiWithoutOrderMovement(string plant) {
			this.plant= plant;
		}

		public override string Number {
			get {
				return GiWithoutOrder;
			}
			
		    set {}
		}
		
		public override GmAllowsError AllowsContainer(IContainer container) {
			return GmAllowsError.None;
		}

		protected override void PopulateNewItem(GMItem item) {
			item.StorageLocation= "0001";
			item.MoveStoreLoc= "0001";
			item.Plant= this.plant;
		}
	}
}
