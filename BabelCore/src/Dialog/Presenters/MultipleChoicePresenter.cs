/*
 * Shows a MultipleChoice dialog with the buttons built by the base class. When the command is
 * cancellable, it also passes the default cancel text and a callback. That callback closes the top
 * dialog, yields, then completes both the command's Completion and the done source, so
 * PresentAsync returns without any button action running.
 */
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Dialog.Presenters
{
    /// <summary>
    /// Presents a multiple choice dialog.
    /// </summary>
    internal sealed class MultipleChoicePresenter : ADialogPresenterBase
    {
        protected override Task ShowAsync(
            DialogCommand cmd,
            IUiFacade ui,
            (string Text, Action Tap, IDialogService.DialogButtonRole Role)[] buttons,
            TaskCompletionSource done)
        {
            // For a non-cancellable command, the cancel text is empty and the callback is null, so
            // only the buttons can finish the dialog.
            var cancelText = cmd.IsCancellable ? ui.GetDefaultCancel() : string.Empty;
            Func<Task>? onCancel = cmd.IsCancellable
                ? async () =>
                {
                    ui.CloseTopDialog();
                    await Task.Yield();
                    cmd.Completion.TrySetResult();
                    done.TrySetResult();
                }
                : null;

            return ui.ShowDialogAsync(
                IDialogService.DialogType.MultipleChoice,
                title: cmd.Title,
                message: cmd.Message,
                buttons: buttons,
                cancelText: cancelText,
                onCancel: onCancel,
                messageImageResource: cmd.MessageImageResource);
        }
    }
}
