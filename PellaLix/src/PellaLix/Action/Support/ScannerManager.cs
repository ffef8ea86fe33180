/*
 * Coordinates a scanner service with barcode-event subscriptions for one view, identified by
 * actionType. SetScanner debounces and snapshots the enable, foreground and keep-during-overlay
 * flags. Under subscriptionLock it then either stops the scanner and drops the barcode token, or
 * starts the scanner and lets a subscription strategy manage currentSubscriptionToken.
 * OnDisappearing clears foreground state, stops or keeps the scanner depending on device type and
 * keep flag, then chooses how broadly to unsubscribe page events through the shared
 * EventSubscriptionManager. SetupPageSubscriptions listens for keep-active, overlay and resume
 * events that feed these flags and SetScanner, and Dispose removes those page tokens and the
 * barcode token.
 */
using System;
using BabelGlobalUtil.Events;
using Vallalor.Babel;
using Vallalor.Babel.Interface;

namespace PellaLix.Action.Support;

public sealed class ScannerManager
{
    private readonly IScannerService scannerService;
    private readonly ILoggingService log;
    private readonly BabelGlobalInterface.Interface.INavigator navigator;
    private readonly EventSubscriptionManager subscriptionManager;
    /// <summary>
    /// Called anew in SetScanner, OnDisappearing and SetupPageSubscriptions, so their answers may
    /// change over the manager's lifetime.
    /// </summary>
    private readonly Func<bool> enableScanningProvider;
    private readonly Func<bool> supportsScanQueueProvider;
    private readonly System.Action<string> onBarcodeScannedHandler;
    private readonly string actionType;

    /// <summary>
    /// SetScanner calls closer than this to the last accepted call are dropped unless skipDebounce
    /// is set.
    /// </summary>
    private const int SCANNER_DEBOUNCE_MS = 100;
    /// <summary>
    /// Barcode subscription token; replaced under subscriptionLock in the SetScanner, stop and
    /// disappearing paths, and taken with Interlocked.Exchange by Dispose.
    /// </summary>
    private SubscriptionToken? currentSubscriptionToken = null;
    private volatile bool isDisposed = false;
    /// <summary>
    /// Static, so shared by every ScannerManager: a ScanId handled by one instance is ignored by
    /// any other instance receiving the same event. Only the most recent id is kept, so only
    /// repeats of the latest scan are caught.
    /// </summary>
    private static Guid? globalLastProcessedScanId = null;
    private static readonly object globalScanIdLock = new object();
    /// <summary>
    /// Backing ints for the two flag properties, because Interlocked.Exchange has no bool overload;
    /// 1 means true.
    /// </summary>
    private int keepScannerDuringOverlayFlag = 0;
    private int isInForegroundFlag = 0;
    /// <summary>
    /// Keep-during-overlay value seen by the previous SetScanner, used to detect keep switching
    /// from on to off.
    /// </summary>
    private bool lastKeepScannerState = false;
    /// <summary>
    /// Set only when a call passes the debounce, so the window is measured from the last accepted
    /// call.
    /// </summary>
    private DateTime lastScannerToggle = DateTime.MinValue;
    private readonly object subscriptionLock = new object();
    private SubscriptionToken? keepScannerActiveToken;
    private SubscriptionToken? overlayLifecycleToken;
    private SubscriptionToken? resumeToken;
    private bool subscriptionsCreated = false;
    /// <summary>
    /// Page-event handlers reach the manager through this reference and do nothing once it has been
    /// collected.
    /// </summary>
    private readonly System.WeakReference<ScannerManager> weakSelf;
    /// <summary>
    /// Invoked when an overlay opens while this view is current; may be null.
    /// </summary>
    private readonly System.Action? setSkipUnsubscribeOnce;

    public bool KeepScannerDuringOverlay
    {
        get => System.Threading.Volatile.Read(ref keepScannerDuringOverlayFlag) == 1;
        set => System.Threading.Interlocked.Exchange(ref keepScannerDuringOverlayFlag, value ? 1 : 0);
    }

    public bool IsInForeground
    {
        get => System.Threading.Volatile.Read(ref isInForegroundFlag) == 1;
        set => System.Threading.Interlocked.Exchange(ref isInForegroundFlag, value ? 1 : 0);
    }

    /// <summary>
    /// log and navigator may be null; navigator is only used with null-conditional access, so when
    /// it is null the current view reads as null and the page-event handlers return early.
    /// </summary>
    public ScannerManager(
        IScannerService scannerService,
        ILoggingService? log,
        EventSubscriptionManager subscriptionManager,
        BabelGlobalInterface.Interface.INavigator? navigator,
        Func<bool> enableScanningProvider,
        Func<bool> supportsScanQueueProvider,
        System.Action<string> onBarcodeScannedHandler,
        string actionType,
        System.Action? setSkipUnsubscribeOnce = null)
    {
        this.scannerService = scannerService;
        this.log = log!;
        this.navigator = navigator!;
        this.subscriptionManager = subscriptionManager;
        this.enableScanningProvider = enableScanningProvider;
        this.supportsScanQueueProvider = supportsScanQueueProvider;
        this.onBarcodeScannedHandler = onBarcodeScannedHandler;
        this.actionType = actionType;
        this.setSkipUnsubscribeOnce = setSkipUnsubscribeOnce;
        this.weakSelf = new System.WeakReference<ScannerManager>(this);
    }

    /// <summary>
    /// Idempotent through isDisposed; removes page-event tokens before the barcode token and does
    /// not stop the scanner, which StopScanningSynchronous does.
    /// </summary>
    public void Dispose()
    {
        if (isDisposed)
            return;

        isDisposed = true;
        
        try
        {
            CleanupPageSubscriptionsSynchronous();
            CleanupScannerSubscription();
            
            log?.Debug(this, $"ScannerManager disposed successfully for {actionType}");
        }
        catch (Exception ex)
        {
            log?.Error(this, $"Error disposing ScannerManager for {actionType}", ex);
        }
    }

    private void CleanupScannerSubscription()
    {
        try
        {
            // Swapping in null atomically means only one caller of this method receives the token.
            var subscriptionToDispose = System.Threading.Interlocked.Exchange(ref currentSubscriptionToken, null);
            if (subscriptionToDispose != null)
            {
                // Removal goes through the manager's Unsubscribe rather than token.Dispose.
                subscriptionManager?.Unsubscribe(subscriptionToDispose);
                log?.Debug(this, $"Scanner subscription disposed for {actionType}");
            }
        }
        catch (Exception ex)
        {
            log?.Error(this, $"Error disposing scanner subscription for {actionType}", ex);
        }
    }

    public void SetScanner(bool skipDebounce = false)
    {
        if (isDisposed)
        {
            log?.Debug(this, "[DISPOSE] SetScanner called on disposed ScannerManager - ignoring");
            return;
        }

        if (ShouldDebounce(skipDebounce))
            return;

        // Flags are captured once, before locking, so every decision below uses one snapshot.
        var context = CaptureScannerContext();
        
        lock (subscriptionLock)
        {
            // Stored before the early returns, so even a disabling call updates WasKeeping for the
            // next call.
            UpdateKeepScannerState(context);

            if (!context.EnableScanning)
            {
                HandleScannerDisabled();
                return;
            }

            // Keeping the scanner during an overlay lets it run even when the view is not in the
            // foreground.
            if (!context.IsInForeground && !context.KeepScanner)
            {
                HandleScannerNotInForeground();
                return;
            }

            StartScannerAndManageSubscription(context);
        }
    }

    private bool ShouldDebounce(bool skipDebounce)
    {
        // Example: calls at 0, 50 and 100 ms run, are dropped, and run, because the dropped call
        // does not move lastScannerToggle and 100 < 100 is false.
        if (!skipDebounce && (DateTime.Now - lastScannerToggle).TotalMilliseconds < SCANNER_DEBOUNCE_MS)
            return true;

        lastScannerToggle = DateTime.Now;
        return false;
    }

    private ScannerContext CaptureScannerContext()
    {
        // KeepScanner and IsKeeping read the same property separately; WasKeeping comes from the
        // previous call.
        return new ScannerContext(
            EnableScanning: enableScanningProvider(),
            IsInForeground: IsInForeground,
            KeepScanner: KeepScannerDuringOverlay,
            WasKeeping: lastKeepScannerState,
            IsKeeping: KeepScannerDuringOverlay
        );
    }

    private void UpdateKeepScannerState(ScannerContext context)
    {
        lastKeepScannerState = context.IsKeeping;
    }

    private void HandleScannerDisabled()
    {
        scannerService.StopScanning();
        UnsubscribeFromBarcodeEvents();
    }

    private void HandleScannerNotInForeground()
    {
        scannerService.StopScanning();
        UnsubscribeFromBarcodeEvents();
    }

    private void StartScannerAndManageSubscription(ScannerContext context)
    {
        // Started on every call that gets this far, even when the existing subscription is kept.
        scannerService.StartScanning(false);
        
        var strategy = SelectSubscriptionStrategy(context);
        // The token field is passed by ref, so the strategy can assign it directly while the lock
        // is held.
        strategy.Execute(this, subscriptionManager, log, actionType, ref currentSubscriptionToken);
    }

    private ISubscriptionStrategy SelectSubscriptionStrategy(ScannerContext context)
    {
        // Example: previous call had keep on, this call has it off, and a token exists; the second
        // condition selects CreateNewSubscriptionStrategy. With keep unchanged and a token
        // present, KeepExistingSubscriptionStrategy is used.
        if (currentSubscriptionToken == null || (context.WasKeeping && !context.IsKeeping))
            return new CreateNewSubscriptionStrategy();
        
        return new KeepExistingSubscriptionStrategy();
    }

    public SubscriptionToken SubscribeScannerEvent()
    {
        // Device type is read once per subscription, so the C5 allowance is fixed for the life of
        // the returned token.
        var allowEvsanixTransition = scannerService.GetDeviceType().Equals(DeviceType.C5);
        
        // The filter in the second argument repeats the willProcess condition so Prism skips
        // dispatch for events that would be ignored; the handler re-reads the flags when it runs.
        return subscriptionManager.Subscribe<BarcodeScannedEvent, BarcodeEventData>(
            eventData =>
            {
                var isEmpty = string.IsNullOrEmpty(eventData?.Barcode);
                var foreground = IsInForeground;
                var keeping = KeepScannerDuringOverlay;
                // Processed when a barcode is present and the view is in the foreground, keeps the
                // scanner, or runs on a C5 device.
                var willProcess = !isEmpty && (foreground || keeping || allowEvsanixTransition);
                
                var duplicateInGroup = false;
                // Deduplication runs only for events that would be processed, so an ignored event
                // never becomes globalLastProcessedScanId.
                if (eventData != null && willProcess)
                {
                    lock (globalScanIdLock)
                    {
                        // Check and store happen under one lock, so two instances handling the
                        // same ScanId cannot both treat it as new.
                        duplicateInGroup = globalLastProcessedScanId.HasValue && 
                                          eventData.ScanId == globalLastProcessedScanId.Value;
                        if (!duplicateInGroup)
                        {
                            globalLastProcessedScanId = eventData.ScanId;
                        }
                    }
                }
                
                if (duplicateInGroup)
                {
                    log.Debug(this, $"ScanId {eventData?.ScanId} already processed globally - ignoring");
                    return;
                }
                
                log.Debug(this, $"Barcode received in {actionType}: '{eventData?.Barcode}' (ScanId: {eventData?.ScanId}). Empty={isEmpty}, InForeground={foreground}, KeepScanner={keeping}, AllowEvsanix={allowEvsanixTransition}, WillProcess={willProcess}");
                
                if (willProcess && eventData != null)
                {
                    onBarcodeScannedHandler(eventData.Barcode);
                }
            },
            (data) => data != null && !string.IsNullOrEmpty(data.Barcode) && (IsInForeground || KeepScannerDuringOverlay || allowEvsanixTransition));
    }

    /// <summary>
    /// Foreground is cleared first, then the scanner is stopped or kept, then page events are
    /// unsubscribed by a strategy chosen from the same snapshot.
    /// </summary>
    public void OnDisappearing(bool skipUnsubscribe)
    {
        var context = CaptureDisappearingContext();
        
        UpdateForegroundState(context);
        HandleScannerCleanup(context);
        HandleEventUnsubscription(context, skipUnsubscribe);
    }

    private DisappearingContext CaptureDisappearingContext()
    {
        return new DisappearingContext(
            EnableScanning: enableScanningProvider(),
            SupportsScanQueue: supportsScanQueueProvider(),
            KeepScanner: KeepScannerDuringOverlay,
            IsEvsanix: scannerService.GetDeviceType().Equals(DeviceType.C5)
        );
    }

    private void UpdateForegroundState(DisappearingContext context)
    {
        // While the scanner is kept during an overlay the view stays marked as in foreground, so
        // barcode events keep passing the handler's checks.
        if (!context.KeepScanner)
            IsInForeground = false;
    }

    private void HandleScannerCleanup(DisappearingContext context)
    {
        lock (subscriptionLock)
        {
            // Non-C5 devices with scanning enabled and no keep request lose both subscription and
            // scanner; C5 devices lose only the subscription while the scanner keeps running. With
            // scanning disabled or keep set, nothing changes here.
            if (ShouldStopScanner(context))
            {
                UnsubscribeFromBarcodeEvents();
                scannerService.StopScanning();
            }
            else if (context.EnableScanning && context.IsEvsanix && !context.KeepScanner)
            {
                currentSubscriptionToken?.Dispose();
                currentSubscriptionToken = null;
            }
        }
    }

    private bool ShouldStopScanner(DisappearingContext context)
    {
        return context.EnableScanning && !context.KeepScanner && !context.IsEvsanix;
    }

    /// <summary>
    /// Every caller holds subscriptionLock.
    /// </summary>
    private void UnsubscribeFromBarcodeEvents()
    {
        if (currentSubscriptionToken != null)
        {
            currentSubscriptionToken.Dispose();
            currentSubscriptionToken = null;
        }
    }

    private void HandleEventUnsubscription(DisappearingContext context, bool skipUnsubscribe)
    {
        var strategy = SelectUnsubscribeStrategy(context, skipUnsubscribe);
        strategy.Execute(subscriptionManager, log, actionType);
    }

    /// <summary>
    /// skipUnsubscribe overrides everything; otherwise a kept scanner on a scan-queue view uses
    /// UnsubscribeAllExceptBarcodeStrategy, and every other case uses UnsubscribeAllStrategy.
    /// </summary>
    private IUnsubscribeStrategy SelectUnsubscribeStrategy(DisappearingContext context, bool skipUnsubscribe)
    {
        if (skipUnsubscribe)
            return new NoOpUnsubscribeStrategy();
        
        if (context.KeepScanner && context.SupportsScanQueue)
            return new UnsubscribeAllExceptBarcodeStrategy();
        
        return new UnsubscribeAllStrategy();
    }

    public void OnAppResumed()
    {
        try
        {
            // SetScanner is called without skipDebounce, so a resume within 100 ms of the last
            // accepted call is dropped.
            if (IsInForeground)
            {
                log.Debug(this, "OnAppResumed - View is in foreground, calling SetScanner");
                SetScanner();
            }
            else
            {
                log.Debug(this, "OnAppResumed - View is NOT in foreground, skipping SetScanner");
            }
        }
        catch (Exception ex)
        {
            log.Error(this, "Error in OnAppResumed", ex);
        }
    }

    public bool HasActiveSubscription()
    {
        lock (subscriptionLock)
        {
            return currentSubscriptionToken != null;
        }
    }

    public void StopScanning()
    {
        lock (subscriptionLock)
        {
            // The scanner is stopped either way; only when a token exists does this also log and
            // remove the barcode subscription.
            if (currentSubscriptionToken == null)
            {
                scannerService.StopScanning();
                return;
            }

            log.Debug(this, $"[StopScanning] Stopping scanner for {actionType}");
            scannerService.StopScanning();
            UnsubscribeFromBarcodeEvents();
        }
    }

    /// <summary>
    /// Runs once until CleanupPageSubscriptionsSynchronous resets subscriptionsCreated. The
    /// keep-active subscription needs scanning and scan-queue support, the overlay subscription
    /// needs scanning, and the resume subscription is always created.
    /// </summary>
    public void SetupPageSubscriptions()
    {
        if (subscriptionsCreated)
            return;

        if (enableScanningProvider())
        {
            if (supportsScanQueueProvider())
            {
                var weakRef = weakSelf;
                keepScannerActiveToken = subscriptionManager.Subscribe<BabelGlobalUtil.Events.KeepScannerActiveEvent, bool>(
                    (keepActive) =>
                    {
                        // Each page-event handler acts only while its manager is alive and in the
                        // foreground, and only when actionType with every "Action" replaced by
                        // "View" equals the navigator's current view, e.g. actionType PickAction
                        // expects PickView.
                        if (!weakRef.TryGetTarget(out var self))
                            return;
                            
                        if (!self.IsInForeground)
                            return;
                        
                        var currentView = self.navigator?.GetCurrentView();
                        var expectedView = self.actionType.Replace("Action", "View");
                        if (currentView != expectedView)
                            return;
                        
                        self.KeepScannerDuringOverlay = keepActive;
                        log.Debug(self, $"KeepScannerDuringOverlay set to {keepActive}");
                    }
                );
            }

            var weakRefOverlay = weakSelf;
            overlayLifecycleToken = subscriptionManager.Subscribe<BabelGlobalUtil.Events.ScannerOverlayLifecycleEvent, bool>(
                (opening) =>
                {
                    if (!weakRefOverlay.TryGetTarget(out var self))
                        return;
                        
                    if (!self.IsInForeground)
                        return;
                    
                    var currentView = self.navigator?.GetCurrentView();
                    var expectedView = self.actionType.Replace("Action", "View");
                    if (currentView != expectedView)
                        return;
                    
                    // Only opening triggers setSkipUnsubscribeOnce; a closing notification changes
                    // nothing.
                    if (opening)
                    {
                        self.setSkipUnsubscribeOnce?.Invoke();
                    }
                }
            );
        }

        var weakRefResume = weakSelf;
        resumeToken = subscriptionManager.Subscribe<BabelGlobalUtil.Events.MessageKeys.ResumeEvent>(
            () =>
            {
                if (!weakRefResume.TryGetTarget(out var self))
                    return;
                    
                if (!self.IsInForeground)
                    return;
                
                var currentView = self.navigator?.GetCurrentView();
                var expectedView = self.actionType.Replace("Action", "View");
                if (currentView != expectedView)
                    return;
                
                // OnAppResumed checks IsInForeground again and logs any exception from SetScanner.
                self.OnAppResumed();
            }
        );

        subscriptionsCreated = true;
    }

    private void CleanupPageSubscriptionsSynchronous()
    {
        try
        {
            // Returns when no page token exists, leaving subscriptionsCreated as it is.
            if (keepScannerActiveToken == null && overlayLifecycleToken == null && resumeToken == null)
                return;

            // Each Dispose has its own empty catch, so one failure neither stops the others nor
            // skips resetting the fields.
            try { keepScannerActiveToken?.Dispose(); } catch { }
            try { overlayLifecycleToken?.Dispose(); } catch { }
            try { resumeToken?.Dispose(); } catch { }
            
            keepScannerActiveToken = null;
            overlayLifecycleToken = null;
            resumeToken = null;
            // Resetting the flag lets SetupPageSubscriptions create the page subscriptions again.
            subscriptionsCreated = false;
        }
        catch (Exception ex)
        {
            log?.Error(this, "Error cleaning up subscriptions for " + actionType, ex);
        }
    }

    /// <summary>
    /// Stops the scanner without touching any subscription, and logs rather than rethrows an error.
    /// </summary>
    public void StopScanningSynchronous()
    {
        try
        {
            scannerService?.StopScanning();
        }
        catch (Exception ex)
        {
            log?.Error(this, $"Error stopping scanner for {actionType}", ex);
        }
    }
}
