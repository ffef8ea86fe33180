/*
 * Wraps one ZMCT_S_SHIPPING_INSTRUCTION record and exposes its EVERS, EVERE, SPRAS and EVETX
 * fields as read-only properties.
 */
namespace Vallalor.Babel.BO
{
    using System;
    using SapWas;

    public class ShippingInstructionComplianceText
    {
        private ZMCT_S_SHIPPING_INSTRUCTION complianceText;

        public ShippingInstructionComplianceText(ZMCT_S_SHIPPING_INSTRUCTION complianceText)
        {
            this.complianceText = complianceText;
        }

        public string ShippingInstructionName
        {
            get { return this.complianceText.EVERS; }
        }

        public virtual string ShippingComplianceName
        {
            get { return this.complianceText.EVERE; }
        }

        /// <summary>
        /// ShippingInstructionCompliance uses this value as its dictionary key, so it decides which
        /// language slot the text fills.
        /// </summary>
        public string Language
        {
            get { return this.complianceText.SPRAS; }
        }

        public string ShippingComplianceText
        {
            get { return this.complianceText.EVETX; }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Returns the text field, so displaying the object shows the compliance text itself.
            return this.ShippingComplianceText;
        }
    }
}
