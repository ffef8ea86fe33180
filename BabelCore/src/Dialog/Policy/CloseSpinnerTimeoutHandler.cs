/*
 * Handles a spinner timeout at most once per context. Only the caller that wins the context's
 * claim acts: it cancels the inner work, then on the main thread closes the spinner and, if no
 * other dialog is queued, queues a non-cancellable dialog whose OK action exits the application.
 * Each step catches and logs its own failures so that later steps still run. The context's
 * completion source is set in a finally block, so awaiters are released even when closing or
 * queueing fails.
 */
using BabelGlobalInterface.Interface;

using Vallalor.Babel.Interface;

namespace Vallalor.Babel.Dialog.Policy
{
    /// <summary>
    /// Closes the spinner and shows a non-cancelable error dialog when the operation times out.
    /// Ensures only one timeout path is ever taken (first-one-wins).
    /// </summary>
    public sealed class CloseSpinnerTimeoutHandler : ISpinnerTimeoutHandler
    {
        /// <summary>
        /// The dialog service and navigator are held as Lazy and are first read through .Value
        /// inside the dispatched callback, not here.
        /// </summary>
        private readonly Lazy<IDialogService> dialog;
        private readonly ILoggingService log;
        private readonly Lazy<INavigator> navigator;
        private readonly IBabelResourceManager manager;

        public CloseSpinnerTimeoutHandler(
            ILoggingService log,
            Lazy<IDialogService> dialog,
            IBabelResourceManager manager,
            Lazy<INavigator> navigator)
        {
            this.log = log;
            this.manager = manager;
            this.dialog = dialog;
            this.navigator = navigator;
        }

        public void Handle(SpinnerTimeoutContext ctx)
        {
            // If another path already claimed the outcome, this returns without cancelling
            // anything or completing Tcs.
            if (!ctx.TryWin())
                return;

            log.Debug(this, $"Spinner operation timed out: {ctx.OperationName ?? "<unknown>"}");

            // 1) Stop inner work ASAP
            try { ctx.HardCts.Cancel(); } catch { /* ignore */ }

            // 2) Dispatch UI updates
            ctx.Dispatcher.BeginInvokeOnMainThread(async () =>
            {
                // The finally below completes Tcs after every exit from this block, including the
                // early return for a busy dialog queue.
                try
                {
                    // 3) Close the spinner UI
                    try { await ctx.SpinnerUI.CloseSpinnerAsync(); }
                    catch (Exception ex) { log.Error(this, "CloseSpinnerAsync failed.", ex); }

                    // 4) Only show the error dialog if nothing else is queued either
                    if (!this.dialog.Value.IsDialogQueueEmpty)
                    {
                        log.Debug(this, "Dialog queue not empty - skipping timeout error dialog.");
                        // This return still runs the finally, so Tcs completes without any error
                        // dialog being shown.
                        return;
                    }

                    string dialogTitle;
                    string dialogMessage;
                    try
                    {
                        dialogTitle = this.manager.GetString("EXIT_BABEL");
                        dialogMessage = this.manager.GetString("ERROR_UNEXPECTED");
                    }
                    catch (Exception ex)
                    {
                        // If resource lookup fails, fixed English strings are used so the dialog
                        // can still be shown.
                        this.log.Error(this, "Failed to resolve dialog resources.", ex);
                        dialogTitle = "Exit";
                        dialogMessage = "Unexpected error.";
                    }

                    try
                    {
                        // The first action exits the application and the second completes
                        // immediately. Because isCancellable is false, the user can only dismiss
                        // the dialog through its button.
                        await this.dialog.Value.QueueDialog(
                            dialogType: IDialogService.DialogType.Confirmation,
                            buttonType: IDialogService.DialogButtons.Ok, // single button
                            title: dialogTitle,
                            message: dialogMessage,
                            actions: [() => { this.navigator.Value.ExitApplication(); return Task.CompletedTask; }, () => Task.CompletedTask],
                            isCancellable: false
                        );
                    }
                    catch (Exception ex)
                    {
                        this.log.Error(this, "QueueDialog failed after spinner timeout.", ex);
                    }
                }
                finally
                {
                    // TrySetResult does not throw if Tcs was already completed elsewhere.
                    ctx.Tcs.TrySetResult();
                }
            });
        }
    }
}
