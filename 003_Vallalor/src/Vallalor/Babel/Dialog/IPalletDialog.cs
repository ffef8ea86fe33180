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
    }
}
