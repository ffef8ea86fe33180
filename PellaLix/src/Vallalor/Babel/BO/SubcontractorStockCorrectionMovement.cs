namespace Vallalor.Babel.BO
{
    /// <summary>
    /// The stock correction movement is the corresponding materials document for re-dedication.
    /// </summary>
    public class SubcontractorStockCorrectionMovement : AGoodsMovement
    {
        private PurchaseOrderItem actualPoItem;
        private IContainer actualContainer;
        private string actualMatnr;

        /// <summary>
        /// Adds a container to the goods movement
        /// A re-dedication movement combines an outbound and an inbound delivery and thus
        /// needs a purchase order item for each container
        /// </summary>
        public void Add(IContainer container, PurchaseOrderItem poItem)
        {
            // The target material is the empty counterpart of the order item's product when that
            // product is full. When there is none, the container's initial empty product is used.
            // PopulateNewItem reads these fields, so they must be set first.
            this.actualPoItem = poItem;
            this.actualContainer = container;
            this.actualMatnr = poItem.Product.IsFull ? this.session.ProductMapper.GetEmpty(poItem.Product.ProductNumber) : poItem.Product.ProductNumber;

            // initialize matnr with initial scanned product from container if matnr from poitem is empty
            if (actualMatnr == null)
            {
                this.actualMatnr = container.InitialEmptyProduct.ProductNumber;
            }

            // Nothing is booked when the container is already in the session plant and already
            // carries the target material.
            if (container.Plant.Equals(this.session.Plant.Werks)
                && container.InitialEmptyProduct.ProductNumber.Equals(this.actualMatnr))
            {
                // no stock correction movement needed
                return;
            }

            // Items group by source material, plant, storage location and target material. A
            // container joins the first matching item.
            foreach (GMItem item in Items)
            {
                if (item.MatNr.Equals(container.InitialEmptyProduct.ProductNumber)
                    && item.Plant.Equals(container.Plant)
                    && item.StorageLocation.Equals(container.StorageLoc)
                    && item.MoveMatNr.Equals(this.actualMatnr))
                {
                    item.AddPickedContainer(container);
                    return;
                }
            }
            GMItem newitem = new GMItem(GetNextItemNumber(), container.InitialEmptyProduct.ProductNumber,
                false, string.Empty, string.Empty, string.Empty, container.StorageLoc);

            this.PopulateNewItem(newitem);
            newitem.AddPickedContainer(container);
            Items.Add(newitem);
        }

        /// <summary>
        /// Add a new container
        /// </summary>
        public override void Add(IContainer container)
        {
        }

        public override string Number
        {
            get { return GiSubcontract; }
            set { }
        }

        public override GmAllowsError AllowsContainer(IContainer container)
        {
            return GmAllowsError.None;
        }

        public override void Clear()
        {
            // The per-call state is dropped before the base clears the items, so no stale
            // container or material carries into the next Add.
            this.actualPoItem = null;
            this.actualContainer = null;
            this.actualMatnr = null;
            base.Clear();
        }

        protected override void PopulateNewItem(GMItem item)
        {
            // The source plant comes from the container and the target plant from the session. The
            // storage location stays the same, and the vendor is taken from the container's
            // LockNumber.
            item.Plant = this.actualContainer.Plant;
            item.MoveType = ProductRededication;
            item.StockType = "1";
            item.SpecStock = "O";
            item.Vendor = this.actualContainer.LockNumber;
            item.MoveMatNr = this.actualMatnr;
            item.MovePlant = this.session.Plant.Werks;
            item.MoveStoreLoc = item.StorageLocation;
        }
    }
}
