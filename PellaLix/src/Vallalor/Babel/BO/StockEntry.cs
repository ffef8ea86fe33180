namespace Vallalor.Babel.BO
{
    using System;

    /// <summary>
    /// Stock entry
    /// </summary>
    public class StockEntry : ABoObject
    {
        private string productNumber;

        private string plant;

        private string storageLocation;

        private string batch;

        private string unit;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="StockEntry" /> class.
        /// </summary>
        /// <param name="keyStr">The key as string.</param>
        public StockEntry(string keyStr)
        {
            // Parses the ToString form "plant:location:product:batch:unit". Fewer than three parts
            // throws IndexOutOfRangeException. Missing batch or unit become empty, so "P1:L1:M1"
            // yields the batch "" and the unit "".
            string[] keys = keyStr.Split(':');
            this.plant = keys[0];
            this.storageLocation = keys[1];
            this.productNumber = keys[2];
            if (keys.Length > 3)
            {
                this.batch = keys[3];
            }
            else
            {
                this.batch = string.Empty;
            }
            if (keys.Length > 4)
            {
                this.unit = keys[4];
            }
            else
            {
                this.unit = string.Empty;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StockEntry" /> class.
        /// </summary>
        /// <param name="productNumber">The product number.</param>
        /// <param name="plant">The plant.</param>
        /// <param name="storageLocation">The storage location.</param>
        /// <param name="batch">The batch.</param>
        /// <param name="unit">The unit.</param>
        public StockEntry(string productNumber, string plant, string storageLocation, string batch, string unit)
        {
            // The parameter order differs from the key order, in which plant comes first. A null
            // batch or unit renders as "" in ToString, giving the same key as an empty value.
            this.batch = batch;
            this.plant = plant;
            this.storageLocation = storageLocation;
            this.productNumber = productNumber;
            this.unit = unit;
        }

        /// <summary>
        /// Returns a string of the stock entry
        /// </summary>
        /// <returns>
        /// Returns a string of the stock entry
        /// </returns>
        public override string ToString()
        {
            return this.plant + ":" + this.storageLocation + ":" + this.productNumber + ":" + this.batch + ":" + this.unit;
        }

       /// <summary>
       /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
       /// </summary>
       /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
       /// <returns>
       ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
       /// </returns>
        public override bool Equals(object obj)
        {
            // Equality compares the key strings, so entries built either way match. A null
            // argument throws NullReferenceException.
            return this.ToString().Equals(obj.ToString());
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Gets the product number.
        /// </summary>
        public string ProductNumber
        {
            get { return this.productNumber; }
        }

        /// <summary>
        /// Gets the batch.
        /// </summary>
        public string Batch
        {
            get { return this.batch; }
        }

        /// <summary>
        /// Gets the plant.
        /// </summary>
        public string Plant
        {
            get { return this.plant; }
        }

        /// <summary>
        /// Gets the storage location.
        /// </summary>
        public string StorageLocation
        {
            get { return this.storageLocation; }
        }

        /// <summary>
        /// Gets the unit.
        /// </summary>
        public string Unit
        {
            get { return this.unit; }
        }

        /// <summary>
        /// Gets the product.
        /// </summary>
        public Product Product
        {
            // The product is looked up through the session service on every read, not cached.
            get { return this.sessionService.GetProduct(this.productNumber); }
        }
    }
}
