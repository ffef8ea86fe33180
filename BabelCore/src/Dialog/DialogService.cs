using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil.Dialog;
using Vallalor.Babel.Dialog.Presenters;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.Dialog
{
    /// <summary>
    /// Dialogs and the spinner. Queued dialogs are shown one after another on the GlobalOverlay by
    /// the presenter of their type; a queue call completes when the dialog is answered and its
    /// button action has run. The spinner is a SpinnerDialogPage on the
    /// modal stack; tasks with a spinner run through the ISpinnerTaskService, which queues them and
    /// uses this class as its ISpinnerUI.
    /// </summary>
    public class DialogService : IDialogService, IUiFacade, ISpinnerUI, IPalletDialog, IPricingDialog
    {
        private static bool overlayInitialized;
        private static readonly AsyncLocal<bool> inButtonAction = new();

        private readonly IUIDispatcherService uiDispatcher;
        private readonly IBabelResourceManager manager;
        private readonly ILoggingService log;
        private readonly Lazy<INavigator> navigator;
        private readonly Lazy<ISpinnerTaskService> spinnerTaskService;
        private readonly ConcurrentQueue<DialogCommand> dialogQueue = new();
        private readonly object processingLock = new();
        private bool processing;
        private SpinnerDialogPage spinnerPage;
        /// <summary>
        /// Show and close take turns: a close that came while the push was still on its way found
        /// no spinner on top, and the spinner then stayed for good.
        /// </summary>
        private readonly SemaphoreSlim spinnerGate = new(1, 1);

        public event EventHandler SpinnerStateChanged;

        [Inject]
        public DialogService(IUIDispatcherService uiDispatcher, IBabelResourceManager manager, ILoggingService log, Lazy<INavigator> navigator, Lazy<ISpinnerTaskService> spinnerTaskService)
        {
            this.uiDispatcher = uiDispatcher;
            this.manager = manager;
            this.log = log;
            this.navigator = navigator;
            this.spinnerTaskService = spinnerTaskService;
        }

        public bool IsDialogQueueEmpty
        {
            get
            {
                lock (processingLock)
                {
                    return !processing && dialogQueue.IsEmpty;
                }
            }
        }

        public bool IsSpinnerActive => spinnerPage != null;

        #region Dialog queue

        public Task QueueDialog(IDialogService.DialogType dialogType, string title = null, string message = null, string[] buttonTexts = null, Func<Task>[] actions = null, bool isCancellable = false)
        {
            return QueueDialog(dialogType, title, message, buttonTexts, actions, isCancellable, null);
        }

        public Task QueueDialog(IDialogService.DialogType dialogType, string title, string message, string[] buttonTexts, Func<Task>[] actions, bool isCancellable, string messageImageResource)
        {
            var command = new DialogCommand(dialogType, title, message, buttonTexts ?? ButtonTexts(actions?.Length > 1 ? IDialogService.DialogButtons.OKCancel : IDialogService.DialogButtons.OK), actions, null, isCancellable, null, messageImageResource);
            Enqueue(command);
            return Answered(command);
        }

        public Task QueueDialog(IDialogService.DialogType dialogType, IDialogService.DialogButtons buttonType, string title = null, string message = null, Func<Task>[] actions = null, bool isCancellable = false)
        {
            return QueueDialog(dialogType, title, message, ButtonTexts(buttonType), actions, isCancellable, null);
        }

        public Task QueueDialog(IDialogService.DialogType dialogType, IDialogService.DialogButtons buttonType, string title, string message, Func<Task>[] actions, bool isCancellable, string messageImageResource)
        {
            return QueueDialog(dialogType, title, message, ButtonTexts(buttonType), actions, isCancellable, messageImageResource);
        }

        public void QueueDialogSync(IDialogService.DialogType dialogType, string title = null, string message = null, string[] buttonTexts = null, Func<Task>[] actions = null, bool isCancellable = false)
        {
            _ = QueueDialog(dialogType, title, message, buttonTexts, actions, isCancellable, null);
        }

        public void QueueDialogSync(IDialogService.DialogType dialogType, string title, string message, string[] buttonTexts, Func<Task>[] actions, bool isCancellable, string messageImageResource)
        {
            _ = QueueDialog(dialogType, title, message, buttonTexts, actions, isCancellable, messageImageResource);
        }

        /// <summary>
        /// Given button texts win over the preset set.
        /// </summary>
        public void QueueDialogSync(IDialogService.DialogType dialogType, IDialogService.DialogButtons buttonType, string title = null, string message = null, string[] buttonTexts = null, Func<Task>[] actions = null, bool isCancellable = false)
        {
            _ = QueueDialog(dialogType, title, message, buttonTexts ?? ButtonTexts(buttonType), actions, isCancellable, null);
        }

        public void QueueDialogSync(IDialogService.DialogType dialogType, IDialogService.DialogButtons buttonType, string title, string message, string[] buttonTexts, Func<Task>[] actions, bool isCancellable, string messageImageResource)
        {
            _ = QueueDialog(dialogType, title, message, buttonTexts ?? ButtonTexts(buttonType), actions, isCancellable, messageImageResource);
        }

        /// <summary>
        /// Completes when the dialog is answered and its button action has run. Inside a button
        /// action it completes at once: the next dialog shows only after that action, so waiting
        /// there for its answer would never end.
        /// </summary>
        private static Task Answered(DialogCommand command)
        {
            return inButtonAction.Value ? Task.CompletedTask : command.Completion.Task;
        }

        private void Enqueue(DialogCommand command)
        {
            dialogQueue.Enqueue(command);
            NotifyQueueStateChanged();
            lock (processingLock)
            {
                if (processing)
                {
                    return;
                }
                processing = true;
            }
            _ = ProcessQueueAsync();
        }

        /// <summary>
        /// Shows one dialog at a time; the next one follows when the user has answered the current
        /// one and its button action has run.
        /// </summary>
        private async Task ProcessQueueAsync()
        {
            while (true)
            {
                DialogCommand command;
                lock (processingLock)
                {
                    if (!dialogQueue.TryDequeue(out command))
                    {
                        processing = false;
                        break;
                    }
                }

                try
                {
                    // The spinner steps aside while a dialog is shown and comes back when it is
                    // answered, if its task still runs; otherwise the dialog would lie above a
                    // spinner that can then no longer be closed from the top.
                    IAsyncDisposable suspension = spinnerTaskService.Value is SpinnerTaskService spinnerTasks ? await spinnerTasks.SuspendSpinnerAsync() : null;
                    try
                    {
                        await PresenterFor(command.Type).PresentAsync(command, this);
                    }
                    finally
                    {
                        if (suspension != null)
                        {
                            await suspension.DisposeAsync();
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error(this, "Showing a dialog failed", ex);
                    command.Completion.TrySetException(ex);
                }
            }
            NotifyQueueStateChanged();
        }

        private static IDialogPresenter PresenterFor(IDialogService.DialogType type) => type switch
        {
            IDialogService.DialogType.Confirmation => new ConfirmationPresenter(),
            IDialogService.DialogType.MultipleChoice => new MultipleChoicePresenter(),
            IDialogService.DialogType.Pricing => new PricingPresenter(),
            IDialogService.DialogType.Info => new InfoPresenter(),
            _ => new AlertPresenter(),
        };

        /// <summary>
        /// The localized texts of a preset button set, in the order its actions are given.
        /// </summary>
        private string[] ButtonTexts(IDialogService.DialogButtons buttons)
        {
            string[] keys = buttons switch
            {
                IDialogService.DialogButtons.OKCancel => new[] { "OK", "CANCEL" },
                IDialogService.DialogButtons.YesNo => new[] { "YES", "NO" },
                IDialogService.DialogButtons.YesNoCancel => new[] { "YES", "NO", "CANCEL" },
                IDialogService.DialogButtons.AddDeleteCancel => new[] { "ADD", "DELETE", "CANCEL" },
                IDialogService.DialogButtons.ContainerProduct => new[] { "CONTAINER", "PRODUCT" },
                IDialogService.DialogButtons.YesNoExit => new[] { "YES", "NO", "EXIT" },
                IDialogService.DialogButtons.CashSalesRushOrderCancel => new[] { "CASH_SALES", "RUSH_ORDER", "CANCEL" },
                IDialogService.DialogButtons.Cancel => new[] { "PROCEED", "CANCEL" },
                IDialogService.DialogButtons.RetryContinueExit => new[] { "RETRY", "CONTINUE", "EXIT" },
                _ => new[] { "OK" },
            };
            return keys.Select(GetString).ToArray();
        }

        #endregion

        #region IPalletDialog

        /// <summary>
        /// Offers the pallet choices the flags name, and cancel, and answers with the one chosen.
        /// </summary>
        public async Task<PalletDialogResult> QueuePalletDialog(byte buttons, string caption = null)
        {
            var defs = PalletDialogButtonHelper.GetButtonDefs(buttons, manager).Append((Text: GetString("CANCEL"), Result: PalletDialogResult.Cancel)).ToArray();
            var answer = new TaskCompletionSource<PalletDialogResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            await QueueDialog(IDialogService.DialogType.MultipleChoice, null, caption, defs.Select(d => d.Text).ToArray(),
                defs.Select(d => (Func<Task>)(() => { answer.TrySetResult(d.Result); return Task.CompletedTask; })).ToArray());
            return await answer.Task;
        }

        #endregion

        #region IPricingDialog

        /// <summary>
        /// Queued like the other dialogs; the pricing presenter shows the amounts.
        /// </summary>
        public Task QueuePricingDialog(string title = null, string message = null, string netValue = null, string netCurrency = null, string taxValue = null, string taxCurrency = null, string grossValue = null, string grossCurrency = null, string proceedingMessage = null, string[] buttonTexts = null, Func<Task>[] actions = null)
        {
            var command = new DialogCommand(IDialogService.DialogType.Pricing, title, message, buttonTexts ?? new[] { GetString("OK") }, actions, null, false,
                new PricingPayload(netValue, netCurrency, taxValue, taxCurrency, grossValue, grossCurrency, proceedingMessage));
            Enqueue(command);
            return Answered(command);
        }

        #endregion

        #region IUiFacade

        public async Task ShowDialogAsync(IDialogService.DialogType type, string title, string message, (string Text, Action Tap, IDialogService.DialogButtonRole Role)[] buttons, string cancelText, Func<Task> onCancel, string messageImageResource = null)
        {
            EnsureOverlay();
            Action cancel = onCancel == null ? null : () => _ = onCancel();
            // The overlay has a one-button view (Alert), a two-button view (Confirmation) and one
            // for any number of buttons (MultipleChoice); a dialog of another kind takes the view
            // its buttons fit.
            IDialogService.DialogType view = type switch
            {
                IDialogService.DialogType.Pricing or IDialogService.DialogType.MultipleChoice => type,
                _ when buttons.Length == 1 => IDialogService.DialogType.Alert,
                _ when buttons.Length == 2 => IDialogService.DialogType.Confirmation,
                _ => IDialogService.DialogType.MultipleChoice
            };
            await uiDispatcher.BeginInvokeOnMainThreadAsync(() =>
                GlobalOverlay.ShowDialog(view, title, message, buttons.Select(b => (b.Text, b.Tap, b.Role)).ToArray(), cancelText ?? string.Empty, cancel, messageImageResource: messageImageResource));
        }

        public async Task ShowPricingDialogAsync(string title, string message, PricingPayload payload, (string Text, Action Tap, IDialogService.DialogButtonRole Role)[] buttons, string messageImageResource = null)
        {
            EnsureOverlay();
            await uiDispatcher.BeginInvokeOnMainThreadAsync(() =>
                GlobalOverlay.ShowDialog(IDialogService.DialogType.Pricing, title, message ?? payload.ProceedingMessage, buttons.Select(b => (b.Text, b.Tap, b.Role)).ToArray(),
                    string.Empty, null, payload.NetValue, payload.NetCurrency, payload.TaxValue, payload.TaxCurrency, payload.GrossValue, payload.GrossCurrency, messageImageResource));
        }

        /// <summary>
        /// What the task throws comes back to the caller once the spinner is gone: callers rethrow
        /// exceptions out of their task on purpose (e.g. an unknown barcode) and catch them here.
        /// </summary>
        public async Task ShowSpinnerAndRunTaskAsync(Func<CancellationToken, Task> task, string message, int timeoutMs, bool showSpinner, string spinnerImageResource = null)
        {
            Exception failure = null;
            await spinnerTaskService.Value.ShowSpinnerAndRunTaskAsync(task, timeoutMs, message ?? GetString("SPINNER_DIALOG_TEXT"), showSpinner, (_, error) => failure = error, spinnerImageResource);
            if (failure != null)
            {
                ExceptionDispatchInfo.Throw(failure);
            }
        }

        public void CloseTopDialog()
        {
            GlobalOverlay.CloseDialog();
        }

        public string GetString(string resourceKey)
        {
            string text = manager.GetString(resourceKey);
            return string.IsNullOrEmpty(text) ? resourceKey : text;
        }

        public string GetDefaultCancel()
        {
            return GetString("CANCEL");
        }

        /// <summary>
        /// Runs the action without waiting for it; a failure is logged.
        /// </summary>
        public Action WrapAsync(Func<Task> action)
        {
            return async () =>
            {
                inButtonAction.Value = true;
                try
                {
                    await action();
                }
                catch (Exception ex)
                {
                    log.Error(this, "Dialog button action failed", ex);
                }
            };
        }

        /// <summary>
        /// The overlay needs the main window, so it is set up when the first dialog is shown.
        /// </summary>
        private static void EnsureOverlay()
        {
            if (!overlayInitialized)
            {
                overlayInitialized = true;
                GlobalOverlay.Initialize();
            }
        }

        #endregion

        #region Spinner

        public Task ShowSpinnerAndRunTaskAsync(Func<Task> task, string message = null, int timeoutMilliseconds = IDialogService.TIMEOUT_SPINNER, bool showSpinner = true)
        {
            return ShowSpinnerAndRunTaskAsync(_ => task(), message, timeoutMilliseconds, showSpinner, null);
        }

        public Task ShowSpinnerAndRunTaskAsync(Func<Task> task, string message, int timeoutMilliseconds, bool showSpinner, string spinnerImageResource)
        {
            return ShowSpinnerAndRunTaskAsync(_ => task(), message, timeoutMilliseconds, showSpinner, spinnerImageResource);
        }

        public void UpdateSpinnerMessage(string newMessage)
        {
            spinnerPage?.UpdateMessage(newMessage);
        }

        public async Task ShowSpinnerAsync(string message, string spinnerImageResource = null)
        {
            await spinnerGate.WaitAsync();
            try
            {
                if (spinnerPage != null)
                {
                    spinnerPage.UpdateMessage(message);
                    return;
                }

                spinnerPage = new SpinnerDialogPage(message ?? GetString("SPINNER_DIALOG_TEXT"), uiDispatcher, spinnerImageResource);
                NotifySpinnerStateChanged();
                await navigator.Value.NavigateToModalView(spinnerPage);
            }
            finally
            {
                spinnerGate.Release();
            }
        }

        public async Task CloseSpinnerAsync()
        {
            await spinnerGate.WaitAsync();
            try
            {
                SpinnerDialogPage page = spinnerPage;
                if (page == null)
                {
                    return;
                }

                page.StopSpinnerAnimation();
                await navigator.Value.CloseModalView(closeSpinner: true);
                spinnerPage = null;
                NotifySpinnerStateChanged();
            }
            finally
            {
                spinnerGate.Release();
            }
        }

        public void NotifySpinnerStateChanged()
        {
            SpinnerStateChanged?.Invoke(this, EventArgs.Empty);
        }

        public void NotifyQueueStateChanged()
        {
            SpinnerStateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Waits until no spinner is shown and no dialog is queued or open, at most timeoutMs.
        /// </summary>
        public async Task WaitUntilSpinnerAndQueueEmptyAsync(int timeoutMs)
        {
            var done = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler check = (s, e) =>
            {
                if (!IsSpinnerActive && IsDialogQueueEmpty)
                {
                    done.TrySetResult();
                }
            };

            SpinnerStateChanged += check;
            try
            {
                check(this, EventArgs.Empty);
                await Task.WhenAny(done.Task, Task.Delay(timeoutMs));
            }
            finally
            {
                SpinnerStateChanged -= check;
            }
        }

        #endregion
    }
}
