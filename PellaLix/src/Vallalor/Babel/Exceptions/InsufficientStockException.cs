/*
 * Exception whose Message is built on each read from the ERROR_INSUFFICIENT_STOCK resource text.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;

namespace Vallalor.Babel.Exceptions
{
    public class InsufficientStockException : System.Exception
    {
        private decimal available;
        private decimal requested;
        private string batch;
        private Product product;
        private readonly IBabelResourceManager resourceManager;

        public InsufficientStockException(Product product, decimal available, decimal requested, string batch, IBabelResourceManager resourceManager)
        {
            this.available = available;
            this.requested = requested;
            this.product = product;
            this.batch = batch;
            this.resourceManager = resourceManager;
        }

        public decimal Available
        {
            get
            {
                return this.available;
            }
        }

        public override string Message
        {
            get
            {
                string error = resourceManager.GetString("ERROR_INSUFFICIENT_STOCK");
                // A null product or a missing description gives empty text instead of throwing.
                string description = this.product?.GetProductDescription()?.Description ?? string.Empty;
                string productNumber = this.product?.ProductNumber ?? string.Empty;
                // Product number 100200300 with batch B7 gives "100200300, B7"; a null or empty
                // batch gives just the number.
                string matDescription = string.IsNullOrEmpty(this.batch) ? productNumber : $"{productNumber}, {batch}";
                // The resource text receives these values as {0} description, {1} material text,
                // {2} available and {3} requested.
                return string.Format(error, description, matDescription, this.available, this.requested);
            }
        }
    }
}
