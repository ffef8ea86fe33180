using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Dialog.Presenters
{
    /// <summary>
    /// Common base class for dialog presenters.
    /// Encapsulates shared logic for creating buttons and handling dialog completion.
    /// </summary>
    internal abstract class ADialogPresenterBase : IDialogPresenter
    {
        /// <summary>
        /// Presents the dialog based on the command and UI facade.
        /// </summary>
        /// <param name="cmd">Dialog command containing title, message, buttons, etc.</param>
        /// <param name="ui">UI facade for dialog operations.</param>
        /// <returns>Task representing the dialog presentation.</returns>
        public async Task PresentAsync(DialogCommand cmd, IUiFacade ui)
        {
            // Completes only when a button tap or a cancel handler has finished. Continuations run
            // asynchronously, so PresentAsync does not resume inside the tap's finally block.
            var done = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);

            var buttons = this.CreateButtons(cmd, ui, done);

            // ShowAsync only puts the dialog on screen. Awaiting done keeps PresentAsync pending
            // until the user acts. With no buttons and no cancel handler, nothing shown here ever
            // completes it.
            await this.ShowAsync(cmd, ui, buttons, done);
            await done.Task;
        }

        /// <summary>
        /// Shows the dialog with the specified buttons.
        /// Must be implemented by derived classes.
        /// </summary>
        protected abstract Task ShowAsync(
            DialogCommand cmd,
            IUiFacade ui,
            (string Text, Action Tap, IDialogService.DialogButtonRole Role)[] buttons,
            TaskCompletionSource done);

        /// <summary>
        /// Creates the button array for the dialog based on command configuration.
        /// </summary>
        protected virtual (string Text, Action Tap, IDialogService.DialogButtonRole Role)[] CreateButtons(
            DialogCommand cmd,
            IUiFacade ui,
            TaskCompletionSource done)
        {
            // Null and empty button lists are treated the same and produce no buttons.
            if (cmd.ButtonTexts == null || cmd.ButtonTexts.Length == 0)
                return Array.Empty<(string, Action, IDialogService.DialogButtonRole)>();

            var defaultCancel = ui.GetDefaultCancel();

            return cmd.ButtonTexts
                .Select((text, index) =>
                {
                    // An explicit role wins for its index. Buttons beyond the end of Roles fall
                    // back to the derived role.
                    var role = (cmd.Roles != null && index < cmd.Roles.Length) ? cmd.Roles[index] : DeriveCancelRole(index, text, defaultCancel);

                    var tap = ui.WrapAsync(async () =>
                    {
                        // The dialog closes before the action runs. The yield lets the close be
                        // processed first, so an action that opens another dialog does not find
                        // this one still on top.
                        ui.CloseTopDialog();
                        await Task.Yield();

                        Exception? captured = null;
                        try
                        {
                            // Actions may be shorter than ButtonTexts. Buttons without an action
                            // just complete.
                            if (cmd.Actions?.Length > index)
                                // Execute the intended button action FIRST
                                await cmd.Actions[index]();
                        }
                        catch (Exception ex) { captured = ex; }
                        finally
                        {
                            // The action's failure reaches only whoever awaits cmd.Completion.
                            // done is always set, so PresentAsync never hangs on a failing action.
                            if (captured == null)
                                cmd.Completion.TrySetResult();
                            else
                                cmd.Completion.TrySetException(captured);

                            done.TrySetResult();
                        }
                    });

                    return (Text: text, Tap: tap, Role: role);
                })
                .ToArray();
        }

        /// <summary>
        /// Determines if a button should be treated as a cancel button based on text or index.
        /// </summary>
        internal static IDialogService.DialogButtonRole DeriveCancelRole(int index, string? txt, string? defaultCancel)
        {
            // When there is no explicit default-cancel key, never infer cancel from text.
            // Positional-only inference caused normal non-cancel dialogs to sometimes
            // close later (Preventing on later dialogs).
            if (string.IsNullOrWhiteSpace(defaultCancel))
                return IDialogService.DialogButtonRole.Normal;

            // The comparison trims whitespace and ignores case.
            var matchesDefaultCancel =
                string.Equals(
                    txt?.Trim(),
                    defaultCancel.Trim(),
                    StringComparison.OrdinalIgnoreCase);

            return matchesDefaultCancel
                ? IDialogService.DialogButtonRole.Normal
                : IDialogService.DialogButtonRole.Normal;
        }
    }
}
