/*
 * Holds the data of the single filling that a LimsFillBatch owns: its containers, filled and
 * residual quantities, sales order number and item, product and process order. Setting
 * ProcessOrder also copies its number into ProcessOrderNumber. ContainerType here is the enum
 * taken from the product, while Filling's ContainerType is a string.
 */
using PellaLix.Session;
using Vallalor.Babel.BO;

namespace Vallalor.Babel.Process
{
    public class LimsFilling
    {
        /// <summary>
        /// Returned directly by Container, so LimsFillBatch adds and removes containers on this
        /// list.
        /// </summary>
        private List<IBatchable> container = new List<IBatchable>();
        private ISession session;

        private decimal filledQuantity;
        private decimal residualQuantity;
        /// <summary>
        /// The string fields start empty rather than null, so reading them before assignment gives
        /// an empty string.
        /// </summary>
        private string salesOrderNumber = string.Empty;
        private string processOrderNumber = string.Empty;
        private string salesItem = string.Empty;
        private Product product;
        private ProcessOrder processOrder;

        public LimsFilling(ISession session)
        {
            this.session = session;
        }

        public List<IBatchable> Container {
            get { return container; }
        }

        public decimal FilledQuantity
        {
            get { return filledQuantity; }
            set { filledQuantity = value; }
        }

        public decimal ResidualQuantity
        {
            get { return residualQuantity; }
            set { residualQuantity = value; }
        }

        public Product Product
        {
            get { return product; }
            set { product = value; }
        }

        public string ProcessOrderNumber
        {
            get { return processOrderNumber; }
            set { processOrderNumber = value; }
        }

        public string SalesOrderNumber
        {
            get { return salesOrderNumber; }
            set { salesOrderNumber = value; }
        }

        public string SalesItem
        {
            get { return salesItem; }
            set { salesItem = value; }
        }

        public ProcessOrder ProcessOrder
        {
            get { return processOrder; }
            set {
                // Assigning null keeps the previously copied ProcessOrderNumber.
                processOrder = value;
                if (processOrder != null) {
                    ProcessOrderNumber = processOrder.ProcessOrderNumber;
                }
            }
        }

        public ContainerType ContainerType {
            get {
                // Reports None when no product is set, and otherwise the product's
                // TypeOfContainer.
                if (product != null) {
                    return product.TypeOfContainer;
                } else {
                    return ContainerType.None;
                }
            }
        }
    }
}
