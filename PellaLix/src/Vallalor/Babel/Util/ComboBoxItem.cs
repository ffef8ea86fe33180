namespace Vallalor.Babel.Util
{
    /// <summary>
    /// class used to display Items on a combobox and store the indicator to identify
    /// the value to send
    /// </summary>
    public class ComboBoxItem
    {
        /// <summary>
        /// value for comboboxes
        /// </summary>
        private string value;

        /// <summary>
        /// description for comboboxes
        /// </summary>
        private string? descr;

        /// <summary>
        /// Constructor for ComboBoxItem
        /// </summary>
        /// <param name="value">number of container</param>
        /// <param name="descr">description of container</param>
        public ComboBoxItem(string value, string? descr)
        {
            this.descr = descr;
            this.value = value;
        }

        /// prints the description
        /// <returns>description as String</returns>
        public override string ToString()
        {
            // A null or empty description falls back to the value, so the displayed text is never
            // null.
            if (descr != null && descr.Length > 0)
            {
                return descr;
            }
            return value;
        }

        /// <returns>attribute value </returns>
        public string Value
        {
            get
            {
                return value;
            }
        }

        /// <returns>attribute descr</returns>
        public string? Descr
        {
            get
            {
                return descr;
            }
            set
            {
                descr = value;
            }
        }

        /// <summary>
        /// Überprüfung auf Gleichheit
        /// </summary>
        /// <param name="obj">the object to compare with.</param>
        /// <returns>true, if both display the same text.</returns>
        public override bool Equals(object? obj)
        {
            if (obj == null || !(obj is ComboBoxItem))
            {
                return false;
            }

            // Equality compares the displayed text, so an item with value "A" and no description
            // equals one whose description is "A".
            return this.ToString().Equals(((ComboBoxItem)obj).ToString());
        }

        /// <summary>
        /// hash code for this object
        /// </summary>
        /// <returns>Hash-Code based on the displayed text</returns>
        public override int GetHashCode()
        {
            // The hash follows the displayed text; changing Descr changes it, so do not change
            // Descr while the item sits in a hashed collection.
            return this.ToString().GetHashCode();
        }

    }
}
