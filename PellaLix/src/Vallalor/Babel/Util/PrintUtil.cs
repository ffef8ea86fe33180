using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;

using System.Text;

namespace Vallalor.Babel.Util
{
    /// <summary>
    /// Builds the print line for a container
    /// </summary>
    public class PrintUtil : ABoUtil
    {
        #region Attributes
        /// <summary>
        /// Threshold for prefix stuff for the barcode
        /// </summary>
        private const int threshold = 6;
        #endregion

        #region Functions

        #region Public Functions

        /// <summary>
        /// Adds the prefix Barcode (which is two letters) to the barcode/container number
        /// </summary>
        /// <param name="container">Bo which is used for gathering all needed data</param>
        /// <returns>barcode/container number as a string with the prefix Barcode</returns>
        public static string? GetPrintLine(IContainer container)
        {
            if (container == null)
            {
                // A null container gives null, not an empty line.
                return null;
            }
            StringBuilder sb = new StringBuilder();
            string type = "FN";
            string type1 = "BC";
            string containernumb = container.ContainerNumb!;
            // The prefix added during formatting is removed so the barcode segment holds the
            // 8-character form.
            string barcode = session.BarcodeFormatter.RemoveEanPrefix(container.Barcode);
            // A segment is skipped when its value is null or contains the text "null".
            if (containernumb != null && containernumb.IndexOf("null") == -1)
            {
                sb.Append(type);
                sb.Append(" ");
                sb.Append(StringUtil.FillLeadingZeros(containernumb, 10));
            }

            if (barcode != null && barcode.IndexOf("null") == -1)
            {
                // The separating space is written even when the FN segment was skipped, so the
                // line can start with " BC".
                sb.Append(" ");
                sb.Append(type1);
                sb.Append(" ");
                sb.Append(StringUtil.FillLeadingZeros(barcode, 10));
            }

            // Every line ends with a space; with both segments skipped the result is " ".
            sb.Append(" ");
            return sb.ToString();
        }
        #endregion

        #endregion
    }
}
