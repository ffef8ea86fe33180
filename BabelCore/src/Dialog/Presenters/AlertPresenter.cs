/*
 * Shows an Alert-type dialog through the UI facade using the command's title, message, image and
 * the buttons built by the base class. It passes no cancel text or callback, so it finishes only
 * when a button tap completes the base class's done source.
 */
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Dialog.Presenters
{
    /// <summary>
    /// Presents an alert style dialog (no message required but supported).
    /// </summary>
    internal sealed class AlertPresenter : ADialogPresenterBase
    {
        protected override Task ShowAsync(
            DialogCommand cmd,
            IUiFacade ui,
            (string Text, Action Tap, IDialogService.DialogButtonRole Role)[] buttons,
            TaskCompletionSource done)
        {
            return ui.ShowDialogAsync(
                type: IDialogService.DialogType.Alert,
                title: cmd.Title,
                message: cmd.Message,
                buttons: buttons,
                cancelText: string.Empty,
                onCancel: null,
                messageImageResource: cmd.MessageImageResource);
        }
    }
}
