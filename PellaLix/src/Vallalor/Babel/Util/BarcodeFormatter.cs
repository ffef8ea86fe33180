using Vallalor.Babel.BO;

namespace Vallalor.Babel.Util
{
    /// <summary>
    /// formats the barcode displayed in the controller
    /// </summary>
    public class BarcodeFormatter
    {
        #region Constants
        /// <summary>
        /// The ean barcode minimum length.
        /// </summary>
        public const int MinimumEan = 9;


        /// <summary>
        /// The ean barcode maximum length.
        /// </summary>
        public const int MaximumEan = 40;

        /// <summary>
        /// The restlength of an ean barcode
        /// if an ean is used and the barcode is longer than 8 chars
        /// a prefix is used with as much zeroes to fill the rest
        /// i.e. 76401178852345678901 --> 000000001178852345678901
        /// Zeroes in the beginning are cut off, so 12 characters are taken
        /// out of the ean
        /// </summary>
        public const int RestLengthEan = 8;

        /// <summary>
        /// the length which needs to be filled with leading zeroes.
        /// if a new Normal barcode is scanned, the numbers are filled with leading
        /// zeroes to get 8  numbers
        /// see also MyBarcodeControl
        /// </summary>
        public const int FillLeadingZeroesLength = 8;
        #endregion

        #region Private members

        /// <summary>
        /// The temporary barcode prefix
        /// set by babel.properties
        /// </summary>
        private string temporaryBarcodePrefix = string.Empty;

        #endregion

        #region Public and Internal members
        /// <summary>
        /// The temporary barcode prefix
        /// set by babel.properties
        /// </summary>
        public string TemporaryBarcodePrefix
        {
            get
            {
                return temporaryBarcodePrefix;
            }

            set
            {
                // Null assignments are ignored, so the prefix is never null and StartsWith never
                // gets a null argument.
                if (value != null)
                {
                    temporaryBarcodePrefix = value;
                }
            }
        }
        #endregion
        #region Private members
        /// <summary>
        /// should an ean prefix be added
        /// </summary>
        private bool addEanPrefix;

        /// <summary>
        /// Barcodes of exactly this length get their last character replaced by
        /// ReplaceLastDigitSuffix.
        /// </summary>
        private const int ReplaceLastDigitLength = 16;
        private const string ReplaceLastDigitSuffix = "1";
        private const string PrefixEan = "00764011035"; 
        #endregion
        #region Constructors

        /// <summary> 
        /// Initializes a new instance of the <see cref="BarcodeFormatter"/> class.
        /// </summary>
        public BarcodeFormatter()
        {
        }

        #endregion

        #region Public and Internal members

        #region Properties
        /// <summary>
        /// Sets a value indicating whether an ean prefix should be set
        /// </summary>
        /// <value><c>true</c> if [add ean prefix]; otherwise, <c>false</c>.</value>
        public bool AddEanPrefix
        {
            set
            {
                this.addEanPrefix = value;
            }
        }
        #endregion

        /// <summary>
        /// Formats the barcode.
        /// </summary>
        /// <param name="barcode">The barcode.</param>
        /// <returns>The formatted barcode
        /// </returns>
        public virtual string GetFormattedBarcode(string? barcode)
        {
            if (barcode == null)
            {
                // A null input is returned as null, not as an empty string.
                return barcode!;
            }
            // Temporary barcodes are returned exactly as scanned, without upper-casing or
            // trimming, and the check runs on the untrimmed input.
            if (IsBarcodeTemporary(barcode))
            {
                return barcode;
            }

            barcode = barcode.ToUpper().Trim();
            
            // barcodes with 16 digits get their last digit exchanged
            if (barcode.Length == ReplaceLastDigitLength)
                {
                    // Example: "ABCDEFGHIJKLMNOP" becomes "ABCDEFGHIJKLMNO1"; none of the later
                    // steps run.
                    barcode = barcode.Substring(0,15) + ReplaceLastDigitSuffix;
                    return barcode;
                }

            /// increase barcode, because too short
            /// Hardwired character '1' is count 1 as this is the last non leading zero digit until babel is expanded
            if (barcode.Length == FillLeadingZeroesLength && addEanPrefix)
            {
                // The first two characters decide the prefixing; if they are not numeric the
                // trimmed, upper-cased barcode is returned unchanged.
                string sub = barcode.Substring(0, 2);
                int prefix;
                try
                {
                    prefix = int.Parse(sub);
                }
                catch
                {
                    // return barcode
                    return barcode;
                }

                // Both bounds are exclusive, so only 10 to 39 are prefixed. Example: "12345678"
                // becomes PrefixEan + "12345678" (19 characters), while "09123456" is unchanged.
                if (prefix > MinimumEan && prefix < MaximumEan)
                {
                    barcode = PrefixEan + barcode;                    
                }
            }
            else if (barcode.Length < FillLeadingZeroesLength)
            {
                // is numeric case, because otherwise there would be an exception
                int normalBarcode1;
                try
                {
                    // An 8-character barcode with addEanPrefix off falls through both branches and
                    // is returned unchanged.
                    normalBarcode1 = int.Parse(barcode);
                }
                catch
                {
                    //special case, if numbers are entered instead of the barcodes itself
                    // only processed, when a dot exists
                    string[] parts = barcode.Split('.');
                    // Only input with exactly one dot and integers on both sides is padded; any
                    // other non-numeric input is returned as is.
                    if (parts.Length == 2)
                    {
                        try
                        {
                            // The parsed values are discarded; parsing only checks that both parts
                            // are numeric.
                            foreach (string part in parts)
                            {
                                normalBarcode1 = int.Parse(part);
                            }
                            string suffix = string.Empty;
                            for (int i = 0; i < (FillLeadingZeroesLength - barcode.Length); i++)
                            {
                                suffix += "0";
                            }
                            // The dot counts toward the length. Example: "12.5" becomes
                            // "000012.5".
                            barcode = suffix + barcode;
                        }
                        catch { }
                    }
                    return barcode;
                    
                }

                // Example: "123" becomes "00000123"; a numeric barcode shorter than 8 always ends
                // up 8 digits.
                barcode = string.Format("{0:00000000}", normalBarcode1);
            }
            return barcode;
        }
        /// <summary>
        /// Determine if a scanned barcode string is temporary or not
        /// </summary>
        /// <param name="barcode">The barcode.</param>
        /// <returns>true, if the barcode has the same value as the temporaryBarcodePrefix,
        /// false otherwise </returns>
        public virtual bool IsBarcodeTemporary(string barcode)
        {
            return barcode != null && TemporaryBarcodePrefix.Length > 0 && barcode.StartsWith(TemporaryBarcodePrefix);
        }
        /// <summary>
        /// Determine if a barcode contained in a container object is temporary or not
        /// </summary>
        /// <param name="container">the container object</param>
        /// <returns>true, if barcode property is temporary, false otherwise.</returns>
        public virtual bool IsBarcodeTemporary(IContainer container)
        {
            // A container with an empty barcode is never temporary.
            return (!container.Barcode.Equals(string.Empty) && IsBarcodeTemporary(container.Barcode));
        } 
        #endregion

        #region Equality Members
        /// <summary>
        /// removes an two prefixes again, which was added before
        /// </summary>
        /// <param name="barcode">the barcode</param>
        /// <returns>the formatted barcode (8 characters)</returns>
        /// <see cref="GetFormattedBarcode"/>
        public string RemoveEanPrefix(string barcode)
        {
            // Only the exact shape produced by GetFormattedBarcode is stripped. Example: a
            // 19-character value starting with PrefixEan gives back its last 8 characters.
            if (barcode.StartsWith(PrefixEan) && barcode.Length == PrefixEan.Length + FillLeadingZeroesLength)
            {
                barcode = barcode.Substring(PrefixEan.Length, FillLeadingZeroesLength);
            }
            return barcode;
        }
        #endregion
    }
}
