/*
 * Exception holding the product and the target product given at construction, both readable
 * through properties. No message text is set, so handlers build their own text from these two
 * values.
 */
using Vallalor.Babel.BO;

namespace Vallalor.Babel.Exceptions
{
    public class ProductIncompatibleException : System.Exception
    {
        private Product product;
        private Product targetProduct;

        public ProductIncompatibleException(Product product, Product targetProduct)
        {
            this.product = product;
            this.targetProduct = targetProduct;
        }
        public Product Product
        {
            get { return this.product; }
        }

        public Product TargetProduct
        {
            get { return this.targetProduct; }
        }
    }
}
