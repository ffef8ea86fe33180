using Autofac;
using Vallalor.Babel;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using Newtonsoft.Json;
using Prism.Events;
using PellaLix.Action.Support;
using PellaLix.Data.Objects;
using BabelGlobalUtil;
using System.Collections;
using System.Diagnostics;
using System.Threading.Tasks;
using Color = System.Drawing.Color;
using BabelGlobalInterface.Interface;

namespace PellaLix.Action.Abstract {
    /// <summary>
    /// Runs one scan at a time. Scans that arrive while one is running wait in a queue of at most
    /// MAX_QUEUE_SIZE. Once the queue is full the scanner is turned off until the queue drains, and
    /// any further scans are dropped.
    /// </summary>
    public abstract class AQueuedScanAction : AAction {
        // Simple queue size - limit to prevent memory issues
        protected const int MAX_QUEUE_SIZE = 10;
        /// <summary>
        /// This is an int, not a bool, so Interlocked.Exchange can test and claim it in one step.
        /// It is 1 while a scan and its queue drain are running, and 0 otherwise.
        /// </summary>
        private int isProcessing = 0;
        /// <summary>
        /// Guarded by queueLock. It makes the full transition fire once per fill, so the
        /// scanner-off call is posted only once.
        /// </summary>
        private bool isQueueFull = false;
        private bool isProcessingQueue = false;
        private CancellationTokenSource? updateCts;

        /// <summary>
        /// Called for the first scan and then for each queued scan in arrival order. This class
        /// never runs two of these at once. Exceptions are caught and logged by the caller.
        /// </summary>
        protected abstract Task ProcessBarcodeAsync(string barcodeAsString);

        // Abstract methods for queue-based actions to handle their specific product list updates
        protected abstract List<ProductList> BuildProductList(List<IItem> items);
        protected abstract void SetProductList(List<ProductList> productList);
        protected abstract void ClearProductList();

        // Virtual properties for product list batching delay and loading size
        protected virtual int BatchDelayMs => 300;
        /// <summary>
        /// Lists with fewer items than this are built synchronously. With the default of 2, only a
        /// one-item list skips the delay.
        /// </summary>
        protected virtual int BatchLoadingSize => 2;
        protected IUIDispatcherService DispatcherService { get; }

        private readonly Queue<string> scanQueue = new Queue<string>();
        private readonly object queueLock = new object();
        private bool enableScanningInternal = true;

        protected AQueuedScanAction(ActionConfig actionConfig, IUIDispatcherService dispatcherService) : base(actionConfig) {
            DispatcherService = dispatcherService;
        }

        /// <summary>
        /// Used with a zero timeout, so an update that arrives while a build is running is dropped,
        /// not waited for.
        /// </summary>
        private readonly SemaphoreSlim updateSemaphore = new SemaphoreSlim(1, 1);

        protected override bool EnableScanning => enableScanningInternal;

        // Queue-based actions typically want to continue scanning during spinner
        protected override bool SupportsScanQueueDuringSpinner => true;

        // Expose IsProcessingQueue so derived classes (e.g., ContainerInformation)
        // can prevent their Perform() logic from conflicting with queue processing.
        protected bool IsProcessingQueue => isProcessingQueue;

        // Event to notify about queue full state changes
        public event EventHandler<bool>? QueueFullChanged;

        protected virtual void OnQueueFullChanged(bool isFull) {
            QueueFullChanged?.Invoke(this, isFull);
        }

        /// <summary>
        /// The Volatile read is only a fast path. A scan that slips past it still meets the atomic
        /// claim in ProcessScan and is queued there if another scan holds it.
        /// </summary>
        protected override void OnBarcodeScanned(string barcodeAsString) {
            base.OnBarcodeScanned(barcodeAsString);

            if (string.IsNullOrEmpty(barcodeAsString)) { return; }

            if (Volatile.Read(ref isProcessing) == 1) {
                bool queueFullNotification = false;
                bool firstItemNotification = false;
                lock (queueLock) {
                    // With MAX_QUEUE_SIZE of 10, the eleventh scan while busy is logged and
                    // dropped.
                    if (scanQueue.Count < MAX_QUEUE_SIZE) {
                        scanQueue.Enqueue(barcodeAsString);
                        
                        // Notify UI of first item
                        if (scanQueue.Count == 1 && !isQueueFull) {
                            firstItemNotification = true;
                        }

                        // Check if queue just reached max - set full state
                        if (scanQueue.Count >= MAX_QUEUE_SIZE && !isQueueFull) {
                            isQueueFull = true;
                            queueFullNotification = true;
                            log.Debug(this, $"Queue FULL! Scanner will be stopped. Size: {scanQueue.Count}/{MAX_QUEUE_SIZE}");
                        }
                    }
                    else {
                        log.Debug(this, $"Scan IGNORED - Queue already full: {barcodeAsString} (Size: {scanQueue.Count}/{MAX_QUEUE_SIZE})");
                        return;
                    }
                }
                
                // Call notification OUTSIDE lock to avoid deadlock
                if (firstItemNotification) {
                    _ = DispatcherService.BeginInvokeOnMainThreadAsync(() => {
                        OnQueueFullChanged(true);
                        return Task.CompletedTask;
                    });
                }
                
                // Queue is full - stop scanner
                if (queueFullNotification) {
                    // Set only when the queue fills. ProcessQueueAsync clears it after the drain.
                    isProcessingQueue = true;
                    _ = DispatcherService.BeginInvokeOnMainThreadAsync(() => {
                        // EnableScanning reads this field, so scanning stays off until the drain
                        // sets it back.
                        enableScanningInternal = false;
                        SetScanner(false);
                        return Task.CompletedTask;
                    });
                }
                _ = DrainRemainingAsync();
            } else {
                // Not processing, so just process this scan.
                // If the user scans 20 items in 0.1 seconds, the system will not immediately process them all. 
                // It will process the first scan, lock the isProcessing state, and queue the remaining 19 scans.
                _ = ProcessScan(barcodeAsString);
            }
        }

        /// <summary>
        /// The caller whose Exchange returns 0 owns processing: it handles this scan and then
        /// drains the queue. Every other caller enqueues under the same size rules as
        /// OnBarcodeScanned.
        /// </summary>
        protected async Task ProcessScan(string barcodeAsString) {
            if (string.IsNullOrEmpty(barcodeAsString)) { return; }

            // Try to start processing (set isProcessing to 1)
            if (Interlocked.Exchange(ref isProcessing, 1) == 1) {
                // Already processing — queue this one
                bool queueFullNotification = false;
                bool firstItemNotification = false;
                lock (queueLock) {
                    if (scanQueue.Count < MAX_QUEUE_SIZE) {
                        scanQueue.Enqueue(barcodeAsString);
                        
                        // Notify UI of first item
                        if (scanQueue.Count == 1 && !isQueueFull) {
                            firstItemNotification = true;
                        }

                        // Check if queue just reached max - set full state
                        if (scanQueue.Count >= MAX_QUEUE_SIZE && !isQueueFull) {
                            isQueueFull = true;
                            queueFullNotification = true;
                        }
                    }
                    else {
                        return;
                    }
                }
                
                // Call notification OUTSIDE lock to avoid deadlock
                if (firstItemNotification) {
                    _ = DispatcherService.BeginInvokeOnMainThreadAsync(() => {
                        OnQueueFullChanged(true);
                        return Task.CompletedTask;
                    });
                }
                
                // Queue is full - stop scanner
                if (queueFullNotification) {
                    isProcessingQueue = true;
                    _ = DispatcherService.BeginInvokeOnMainThreadAsync(() => {
                        enableScanningInternal = false;
                        SetScanner(false);
                        return Task.CompletedTask;
                    });
                }
                _ = DrainRemainingAsync();
                return;
            }

            // We have the lock (isProcessing = 1)
            try {
                // Process the initial scan
                await ProcessBarcodeAsync(barcodeAsString);

                // Process remaining queued scans
                await ProcessQueueAsync();
            } catch (Exception ex) {
                // Reached when the first scan throws. ProcessQueueAsync is then skipped here, so
                // queued scans are drained after the processing flag is reset.
                log.Error(this, "Error processing scan " + barcodeAsString, ex);
            } finally {
                // Reset processing flag
                Interlocked.Exchange(ref isProcessing, 0);
                await DrainRemainingAsync();
            }
        }

        private async Task DrainRemainingAsync() {
            while (GetQueueCount() > 0 && Interlocked.CompareExchange(ref isProcessing, 1, 0) == 0) {
                try {
                    await ProcessQueueAsync();
                } catch (Exception ex) {
                    log.Error(this, "Error processing queued scans", ex);
                } finally {
                    Interlocked.Exchange(ref isProcessing, 0);
                }
            }
        }

        /// <summary>
        /// Takes one barcode at a time under the lock. Scans queued while a barcode is being
        /// processed are picked up by the same loop.
        /// </summary>
        private async Task ProcessQueueAsync() {
            bool queueUnlock = false;
            int processedCount = 0;
            
            while (true) {
                string? nextBarcode;

                lock (queueLock) {
                    // Check BEFORE dequeue: if queue is empty, we're done
                    if (scanQueue.Count == 0) {
                        queueUnlock = true;
                        // Clear full state when queue is empty
                        if (isQueueFull) {
                            // The empty check and the flag reset share the lock with the enqueue
                            // paths. This lets the next fill raise the full transition again.
                            isQueueFull = false;
                        }
                        break;
                    }

                    nextBarcode = scanQueue.Dequeue();
                }

                if (!string.IsNullOrEmpty(nextBarcode)) {
                    try {
                        await ProcessBarcodeAsync(nextBarcode);
                        processedCount++;
                    } catch (Exception ex) {
                        // A failing queued scan is logged and skipped, and the remaining scans are
                        // still processed.
                        log.Error(this, "Error processing queued scan " + nextBarcode, ex);
                    }
                }
            }

            if (queueUnlock)
            {
                isProcessingQueue = false;
                // Re-enable scanning when queue processing completes
                await DispatcherService.BeginInvokeOnMainThreadAsync(() => {
                    enableScanningInternal = true;
                    SetScanner(true);
                    // Notify UI that queue is empty
                    OnQueueFullChanged(false);
                    return Task.CompletedTask;
                });
            }
        }

        protected int GetQueueCount() {
            lock(queueLock) {
                return scanQueue.Count;
            }
        }

        /// <summary>
        /// Only empties the queue. isQueueFull, isProcessingQueue and the scanner state are left as
        /// they are.
        /// </summary>
        protected void ClearScanQueue() {
            lock(queueLock) {
                scanQueue.Clear();
            }
        }

        /// <summary>
        /// A null or empty list clears at once. An initial load, or a list smaller than
        /// BatchLoadingSize, is built synchronously on the calling thread. Any other list is
        /// debounced. With the defaults, 1 item shows at once and 5 items show after 300 ms.
        /// </summary>
        protected void UpdateProductList(List<IItem> items, bool isInitialLoad = false) {
            if (items == null || items.Count == 0) {
                ClearProductList();
                return;
            }

            if (isInitialLoad || items.Count < BatchLoadingSize) {
                UpdateProductListSync(items);
                return;
            }

            _ = UpdateProductListAsync(items);
        }

        private async Task UpdateProductListAsync(List<IItem> items) {
            // Each call cancels the pending one, so only the last call within BatchDelayMs builds.
            // For example, three calls 100 ms apart give one build, 300 ms after the third.
            updateCts?.Cancel();
            updateCts = new CancellationTokenSource();
            var token = updateCts.Token;

            try {
                // After ConfigureAwait(false) the method continues off the UI thread. That is why
                // SetProductList is posted through the dispatcher.
                await Task.Delay(BatchDelayMs, token).ConfigureAwait(false);
                if (token.IsCancellationRequested) return;

                if (!await updateSemaphore.WaitAsync(0, token).ConfigureAwait(false)) {
                    return;
                }

                try {
                    // BuildProductList runs on the thread pool here, so overrides must not touch
                    // UI objects.
                    var productList = await Task.Run(() => BuildProductList(items), token).ConfigureAwait(false);

                    if (token.IsCancellationRequested) return;

                    await DispatcherService.BeginInvokeOnMainThreadAsync(() => {
                        SetProductList(productList);
                        return Task.CompletedTask;
                    });
                }
                finally {
                    updateSemaphore.Release();
                }
            }
            catch (OperationCanceledException) { }
        }

        private void UpdateProductListSync(List<IItem> items) {
            var productList = BuildProductList(items);
            SetProductList(productList);
        }

        /// <summary>
        /// Each resource is released in its own try, so one failure does not stop the rest.
        /// base.Dispose runs even if all of them fail.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                try {
                    log?.Debug(this, "[QUEUE-DISPOSE] Cleaning up queue-specific resources");

                    // Clear the scan queue
                    ClearScanQueue();

                    // Unsubscribe from queue-specific events
                    QueueFullChanged = null;

                    // Dispose of our semaphore and cancellation token for product list updates
                    try {
                        updateCts?.Cancel();
                        updateCts?.Dispose();
                        updateCts = null;
                    } catch (Exception ex) {
                        log?.Error(this, "[QUEUE-DISPOSE] Error disposing updateCts", ex);
                    }

                    try {
                        updateSemaphore?.Dispose();
                    } catch (Exception ex) {
                        log?.Error(this, "[QUEUE-DISPOSE] Error disposing updateSemaphore", ex);
                    }

                    log?.Debug(this, "[QUEUE-DISPOSE] Queue resources cleaned up");
                } catch (Exception ex) {
                    log?.Error(this, "[QUEUE-DISPOSE] Error during queue disposal", ex);
                }
            }

            // Always call base disposal for base class cleanup
            base.Dispose(disposing);
        }
    }
}
