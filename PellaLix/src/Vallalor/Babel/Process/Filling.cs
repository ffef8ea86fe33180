/*
 * Represents the part of a fill batch that belongs to one product: the containers scanned for it,
 * the filled and residual quantities, the best-before date and the process order. FillBatch
 * creates one per product and calls PerformProductCorrection on each one. That method aligns every
 * container's full and empty product with this filling and its process order, booking a
 * rededication movement first when a user parameter asks for it. Product must be set before
 * correction, and for bundles and cylinders ProcessOrder must be set as well.
 */
using PellaLix.Session;
using PellaLix.Session.Service;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;

namespace Vallalor.Babel.Process
{
    public class Filling
    {
        /// <summary>
        /// Handed out directly by Container, so callers add and remove containers on this same
        /// list.
        /// </summary>
        private List<IBatchable> container = new List<IBatchable>();
        private ISession session;
        private IBabelSessionService sessionService;

        private decimal filledQuantity;
        private decimal residualQuantity;
        private string bestBeforeDate = string.Empty;
        private string processOrderNumber = string.Empty;
        private Product product;
        private ProcessOrder processOrder;
        private bool consumptionOnly;

        public Filling(ISession session, IBabelSessionService sessionService)
        {
            this.session = session;
            this.sessionService = sessionService;
        }

        public List<IBatchable> Container {
            get { return container; }
        }

        public string BestBeforeDate
        {
            get { return bestBeforeDate; }
            set { bestBeforeDate = value; }
        }

        public virtual decimal FilledQuantity
        {
            get { return filledQuantity; }
            set { filledQuantity = value; }
        }

        public decimal ResidualQuantity
        {
            get { return residualQuantity; }
            set { residualQuantity = value; }
        }

        public virtual Product Product
        {
            get { return product; }
            set { product = value; }
        }

        public virtual string ProcessOrderNumber
        {
            get { return processOrderNumber; }
            set { processOrderNumber = value; }
        }

        public virtual ProcessOrder ProcessOrder
        {
            get { return processOrder; }
            // Keeps ProcessOrderNumber in step with the order. Assigning null leaves the previous
            // number in place.
            set {
                processOrder = value;
                if (processOrder != null) {
                    ProcessOrderNumber = processOrder.ProcessOrderNumber;
                }
            }
        }
        public bool ConsumptionOnly
        {
            get { return consumptionOnly; }
            set { consumptionOnly = value; }
        }

        public string ContainerType {
            get {
                // Returns empty without a product. A product's own non-empty ContainerType wins.
                // Ice-bin content without a type gets the fixed code "04", and anything else gets
                // an empty string.
                if (product == null) {
                    return string.Empty;
                } else {
                    if (!product.ContainerType.Equals(string.Empty)) {
                        return product.ContainerType;
                    }
                    else if (product.IsIceBinContent) {
                        return "04";
                    }
                    else {
                        return string.Empty;
                    }
                }
            }
        }

        public void PerformProductCorrection() {
            // Only bundles and cylinders are corrected. Other products leave their containers
            // untouched.
            if (Product.IsBundle || Product.IsCylinder) {
                // Just find the correct empty product if processorder exists,
                // otherwise take the one that has been set
                Product emptyMat = null;
                // The empty product comes from the process order's EmptyMaterial. If that value is
                // an empty string, emptyMat stays null and the containers keep their existing
                // empty product.
                if (!ProcessOrder.EmptyMaterial.Equals(string.Empty)) {
                    emptyMat = sessionService.GetProduct(ProcessOrder.EmptyMaterial);
                    // If the material is not found and the product is not configurable, the
                    // product mapper's empty material for this product number is tried instead.
                    if (emptyMat == null && !Product.IsConfigurable)
                    {
                        var productMapper = session.ProductMapper;
                        emptyMat = sessionService.GetProduct(productMapper.GetEmpty(Product.ProductNumber));
                    }
                }

                // The rededication is booked only when the user has this parameter active and an
                // empty product was resolved.
                bool shouldApplyEmptyRededitation = session.User.ParameterActive("FILLING_BOOK_MAT2MAT_GM") && emptyMat != null;
                
                if (shouldApplyEmptyRededitation) {
                    // Create MovementOrder
                    ProductRededicationMovement order = new ProductRededicationMovement(emptyMat, Product.ProductNumber, ProcessOrder.EmptyMaterialWerks);

                    // Only containers whose empty product differs go into the movement order, and
                    // the order is submitted only when it has at least one item.
                    foreach (IBatchable c in container) {
                        if (!c.EmptyProduct.Equals(emptyMat)) {
                            order.Add((IContainer)c);
                        }
                    }
                    if (order.Items.Count > 0) {
                        sessionService.CompleteSorting(order);
                    }
                }
                
               
                foreach (IBatchable c in container) {
                    // && binds tighter than ||, so a container is saved when a resolved empty
                    // product differs from its own or when its full product differs. Example:
                    // emptyMat is null and the full product already matches, so nothing is saved.
                    bool shouldSaveContainerChanges = emptyMat != null && !c.EmptyProduct.Equals(emptyMat) || !c.FullProduct.Equals(Product);
                    if (shouldSaveContainerChanges) {
                        c.FullProduct = Product;
                        // Without a resolved empty product, the container keeps the one it had.
                        c.EmptyProduct = emptyMat != null? emptyMat : c.EmptyProduct;
                        sessionService.SaveContainer((IContainer)c);
                    }
                }
            }
        }
    }
}
