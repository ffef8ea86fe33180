/*
 * Goods movement that moves non-empty containers of stock type "1" into stock type "4" within the
 * session plant, under the fixed ToClaimed move type; the class is visible only inside its
 * assembly.
 */
namespace Vallalor.Babel.BO
{
    /// <summary>
    /// Represents a movement of items to claimed stock
    /// </summary>
    internal class ToClaimedStockMovement : AGoodsMovement
    {
        #region implement abstract methods of AGoodsMovement

        protected override void PopulateNewItem(GMItem item)
        {
            // A missing location becomes "0001" and is reused as the target location, so the item
            // stays in place.
            if (item.StorageLocation == null || item.StorageLocation.Equals(string.Empty))
            {
                item.StorageLocation = "0001";
            }
            item.Plant = this.session.Plant.Werks;
            item.MovePlant = this.session.Plant.Werks;
            item.MoveStoreLoc = item.StorageLocation;
            item.MoveType = this.Number;
            item.StockType = "4"; //to claimed stock
            // Items tied to a sales order get special stock "E".
            if (!item.SalesOrder.Equals(string.Empty))
            {
                item.SpecStock = "E";
            }
        }

        #endregion

        public override string Number
        {
            get { return AGoodsMovement.ToClaimed; }
            set { }
        }

        public override GmAllowsError AllowsContainer(IContainer container)
        {
            // Stock type is checked before fill status, so an empty container with another stock
            // type reports Stocktype.
            if (!container.StockType.Equals("1"))
            {
                return GmAllowsError.Stocktype;
            }
            if (container.IsEmpty)
            {
                return GmAllowsError.Status;
            }
            return GmAllowsError.None;
        }
    }
}
