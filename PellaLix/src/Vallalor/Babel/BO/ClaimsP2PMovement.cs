namespace Vallalor.Babel.BO
{
    /// <summary>
    /// Moves claimed containers (stock type "4") returned from another plant into the session
    /// plant, where they become free to use. The storage location stays the same.
    /// </summary>
    public class ClaimsP2PMovement : AGoodsMovement
    {
        private string plant;

        public ClaimsP2PMovement(string plant)
        {
            this.plant = plant;
        }

        /// <summary>
        /// The plant the claimed containers come from.
        /// </summary>
        public string Plant
        {
            get { return plant; }
        }

        protected override void PopulateNewItem(GMItem item)
        {
            item.Plant = plant;
            item.MovePlant = session.Plant.Werks;
            item.MoveStoreLoc = item.StorageLocation;
            item.MoveType = Number;
            item.StockType = "4"; //from claimed stock
            if (!item.SalesOrder.Equals(string.Empty))
            {
                item.SpecStock = "E";
            }
        }

        /// <summary>
        /// The number is fixed, and assignments are ignored.
        /// </summary>
        public override string Number
        {
            get { return AGoodsMovement.P2PClaim; }
            set { }
        }

        /// <summary>
        /// Only claimed containers of the movement's plant are allowed; the plant is checked first.
        /// </summary>
        public override GmAllowsError AllowsContainer(IContainer container)
        {
            if (!plant.Equals(container.Plant))
            {
                return GmAllowsError.Plant;
            }
            if (!container.StockType.Equals("4"))
            {
                return GmAllowsError.Stocktype;
            }
            return GmAllowsError.None;
        }
    }
}
