using Vallalor.Babel;
using BabelGlobalInterface;


namespace Vallalor.Babel.BO.Util
{
    /// <summary>
    /// Factory to create a PurchaseOrder Item correctly.
    /// </summary>
    public class PurchaseOrderItemCreator : ABoUtil
    {
        private PurchaseOrder purchaseOrder;

        /// <summary>
        /// Creates a new Instance of PurchaseOrderItemCreator.
        /// </summary>
        /// <param name="purchaseOrder">PurchaseOrder to be used to create Items.</param>
        public PurchaseOrderItemCreator(PurchaseOrder purchaseOrder)
        {
            this.purchaseOrder = purchaseOrder;
        }

        /// <summary>
        /// Creates a PurchaseOrder Item.
        /// </summary>
        /// <param name="container">The Container used to create the PO Item.</param>
        /// <returns>Returns a PurchaseOrderItem.</returns>
        public PurchaseOrderItem CreatePurchaseOrderItem(IContainer container)
        {
            PurchaseOrderItem purchaseOrderItem = CreatePurchaseOrderItem();
            // Pallets and ice bins are ordered as empty material with status "01", all other
            // containers as full material with status "02". This overrides any status copied from
            // the first item.
            if (container is Pallet || container is IceBin)
            {
                purchaseOrderItem.Product = sessionService.GetProduct(container.MatNrEmpty);
                purchaseOrderItem.MatNr = container.MatNrEmpty;
                purchaseOrderItem.ContainerStatus = "01";
            }
            else
            {
                purchaseOrderItem.Product = sessionService.GetProduct(container.MatNrFull);
                purchaseOrderItem.MatNr = container.MatNrFull;
                purchaseOrderItem.ContainerStatus = "02";
            }
            purchaseOrderItem.AddPickedContainer(container);
            // The unit always comes from the empty product, even when the full material is
            // ordered.
            purchaseOrderItem.Unit = container.EmptyProduct.SalesUnit;

            return purchaseOrderItem;
        }

        /// <summary>
        /// Creates a PurchaseOrderItem based on a product.
        /// </summary>
        /// <param name="product">The Product to base the PurchaseOrderItem on.</param>
        /// <param name="qty">The quantity to add.</param>
        /// <param name="status">The status of the Product.</param>
        /// <returns>Returns a new PurchaseOrderItem.</returns>
        public PurchaseOrderItem CreatePurchaseOrderItem(Product product, int qty, string status)
        {
            PurchaseOrderItem purchaseOrderItem = CreatePurchaseOrderItem();

            purchaseOrderItem.MatNr = product.ProductNumber;
            purchaseOrderItem.Product = product;
            // The quantity goes to QuantityActual, while QuantityOrdered stays 0.
            purchaseOrderItem.QuantityActual = qty;
            purchaseOrderItem.Unit = product.SalesUnit;
            return purchaseOrderItem;
        }

        /// <summary>
        /// Creates the PurchaseOrder Item.
        /// </summary>
        /// <returns>Returns a PurchaseOrderItem</returns>
        protected PurchaseOrderItem CreatePurchaseOrderItem()
        {
            PurchaseOrderItem purchaseOrderItem = new PurchaseOrderItem(purchaseOrder);

            purchaseOrderItem.PoNumber = purchaseOrder.Number;
            // Numbers start at 50000 and are taken before the item is added to Items.
            purchaseOrderItem.ItemNumber = PosNumberCreator.GetNextNumber(purchaseOrder);
            purchaseOrderItem.QuantityOrdered = 0;
            purchaseOrderItem.UpdateFlag = "I";
            // A new item inherits storage location and container status from the first existing
            // item.
            if (purchaseOrder.Items.Count > 0)
            {
                purchaseOrderItem.LagerOrt = (purchaseOrder.Items[0] as PurchaseOrderItem).LagerOrt;
                purchaseOrderItem.ContainerStatus = (purchaseOrder.Items[0] as PurchaseOrderItem).ContainerStatus;
            }
            // The item is appended here, so callers must not add it again.
            this.purchaseOrder.Items.Add(purchaseOrderItem);

            return purchaseOrderItem;
        }
    }
}
