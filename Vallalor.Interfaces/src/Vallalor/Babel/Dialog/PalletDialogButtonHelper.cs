using System.Collections.Generic;
using System.Linq;
using Vallalor.Babel.Interface;

namespace Vallalor.Babel.Dialog
{
    /// <summary>
    /// Helper for pallet label dialog buttons – maps PalletDialogButtons flags to
    /// UI button texts and PalletDialogResult values.
    /// </summary>
    public static class PalletDialogButtonHelper
    {
        /// <summary>
        /// Returns the button definitions as (Text, Result) tuples, ordered by flag position.
        /// </summary>
        public static (string Text, PalletDialogResult Result)[] GetButtonDefs(byte buttons, IBabelResourceManager manager)
        {
            List<(string Text, PalletDialogResult Result)> defs = [];

            void AddIfSet(PalletDialogButtons flag, string textKey, PalletDialogResult result)
            {
                // GetString is called only for flags that are set.
                if (((PalletDialogButtons)buttons).HasFlag(flag))
                {
                    defs.Add((manager.GetString(textKey), result));
                }
            }

            // Button order follows the order of these calls. Passing 0 gives an empty array. Bits
            // matching none of these four flags add nothing.
            AddIfSet(PalletDialogButtons.TakePallet, "BUTTON_PROCESS_PALLET", PalletDialogResult.TakePallet);
            AddIfSet(PalletDialogButtons.BreakPallet, "BUTTON_BREAK_PALLET", PalletDialogResult.BreakPallet);
            AddIfSet(PalletDialogButtons.TakeContainerOut, "BUTTON_PROCESS_SCANNED_CONTAINER", PalletDialogResult.TakeContainerOut);
            AddIfSet(PalletDialogButtons.Palletise, "BUTTON_GO_PALLETISE", PalletDialogResult.GoPalletise);

            return [.. defs];
        }

        /// <summary>
        /// Returns only the button text strings (backwards-compatible convenience method).
        /// </summary>
        public static string[] GetButtonTexts(byte buttons, IBabelResourceManager manager)
        {
            // Keeps the same order as GetButtonDefs, so text i pairs with defs[i].Result.
            return [.. GetButtonDefs(buttons, manager).Select(d => d.Text)];
        }
    }
}
