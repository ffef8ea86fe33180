namespace BabelGlobalInterface.Interface
{
    /// <summary>
    /// Implicit values: Pan 0, Resize 1, None 2, so default(KeyboardMode) is Pan.
    /// </summary>
    public enum KeyboardMode
    {
        /// <summary>
        /// ADJUST_PAN strategy – keyboard covers/overlays the content.
        /// </summary>
        Pan,
        /// <summary>
        /// ADJUST_RESIZE strategy – content is resized.
        /// </summary>
        Resize,
        /// <summary>
        /// No keyboard strategy.
        /// </summary>
        None
    }

    /// <summary>
    /// IsKeyboardVisible is a cached value. KeyboardVisibilityChanged is raised only between
    /// StartKeyboardVisibilityTracking and StopKeyboardVisibilityTracking, so pair those calls and
    /// unsubscribe handlers when done.
    /// </summary>
    public interface IKeyboardHelper
    {
        /// <summary>
        /// Set keyboard to pan mode (overlay)
        /// </summary>
        void EnablePanMode();

        /// <summary>
        /// Set keyboard to resize mode (shift content up)
        /// </summary>
        void EnableResizeMode();

        /// <summary>
        ///  Hide keyboard (like pressing back button)
        /// </summary>
        void HideKeyboard();

        /// <summary>
        /// Desire to show keyboard
        /// </summary>
        void ShowKeyboard();

        /// <summary>
        /// Restore system default keyboard behavior
        /// </summary>
        void RestoreSystemDefault();

        /// <summary>
        /// Cached keyboard visibility state.
        /// </summary>
        bool IsKeyboardVisible { get; }

        /// <summary>
        /// Backwards-compatible accessor. Prefer <see cref="IsKeyboardVisible"/> for new code.
        /// </summary>
        bool GetIsKeyboardVisible();

        /// <summary>
        /// Raised when the keyboard visibility changes.
        /// </summary>
        event System.Action<bool>? KeyboardVisibilityChanged;

        /// <summary>
        /// Begin tracking the keyboard visibility and emitting
        /// <see cref="KeyboardVisibilityChanged"/> on transitions. Pair with
        /// <see cref="StopKeyboardVisibilityTracking"/>.
        /// </summary>
        void StartKeyboardVisibilityTracking();

        /// <summary>
        /// End the tracking started by <see cref="StartKeyboardVisibilityTracking"/>.
        /// </summary>
        void StopKeyboardVisibilityTracking();
    }
}
