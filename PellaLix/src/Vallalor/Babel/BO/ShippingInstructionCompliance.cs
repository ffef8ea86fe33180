/*
 * Holds one ShippingInstructionComplianceText per language and returns the text for a requested
 * language, falling back to another one when it is missing.
 */
namespace Vallalor.Babel.BO
{
    using System.Collections.Generic;
    using System.Linq;
    using SapWas;

    public class ShippingInstructionCompliance
    {
        /// <summary>
        /// The compliance texts by language
        /// </summary>
        private Dictionary<string, ShippingInstructionComplianceText> shippingInstructionComplianceTexts = new Dictionary<string, ShippingInstructionComplianceText>();

        /// <summary>
        /// The first text added for a language is kept; later ones with the same Language are
        /// ignored. Keys compare case-sensitively.
        /// </summary>
        public void AddShippingInstructionComplianceText(ShippingInstructionComplianceText complianceText)
        {
            string language = complianceText.Language;
            if (!shippingInstructionComplianceTexts.ContainsKey(language))
            {
                shippingInstructionComplianceTexts.Add(language, complianceText);
            }
        }

        public ShippingInstructionComplianceText GetComplianceText(string language)
        {
            // Falls back to the first value the dictionary enumerates, or null when none was
            // added.
            if (!shippingInstructionComplianceTexts.ContainsKey(language))
            {
                return shippingInstructionComplianceTexts.Values.FirstOrDefault();
            }
            return shippingInstructionComplianceTexts[language];
        }
    }
}
