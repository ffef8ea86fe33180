using PellaLix.Action.Support;
using PellaLix.Data.Objects;
using PellaLix.Session;
using PellaLix.Session.Service;
using PellaLix.Session.Util;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;
using BabelGlobalUtil.Events;
using Vallalor.Babel;
using Vallalor.Babel.Config;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Prism.Events;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace PellaLix.Action.Abstract;

/// <summary>
/// Base class for all Actions, providing common functionality for data access,
/// user interaction, scanner management, localization, and event handling.
/// Implements the IDisposable pattern for safe resource cleanup.
/// </summary>
public abstract class AAction : INotifyPropertyChanged, IDisposable
{
    // ==================== Services & Dependencies ====================

    /// <summary>
    /// Global lock to prevent double BackButton handling caused by platform-level double callbacks
    /// </summary>
    private static readonly SemaphoreSlim backButtonLock = new(1, 1);

    /// <summary>
    /// BabelResourceManager instance for localized strings.
    /// </summary>
    protected readonly IBabelResourceManager manager;

    /// <summary>
    /// SessionManager instance for session-related functionality.
    /// </summary>
    protected readonly ISessionManager sessionManager;

    /// <summary>
    /// BabelSessionService for session-related operations like starting and finishing sessions.
    /// </summary>
    protected readonly IBabelSessionService sessionService;

    /// <summary>
    /// BabelSession instance representing the current user session.
    /// </summary>
    protected readonly ISession session;

    /// <summary>
    /// BabelLog instance for logging messages related to this Action.
    /// </summary>
    protected readonly ILoggingService log;

    /// <summary>
    /// IDialogService instance for showing dialogs to the user.
    /// </summary>
    protected readonly IDialogService dialog;

    /// <summary>
    /// Interface for BabelConfiguration.
    /// </summary>
    protected readonly IBabelConfig babelConfig;

    /// <summary>
    /// Holds the selected Languages instance from the session.
    /// </summary>
    protected readonly ILanguages languages;

    /// <summary>
    /// Holds the CultureInfo instance that is used in all services (e.g., BabelFormat or localized strings).
    /// </summary>
    protected readonly CultureInfo cultureInfo;

    /// <summary>
    /// Handles navigation between actions and pages.
    /// </summary>
    protected readonly INavigator navigator;

    /// <summary>
    /// Provides barcode scanning services.
    /// </summary>
    protected readonly IScannerService scannerService;

    /// <summary>
    /// Event aggregator for publish/subscribe events.
    /// </summary>
    protected readonly IEventAggregator eventAggregator;

    /// <summary>
    /// Handles key listening functionality.
    /// </summary>
    private readonly IKeyListener keyListener;

    /// <summary>
    /// Manages event subscriptions and cleanup.
    /// </summary>
    private readonly EventSubscriptionManager subscriptionManager;

    /// <summary>
    /// Manages scanner lifecycle and activation.
    /// </summary>
    private readonly ScannerManager scannerManager;

    // ==================== Lifecycle & State Tracking ====================

    /// <summary>Live instances registry (weak references for automatic cleanup).</summary>
    private static readonly ConditionalWeakTable<AAction, object> liveActions = new();

    /// <summary>Total number of instances created.</summary>
    private static int totalCreated = 0;

    /// <summary>Total number of instances disposed.</summary>
    private static int totalDisposed = 0;

    /// <summary>
    /// Initializes a new instance of the <see cref="AAction"/> class.
    /// </summary>
    protected AAction(ActionConfig actionConfig)
    {
        // Initialize services
        sessionService = actionConfig.SessionService;
        manager = actionConfig.ResourceManager;
        sessionManager = actionConfig.SessionManager;
        // Fetched once. The session and the culture below are fixed for the lifetime of this
        // action.
        session = sessionManager.GetSession();
        log = actionConfig.Log;
        dialog = actionConfig.Dialog;
        babelConfig = actionConfig.BabelConfig;
        languages = actionConfig.Languages;
        // Captured once from the languages instance and kept in a readonly field.
        cultureInfo = languages.ActualCultureInfo;
        navigator = actionConfig.Navigator;
        scannerService = actionConfig.ScannerService;
        eventAggregator = actionConfig.EventAggregator;
        keyListener = actionConfig.KeyListener;

        // Initialize subscription manager
        subscriptionManager = new EventSubscriptionManager(actionConfig.EventAggregator, actionConfig.Log);

        // Initialize scanner manager with callback for preventing unsubscribe
        scannerManager = new ScannerManager(
            actionConfig.ScannerService,
            actionConfig.Log,
            subscriptionManager,
            navigator,
            () => EnableScanning,
            () => SupportsScanQueueDuringSpinner,
            OnBarcodeScanned,
            GetType().Name,
            () => SkipUnsubscribeOnce = true);  // Callback to prevent unsubscribe

        // Initialize properties
        NavigationFormTitle = string.Empty;
        // These fields are null until assigned here. SetProperty raises PropertyChanged, but no
        // handler can be attached yet.
        NavigationActionText = string.Empty;


        // Track instance lifecycle
        Interlocked.Increment(ref totalCreated);
        // The table holds this instance weakly, so an action that is never disposed drops out of
        // the Live count once it is collected.
        liveActions.Add(this, new object());
        // Count() enumerates the weak table, so Live counts instances that are neither disposed
        // nor collected.
        log.Debug(this,
            $"Action created: {GetType().Name} (Total: {totalCreated}, Live: {liveActions.Count()}, Disposed: {totalDisposed})");
    }

    /// <summary>
    /// Performs the main logic for this Action.
    /// Must be implemented by derived classes.
    /// </summary>
    public abstract void Perform();


    // ==================== State Flags & Properties ====================

    // Thread-safe flag using int for Interlocked operations (0 = false, 1 = true)
    private int skipInitOnceFlag = 0;

    /// <summary>
    /// Thread-safe read of the flag.
    /// </summary>
    public bool SkipInitializationOnce
    {
        get => Volatile.Read(ref skipInitOnceFlag) == 1;
        set => Interlocked.Exchange(ref skipInitOnceFlag, value ? 1 : 0);
    }

    // Keep volatile for non-atomic multi-thread checks (must be accessible in derived classes).
    protected volatile bool requiresTasksOnInitialization;

    /// <summary>
    /// Restores logical foreground state after background suspension.
    /// </summary>
    public virtual void OnAppResumed()
    {
        scannerManager.OnAppResumed();
    }
    // Sentinel for ActionNameTitle value - Do not translate
    private string navigationActionText;
    public string NavigationActionText
    {
        get => navigationActionText;
        set => SetProperty(ref navigationActionText, value);
    }
    // Sentinel for FormName value - Do not translate
    private string navigationFormTitle;
    public string NavigationFormTitle
    {
        get => navigationFormTitle;
        set => SetProperty(ref navigationFormTitle, value);
    }

    private bool isBarcodeFieldFocused;
    public bool IsBarcodeFieldFocused
    {
        get => isBarcodeFieldFocused;
        set => SetProperty(ref isBarcodeFieldFocused, value);
    }

    // Thread-safe flag to skip unsubscription
    private int skipUnsubscribeOnceFlag = 0;
    public bool SkipUnsubscribeOnce
    {
        get => Volatile.Read(ref skipUnsubscribeOnceFlag) == 1;
        set => Interlocked.Exchange(ref skipUnsubscribeOnceFlag, value ? 1 : 0);
    }
    protected bool IsInForeground
    {
        get => scannerManager.IsInForeground;
        // Set only by OnAppearing; derived classes can read it but cannot change it.
        private set => scannerManager.IsInForeground = value;
    }
    protected bool KeepScannerDuringOverlay
    {
        get => scannerManager.KeepScannerDuringOverlay;
        set => scannerManager.KeepScannerDuringOverlay = value;
    }

    /// <summary>
    /// Tracks which operation buttons currently have tasks running.
    /// Maps button name to flag (0 = free, 1 = locked).
    /// </summary>
    private readonly ConcurrentDictionary<string, int> operationFlags = new();

    /// <summary>
    /// Cancellation source for protected operations; cancelled on dispose.
    /// </summary>
    private CancellationTokenSource cancellationTokenSource = new();

    /// <summary>
    /// An event that is triggered when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    // ==================== MVVM Helpers ====================
    private int batchLevel;
    private readonly HashSet<string> batchedProps = new();

    /// <summary>
    /// Begins batching property changes. Use with EndBatch to send collected changes at once.
    /// </summary>
    protected void BeginBatch()
    {
        // Batches nest; changes are sent only when the outermost EndBatch runs. Must be paired
        // with EndBatch.
        batchLevel++;
    }

    /// <summary>
    /// Ends batching and raises property changes if no nested batches remain.
    /// </summary>
    protected void EndBatch()
    {
        if (--batchLevel > 0)
            return;

        // The set collapses duplicates, so a property changed several times in a batch is raised
        // once, in no guaranteed order.
        foreach (string propertyName in batchedProps)
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        batchedProps.Clear();
    }

    /// <summary>
    /// Notifies listeners about a property change for the specified property name.
    /// </summary>
    protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        if (batchLevel > 0)
        {
            // A null name is stored as an empty string, which INotifyPropertyChanged listeners
            // commonly treat as "all properties changed".
            batchedProps.Add(propertyName ?? string.Empty);
            return;
        }

        // A failing listener is logged rather than thrown, so a property setter never fails
        // because of a handler.
        try
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        catch (Exception ex)
        {
            log.Error(this, "OnPropertyChanged error", ex);
        }
    }

    /// <summary>
    /// Set a field value and raise PropertyChanged when the value actually changed.
    /// </summary>
    /// <returns>True when the value was set (changed), false otherwise.</returns>
    protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
        // 1. Standard equality check
        if (EqualityComparer<T>.Default.Equals(field, value))
            return false;

        // 2. Set value
        field = value;

        // 3. Raise event
        OnPropertyChanged(propertyName);

        return true;
    }

    // ==================== Lifecycle Methods ====================

    private readonly object initializationLock = new();
    private readonly SemaphoreSlim initRunner = new(1, 1);

    /// <summary>
    /// Performs initialization tasks for the action in a background thread.
    /// This method ensures initialization logic runs only once per action instance.
    /// </summary>
    protected virtual async Task PerformTasksOnInitializationAsync()
    {
        // The skip flag is read and cleared in one atomic step, so SkipInitializationOnce
        // suppresses exactly one call. This return happens before requiresTasksOnInitialization is
        // checked, so that flag stays set and the next call still runs the initialization.
        if (Interlocked.Exchange(ref skipInitOnceFlag, 0) == 1)
            return;

        bool shouldRun = false;
        // The test and the clear happen under one lock, so only one concurrent caller gets
        // shouldRun. The flag is not set back afterwards, so the work runs again only if a derived
        // class re-arms requiresTasksOnInitialization.
        lock (initializationLock)
        {
            if (requiresTasksOnInitialization)
            {
                shouldRun = true;
                requiresTasksOnInitialization = false;
            }
        }

        if (!shouldRun)
            return;

        // Serializes runs, so a re-armed initialization waits for the previous one to finish
        // instead of overlapping it.
        await initRunner.WaitAsync().ConfigureAwait(false);
        try
        {
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                try
                {
                    await TasksOnInitialization().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // Errors are logged and not rethrown, so callers never see them. Because the
                    // flag was already cleared, a failed initialization is not retried
                    // automatically.
                    log.Error(this, "Error inside TasksOnInitialization", ex);
                }
            }, null, 480000, showSpinnerOnPerformTasksInit).ConfigureAwait(false);
        }
        finally
        {
            initRunner.Release();
        }
    }

    /// <summary>
    /// Override in derived classes to implement initialization tasks called once.
    /// </summary>
    protected virtual async Task TasksOnInitialization()
    {
        await Task.CompletedTask;
    }

    /// <summary>
    /// Passed as the last argument of ShowSpinnerAndRunTaskAsync. Set it before initialization
    /// runs.
    /// </summary>
    protected bool showSpinnerOnPerformTasksInit = true;

    /// <summary>
    /// Handles cancel button click. Disables buttons, cleans up, and navigates back.
    /// </summary>
    public virtual async Task<bool> CancelClicked()
    {
        // The default false makes OnBackButtonPressed navigate back. Overrides return true when
        // they have handled navigation themselves.
        return await Task.FromResult(false);
    }

    /// <summary>
    /// Handles back button press by delegating to CancelClicked implementation.
    /// </summary>
    public virtual async Task<bool> OnBackButtonPressed()
    {
        // If another back-button handling is in progress, ignore this call to avoid double navigation
        if (!await backButtonLock.WaitAsync(0))
            return true;

        try
        {
            if (!await CancelClicked())
                navigator.OnBackButtonPressed();
            // Always reports the press as handled. When CancelClicked returns false, navigation
            // goes through navigator.OnBackButtonPressed.
            return true;
        }
        finally
        {
            // Released in finally so that an exception in CancelClicked cannot leave back handling
            // blocked. The semaphore is static, so one back press in progress blocks back presses
            // on every action.
            backButtonLock.Release();
        }
    }

    /// <summary>
    /// Called when page appears. Sets up key listeners and scanner for this action.
    /// </summary>
    public virtual void OnAppearing()
    {
        try
        {
            string actionName = GetType().Name;
            log.Debug(this, $"OnAppearing called. Action={actionName}");
            // Skip if this action is not the top-most page
            if (!IsTopMostPage())
            {
                log.Debug(this, $"OnAppearing skipped - {actionName} is not the top-most page");
                return;
            }

            // Foreground state, the Esc listener and the scanner are set up only for the top-most
            // page. A page that is covered keeps its previous state.
            IsInForeground = true;
            keyListener?.AddEscKeyListener(BackButtonListener);

            // Setup scanner subscription
            scannerManager.SetupPageSubscriptions();

            // Set scanner if needed
            if (EnableScanning && IsTopMostPage())
            {
                log.Debug(this, $"[OnAppearing] Starting scanner (EnableScanning={EnableScanning})");
                scannerManager.SetScanner(true);
            }
        }
        catch (Exception ex)
        {
            log.Error(this, "Error in OnAppearing", ex);
        }
    }

    /// <summary>
    /// Checks if the action is configured to support barcode scanning.
    /// By default, scanning is disabled. Override in derived classes to enable scanning.
    /// </summary>
    protected virtual bool EnableScanning => false;

    protected virtual bool SupportsScanQueueDuringSpinner => false;

    /// <summary>
    /// The class name of this action's page; a page named otherwise overrides it.
    /// </summary>
    // Maps the class name to its view name by convention, for example "CollectAction" to
    // "CollectView". Replace changes every occurrence, so "ActionListAction" becomes
    // "ViewListView".
    protected virtual string ViewName => GetType().Name.Replace("Action", "View");

    /// <summary>
    /// Determines if the current action is the top-most page in the stack.
    /// </summary>
    private bool IsTopMostPage()
    {
        try
        {
            // Check if the current view in navigator matches the action name
            string currentView = navigator.GetCurrentView();
            string actionViewName = ViewName;

            bool isTopMost = currentView == actionViewName;
            log.Debug(this, $"IsTopMostPage check: CurrentView={currentView}, ThisView={actionViewName}, IsTopMost={isTopMost}");
            return isTopMost;
        }
        catch (Exception ex)
        {
            log.Error(this, "Error checking if page is top-most", ex);
            return false; // Default to false to prevent scanner activation on error
        }
    }

    protected virtual void OnBarcodeScanned(string barcode)
    {
        // The cache is reset only for a non-empty barcode; a null or empty scan leaves it
        // unchanged.
        if (!string.IsNullOrEmpty(barcode))
        {
            // Reset duplicate prevention cache after successful scan
            // This allows the same barcode to be scanned again on the next page
            eventAggregator?.GetEvent<BarcodeScannedEvent>()?.ResetCache();
        }
    }

    /// <summary>
    /// Public entry point that lets code outside the class trigger the protected initialization.
    /// </summary>
    public async Task PerformTasksOnInitializationExecute()
    {
        await PerformTasksOnInitializationAsync();
    }

    /// <summary>
    /// Sets the scanner based on the current settings.
    /// </summary>
    protected void SetScanner(bool skipDebounce = false)
    {
        scannerManager.SetScanner(skipDebounce);
    }

    /// <summary>
    /// Subscribes to barcode scan events. Child Actions should override this to implement scan handling logic.
    /// </summary>
    protected virtual void SubsribeScannerEvent()
    {
        scannerManager.SubscribeScannerEvent();
    }

    /// <summary>
    /// Called when page disappears. Stops scanner and removes key listeners.
    /// </summary>
    public virtual void OnDisappearing()
    {
        try
        {
            // If already disposed, skip any cleanup - already handled in Dispose() method
            string actionName = GetType().Name;

            if (disposed)
            {
                log.Debug(this, "Already disposed by Autofac - cleanup handled in Dispose() method.");
                return;
            }

            // Reads and clears the one-shot flag that ScannerManager sets through the constructor
            // callback, so it affects only this disappearance.
            bool skip = Interlocked.Exchange(ref skipUnsubscribeOnceFlag, 0) == 1;

            // An open dialog also forces the skip path, but it does not consume the one-shot flag.
            bool modalActive = navigator.IsDialogInNavigationActive();
            if (modalActive && !skip)
            {
                skip = true;
            }
            log.Debug(this, $"OnDisappearing called. Action={actionName}, skip={skip}, modalActive={modalActive}");
            if (skip)
            {
                // Modal/Overlay scenario - keep subscriptions active
                // The OverlayMessageView will call Dispose() when closed
                log.Debug(this, "Skipping disposal - Modal/Overlay scenario, keeping subscriptions active");

                // On the skip path the scanner is stopped here only when scanning is disabled.
                // With scanning enabled, the decision is left to ScannerManager.OnDisappearing.
                if (!EnableScanning)
                {
                    // Not enabled: always stop and remove subscription
                    scannerManager.StopScanning();
                }

                scannerManager.OnDisappearing(skip);
                keyListener?.RemoveEscKeyListener();
                log.Debug(this, "OnDisappearing completed (skip=true).");
            }
            else
            {
                // Normal disappearing!
                // LifetimeScope will be disposed automatically by Autofac when page disappears.
                // This calls Dispose() with disposing=true, which handles cleanup.
                log.Debug(this, "Normal navigation away - subscriptions stay active (will be cleaned in Dispose())");

                // Stop scanning if enabled
                if (EnableScanning)
                {
                    // Event subscriptions are not removed on this path; only Dispose removes them.
                    scannerManager.StopScanning();
                }

                keyListener?.RemoveEscKeyListener();

                log.Debug(this, "Scanner stopped - Autofac will call Dispose() when Lifetime Scope is disposed.");
            }
        }
        catch (Exception ex)
        {
            log.Error(this, "Error in OnDisappearing", ex);
        }
    }

    /// <summary>
    /// Handles back button press event.
    /// </summary>
    private async void BackButtonListener()
    {
        // The scanner is stopped before the await, so it stays off even if the back handling
        // throws.
        scannerManager.StopScanning();
        await OnBackButtonPressed();
    }

    public virtual async void Navigate(string nextView)
    {
        // async void: callers cannot await the navigation or observe its exceptions.
        scannerManager.StopScanning();
        await navigator.Call(nextView, null);
    }

    /// <summary>
    /// Unsubscribes from all events
    /// </summary>
    public void UnsubscribeFromAllEvents()
    {
        subscriptionManager.UnsubscribeAll();
    }

    public void UnsubscribeFromAllEventsExceptScanner()
    {
        // Keeps the BarcodeScannedEvent subscription so scanning continues while all other events
        // are dropped.
        subscriptionManager.UnsubscribeAllExcept<BarcodeScannedEvent>();
    }

    /// <summary>
    /// Unsubscribes from an event of a specific type
    /// Uses type parameter instead of reflection for better performance
    /// </summary>
    public void UnsubscribeFromEvent<TEventType>()
    {
        subscriptionManager.Unsubscribe<TEventType>();
    }

    public void SubscribeToEvents<TEventType>(System.Action handler)
        where TEventType : PubSubEvent, new()
    {
        subscriptionManager.Subscribe<TEventType>(handler);
    }

    /// <summary>
    /// Subscribes to a parameterized event
    /// </summary>
    public void SubscribeToEvents<TEventType, TPayload>(System.Action<TPayload> handler, Predicate<TPayload> filter = null)
        where TEventType : PubSubEvent<TPayload>, new()
    {
        subscriptionManager.Subscribe<TEventType, TPayload>(handler, filter);
    }

    protected virtual IWorkflowController CreateWorkflowController(ICommand command)
    {
        return new WorkflowController(command);
    }

    /// <summary>
    /// Cancellation source for the delayed input completion.
    /// </summary>
    private CancellationTokenSource ctsFinishEntryInput = new();

    /// <summary>
    /// Finishes input after a delay. Can be cancelled by new input.
    /// </summary>
    /// <typeparam name="T">The type of the argument to pass to the action.</typeparam>
    /// <param name="argument">The argument to pass to the action.</param>
    /// <param name="action">The action to execute after the delay.</param>
    /// <param name="delaySeconds">The delay in seconds before executing the action.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    public async Task FinishInputAsync<T>(T argument, Func<T, Task> action, int delaySeconds = 1)
    {
        // Each call cancels the previous pending delay, so only the last call within the window
        // runs its action. Example: with delaySeconds 1, calls at 0 s and 0.5 s run only the
        // second action, at 1.5 s.
        ctsFinishEntryInput?.Cancel();
        ctsFinishEntryInput?.Dispose();
        ctsFinishEntryInput = new CancellationTokenSource();

        try
        {
            // The token guards only the delay, so an action that has already started is not
            // cancelled by newer input. A delay of 0 runs at once. A negative value makes
            // Task.Delay throw ArgumentOutOfRangeException, which is not caught here.
            await Task.Delay(TimeSpan.FromSeconds(delaySeconds), ctsFinishEntryInput.Token);
            await action(argument);
        }
        catch (TaskCanceledException)
        {
            // Ignore TaskCanceledException when task is cancelled by new input
        }
    }

    /// <summary>
    /// Prevents concurrent execution of same button operation.
    /// Uses atomic lock to block duplicate button clicks.
    /// Different buttons can run in parallel (e.g., RELEASE and COLLECTEDITEM together).
    /// </summary>
    /// <param name="buttonName">Button identifier (e.g., "RELEASE", "COLLECTEDITEM").</param>
    /// <param name="action">Button click action to execute.</param>
    protected async Task ExecuteProtected(string buttonName, Func<Task> action)
    {
        // A null buttonName makes GetOrAdd below throw ArgumentNullException.
        if (disposed) return;

        // Initialize flag if not exists
        operationFlags.GetOrAdd(buttonName, 0);

        bool lockAcquired = false;

        // Non-busy wait with retry (avoids SpinWait blocking)
        for (int retry = 0; retry < 3; retry++)
        {
            // TryGetValue can fail if Dispose cleared the dictionary after GetOrAdd; all three
            // attempts then fail and the call ends at the "failed to acquire" branch. When
            // TryUpdate loses a race, the next pass sees flag 1 and returns as a duplicate.
            if (operationFlags.TryGetValue(buttonName, out int flag))
            {
                if (flag != 0)
                {
                    log?.Debug(this, $"'{buttonName}' already running - duplicate click blocked");
                    return;
                }

                // Atomic lock: 0 → 1 (thread-safe via ConcurrentDictionary)
                if (operationFlags.TryUpdate(buttonName, 1, 0))
                {
                    lockAcquired = true;
                    break;
                }
            }

            // Small delay before retry (non-busy wait)
            if (retry < 2)
                await Task.Delay(1).ConfigureAwait(false);
        }

        if (!lockAcquired)
        {
            log?.Debug(this, $"'{buttonName}' - failed to acquire lock after {3} retries");
            return;
        }

        try
        {
            // Rechecked because Dispose may have run while the lock was being acquired.
            if (disposed) return;

            // Copied to a local because Dispose cancels and nulls the field. The token is only
            // checked before the action starts and is not passed into it.
            var cts = cancellationTokenSource;
            if (cts == null || disposed) return;

            if (cts.Token.IsCancellationRequested)
            {
                log?.Debug(this, $"'{buttonName}' - operation cancelled before execution");
                return;
            }

            await action().ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            // Cancellation thrown by the action is swallowed. Other exceptions are logged and
            // rethrown, and in both cases the finally block frees the button.
            log?.Debug(this, $"ExecuteProtected '{buttonName}' - operation cancelled during execution");
        }
        catch (Exception ex)
        {
            log?.Error(this, $"ExecuteProtected '{buttonName}' failed", ex);
            throw;
        }
        finally
        {
            // Release lock: 1 → 0 (with null-check protection)
            if (lockAcquired && !disposed)
            {
                // TryUpdate succeeds only while the flag is still 1. After dispose nothing is
                // reset, because Dispose has already cleared the whole dictionary.
                operationFlags.TryUpdate(buttonName, 0, 1);
                log?.Debug(this, $"ExecuteProtected '{buttonName}' - lock released");
            }
        }
    }

    // ==================== Dispose Pattern ====================
    private volatile bool disposed;
    private readonly object disposeLock = new();

    protected virtual void Dispose(bool disposing)
    {
        if (disposed) return;
        Interlocked.Increment(ref totalDisposed);
        // Removed before logging so that the Live count no longer includes this instance.
        liveActions.Remove(this);
        log.Debug(this, $"Action disposed: {GetType().Name} (Total: {totalCreated}, Live: {liveActions.Count()}, Disposed: {totalDisposed})");

        // The lock decides which caller performs the cleanup; only one caller ever sets disposed
        // to true.
        lock (disposeLock)
        {
            if (disposed) return;
            disposed = true;
        }

        // With disposing false, only the counters and the registry entry are updated, and no
        // resources are released.
        if (disposing)
        {
            try
            {
                // SYNCHRONOUS cleanup first (non-blocking, fast operations)
                try { scannerManager?.Dispose(); }
                catch (Exception ex) { log?.Error(this, "Error disposing ScannerManager", ex); }

                // Clearing the flags frees every button at once. ExecuteProtected calls still
                // running skip their own release because disposed is now true.
                try { operationFlags.Clear(); log?.Debug(this, "Operation flags cleared"); }
                catch (Exception ex) { log?.Error(this, "Error clearing operation flags", ex); }
                try
                {
                    cancellationTokenSource?.Cancel();
                    cancellationTokenSource?.Dispose();
                    cancellationTokenSource = null;

                    ctsFinishEntryInput?.Cancel();
                    ctsFinishEntryInput?.Dispose();
                    ctsFinishEntryInput = null;
                }
                catch (Exception ex) { log?.Error(this, "Error disposing CancellationTokenSources", ex); }

                // Capture references for async task
                var localLog = log;
                var localSubscriptionManager = subscriptionManager;
                var localKeyListener = keyListener;
                var localBatchedProps = batchedProps;

                async Task FireAndForgetCleanup()
                {
                    try
                    {
                        // Immediate cleanup - no blocking operations

                        try
                        {
                            localSubscriptionManager?.UnsubscribeAll();
                            localLog?.Debug(this, "SubscriptionManager cleaned up.");
                        }
                        catch (Exception ex)
                        {
                            localLog?.Error(this, "Error cleaning SubscriptionManager", ex);
                        }

                        try
                        {
                            // Runs on a thread-pool thread, not on the thread that attached the
                            // handlers.
                            PropertyChanged = null; // Release UI event handlers to prevent resurrect
                        }
                        catch (Exception ex)
                        {
                            localLog?.Error(this, "Error clearing PropertyChanged", ex);
                        }

                        try
                        {
                            localKeyListener?.RemoveEscKeyListener();
                        }
                        catch (Exception ex)
                        {
                            localLog?.Error(this, "Error removing key listener", ex);
                        }

                        try
                        {
                            localBatchedProps?.Clear();
                        }
                        catch (Exception ex)
                        {
                            localLog?.Error(this, $" Error clearing batched properties", ex);
                        }

                        localLog?.Debug(this, $" AAction cleanup completed successfully.");
                    }
                    catch (Exception ex)
                    {
                        localLog?.Error(this, $"Critical error during async cleanup", ex);
                    }

                    await Task.CompletedTask;
                }

                // Dispose returns before unsubscription finishes, so events can still reach this
                // instance briefly after Dispose has returned.
                _ = Task.Run(FireAndForgetCleanup).ContinueWith(t =>
                {
                    if (t.IsFaulted && t.Exception != null)
                    {
                        localLog?.Error(this, $" Unhandled exception in cleanup task", t.Exception);
                    }
                }, TaskScheduler.Default);

                // Cleanup initiated - Autofac disposal returns immediately
                log?.Debug(this, "Fire-and-forget cleanup initiated - Autofac disposal complete.");
            }
            catch (Exception ex)
            {
                log?.Error(this, $"Critical error starting async disposal", ex);
            }
        }
    }
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
