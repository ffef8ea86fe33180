/*
 * Keeps a process-wide registry of shipping instructions, keyed by instruction name and reached
 * through a lazily created singleton. An incoming compliance text is routed by its instruction
 * name to a ShippingInstruction, created on first use, which then groups it by compliance name. A
 * lookup copies one instruction's texts for one language into a new list. Every access to the
 * shared dictionary locks on the dictionary itself, so adding, reading and Reset are serialized
 * against each other.
 */
using System;
using System.Collections.Generic;
using Vallalor.Babel.BO;

namespace PellaLix.BO.Util
{
    public class ShippingInstructionUtil
    {
        private readonly Dictionary<string, ShippingInstruction> shippingInstructions;

        private static ShippingInstructionUtil instance;

        private static object syncObc = new object();

        private ShippingInstructionUtil()
        {
            shippingInstructions = new Dictionary<string, ShippingInstruction>();
        }

        public static ShippingInstructionUtil Instance
        {
            get
            {
                // Only creation of the instance is locked here; Add, Get and Reset lock the shared
                // dictionary themselves.
                lock (syncObc)
                {
                    if (instance == null)
                    {
                        instance = new ShippingInstructionUtil();
                    }
                    return instance;
                }
            }
        }

        public void Reset()
        {
            // Removes every instruction at once; texts added afterwards start new groups from
            // scratch.
            lock (shippingInstructions)
            {
                shippingInstructions.Clear();
            }
        }

        public void AddShippingInstructionComplianceText(ShippingInstructionComplianceText complianceText)
        {
            var shippingInstructionName = complianceText.ShippingInstructionName;

            lock (shippingInstructions)
            {
                // The first text seen for an instruction name creates that name's entry; later
                // texts are appended to the same ShippingInstruction.
                if (!shippingInstructions.ContainsKey(shippingInstructionName))
                {
                    shippingInstructions.Add(shippingInstructionName, new ShippingInstruction());
                }
                shippingInstructions[shippingInstructionName].AddShippingInstructionComplianceText(complianceText);
            }

        }

        /// <summary>
        /// Gets the compliance texts with the given name and language
        /// </summary>
        /// <returns>The compliance texts.</returns>
        public List<ShippingInstructionComplianceText> GetComplianceTexts(String language, String shippingInstructionName)
        {
            // An unknown instruction name yields this empty list, never null.
            var shippingInstructionComplianceTexts = new List<ShippingInstructionComplianceText>();
            lock (shippingInstructions)
            {
                if (shippingInstructions.ContainsKey(shippingInstructionName))
                {
                    // The texts are copied into a fresh list while the lock is held. Later Add or
                    // Reset calls therefore do not change what the caller received.
                    var complianceTexts = shippingInstructions[shippingInstructionName].GetComplianceTexts(language);
                    shippingInstructionComplianceTexts.AddRange(complianceTexts);
                }
            }
            return shippingInstructionComplianceTexts;
        }
    }
}
