/*
 * Groups compliance texts for one shipping instruction by compliance name. Each incoming text goes
 * to a ShippingInstructionCompliance that is created the first time its name appears.
 * GetComplianceTexts asks every such group for its text in one language and returns one entry per
 * group.
 */
using System;
using System.Collections.Generic;
using Vallalor.Babel.BO;

namespace PellaLix.BO
{
    public class ShippingInstruction
    {
        private Dictionary<string, ShippingInstructionCompliance> shippingInstructionCompliances = new Dictionary<string, ShippingInstructionCompliance>();
        public void AddShippingInstructionComplianceText(ShippingInstructionComplianceText complianceText)
        {
            var complianceName = complianceText.ShippingComplianceName;

            // A text without a compliance name is dropped silently, so it never shows up in
            // GetComplianceTexts.
            if (string.IsNullOrEmpty(complianceName))
            {
                return;
            }
            if (!shippingInstructionCompliances.ContainsKey(complianceName))
            {
                shippingInstructionCompliances.Add(complianceName, new ShippingInstructionCompliance());
            }

            shippingInstructionCompliances[complianceName].AddShippingInstructionComplianceText(complianceText);



        }

        public List<ShippingInstructionComplianceText> GetComplianceTexts(String language)
        {
            var complianceTexts = new List<ShippingInstructionComplianceText>();
            foreach (var complianceItem in shippingInstructionCompliances.Values)
            {
                // Whatever the group returns is added without a check, so the list always has
                // exactly one entry per stored compliance name.
                var complianceText = complianceItem.GetComplianceText(language);
                complianceTexts.Add(complianceText);
            }
            return complianceTexts;
        }
    }
}
