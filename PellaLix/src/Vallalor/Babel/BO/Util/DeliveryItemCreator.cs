/*
 * Builds new delivery items for the delivery and item type given at construction, from either a
 * tracked container or an untracked product quantity. Both public paths call the protected
 * CreateDeliveryItem, which fills the header fields, numbers the item and appends it to
 * delivery.Items, so callers must not add it again. The container path picks full or empty
 * material and product by status through IsConfigurable and GetProduct. Both paths then set the
 * customer material and record the source as delivered or picked, depending on the current session
 * transaction.
 */
using System;
using Vallalor.Babel;
using BabelGlobalInterface;

namespace Vallalor.Babel.BO.Util
{
    /// <summary>
    /// Factory to create a Delivery Item correctly.
    /// </summary>
    public class DeliveryItemCreator : ABoUtil
    {
        /// <summary>
        /// Shared by every creation call; each item produced is appended to this delivery's Items.
        /// </summary>
        private Delivery delivery;
        /// <summary>
        /// Passed with the status to DeliveryItem.MapItemType2String whenever an item type string
        /// is computed.
        /// </summary>
        private DeliveryItemType deliveryItemType;

        /// <summary>
        /// Creates a new Instance of DeliveryItemCreator.
        /// </summary>
        /// <param name="delivery">Delivery to be used to create Items.</param>
        /// <param name="deliveryItemType">Type of DeliveryItem to be created.</param>
        public DeliveryItemCreator(Delivery delivery, DeliveryItemType deliveryItemType)
        {
            this.delivery = delivery;
            this.deliveryItemType = deliveryItemType;
        }
        
        /// <summary>
        /// Creates a delivery Item.
        /// </summary>
        /// <returns>Returns a DeliveryItem.</returns>
        public DeliveryItem CreateDeliveryItem(IContainer container, string status)
        {

            // The status is overwritten before anything reads it, so a pallet is always treated as
            // "01", and so is an ice bin unless the item type is Claim. For example, a Pallet
            // passed with "02" gets the empty material number and EmptyProduct.
            if ((container is Pallet) || 
                (container is IceBin && !deliveryItemType.Equals(DeliveryItemType.Claim) /* claim item must be 02 */)) 
            {
                status = "01";
            }

            // The configurable flag comes from the product that the status selects, so it must be
            // computed after the override above.
            DeliveryItem deliveryItem = CreateDeliveryItem(status, IsConfigurable(container, status));

            // Status "02" selects MatNrFull; any other status selects MatNrEmpty, matching
            // GetProduct.
            deliveryItem.MatNr = (status == "02") ? container.MatNrFull : container.MatNrEmpty;
            deliveryItem.Product = GetProduct(container, status);
            // Tracked and Unit read deliveryItem.Product, so Product must be assigned first.
            deliveryItem.Tracked = deliveryItem.Product.Tracked;
            deliveryItem.Unit = deliveryItem.Product.SalesUnit;
            // An empty container storage location falls back to "0001".
            deliveryItem.LgOrt = container.StorageLoc.Equals(string.Empty) ? "0001" : container.StorageLoc;

            // SetKdMat reads item.Product.ProductNumber, so it runs only after Product is set.
            SetKdMat(deliveryItem);

            // Online and offline deliveries, returns and claims, plus the sorting area, record the
            // container as delivered; every other transaction records it as picked.
            switch (session.Transaction.Transaction) 
            {
                case Transaction.Transactions.OnlineDelivery:
                case Transaction.Transactions.OnlineDeliveryReturn:
                case Transaction.Transactions.OnlineDeliveryClaim:
                case Transaction.Transactions.OfflineDelivery:
                case Transaction.Transactions.OfflineDeliveryReturn:
                case Transaction.Transactions.OfflineDeliveryClaim:
                case Transaction.Transactions.SortingArea:
                    deliveryItem.AddDeliveredContainer(container);
                    break;
                default:
                    deliveryItem.AddPickedContainer(container);
                    break;
            }

            return deliveryItem;
        }


        /// <summary>
        /// Creates a DeliveryItem based on an untracked product.
        /// </summary>
        /// <param name="untracked">The untracked product and quantity to base the DeliveryItem on.</param>
        /// <param name="status">The status of the Product.</param>
        /// <returns>Returns a new DeliveryItem.</returns>
        public DeliveryItem CreateDeliveryItem(IUntracked untracked, string status)
        {
            Product product = untracked.Product;
            decimal qty = untracked.Quantity;

            // The item type is mapped from the original product's configurable flag, before the
            // possible swap to an empty product below.
            DeliveryItem deliveryItem = CreateDeliveryItem(status, product.IsConfigurable);

            // For a return item with a full product, the product is replaced by the empty product
            // that session.ProductMapper.GetEmpty maps it to, so MatNr, Product, KdMat and Unit
            // describe the empty.
            if (deliveryItem.IsAnyReturn && product.IsFull) 
            {
                product = sessionService.GetProduct(session.ProductMapper.GetEmpty(product.ProductNumber));
            }

            deliveryItem.MatNr = product.ProductNumber;
            deliveryItem.Product = product;
            // The storage location is determined from untracked.Product, which is the original
            // product, not the one that may have been swapped in above.
            deliveryItem.LgOrt = GetStorageLocation(untracked, status);


            SetKdMat(deliveryItem);

            // A tracked product always yields the literal "02"; otherwise the product's own
            // Tracked value is copied.
            deliveryItem.Tracked = product.IsTracked ? "02" : product.Tracked;
            deliveryItem.Unit = product.SalesUnit;

            // Same transaction split as the container path, applied to the untracked entry.
            switch (session.Transaction.Transaction) 
            {
                case Transaction.Transactions.OnlineDelivery:
                case Transaction.Transactions.OnlineDeliveryReturn:
                case Transaction.Transactions.OnlineDeliveryClaim:
                case Transaction.Transactions.OfflineDelivery:
                case Transaction.Transactions.OfflineDeliveryReturn:
                case Transaction.Transactions.OfflineDeliveryClaim:
                case Transaction.Transactions.SortingArea:
                    deliveryItem.AddDeliveredUntracked(untracked);
                    break;
                default:
                    deliveryItem.AddPickedUntracked(untracked);
                    break;
            }
            return deliveryItem;
        }

        /// <summary>
        /// Creates the Delivery Item.
        /// </summary>
        /// <param name="status">Status of the Delivery Item.</param>
        /// <returns>Returns a DeliveryItem</returns>
        protected DeliveryItem CreateDeliveryItem(string status, bool isConfigurable)
        {
            DeliveryItem deliveryItem = new DeliveryItem();

            deliveryItem.VgBel = delivery.OrderNumber;
            deliveryItem.DeliveryNumber = delivery.Number;
            deliveryItem.ItemType = DeliveryItem.MapItemType2String(
                                        deliveryItemType,
                                        status,
                                        delivery.DeliveryType,
                                        isConfigurable,
                                        delivery.IsFreeOfCharge,
                                        delivery.OrderType
                                    );
            // PosNumberCreator parses delivery.MaxItemNumber and adds 10, or uses 10 when the
            // maximum is below 10, then passes the result with length 6 to
            // StringUtil.FillLeadingZeros. For example, a maximum of "000030" gives 40.
            deliveryItem.ItemNumber = PosNumberCreator.GetNextNumber(delivery);
            // Stock deliveries take the receiving plant from the first existing item that has a
            // non-empty one, and only for a delivery that is not new. Failing that, they use
            // ShipToParty. The receiving storage location is fixed to "0001".
            if (delivery.IsStock || delivery.IsStockCC) 
            {
                if (!delivery.IsNew) 
                {
                    foreach (DeliveryItem item in delivery.Items) 
                    {
                        if (!item.ReceivingPlant.Equals(string.Empty))
                        {
                            deliveryItem.ReceivingPlant = item.ReceivingPlant;
                            break;
                        }
                    }
                }

                if (deliveryItem.ReceivingPlant.Equals(string.Empty))
                {
                    deliveryItem.ReceivingPlant = delivery.ShipToParty;
                }
                deliveryItem.ReceivingStorLoc = "0001";
            }
            deliveryItem.QuantityOrdered = 0;
            deliveryItem.Werks = ABoUtil.session.Plant.Werks;
            deliveryItem.BuKrs = ABoUtil.session.Plant.CompanyCode;
            deliveryItem.Status = status;
            deliveryItem.UpdateFlag = "I";
            // Adding here is what makes every public CreateDeliveryItem call grow the delivery.
            delivery.Items.Add(deliveryItem);

            return deliveryItem;
        }

        /// <summary>
        /// Computes the same item type string the item would get for this status and lets the
        /// delivery choose a location for the status-selected product. The status is used exactly
        /// as passed.
        /// </summary>
        public string GetStorageLocation(IContainer container, string status)
        {
            string deliveryItemType = DeliveryItem.MapItemType2String(
                                        this.deliveryItemType,
                                        status,
                                        delivery.DeliveryType,
                                        IsConfigurable(container, status),
                                        delivery.IsFreeOfCharge,
                                        delivery.OrderType
                                    );

            return delivery.DetermineStorageLocation(
                        GetProduct(container, status), 
                        deliveryItemType
                    );
        }
        public string GetStorageLocation(IUntracked untracked, string status)
        {
            string deliveryItemType = DeliveryItem.MapItemType2String(
                                        this.deliveryItemType,
                                        status,
                                        delivery.DeliveryType,
                                        untracked.Product.IsConfigurable,
                                        delivery.IsFreeOfCharge,
                                        delivery.OrderType
                                    );
            return delivery.DetermineStorageLocation(
                        untracked.Product,
                        deliveryItemType
                    );
        }

        /// <summary>
        /// Checks if a Container could be a configurable Product.
        /// </summary>
        /// <param name="container">The Container to be checked.</param>
        /// <param name="status">Status of the Container.</param>
        /// <returns>Returns if the Container was configurable.</returns>
        private bool IsConfigurable(IContainer container, string status)
        {
            return (status == "02") ? container.FullProduct.IsConfigurable : container.EmptyProduct.IsConfigurable;
        }

        /// <summary>
        /// returns the product to be used.
        /// </summary>
        /// <param name="container">The container object.</param>
        /// <param name="status">The status of the container.</param>
        /// <returns>The product of the container.</returns>
        private Product GetProduct(IContainer container, string status) 
        {
            return (status == "02") ? container.FullProduct : container.EmptyProduct;
        }

        /// <summary>
        /// KdMat is left untouched when the delivery has no ship-to customer contact.
        /// </summary>
        private void SetKdMat(DeliveryItem item) 
        {
            CustomerContact cc = delivery.ShipToCustomerContact;
            if (cc != null) 
            {
                item.KdMat = cc.GetCustomerMaterial(item.Product.ProductNumber);
            }
        }
    }

}
