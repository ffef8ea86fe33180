namespace Vallalor.Babel.Dialog
{
    public interface IPalletDialog
    {
        /// <summary>
        /// Buttons is a bit mask of PalletDialogButtons values passed as a byte, so callers cast or
        /// combine flags.
        /// </summary>
        Task<PalletDialogResult> QueuePalletDialog(byte buttons, string? caption = null);
    }

    /// <summary>
    /// Each button is a single bit so they can be combined; All is the sum 1 + 2 + 4 + 8 = 15.
    /// </summary>
    [Flags]
    public enum PalletDialogButtons : byte
    {
        None = 0,
        TakePallet = 1,
        BreakPallet = 2,
        TakeContainerOut = 4,
        Palletise = 8,
        All = 15,

        // Option names the workflow helpers use (bit order as above).
        OPTION1 = TakePallet, OPTION2 = BreakPallet, OPTION3 = TakeContainerOut, OPTION4 = Palletise,
    }

    /// <summary>
    /// Order differs from PalletDialogButtons and the values are not bit flags, so do not cast
    /// between the two.
    /// </summary>
    public enum PalletDialogResult
    {
        None,
        TakePallet,
        TakeContainerOut,
        BreakPallet,
        GoPalletise,
        Cancel,

        // Other names callers use for the same results ("scan the pallet's cylinders" is GoPalletise).
        Scan = GoPalletise, SCAN_CYLINDERS = GoPalletise, Yes = GoPalletise, ReturnCylindersNormally = GoPalletise,
        MIXEDLOAD = GoPalletise, palletContent = GoPalletise, Break = BreakPallet, CANCEL = Cancel,
        // Names the workflow helpers and operations use ("not chosen yet" is None).
        UNDEFINED = None, none = None, Ask = None,
        FULLLOAD = TakePallet, repalletisation = TakePallet, PlaceOnlyPalletMode = TakePallet,
        REMOVEFROMPALLET = TakeContainerOut, remove = TakeContainerOut, Remove = TakeContainerOut, YES_MANUAL = TakeContainerOut, EJECT = TakeContainerOut,
        BREAK = BreakPallet, breakp = BreakPallet, NO_AUTO = BreakPallet, UNPALLETISE = BreakPallet,
        SCANCANCELED = Cancel, cancel = Cancel, Cancelled = Cancel, Single_Cylinders = GoPalletise,
    }
}
