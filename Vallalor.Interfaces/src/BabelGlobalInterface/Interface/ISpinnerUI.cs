using System;
using System.Threading.Tasks;

namespace BabelGlobalInterface.Interface
{
    /// <summary>
    /// Spinner overlay and synchronization.
    /// </summary>
    public interface ISpinnerUI
    {
        /// <summary>
        /// Shows the spinner overlay with the given message.
        /// </summary>
        /// <param name="message">Message to display</param>
        /// <param name="spinnerImageResource">Optional override for the spinner image.</param>
        Task ShowSpinnerAsync(string message, string spinnerImageResource = null);

        /// <summary>
        /// Closes the spinner overlay.
        /// </summary>
        Task CloseSpinnerAsync();

        /// <summary>
        /// Whether the spinner is currently active.
        /// </summary>
        bool IsSpinnerActive { get; }

        /// <summary>
        /// Raised when the spinner open/closed state changes.
        /// </summary>
        event EventHandler SpinnerStateChanged;

        /// <summary>
        /// Raises SpinnerStateChanged.
        /// </summary>
        void NotifySpinnerStateChanged();

        /// <summary>
        /// Waits until the spinner is closed and the dialog queue is empty (for dialog-after-spinner flows).
        /// </summary>
        Task WaitUntilSpinnerAndQueueEmptyAsync(int timeoutMs);

        /// <summary>
        /// Called when the dialog queue state changes so WaitUntilSpinnerAndQueueEmptyAsync can re-check.
        /// </summary>
        void NotifyQueueStateChanged();

        /// <summary>
        /// Updates the spinner message (e.g. progress text).
        /// </summary>
        /// <param name="newMessage">New message to display in the spinner.</param>
        void UpdateSpinnerMessage(string newMessage);
    }
}
