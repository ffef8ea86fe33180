namespace Vallalor.Babel.BO
{
    /// <summary>
    /// Sales Document Type
    /// </summary>
    public class SalesDocumentType : ABoObject
    {
        /// <summary>
        /// The type of the sales document itself
        /// </summary>
        private string type;

        /// <summary>
        /// Initializes a new instance of the SalesDocumentType class.
        /// </summary>
        /// <param name="type">The item type.</param>
        public SalesDocumentType(string type)
        {
            this.type = type;
        }
        /// <summary>
        /// Gets the type.
        /// </summary>
        public string Type
        {
            get { return this.type; }
        }
        
        /// <summary>
        /// Returns the type as localized string.
        /// </summary>
        /// <returns>
        /// The localized type.
        /// </returns>
        public override string ToString()
        {
            // Maps the code to a resource key. Any code not listed here, for example "10" or "12",
            // gives an empty string rather than an error. The type must not be null.
            if (type.Equals("01"))
            {
                return manager.GetString("DELIVERYTYPE_DELIVER");
            }
            else if (type.Equals("02"))
            {
                return manager.GetString("DELIVERYTYPE_CLAIM");
            }
            else if (type.Equals("03"))
            {
                return manager.GetString("DELIVERYTYPE_STOCK");
            }
            else if (type.Equals("04"))
            {
                return manager.GetString("DELIVERYTYPE_COMPONENT");
            }
            else if (type.Equals("05"))
            {
                return manager.GetString("DELIVERYTYPE_COSTCENTER");
            }
            else if (type.Equals("06"))
            {
                return manager.GetString("DELIVERYTYPE_CASH_SALES");
            }
            else if (type.Equals("07"))
            {
                return manager.GetString("DELIVERYTYPE_STOCK_CC");
            }
            else if (type.Equals("08"))
            {
                return manager.GetString("DELIVERYTYPE_PRODUCTION_ORDER");
            }
            else if (type.Equals("66"))
            {
                return manager.GetString("DELIVERYTYPE_CASH_SALES_EC");
            }
            else if (type.Equals("11"))
            {
                return manager.GetString("DELIVERYTYPE_RETURN_EMPTIES");
            }
            else if (type.Equals("09"))
            {
                return manager.GetString("DELIVERYTYPE_BLANK_VOUCHER");
            }
            else if (type.Equals("13"))
            {
                return manager.GetString("DELIVERYTYPE_FREE_OF_CHARGE");
            }
            else if (type.Equals("14"))
            {
                return manager.GetString("DELIVERYTYPE_WITH_TRANSPORT");
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns <c>true</c> if the specified <see cref="SalesDocumentType"/> is the same as the current <see cref="SalesDocumentType"/>; <c>false</c> otherwise.
        /// </summary>
        /// <param name="obj">The object to compare to.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="SalesDocumentType"/> is the same as the current <see cref="SalesDocumentType"/>; <c>false</c> otherwise.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Two instances are equal when their Type codes are equal, whatever else differs. This
            // is what lets separately created instances be found in lists and used as dictionary
            // keys.
            if (obj == null || !(obj is SalesDocumentType))
            {
                return false;
            }

            return this.Type.Equals((obj as SalesDocumentType).Type);
       }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance.
        /// </returns>
        public override int GetHashCode()
        {
            // Must stay in step with Equals. Both hash and compare Type only, and both throw when
            // Type is null.
            return this.Type.GetHashCode();
        }
    }
}
