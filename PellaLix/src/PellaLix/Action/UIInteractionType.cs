using BabelGlobalInterface;

namespace PellaLix.Action {
    /// <summary>
    /// Represents the type of UI interaction to be performed.
    /// </summary>
    public enum UIInteractionType {
        /// <summary>
        /// Simple alert dialog with a single OK button.
        /// </summary>
        Alert,

        /// <summary>
        /// Confirmation dialog with OK and Cancel buttons.
        /// </summary>
        Confirm
    }
}
