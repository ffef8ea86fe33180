/*
 * Shows a Confirmation-type dialog with the command's title, message and image and the buttons
 * built by the base class. There is no cancel text or callback, so PresentAsync waits until a
 * button tap sets the done source.
 */
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Dialog.Presenters
{
    /// <summary>
    /// Presents a confirmation dialog (simple message & buttons).
    /// </summary>
    internal sealed class ConfirmationPresenter : ADialogPresenterBase
    {
        protected override Task ShowAsync(
            DialogCommand cmd,
            IUiFacade ui,
            (string Text, Action Tap, IDialogService.DialogButtonRole Role)[] buttons,
            TaskCompletionSource done)
        {
            return ui.ShowDialogAsync(
                type: IDialogService.DialogType.Confirmation,
                title: cmd.Title,
                message: cmd.Message,
                buttons: buttons,
                cancelText: string.Empty,
                onCancel: null,
                messageImageResource: cmd.MessageImageResource);
        }
    }
}
