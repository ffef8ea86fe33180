/*
 * Shows an Info-type dialog from the command's title, message and image with the buttons built by
 * the base class. It has empty cancel text and a null cancel callback, so only a button tap ends
 * the presentation.
 */
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Dialog.Presenters
{
    /// <summary>
    /// Presents an info style dialog.
    /// </summary>
    internal sealed class InfoPresenter : ADialogPresenterBase
    {
        protected override Task ShowAsync(
            DialogCommand cmd,
            IUiFacade ui,
            (string Text, Action Tap, IDialogService.DialogButtonRole Role)[] buttons,
            TaskCompletionSource done)
        {
            return ui.ShowDialogAsync(
                type: IDialogService.DialogType.Info,
                title: cmd.Title,
                message: cmd.Message,
                buttons: buttons,
                cancelText: string.Empty,
                onCancel: null,
                messageImageResource: cmd.MessageImageResource);
        }
    }
}
