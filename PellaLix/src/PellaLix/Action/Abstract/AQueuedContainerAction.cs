/*
 * Runs one barcode at a time for a container screen and holds up to ten later scans in a queue,
 * which the same async loop drains in arrival order. An int flag, switched with Interlocked, marks
 * that a scan or drain is running. A lock guards the queue and its full flag, while listener
 * notices and scanner switching go through the UI dispatcher outside that lock. When the queue
 * fills, scanning is turned off until a drain empties it. Product lists are built at once for an
 * initial or small item list; otherwise the build is delayed, cancelled by a newer call, and
 * serialised by a semaphore.
 */
using PellaLix.Data.Objects;
using BabelGlobalUtil.Events;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using System;
using Vallalor.Babel.Interface;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PellaLix.Action.Abstract
{
    /// <summary>
    /// Subclasses decide how one barcode is handled and how items become the displayed product
    /// list; this base decides when each barcode runs and when the list is rebuilt.
    /// </summary>
    public abstract class AQueuedContainerAction : AContainerAction
    {
        /// <summary>
        /// Queue bound: the tenth queued scan marks the queue full and stops the scanner, and a
        /// scan that arrives while ten are waiting is dropped rather than queued.
        /// </summary>
        protected const int MAX_QUEUE_SIZE = 10;

        private readonly Queue<string> scanQueue = new();
        private readonly object queueLock = new();
        /// <summary>
        /// 1 while a scan or drain owns the processing loop, 0 otherwise; it is read with Volatile
        /// and set with Interlocked so that concurrent scans agree on a single owner.
        /// </summary>
        private int isProcessing;
        /// <summary>
        /// Backs EnableScanning and is written only inside dispatcher callbacks: false from the
        /// moment the queue fills until a drain empties it.
        /// </summary>
        private bool enableScanningInternal = true;
        /// <summary>
        /// Set under queueLock when the queue reaches MAX_QUEUE_SIZE and cleared when a drain finds
        /// it empty, so the stop-scanner step runs once per fill.
        /// </summary>
        private bool isQueueFull;
        /// <summary>
        /// Raised with true when the first scan is queued behind a busy one and with false after
        /// each drain, so the argument reports a non-empty queue, not only a full one.
        /// </summary>
        public event EventHandler<bool>? QueueFullChanged;

        /// <summary>
        /// True from the fill that stops the scanner until the drain that resumes it; it is written
        /// outside the lock.
        /// </summary>
        private bool isProcessingQueue;
        /// <summary>
        /// Token source of the latest asynchronous product-list update; each new update cancels the
        /// previous one before replacing it.
        /// </summary>
        private CancellationTokenSource? updateCts;
        /// <summary>
        /// Capacity 1, so an update that finds another one building waits for it to finish, unless
        /// a newer update cancels it first.
        /// </summary>
        private readonly SemaphoreSlim updateSemaphore = new(1, 1);

        /// <summary>
        /// Awaited for the current scan and then for each queued one; exceptions are caught and
        /// logged per barcode, so one failure does not stop the rest.
        /// </summary>
        protected abstract Task ProcessBarcodeAsync(string barcodeAsString);
        /// <summary>
        /// Runs on a thread-pool thread for asynchronous updates and on the caller's thread for
        /// synchronous ones.
        /// </summary>
        protected abstract List<ProductList> BuildProductList(List<IItem> items);
        /// <summary>
        /// Reached through the dispatcher for asynchronous updates, but called directly on the
        /// caller's thread for synchronous ones.
        /// </summary>
        protected abstract void SetProductList(List<ProductList> productList);
        protected abstract void ClearProductList();

        /// <summary>
        /// Delay before an asynchronous list update; a newer update within this window cancels this
        /// one before any building starts.
        /// </summary>
        protected virtual int BatchDelayMs => 300;
        /// <summary>
        /// Item lists shorter than this are built synchronously; with the default of 2, only a
        /// one-item list skips the delayed path unless isInitialLoad is set.
        /// </summary>
        protected virtual int BatchLoadingSize => 2;

        protected IUIDispatcherService DispatcherService { get; }

        protected AQueuedContainerAction(
            IHardwareType hardwareType,
            ActionConfig actionConfig,
            IUIDispatcherService dispatcherService) : base(hardwareType, actionConfig)
        {
            DispatcherService = dispatcherService;
        }

        protected override bool EnableScanning => enableScanningInternal;

        protected override bool SupportsScanQueueDuringSpinner => true;

        protected bool IsProcessingQueue => isProcessingQueue;

        /// <summary>
        /// Called here only from dispatcher callbacks, so handlers run on the main thread.
        /// </summary>
        protected virtual void OnQueueFullChanged(bool isFull)
        {
            QueueFullChanged?.Invoke(this, isFull);
        }

        /// <summary>
        /// Entry point for scanner events: when idle it hands the barcode to ProcessScan, and when
        /// busy it queues the barcode, or drops it if the queue is already full.
        /// </summary>
        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);

            if (string.IsNullOrEmpty(barcodeAsString))
                return;

            // Check if we're currently processing
            if (Volatile.Read(ref isProcessing) == 1)
            {
                bool shouldStopScanner = false;
                bool shouldNotifyFirstScan = false;
                bool processNow = false;

                lock (queueLock)
                {
                    // Checked again under the lock because the drain loop may have cleared the
                    // flag since the unlocked read; the barcode is then processed, not left in a
                    // queue that no loop would drain.
                    if (Volatile.Read(ref isProcessing) == 0)
                    {
                        processNow = true;
                    }
                    else if (scanQueue.Count < MAX_QUEUE_SIZE)
                    {
                        scanQueue.Enqueue(barcodeAsString);

                        // Notify listeners when queue transitions from empty to non-empty (first scan)
                        if (scanQueue.Count == 1 && !isQueueFull)
                        {
                            shouldNotifyFirstScan = true;
                        }

                        // Example: with nine already queued, this barcode makes ten, so
                        // isQueueFull is set and the scanner is switched off once.
                        if (scanQueue.Count >= MAX_QUEUE_SIZE && !isQueueFull)
                        {
                            isQueueFull = true;
                            shouldStopScanner = true;
                        }
                    }
                    else
                    {
                        log.Debug(this, $"Scan IGNORED - Queue already full: {barcodeAsString} (Size: {scanQueue.Count}/{MAX_QUEUE_SIZE})");
                        return;
                    }
                }

                if (processNow)
                {
                    // The flag is 0, so ProcessScan claims it and runs this barcode as a new loop.
                    ProcessScan(barcodeAsString);
                    return;
                }

                // Notify outside lock to prevent deadlock
                if (shouldNotifyFirstScan)
                {
                    DispatcherService.BeginInvokeOnMainThreadAsync(() =>
                    {
                        OnQueueFullChanged(true);
                        return Task.CompletedTask;
                    });
                }

                if (shouldStopScanner)
                {
                    // Set before the dispatcher turns the scanner off; ProcessQueueAsync clears it
                    // when the queue empties.
                    isProcessingQueue = true;
                    DispatcherService.BeginInvokeOnMainThreadAsync(() =>
                    {
                        enableScanningInternal = false;
                        SetScanner(false);
                        return Task.CompletedTask;
                    });
                }

                return;
            }
            else
            {
                log.Debug(this, $"Processing IMMEDIATELY: {barcodeAsString} (not busy)");
                ProcessScan(barcodeAsString);
                return;
            }

        }

        /// <summary>
        /// async void, so every exception is caught and logged here because none can reach the
        /// caller. If the first barcode throws, the queue is still drained.
        /// </summary>
        protected async void ProcessScan(string barcodeAsString)
        {
            if (string.IsNullOrEmpty(barcodeAsString))
                return;

            // Check if we're already processing
            if (Interlocked.Exchange(ref isProcessing, 1) == 1)
            {
                // Another call already owns the flag, so this barcode takes the same queue steps
                // as OnBarcodeScanned; the Exchange above left the flag at 1.
                bool shouldStopScanner = false;
                bool shouldNotifyFirstScan = false;
                bool processNow = false;

                lock (queueLock)
                {
                    // True only if the drain loop cleared the flag between the Exchange and this
                    // lock; the recursive call then claims the flag again.
                    if (Volatile.Read(ref isProcessing) == 0)
                    {
                        processNow = true;
                    }
                    else if (scanQueue.Count < MAX_QUEUE_SIZE)
                    {
                        scanQueue.Enqueue(barcodeAsString);

                        // Notify listeners when queue transitions from empty to non-empty (first scan)
                        if (scanQueue.Count == 1 && !isQueueFull)
                        {
                            shouldNotifyFirstScan = true;
                        }

                        if (scanQueue.Count >= MAX_QUEUE_SIZE && !isQueueFull)
                        {
                            isQueueFull = true;
                            shouldStopScanner = true;
                        }
                    }
                    else
                    {
                        // Queue is full, drop the scan
                        return;
                    }
                }

                if (processNow)
                {
                    ProcessScan(barcodeAsString);
                    return;
                }

                // Notify outside lock
                if (shouldNotifyFirstScan)
                {
                    DispatcherService.BeginInvokeOnMainThreadAsync(() =>
                    {
                        OnQueueFullChanged(true);
                        return Task.CompletedTask;
                    });
                }

                if (shouldStopScanner)
                {
                    isProcessingQueue = true;
                    DispatcherService.BeginInvokeOnMainThreadAsync(() =>
                    {
                        enableScanningInternal = false;
                        SetScanner(false);
                        return Task.CompletedTask;
                    });
                }

                return;
            }

            // This call owns the flag from here until the loop below resets it.
            try
            {
                // Process current scan
                await ProcessBarcodeAsync(barcodeAsString);
            }
            catch (Exception ex)
            {
                log.Error(this, $"Error processing scan {barcodeAsString}", ex);
            }

            // Repeats because a scan can be queued after ProcessQueueAsync finds the queue empty
            // but before the lock below, and the next pass picks it up.
            while (true)
            {
                try
                {
                    // Process any queued scans
                    await ProcessQueueAsync();
                }
                catch (Exception ex)
                {
                    log.Error(this, "Error processing scan queue", ex);
                }

                // Reset only after the drain, under the lock and with the queue empty, so scans
                // arriving during the drain are queued and picked up by the same loop.
                lock (queueLock)
                {
                    if (scanQueue.Count == 0)
                    {
                        Interlocked.Exchange(ref isProcessing, 0);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Dequeues one barcode at a time under the lock and processes it outside the lock, so new
        /// scans can be queued while a barcode is being handled.
        /// </summary>
        private async Task ProcessQueueAsync()
        {
            bool shouldResumeScanner = false;
            int processedCount = 0;

            while (true)
            {
                string nextBarcode;

                lock (queueLock)
                {
                    if (scanQueue.Count == 0)
                    {
                        log.Debug(this, $"Queue EMPTY after processing {processedCount} scans");
                        shouldResumeScanner = true;
                        if (isQueueFull)
                        {
                            isQueueFull = false;
                        }
                        break;
                    }

                    nextBarcode = scanQueue.Dequeue();
                }

                if (!string.IsNullOrEmpty(nextBarcode))
                {
                    try
                    {
                        await ProcessBarcodeAsync(nextBarcode);
                        // Counts only barcodes that completed without an exception; the count is
                        // used only in the debug log.
                        processedCount++;
                    }
                    catch (Exception ex)
                    {
                        log.Error(this, $"Error processing queued scan {nextBarcode}", ex);
                    }
                }
            }

            // Resume scanning if needed
            if (shouldResumeScanner)
            {
                // The loop exits only through the empty-queue branch, so this block runs after
                // every drain, re-enabling the scanner and sending false even when the queue never
                // filled.
                isProcessingQueue = false;

                await DispatcherService.BeginInvokeOnMainThreadAsync(() =>
                {
                    enableScanningInternal = true;
                    SetScanner(true);
                    OnQueueFullChanged(false);
                    return Task.CompletedTask;
                });
            }
        }

        /// <summary>
        /// Locks because the queue is a plain Queue shared across threads.
        /// </summary>
        protected int GetQueueCount()
        {
            lock (queueLock)
            {
                return scanQueue.Count;
            }
        }

        /// <summary>
        /// Leaves isQueueFull and the scanner state unchanged; those are reset only when a drain
        /// next finds the queue empty.
        /// </summary>
        protected void ClearScanQueue()
        {
            lock (queueLock)
            {
                scanQueue.Clear();
            }
        }

        /// <summary>
        /// Updates product list with automatic cancellation of previous operations and batch loading support
        /// </summary>
        /// <param name="items">Items to process</param>
        /// <param name="isInitialLoad">If true, forces synchronous loading (for first scan)</param>
        protected void UpdateProductList(List<IItem>? items, bool isInitialLoad = false)
        {
            // Null and empty lists both clear the displayed list.
            if (items == null || items.Count == 0)
            {
                ClearProductList();
                return;
            }

            // Initial load or small batches: process synchronously for immediate feedback
            if (isInitialLoad || items.Count < BatchLoadingSize)
            {
                // Builds and sets the list on the caller's thread, with no delay, token or
                // semaphore.
                UpdateProductListSync(items);
            }
            else
            {
                // Larger batches: use existing async pattern (fire-and-forget)
                _ = UpdateProductListAsync(items);
            }
        }

        private async Task UpdateProductListAsync(List<IItem> items)
        {
            // Cancel any previous update operation
            updateCts?.Cancel();
            // Replaced before the first await, so a call that comes in during the delay cancels
            // this update's token.
            updateCts = new CancellationTokenSource();
            var token = updateCts!.Token;

            try
            {
                // Wait for batch delay (batch loading) - only for async operations
                await Task.Delay(BatchDelayMs, token).ConfigureAwait(false);

                // Check if cancelled
                if (token.IsCancellationRequested)
                    return;

                // Wait for our turn (serialize execution)
                await updateSemaphore.WaitAsync(token).ConfigureAwait(false);

                // Release in finally keeps the semaphore count at one even when building throws or
                // the update is cancelled after the wait.
                try
                {
                    // Build product list on background thread
                    var productList = await Task.Run(() => BuildProductList(items), token).ConfigureAwait(false);

                    // Check if cancelled
                    if (token.IsCancellationRequested)
                        return;

                    // Set ObservableCollection on UI thread
                    await DispatcherService.BeginInvokeOnMainThreadAsync(() =>
                    {
                        SetProductList(productList);
                        return Task.CompletedTask;
                    });
                }
                finally
                {
                    updateSemaphore.Release();
                }
            }
            catch (OperationCanceledException)
            {
                // Expected when new request comes in - ignore
            }
        }

        private void UpdateProductListSync(List<IItem> items)
        {
            // Synchronous: Build on current thread (fast enough for small batches)
            var productList = BuildProductList(items);
            SetProductList(productList);
        }

        /// <summary>
        /// The device type is read once at subscription. A Evsanix USB scanner gets events even
        /// when the screen is neither foreground nor overlaid.
        /// </summary>
        protected override void SubsribeScannerEvent()
        {
            bool allowEvsanixTransition = scannerService?.GetDeviceType() == DeviceType.EvsanixBarcodeScannerUsb;
            // The filter drops null or empty barcodes, so the handler's string.Empty fallback is
            // not passed on through this path.
            this.SubscribeToEvents<BarcodeScannedEvent, BarcodeEventData>(eventData =>
            {
                OnBarcodeScanned(eventData?.Barcode ?? string.Empty);
            }, data => data != null && !string.IsNullOrEmpty(data.Barcode) && ((IsInForeground || KeepScannerDuringOverlay) || allowEvsanixTransition));
        }

        /// <summary>
        /// Clears queued scans and detaches listeners, cancels any pending list update and disposes
        /// the semaphore; each step logs its own failure, so base.Dispose still runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ClearScanQueue();
                    QueueFullChanged = null;

                    // Dispose update cancellation token source
                    try
                    {
                        // Cancelling first ends a pending update's delay or semaphore wait with
                        // OperationCanceledException, which that update ignores.
                        updateCts?.Cancel();
                        updateCts?.Dispose();
                        updateCts = null;
                    }
                    catch (Exception ex)
                    {
                        log?.Error(this, "Error disposing updateCts", ex);
                    }

                    // Dispose update semaphore
                    try
                    {
                        updateSemaphore?.Dispose();
                    }
                    catch (Exception ex)
                    {
                        log?.Error(this, "Error disposing updateSemaphore", ex);
                    }
                }
                catch (Exception ex)
                {
                    log?.Error(this, "Error during queue disposal", ex);
                }
            }
            base.Dispose(disposing);
        }
    }
}
