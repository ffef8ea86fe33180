using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Dialog.Presenters
{
    /// <summary>
    /// Abstracts UI operations used by presenters (showing dialogs, spinners, etc.).
    /// </summary>
    public interface IUiFacade
    {
        /// <summary>Shows a standard dialog.</summary>
        Task ShowDialogAsync(
            IDialogService.DialogType type,
            string title,
            string? message,
            (string Text, Action Tap, IDialogService.DialogButtonRole Role)[] buttons,
            string? cancelText,
            Func<Task>? onCancel,
            string? messageImageResource = null);

        /// <summary>Shows a pricing dialog.</summary>
        Task ShowPricingDialogAsync(
            string title,
            string? message,
            PricingPayload payload,
            (string Text, Action Tap, IDialogService.DialogButtonRole Role)[] buttons,
            string? messageImageResource = null);

        /// <summary>
        /// Shows a spinner overlay and runs the provided cancellable worker with a soft timeout.
        /// Ensures robust closing semantics.
        /// </summary>
        Task ShowSpinnerAndRunTaskAsync(
            Func<CancellationToken, Task> task,
            string message,
            int timeoutMs,
            bool showSpinner,
            string? spinnerImageResource = null);

        /// <summary>Updates the current spinner overlay message.</summary>
        void UpdateSpinnerMessage(string message);

        /// <summary>Closes the top-most dialog modal.</summary>
        void CloseTopDialog();

        /// <summary>Resolves a resource string.</summary>
        string GetString(string resourceKey);

        /// <summary>Gets the default cancel localized string.</summary>
        string GetDefaultCancel();

        /// <summary>Turns an async button action into the plain action a dialog button calls.</summary>
        Action WrapAsync(Func<Task> action);
    }
}
