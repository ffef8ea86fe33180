/*
 * Carries three criteria for a product lookup: container type, customer ownership and fill state.
 * They are set once by the constructor and exposed read-only.
 */
using System;

namespace Vallalor.Babel.BO
{
    public class ProductSearchParameter
    {
        private String containerType;
        private Boolean customerOwned;
        private Boolean full;

        public ProductSearchParameter(String containerType, Boolean customerOwned, Boolean full)
        {
            this.containerType = containerType;
            this.customerOwned = customerOwned;
            this.full = full;
        }

        public String ContainerType
        {
            get { return containerType; }
        }

        public Boolean CustomerOwned
        {
            get { return customerOwned; }
        }

        public Boolean Full
        {
            get { return full; }
        }
    }
}
