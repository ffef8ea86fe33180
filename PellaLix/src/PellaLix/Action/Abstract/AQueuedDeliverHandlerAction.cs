/*
 * Places the base OkClicked behind a queue: one call runs at a time, and scans that arrive
 * meanwhile wait in a queue of at most ten that is drained in order. An Interlocked flag marks the
 * running scan or drain, and whenever that flag is released, DrainIfIdle starts a background drain
 * for anything still queued. Queue notifications and scanner switching go through the UI
 * dispatcher outside the queue lock. Container-lookup and mapping exceptions are offered to
 * HandleScanException; unhandled ones propagate out of ProcessScan, or are logged when the drain
 * runs in the background.
 */
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil.Events;
using Vallalor.Babel.BO;
using System;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using System.Collections.Generic;
using Prism.Events;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace PellaLix.Action.Abstract
{
    /// <summary>
    /// Subclasses override HandleScanException to absorb particular lookup failures; ordering,
    /// queuing and scanner switching are handled here.
    /// </summary>
    public abstract class AQueuedDeliverHandlerAction : ADeliverHandlerAction
    {
        protected const int MAX_QUEUE_SIZE = 10;

        private readonly Queue<string> scanQueue = new();
        private readonly object queueLock = new();
        /// <summary>
        /// 1 while a ProcessScan call or a background drain owns the queue; each holder clears it
        /// through ReleaseProcessing, which then checks the queue again.
        /// </summary>
        private int isProcessing;
        private bool enableScanningInternal = true;
        /// <summary>
        /// Set under queueLock when the queue reaches MAX_QUEUE_SIZE and cleared when a drain finds
        /// it empty, so the scanner is stopped once per fill.
        /// </summary>
        private bool isQueueFull;
        public event EventHandler<bool>? QueueFullChanged;
        private bool isProcessingQueue;
        /// <summary>
        /// Number of queued barcodes handled without an exception in the last drain; barcodes whose
        /// errors were passed to HandleScanException are not counted.
        /// </summary>
        private int lastProcessedCount;

        protected AQueuedDeliverHandlerAction(
            DeliverHandlerDependencies dependencies,
            ProductListTransaction deliveryClaim,
            IUIDispatcherService uIDispatcher,
            IKeyListener? keyListener = null,
            IEventAggregator? eventAggregator = null)
            : base(dependencies, deliveryClaim, uIDispatcher, keyListener, eventAggregator)
        {
        }

        /// <summary>
        /// Allows subclasses to handle specific exceptions during queue processing.
        /// Return true if the exception was handled (processing continues), false to rethrow.
        /// </summary>
        protected virtual async Task<bool> HandleScanException(Exception ex, string barcode)
        {
            await Task.CompletedTask;
            return false; // Default: don't handle, let exception propagate
        }

        protected override bool EnableScanning => enableScanningInternal;

        protected override bool SupportsScanQueueDuringSpinner => true;

        protected bool IsProcessingQueue => isProcessingQueue;

        protected int LastProcessedCount => lastProcessedCount;

        private bool isQueueProcessing;
        /// <summary>
        /// Raises the change notification only when the value actually differs.
        /// </summary>
        public bool IsQueueProcessing
        {
            get => isQueueProcessing;
            set
            {
                if (isQueueProcessing != value)
                {
                    isQueueProcessing = value;
                    OnPropertyChanged(nameof(IsQueueProcessing));
                }
            }
        }

        protected virtual void OnQueueFullChanged(bool isFull)
        {
            QueueFullChanged?.Invoke(this, isFull);
        }

        /// <summary>
        /// When busy, queues the barcode and calls DrainIfIdle; when idle, starts ProcessScan
        /// without awaiting it, so any exception it rethrows stays on the discarded task.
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

                lock (queueLock)
                {
                    if (scanQueue.Count < MAX_QUEUE_SIZE)
                    {
                        scanQueue.Enqueue(barcodeAsString);
                        log.Debug(this, $"Scan QUEUED: {barcodeAsString} (Queue size: {scanQueue.Count}/{MAX_QUEUE_SIZE})");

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
                            log.Debug(this, $"Queue FULL! Scanner will be stopped. Size: {scanQueue.Count}/{MAX_QUEUE_SIZE}");
                        }
                    }
                    else
                    {
                        log.Debug(this, $" Scan IGNORED - Queue already full: {barcodeAsString} (Size: {scanQueue.Count}/{MAX_QUEUE_SIZE})");
                        return;
                    }
                }

                // Notify outside lock to prevent deadlock
                if (shouldNotifyFirstScan)
                {
                    uIDispatcher.BeginInvokeOnMainThreadAsync(() =>
                    {
                        OnQueueFullChanged(true);
                        return Task.CompletedTask;
                    });
                }

                if (shouldStopScanner)
                {
                    isProcessingQueue = true;
                    uIDispatcher.BeginInvokeOnMainThreadAsync(() =>
                    {
                        enableScanningInternal = false;
                        SetScanner(false);
                        return Task.CompletedTask;
                    });
                }

                // Covers a flag released after the unlocked read: the flag is then 0 and a drain
                // starts for the barcode just queued; otherwise the current holder reaches it.
                DrainIfIdle();
                return;
            }

            // Process immediately
            _ = ProcessScan(barcodeAsString);
        }

        /// <summary>
        /// Processes a barcode scan and then drains any queued scans.
        /// </summary>
        protected async Task ProcessScan(string barcodeAsString)
        {
            if (string.IsNullOrEmpty(barcodeAsString))
                return;

            // Check if we're already processing
            if (Interlocked.Exchange(ref isProcessing, 1) == 1)
            {
                // Lost the race to claim the flag, so this barcode is queued exactly as in
                // OnBarcodeScanned.
                bool shouldStopScanner = false;
                bool shouldNotifyFirstScan = false;

                lock (queueLock)
                {
                    if (scanQueue.Count < MAX_QUEUE_SIZE)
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

                // Notify outside lock
                if (shouldNotifyFirstScan)
                {
                    uIDispatcher.BeginInvokeOnMainThreadAsync(() =>
                    {
                        OnQueueFullChanged(true);
                        return Task.CompletedTask;
                    });
                }

                if (shouldStopScanner)
                {
                    isProcessingQueue = true;
                    uIDispatcher.BeginInvokeOnMainThreadAsync(() =>
                    {
                        enableScanningInternal = false;
                        SetScanner(false);
                        return Task.CompletedTask;
                    });
                }

                DrainIfIdle();
                return;
            }

            // The drain shares this try, so an exception from the first barcode skips it here; the
            // DrainIfIdle in ReleaseProcessing then drains in the background.
            try
            {
                // Process current scan
                await base.OkClicked(barcodeAsString);

                // Process any queued scans
                await ProcessQueueAsync();
            }
            catch (NoContainerFoundException ex)
            {
                // Receives this call's own barcode even when the exception came from a queued
                // barcode and was rethrown by ProcessQueueAsync.
                if (!await HandleScanException(ex, barcodeAsString))
                    throw; // Subclass didn't handle - propagate
            }
            catch (LegacyMappingException ex)
            {
                if (!await HandleScanException(ex, barcodeAsString))
                    throw;
            }
            catch (Exception ex)
            {
                // Other failures are logged and not rethrown, so the returned task completes
                // normally.
                log.Error(this, $"Error processing scan {barcodeAsString}", ex);
            }
            finally
            {
                // Runs after a rethrow too, so the flag is cleared and any leftover queued scans
                // are still drained.
                ReleaseProcessing();
            }
        }

        /// <summary>
        /// Dequeues under the lock and processes outside it, continuing after each failure; only
        /// the first unhandled lookup or mapping error is kept.
        /// </summary>
        private async Task ProcessQueueAsync()
        {
            bool shouldResumeScanner = false;
            int processedCount = 0;
            ExceptionDispatchInfo? pendingError = null;

            while (true)
            {
                string nextBarcode;

                lock (queueLock)
                {
                    if (scanQueue.Count == 0)
                    {
                        // The loop exits only here, so the scanner is re-enabled and false is sent
                        // after every drain, even when the queue never filled.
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
                        // Calls base.OkClicked so the barcode is processed directly instead of
                        // re-entering this class's queue through the override.
                        await base.OkClicked(nextBarcode);
                        processedCount++;
                    }
                    catch (NoContainerFoundException ex)
                    {
                        // Rethrown once the queue is drained and the resume block below has run.
                        if (!await HandleScanException(ex, nextBarcode))
                            pendingError ??= ExceptionDispatchInfo.Capture(ex);
                    }
                    catch (LegacyMappingException ex)
                    {
                        if (!await HandleScanException(ex, nextBarcode))
                            pendingError ??= ExceptionDispatchInfo.Capture(ex);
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
                isProcessingQueue = false;
                // Recorded before the deferred rethrow below, so a drain that ends in an error
                // still publishes its count.
                lastProcessedCount = processedCount;

                await uIDispatcher.BeginInvokeOnMainThreadAsync(() =>
                {
                    enableScanningInternal = true;
                    SetScanner(true);
                    OnQueueFullChanged(false);
                    return Task.CompletedTask;
                });
            }

            pendingError?.Throw();
        }

        /// <summary>
        /// Clears the flag before checking the queue, so a barcode queued while the flag was still
        /// 1 is drained now instead of waiting for the next scan.
        /// </summary>
        private void ReleaseProcessing()
        {
            Interlocked.Exchange(ref isProcessing, 0);
            DrainIfIdle();
        }

        /// <summary>
        /// Starts draining queued scans unless a scan is being processed.
        /// </summary>
        private void DrainIfIdle()
        {
            // The count is read under the lock first, and the Exchange claims the flag only when
            // it was 0, so concurrent callers start at most one drain.
            if (GetQueueCount() > 0 && Interlocked.Exchange(ref isProcessing, 1) == 0)
                _ = DrainPendingAsync();
        }

        /// <summary>
        /// Background drain: its errors, including deferred lookup errors, are logged here, and the
        /// flag is released in finally.
        /// </summary>
        private async Task DrainPendingAsync()
        {
            try
            {
                await ProcessQueueAsync();
            }
            catch (Exception ex)
            {
                log.Error(this, "Error processing queued scans", ex);
            }
            finally
            {
                ReleaseProcessing();
            }
        }

        /// <summary>
        /// The device type is read once here; the filter drops null or empty barcodes and accepts
        /// events in the foreground, during an overlay, or for that USB scanner type.
        /// </summary>
        protected override void SubsribeScannerEvent()
        {
            bool allowEvsanixTransition = scannerService?.GetDeviceType() == DeviceType.EvsanixBarcodeScannerUsb;
            this.SubscribeToEvents<BarcodeScannedEvent, BarcodeEventData>(eventData =>
            {
                OnBarcodeScanned(eventData?.Barcode ?? string.Empty);
            },
            data =>
            {
                bool hasBarcode = !string.IsNullOrEmpty(data?.Barcode);
                bool foreground = IsInForeground;
                bool keepDuringOverlay = KeepScannerDuringOverlay;
                return data != null && hasBarcode && ((foreground || keepDuringOverlay) || allowEvsanixTransition);
            });
        }

        /// <summary>
        /// Routes outside callers through the same queue: when busy, the barcode is queued and the
        /// method returns without waiting for it; otherwise it awaits ProcessScan, so unhandled
        /// lookup or mapping errors reach the caller.
        /// </summary>
        public override async Task OkClicked(string barcodeAsString)
        {
            if (Volatile.Read(ref isProcessing) == 1)
            {
                // First, add to queue while holding lock
                bool shouldStopScanner = false;
                bool shouldNotifyFirstScan = false;

                lock (queueLock)
                {
                    if (scanQueue.Count < MAX_QUEUE_SIZE)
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

                // Notify outside lock
                if (shouldNotifyFirstScan)
                {
                    uIDispatcher.BeginInvokeOnMainThreadAsync(() =>
                    {
                        OnQueueFullChanged(true);
                        return Task.CompletedTask;
                    });
                }

                if (shouldStopScanner)
                {
                    isProcessingQueue = true;
                    uIDispatcher.BeginInvokeOnMainThreadAsync(() =>
                    {
                        enableScanningInternal = false;
                        SetScanner(false);
                        return Task.CompletedTask;
                    });
                }

                DrainIfIdle();
                return;
            }

            // NOT processing - start new processing
            await ProcessScan(barcodeAsString);
        }

        protected int GetQueueCount()
        {
            lock (queueLock)
            {
                return scanQueue.Count;
            }
        }

        protected void ClearScanQueue()
        {
            lock (queueLock)
            {
                scanQueue.Clear();
            }
        }

        /// <summary>
        /// Clears queued barcodes and detaches QueueFullChanged handlers before base disposal; a
        /// drain in progress ends when it next finds the queue empty.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ClearScanQueue();
                    QueueFullChanged = null;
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
