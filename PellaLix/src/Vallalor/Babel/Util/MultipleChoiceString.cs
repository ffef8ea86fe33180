using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;

namespace Vallalor.Babel.Util
{
    /// <summary>
    /// Pseudo string, which allows displaying an Array of items
    /// </summary>
    public class MultipleChoiceString : IMultipleChoiceItem
    {
        /// <summary>
        /// The original string
        /// </summary>
        private string original = string.Empty;

        /// <summary>
        /// The Original string peritated by [,]
        /// </summary>
        private string displayed = string.Empty;
        /// <summary>
        /// The Original string seperated by [,] but using \n for use where there is enough space to display a header as well
        /// </summary>
        private string lineSeparated = string.Empty;
        /// <summary>
        /// Used by Pseudo Attribute, Should not be used
        /// </summary>
        /// <value>The original.</value>
        public string Original
        {
            get
            {
                return original;
            }
        }
        
        /// <summary>
        /// Used by Pseudo Attribute being visible
        /// </summary>
        /// <value>The mc text.</value>
        public string MultipleChoiceText
        {
            get
            {
                return displayed;
            }
        }
        public string MultipleChoiceTextLineSeparated
        {
            get
            {
                return lineSeparated;
            }
        }
        /// <summary>
        /// Internal, so instances are only created inside this assembly.
        /// </summary>
        internal MultipleChoiceString(string original)
        {
            this.original = original;
            // Only "\r" is treated as the separator. Example: "A\rB" shows as "A, B", but "A\r\nB"
            // shows as "A, \nB".
            this.displayed = original.Replace("\r", ", ");
            // Same split, but with line breaks, for places with room for a header.
            this.lineSeparated = original.Replace("\r", "\n");
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return displayed;
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object? obj)
        {
            if (obj == null || !(obj is MultipleChoiceString))
            {
                return false;
            }
            // Equality and the hash use only the original string; the two derived texts follow
            // from it.
            return original.Equals(((MultipleChoiceString) obj).Original);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            return original.GetHashCode();
        }
    }
}
