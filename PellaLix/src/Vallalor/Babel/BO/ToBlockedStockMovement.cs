/*
 * Goods movement that moves containers with stock type "1" into stock type "3" within the session
 * plant, under the fixed ToBlocked move type.
 */
namespace Vallalor.Babel.BO
{
    /// <summary>
    /// Represents a movement of items to blocked stock
    /// </summary>
    public class ToBlockedStockMovement : AGoodsMovement
    {
        protected override void PopulateNewItem(GMItem item)
        {
            // A missing location becomes "0001", and the target location is set to the same value.
            if (item.StorageLocation == null || item.StorageLocation.Equals(string.Empty))
            {
                item.StorageLocation = "0001";
            }

            item.Plant = this.session.Plant.Werks;
            item.MovePlant = this.session.Plant.Werks;
            item.MoveStoreLoc = item.StorageLocation;
            item.MoveType = this.Number;
            item.StockType = "3"; //to blocked stock
            // An item with a sales order gets special stock "E".
            if (!item.SalesOrder.Equals(string.Empty))
            {
                item.SpecStock = "E";
            }
        }

        public override string Number
        {
            get { return AGoodsMovement.ToBlocked; }
            // Assignments are ignored; Number always returns ToBlocked.
            set { }
        }

        public override GmAllowsError AllowsContainer(IContainer container)
        {
            if (!container.StockType.Equals("1"))
            {
                return GmAllowsError.Stocktype;
            }
            return GmAllowsError.None;
        }
    }
}
