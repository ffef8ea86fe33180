using System.Collections.Concurrent;
using BabelGlobalInterface.Interface;
using Vallalor.Babel;
using Vallalor.Babel.Util;

namespace BabelGlobalUtil.Dialog
{
    public class SpinnerTaskService : ISpinnerTaskService
    {
        #region private

        private readonly ISpinnerUI spinnerUI;
        private readonly ILoggingService logger;
        /// <summary>
        /// Static, so one job at a time holds across every instance of the service; initial and
        /// maximum count are both 1, so a second Release throws SemaphoreFullException.
        /// </summary>
        private static readonly SemaphoreSlim spinnerSemaphore = new(1, 1);
        private static readonly ConcurrentQueue<SpinnerOperation> operationQueue = new();
        private static int isProcessingQueue = 0;
        private static int queueSize = 0; // Thread-safe counter
        private static readonly AsyncLocal<bool> isInSpinnerContext = new();
        private static int activeSpinnerOperations = 0;
        private static int suspensionDepth = 0;

        private static string? lastSpinnerMessage = null;  // Track for restoration after dialog
        private static string? lastSpinnerImage = null;    // Track for restoration after dialog

        // Operation-ID-based tracking for dialog suspension race condition fix
        // Problem: "show-before-resume" - dialog opens after operation starts but before suspension,
        // causing operation to see suspension==0 and show spinner, then dialog suspends it.
        // After dialog closes, spinner was lost because there was no mechanism to show it later.
        // Solution: Register "pending spinner show" when op starts during suspension,
        // then show it after suspension ends if op is still running.
        private static long nextOperationId = 0;           // Generates unique operation IDs (0 = reserved for "no operation")
        /// <summary>
        /// Only the most recent deferred request is kept; a later operation starting during the
        /// same suspension overwrites the earlier id.
        /// </summary>
        private static long pendingSpinnerShowOpId = 0;    // 0=none, >0=opId waiting for ShowSpinner
        /// <summary>
        /// Set when the deferred show actually happens, so the owning operation knows it must close
        /// a spinner it did not show itself.
        /// </summary>
        private static long deferredShownForOpId = 0;      // opId for which we deferred-showed (0=none) - prevents double-CloseSpinner

        // Semaphore ownership tracking: prevents stale operations from double-releasing
        // the semaphore after ForceReleaseSemaphore() has already released it (timeout scenario).
        // Problem: When ForceReleaseSemaphore releases, a new operation may immediately acquire the semaphore.
        // Old operation's cleanup then sees CurrentCount==0 and releases AGAIN → CurrentCount>1!
        // Solution: Token is incremented on each force-release, checked in finally blocks.
        private static int semaphoreOwnerToken = 0;

        // Maximum queue size to prevent unbounded memory growth
        private const int MAX_QUEUE_SIZE = 50;

        // HART Abbruch für UI-Calls (ShowSpinnerAsync, CloseSpinnerAsync)
        // Verhindert permanenten Spinner-Verlust wenn UI-Thread blockiert ist
        private const int UI_CALL_TIMEOUT_MS = 10_000; // 10 Sekunden


        // Internal method for testing purposes only - resets all static state
        internal static void ResetStaticStateForTesting()
        {
            // Clear queue
            while (operationQueue.TryDequeue(out _))
            {
                // Clearing queue
            }

            // Release semaphore if it's held
            if (spinnerSemaphore.CurrentCount == 0)
            {
                try
                {
                    spinnerSemaphore.Release();
                }
                catch (SemaphoreFullException)
                {
                    // Already at max capacity, ignore
                }
            }

            // Reset all static variables
            Interlocked.Exchange(ref isProcessingQueue, 0);
            Interlocked.Exchange(ref queueSize, 0);
            Interlocked.Exchange(ref activeSpinnerOperations, 0);
            Interlocked.Exchange(ref suspensionDepth, 0);
            Interlocked.Exchange(ref nextOperationId, 0);
            Interlocked.Exchange(ref pendingSpinnerShowOpId, 0);
            Interlocked.Exchange(ref deferredShownForOpId, 0);
            Interlocked.Exchange(ref semaphoreOwnerToken, 0);
            lastSpinnerMessage = null;
            lastSpinnerImage = null;
        }

        /// <summary>
        /// Static reset method for e2e tests to ensure clean state between test methods.
        /// This is needed because the semaphore and queue are static and persist across instances.
        /// </summary>
        protected static void ResetForTesting()
        {
            // Clear pending queue items
            while (operationQueue.TryDequeue(out _)) { }
            Interlocked.Exchange(ref queueSize, 0);

            // Reset semaphore to initial state (1 permit)
            // We can't reset a SemaphoreSlim directly, but we can drain excess permits
            // CurrentCount should always be 0 or 1 for a semaphore initialized with 1
            // If it's higher (shouldn't happen), we'll drain extras

            // First, reset all counters
            Interlocked.Exchange(ref activeSpinnerOperations, 0);
            Interlocked.Exchange(ref isProcessingQueue, 0);
            Interlocked.Exchange(ref suspensionDepth, 0);
            Interlocked.Exchange(ref nextOperationId, 0);
            Interlocked.Exchange(ref pendingSpinnerShowOpId, 0);
            Interlocked.Exchange(ref deferredShownForOpId, 0);
            Interlocked.Exchange(ref semaphoreOwnerToken, 0);
            lastSpinnerMessage = null;
            lastSpinnerImage = null;

            // Now try to ensure semaphore has exactly 1 permit
            // This handles the edge case where someone acquired twice (shouldn't happen normally)
            while (spinnerSemaphore.CurrentCount < 1)
            {
                try
                {
                    spinnerSemaphore.Release();
                }
                catch (SemaphoreFullException)
                {
                    break; // Already at max
                }
            }
        }

        #endregion

        /// <summary>
        /// Autofac property/constructor injection marker; the service keeps no per-instance queue
        /// state, so creating several instances still shares one queue and one lock.
        /// </summary>
        [Inject]
        public SpinnerTaskService(ISpinnerUI spinnerUI, ILoggingService logger)
        {
            this.spinnerUI = spinnerUI;
            this.logger = logger;
        }

        public async Task ShowSpinnerAndRunTaskAsync(
            Func<CancellationToken, Task> userTask,
            int timeoutMs = 30000,  // Auto-unlock after 30 seconds
            string? message = null,
            bool showSpinner = true,
            Action<bool, Exception?>? onCompleted = null,
            string? spinnerImageResource = null,
            [System.Runtime.CompilerServices.CallerMemberName] string callerMethod = "")
        {
            // Check for recursion - if already in spinner context, run directly
            if (isInSpinnerContext.Value)
            {
                // Nesting is tracked through AsyncLocal, so only calls made from inside a running
                // user task on the same async flow take this path; a nested call that queued
                // instead would wait on the lock its own caller holds and never run.
                logger.Debug(this, " Nested spinner call detected - executing directly without additional spinner");

                // Just run the task directly - no timeout!
                // Let the operation complete naturally
                using var cts = timeoutMs > 0 ? new CancellationTokenSource(timeoutMs) : new CancellationTokenSource();
                try
                {
                    // Just await the task directly - no background task, no timeout
                    await userTask(cts.Token);
                    // A nested call reports isTimeout as false even if the token fired and the
                    // task threw OperationCanceledException; that exception arrives as the error
                    // argument instead.
                    onCompleted?.Invoke(false, null);
                }
                catch (Exception ex)
                {
                    logger.Error(this, " Nested task failed", ex);
                    onCompleted?.Invoke(false, ex);
                }
                return;
            }

            // Create operation descriptor
            var operation = new SpinnerOperation
            {
                UserTask = userTask,
                TimeoutMs = timeoutMs,
                Message = message,
                ShowSpinner = showSpinner,
                OnCompleted = onCompleted,
                SpinnerImageResource = spinnerImageResource,
                CallerMethod = callerMethod
            };

            // Try to acquire semaphore (non-blocking)
            if (await spinnerSemaphore.WaitAsync(0))
            {
                // Capture our ownership token to detect if ForceReleaseSemaphore was called
                // while we're holding the semaphore (prevents double-release)
                int myToken = Volatile.Read(ref semaphoreOwnerToken);

                // We got the lock, execute immediately
                try
                {
                    await ExecuteSpinnerTaskAsync(userTask, timeoutMs, message, showSpinner, onCompleted, spinnerImageResource, callerMethod);
                }
                finally
                {
                    // CRITICAL FIX: Only release semaphore if:
                    // 1. We still own it (token matches - ForceReleaseSemaphore hasn't been called)
                    // 2. Semaphore is currently held by us (CurrentCount == 0)
                    // The token check is THE key fix for the double-release race condition.
                    try
                    {
                        // Both checks are needed: the token catches a force-release, and
                        // CurrentCount == 0 catches a lock that is already free, whose Release
                        // would throw.
                        if (Volatile.Read(ref semaphoreOwnerToken) == myToken && spinnerSemaphore.CurrentCount == 0)
                        {
                            spinnerSemaphore.Release();
                        }
                        else
                        {
                            logger.Debug(this, "Semaphore was force-released while operation was running - skipping release");
                        }
                    }
                    catch (SemaphoreFullException ex)
                    {
                        logger.Debug(this, $"Semaphore double-release guard: {ex.Message}");
                    }

                    // Not awaited, so this caller returns as soon as its own job ends while queued
                    // jobs keep running on their own.
                    ProcessQueueAsync(); // Fire and forget - processes next queued operation
                }
            }
            else
            {
                // Lock is held - atomically check queue size and enqueue if under limit.
                // Interlocked.Increment guarantees atomicity even under high contention
                // (e.g. MassDelete + auto-save running concurrently).
                int itemQueueSize = Interlocked.Increment(ref queueSize);
                if (itemQueueSize > MAX_QUEUE_SIZE)
                {
                    Interlocked.Decrement(ref queueSize);
                    var ex = new InvalidOperationException($"Spinner queue overflow ({itemQueueSize})");
                    logger.Error(this, " Queue overflow - rejecting operation", ex);
                    // Rejected jobs are never run; the callback gets isTimeout false and the
                    // overflow exception.
                    onCompleted?.Invoke(false, ex);
                    return;
                }

                logger.Debug(this, $" Spinner already active, adding to queue. Queue size: {itemQueueSize}");
                // Enqueue comes after the count is bumped, so queueSize may briefly exceed the
                // real queue length but never falls below it.
                operationQueue.Enqueue(operation);

                // Start queue processing if not already running
                ProcessQueueAsync();
            }
        }

        private async Task ProcessQueueAsync()
        {
            // Ensure only one queue processor runs at a time
            if (Interlocked.CompareExchange(ref isProcessingQueue, 1, 0) != 0)
            {
                return; // Another processor is already running
            }

            try
            {
                while (operationQueue.TryDequeue(out var operation))
                {
                    // Decremented on dequeue, so a job waiting for the lock is no longer counted;
                    // HasPendingOperations sees it again once it becomes active.
                    Interlocked.Decrement(ref queueSize); // Thread-safe decrement
                    logger.Debug(this, $"[{operation.CallerMethod}] Processing queued operation. Remaining: {Volatile.Read(ref queueSize)}");

                    // Track if we've acquired the semaphore for this operation
                    bool semaphoreAcquired = false;
                    int myToken = 0;

                    try
                    {
                        // Wait for the previous operation to finish
                        await spinnerSemaphore.WaitAsync();
                        semaphoreAcquired = true;

                        // Capture ownership token after acquiring semaphore
                        myToken = Volatile.Read(ref semaphoreOwnerToken);

                        // Execute with the stored parameters
                        await ExecuteSpinnerTaskAsync(
                            operation.UserTask,
                            operation.TimeoutMs,
                            operation.Message,
                            operation.ShowSpinner,
                            operation.OnCompleted,
                            operation.SpinnerImageResource,
                            operation.CallerMethod ?? "Queued");
                    }
                    catch (Exception ex)
                    {
                        logger.Error(this, $"[{operation.CallerMethod}] Unexpected error processing operation", ex);
                        operation.OnCompleted?.Invoke(false, ex);
                    }
                    finally
                    {
                        // CRITICAL FIX: Clear references to prevent memory leak on 25k+ devices!
                        // This breaks the reference chain so GC can collect the UserTask,
                        // Message, SpinnerImageResource, and OnCompleted objects.
                        operation.Clear();

                        // Release semaphore ONLY if we acquired it and still own it
                        // (token match prevents double-release after ForceReleaseSemaphore)
                        if (semaphoreAcquired)
                        {
                            try
                            {
                                if (Volatile.Read(ref semaphoreOwnerToken) == myToken && spinnerSemaphore.CurrentCount == 0)
                                {
                                    spinnerSemaphore.Release();
                                }
                                else
                                {
                                    logger.Debug(this, $"[{operation.CallerMethod}] Semaphore force-released during queue processing - skipping release");
                                }
                            }
                            catch (SemaphoreFullException ex)
                            {
                                logger.Debug(this, $"[{operation.CallerMethod}] Semaphore double-release guard: {ex.Message}");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catch any unexpected exceptions in the queue processor itself
                // This ensures the flag is ALWAYS reset via finally block
                logger.Error(this, "ProcessQueueAsync crashed - will restart if needed", ex);
            }
            finally
            {
                // Reset flag
                Interlocked.Exchange(ref isProcessingQueue, 0);

                // Double-check: Restart processing if queue has items and processor stopped
                // This handles the race condition where items were added just as we exited the loop
                if (!operationQueue.IsEmpty)
                {
                    // Fire-and-forget restart
                    ProcessQueueAsync();
                }
            }
        }

        private async Task ExecuteSpinnerTaskAsync(Func<CancellationToken, Task> userTask, int timeoutMs, string? message, bool showSpinner, Action<bool, Exception?>? onCompleted, string? spinnerImageResource, string? callerMethod)
        {
            // Track that we have an active spinner operation
            Interlocked.Increment(ref activeSpinnerOperations);

            // Task.Run moves the job off the caller's context, so user work and UI waits do not
            // run on the calling (often UI) thread.
            await Task.Run(async () =>
            {
                using var cts = timeoutMs > 0 ? new CancellationTokenSource(timeoutMs) : new CancellationTokenSource();

                // Context to track operation state across async boundaries
                var context = new SpinnerExecutionContext();

                try
                {
                    // Store for potential restoration after dialog closes
                    lastSpinnerMessage = message;
                    lastSpinnerImage = spinnerImageResource;

                    // Show the spinner with the custom message and image
                    var wasSpinnerAlreadyActive = spinnerUI.IsSpinnerActive;
                    context.OperationId = await TryShowSpinnerAsync(showSpinner, message, spinnerImageResource);

                    // Determine if WE showed this spinner (immediate path, not deferred)
                    // Only immediate path (OperationId == 0) can set DidShowSpinner
                    context.DidShowSpinner = context.OperationId == 0 && showSpinner &&
                                            !wasSpinnerAlreadyActive && spinnerUI.IsSpinnerActive;

                    var (isTimeout, error) = await RunUserTaskWithTimeoutAsync(userTask, cts, timeoutMs);

                    context.IsTimeout = isTimeout;
                    context.Error = error;
                }
                catch (OperationCanceledException ex)
                {
                    // Reached when a task throws cancellation without timing out through the race
                    // below; it is reported as a timeout, not an error.
                    logger.Debug(this, $"Task abgebrochen. ({ex.Message})");
                    context.IsTimeout = true;
                }
                catch (Exception ex) when (ex is IExpectedBusinessException)
                {
                    logger.Debug(this, $"Task completed with expected exception: {ex.GetType().Name}");
                    context.Error = ex;
                }
                catch (Exception ex)
                {
                    logger.Error(this, $"Task failed", ex);
                    context.Error = ex;
                }
                finally
                {
                    // Cleanup runs on every path so the active counter, deferred ids and spinner
                    // are always settled and the callback always fires exactly once here.
                    await CleanupSpinnerOperationAsync(context, onCompleted);
                }
            });
        }

        /// <summary>
        /// Tries to show the spinner. If suspended for a dialog, registers a pending show operation
        /// so the spinner can be shown after the dialog closes (race condition fix).
        /// </summary>
        /// <returns>0 if spinner was shown immediately, or operation ID if deferred until suspension ends</returns>
        private async Task<long> TryShowSpinnerAsync(bool showSpinner, string? message, string? spinnerImageResource)
        {
            // Returns 0 when no spinner is wanted or one is already visible; the caller then
            // treats this job as not having shown it.
            if (!showSpinner || spinnerUI.IsSpinnerActive)
            {
                return 0;
            }

            if (Volatile.Read(ref suspensionDepth) == 0)
            {
                // Show immediately — no suspension active
                try
                {
                    using var showCts = new CancellationTokenSource(UI_CALL_TIMEOUT_MS);
                    // The UI call is bounded by 10 seconds so a blocked UI thread cannot stall the
                    // job; the job keeps running without a spinner.
                    await spinnerUI.ShowSpinnerAsync(message, spinnerImageResource).WaitAsync(showCts.Token);
                }
                catch (OperationCanceledException ex)
                {
                    logger.Error(this, $"ShowSpinnerAsync timed out after {UI_CALL_TIMEOUT_MS}ms - continuing without spinner", ex);
                    // Not awaited: the show may still finish late, so a close is requested in case
                    // it does, without waiting on the same blocked thread.
                    _ = spinnerUI.CloseSpinnerAsync();
                }
                return 0; // No deferred operation
            }

            // Suspension active (dialog open) — register pending show for later
            var operationId = Interlocked.Increment(ref nextOperationId);
            Interlocked.Exchange(ref pendingSpinnerShowOpId, operationId);
            logger.Debug(this, $"Spinner requested but suspended - registering opId {operationId} for deferred show");
            return operationId;
        }

        /// <summary>
        /// Runs the user task with timeout protection. If a timeout occurs, the task is abandoned
        /// in the background. Without this, tasks that ignore the CancellationToken would
        /// run until completion, blocking the semaphore for all queued operations.
        /// </summary>
        /// <returns>Tuple of (isTimeout, error) - one will be false/null</returns>
        private async Task<(bool IsTimeout, Exception? Error)> RunUserTaskWithTimeoutAsync(
            Func<CancellationToken, Task> userTask, CancellationTokenSource cts, int timeoutMs)
        {
            // Set the recursion flag for this context
            isInSpinnerContext.Value = true;

            try
            {
                // Start the work task
                var workTask = userTask(cts.Token);

                // Race work against configured timeout
                if (timeoutMs > 0)
                {
                    // Sharing cts means the delay is cancelled with the work; if the work finishes
                    // first, the delay task is simply left behind.
                    var delayTask = Task.Delay(timeoutMs, cts.Token);
                    var completedTask = await Task.WhenAny(workTask, delayTask);

                    // The IsCompleted check catches the case where both finish together, so a task
                    // that did complete is not reported as a timeout.
                    if (completedTask == delayTask && !workTask.IsCompleted)
                    {
                        // Timeout! Cancel token for cooperative tasks
                        logger.Debug(this, $"Timeout nach {timeoutMs} ms - releasing semaphore without waiting for task!");
                        cts.Cancel();

                        // CRITICAL: Do NOT await workTask! Observe it in background to prevent
                        // unobserved exception crashes. The task may continue running but we
                        // release the semaphore immediately.
                        _ = workTask.ContinueWith(t =>
                        {
                            if (t.IsFaulted)
                            {
                                logger.Debug(this, $"Abandoned task eventually failed: {t.Exception?.GetBaseException().Message}");
                            }
                            else if (t.IsCompletedSuccessfully)
                            {
                                logger.Debug(this, $"Abandoned task eventually completed successfully");
                            }
                        }, TaskScheduler.Default);

                        return (true, null);  // isTimeout=true, no error
                    }
                }

                // Wait for actual completion (task completed normally OR no timeout configured)
                await workTask;
                return (false, null);  // No timeout, no error
            }
            finally
            {
                // Reset the recursion flag
                isInSpinnerContext.Value = false;
            }
        }

        /// <summary>
        /// Cleans up after a spinner operation: checks operation ID race conditions,
        /// decrements active operations counter, closes spinner if needed, and invokes callback.
        /// </summary>
        private async Task CleanupSpinnerOperationAsync(SpinnerExecutionContext ctx, Action<bool, Exception?>? onCompleted)
        {
            // Check for operation ID race condition before decrementing
            bool didShowDeferredSpinner = ctx.OperationId != 0 &&
                                         Volatile.Read(ref deferredShownForOpId) == ctx.OperationId;

            // Clear operation ID tracking - this operation is ending
            if (ctx.OperationId != 0)
            {
                logger.Debug(this, $"Operation {ctx.OperationId} ending: didShowSpinner={ctx.DidShowSpinner}, deferredShown={didShowDeferredSpinner}, spinnerActive={spinnerUI.IsSpinnerActive}");
                // CompareExchange clears the ids only if they still belong to this job, so a newer
                // job's pending or shown id is left in place.
                Interlocked.CompareExchange(ref pendingSpinnerShowOpId, 0, ctx.OperationId);
                Interlocked.CompareExchange(ref deferredShownForOpId, 0, ctx.OperationId);
            }

            // Decrement the active operations counter with CAS loop (avoids TOCTOU race)
            int newValue, previousValue;
            do
            {
                previousValue = Volatile.Read(ref activeSpinnerOperations);
                // Clamped at 0: a decrement after a reset or force-release never drives the
                // counter negative.
                if (previousValue <= 0) { newValue = 0; break; }
                newValue = previousValue - 1;
            } while (Interlocked.CompareExchange(ref activeSpinnerOperations, newValue, previousValue) != previousValue);

            // The text is kept while a dialog is open so that a restore after the dialog still has
            // something to show.
            if (newValue == 0 && Volatile.Read(ref suspensionDepth) == 0)
            {
                lastSpinnerMessage = null;
                lastSpinnerImage = null;
            }

            // Close the spinner if we showed it and no other operations are active
            // OR if no operations are active but a spinner is visible (safety net)
            if (ShouldCloseSpinner(ctx.DidShowSpinner, didShowDeferredSpinner, newValue))
            {
                if (didShowDeferredSpinner)
                {
                    logger.Debug(this, $"Closing deferred spinner (opId {ctx.OperationId})");
                }

                // CRITICAL: Add delay before closing spinner to fix race condition where
                // spinner closes but GUI still processes ShowReportOverlay commands.
                await CloseSpinnerWithDelayAsync();
            }

            // isTimeout is true only when the time limit ran out or the task was cancelled; error
            // is null in that case unless set by a catch.
            onCompleted?.Invoke(ctx.IsTimeout, ctx.Error);
        }

        /// <summary>
        /// Determines whether the spinner should be closed based on whether it was shown,
        /// deferred show occurred, or as a safety net when no operations remain.
        /// </summary>
        private bool ShouldCloseSpinner(bool didShowSpinner, bool deferredWasShown, int remainingOps)
        {
            bool spinnerActive = spinnerUI.IsSpinnerActive;
            // didShowSpinner alone is not enough: if a dialog already closed the spinner, closing
            // it again is skipped.
            bool shouldClose = (didShowSpinner && spinnerActive) || deferredWasShown;

            // With no jobs left a visible spinner always closes, even one this job did not show.
            if (remainingOps == 0 && spinnerActive)
            {
                logger.Debug(this, "Safety-net: last operation closing active spinner");
                shouldClose = true;
            }

            return shouldClose;
        }

        /// <summary>
        /// Waits for GUI to process pending commands, then closes spinner.
        /// The GUI thread needs time to fully process pending ShowReportOverlay commands
        /// before we close the spinner, especially when processing 100+ devices.
        /// </summary>
        private async Task CloseSpinnerWithDelayAsync()
        {
            await Task.Delay(150);

            try
            {
                using var closeCts = new CancellationTokenSource(UI_CALL_TIMEOUT_MS);
                await spinnerUI.CloseSpinnerAsync().WaitAsync(closeCts.Token);
            }
            catch (OperationCanceledException ex)
            {
                logger.Error(this, $"CloseSpinnerAsync timed out after {UI_CALL_TIMEOUT_MS}ms - spinner may remain visible", ex);
            }
            catch (Exception ex)
            {
                logger.Error(this, $"CloseSpinnerAsync failed", ex);
            }
        }

        public void UpdateSpinnerMessage(string newMessage)
        {
            // Kept so that a spinner restored after a dialog shows the latest message rather than
            // the first one.
            lastSpinnerMessage = newMessage;  // Update for restoration logic
            spinnerUI.UpdateSpinnerMessage(newMessage);
        }

        public async ValueTask<IAsyncDisposable> SuspendSpinnerAsync()
        {
            // Atomically increment suspension depth (thread-safe for nested calls)
            int previousDepth = Interlocked.Increment(ref suspensionDepth);

            // Only act on TRANSITION from "no suspension" to "suspended"
            // Don't double-stop if already suspended
            bool wasSpinnerActive = false;
            if (previousDepth == 1)
            {
                // Check if spinner is actually active before trying to close it
                wasSpinnerActive = spinnerUI.IsSpinnerActive;

                if (wasSpinnerActive)
                {
                    try
                    {
                        logger.Debug(this, "Suspending spinner for dialog");
                        using var closeCts = new CancellationTokenSource(UI_CALL_TIMEOUT_MS);
                        await spinnerUI.CloseSpinnerAsync().WaitAsync(closeCts.Token);
                    }
                    catch (OperationCanceledException ex)
                    {
                        logger.Error(this, $"CloseSpinnerAsync timed out during suspend after {UI_CALL_TIMEOUT_MS}ms", ex);
                    }
                    catch (Exception ex)
                    {
                        logger.Error(this, "Failed to close spinner during suspend (spinner might have closed concurrently)", ex);
                    }
                }
                else
                {
                    logger.Debug(this, "Suspend requested but no spinner active");
                }
            }
            else
            {
                logger.Debug(this, $"Nested suspension (depth: {previousDepth})");
            }

            // The returned handle must be disposed exactly once per suspend; disposing decrements
            // the depth, and a handle that is never disposed leaves the spinner suppressed.
            return new SpinnerSuspension(this, logger, wasSpinnerActive);
        }

        private class SpinnerExecutionContext
        {
            public long OperationId { get; set; }

            public bool DidShowSpinner { get; set; }

            public bool IsTimeout { get; set; }

            public Exception? Error { get; set; }
        }

        private sealed class SpinnerSuspension : IAsyncDisposable
        {
            private readonly SpinnerTaskService service;
            private readonly ILoggingService logger;
            private readonly bool wasSpinnerActive;
            private int disposed;

            public SpinnerSuspension(SpinnerTaskService service, ILoggingService logger, bool wasSpinnerActive)
            {
                this.service = service;
                this.logger = logger;
                this.wasSpinnerActive = wasSpinnerActive;
            }

            public async ValueTask DisposeAsync()
            {
                // Repeated DisposeAsync calls are ignored, so the depth is decremented only once
                // per handle.
                if (Interlocked.Exchange(ref disposed, 1) == 0)
                {
                    try
                    {
                        await service.RestoreSpinnerAsync(wasSpinnerActive);
                    }
                    catch (Exception ex)
                    {
                        logger.Error(this, "Error during spinner suspension disposal", ex);
                    }
                }
            }
        }

        private class SpinnerOperation
        {
            public Func<CancellationToken, Task>? UserTask { get; set; }

            /// <summary>
            /// TimeoutMs and ShowSpinner are init-only value types; Clear leaves them, and
            /// CallerMethod, alone so logging after Clear still works.
            /// </summary>
            public int TimeoutMs { get; init; }

            public string? Message { get; set; }

            public bool ShowSpinner { get; init; }

            public Action<bool, Exception?>? OnCompleted { get; set; }

            public string? SpinnerImageResource { get; set; }

            public string? CallerMethod { get; set; }

            // Breaks references so the delegates and strings can be collected
            public void Clear()
            {
                UserTask = null;
                OnCompleted = null;
                Message = null;
                SpinnerImageResource = null;
            }
        }

        public bool IsSpinnerActive()
        {
            return spinnerUI.IsSpinnerActive;
        }

        public bool HasPendingOperations()
        {
            // Queued and running jobs both count; a job between dequeue and acquiring the lock is
            // in neither.
            return Volatile.Read(ref queueSize) > 0 || Volatile.Read(ref activeSpinnerOperations) > 0;
        }

        /// <summary>
        /// Force releases the semaphore. Only call as last resort when operations are stuck.
        /// WARNING: This can cause undefined behavior if an operation is still actively using the semaphore.
        /// </summary>
        public void ForceReleaseSemaphore()
        {
            if (spinnerSemaphore.CurrentCount == 0)
            {
                logger.Debug(this, "Forcing semaphore release due to hard timeout");
                try
                {
                    // CRITICAL: Increment ownership token BEFORE releasing the semaphore!
                    // This ensures that when the semaphore is re-acquired by a new operation,
                    // any stale finally blocks from the old operation will see the changed token
                    // and skip their release call.
                    Interlocked.Increment(ref semaphoreOwnerToken);
                    spinnerSemaphore.Release();

                    // Clean up stale spinner context that might be causing issues
                    // This handles cases where an operation crashed without proper cleanup
                    Interlocked.Exchange(ref pendingSpinnerShowOpId, 0);
                    Interlocked.Exchange(ref deferredShownForOpId, 0);
                    lastSpinnerMessage = null;
                    lastSpinnerImage = null;
                }
                catch (SemaphoreFullException ex)
                {
                    logger.Debug(this, $"Semaphore already released: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Reset static state to free memory - call when spinner service is closed.
        /// This is a GC Best Practice fix to prevent memory leaks on long-running devices.
        /// </summary>
        public void TrimMemory()
        {
            // Static clean-up to free memory - e2e 25k+ devices!
            int currentQueueSize = Volatile.Read(ref queueSize);
            int currentActiveOps = Volatile.Read(ref activeSpinnerOperations);

            logger.Debug(this, $"TrimMemory called - Queue: {currentQueueSize}, Active: {currentActiveOps}");

            // Allow clearing lastSpinnerMessage/lastSpinnerImage ONLY if no active operations
            // (otherwise concurrent operation messages might get wiped)
            if (currentActiveOps == 0)
            {
                lastSpinnerMessage = null;
                lastSpinnerImage = null;
            }

            // Reset operation-id tracking if truly idle (no operations queued or active)
            if (currentActiveOps == 0 && currentQueueSize == 0)
            {
                Interlocked.Exchange(ref nextOperationId, 0);
                Interlocked.Exchange(ref pendingSpinnerShowOpId, 0);
                Interlocked.Exchange(ref deferredShownForOpId, 0);
            }
        }

        private async Task RestoreSpinnerAsync(bool wasSpinnerActiveWhenSuspended)
        {
            // Atomically decrement suspension depth (thread-safe)
            int currentDepth = Interlocked.Decrement(ref suspensionDepth);

            // Only restore if this is the LAST dialog closing
            // Still nested if depth > 0
            if (currentDepth > 0)
            {
                logger.Debug(this, $"Nested suspension ending (depth now: {currentDepth})");
                return;
            }

            // Safety check: If decrement went wrong (shouldn't happen with proper usage)
            if (currentDepth < 0)
            {
                logger.Error(this, "Suspension depth negative", new InvalidOperationException("Programming error!"));
                Interlocked.Exchange(ref suspensionDepth, 0);
                return;
            }

            await HandleSuspensionEndAsync(wasSpinnerActiveWhenSuspended);
        }

        /// <summary>
        /// Handles the end of a spinner suspension: shows deferred spinner if needed,
        /// or restores spinner that was active before suspension.
        /// </summary>
        private async Task HandleSuspensionEndAsync(bool wasSpinnerActiveWhenSuspended)
        {
            // If operations are still active, show spinner now
            bool hasActiveOps = Volatile.Read(ref activeSpinnerOperations) > 0;
            long pendingOpId = Volatile.Read(ref pendingSpinnerShowOpId);

            // Early return: no spinner needed
            if (!hasActiveOps || spinnerUI.IsSpinnerActive)
            {
                if (pendingOpId != 0)
                {
                    logger.Debug(this, $"Deferred spinner (opId {pendingOpId}) no longer needed");
                }
                return;
            }

            try
            {
                // Previously visible spinner takes priority over a deferred request; both use the
                // last stored message and image.
                if (wasSpinnerActiveWhenSuspended)
                {
                    // Was active before dialog - restore it
                    await RestorePreviouslyActiveSpinnerAsync();
                    return;
                }

                if (pendingOpId != 0)
                {
                    // There's a pending operation - show spinner for it
                    await ShowDeferredSpinnerAsync(pendingOpId);
                    return;
                }

                // Spinner was closed before suspension (e.g., quit) but operations are active
                logger.Debug(this, $"Restoring spinner for active operations (spinner was closed before suspension)");
                // Covers jobs whose spinner was closed before the dialog opened, so they still get
                // one afterwards.
                await RestorePreviouslyActiveSpinnerAsync();
            }
            catch (OperationCanceledException ex)
            {
                logger.Error(this, $"ShowSpinnerAsync timed out during restore after {UI_CALL_TIMEOUT_MS}ms", ex);
                // The show timed out; a close is requested without waiting, in case the show still
                // completes later.
                _ = spinnerUI.CloseSpinnerAsync();
            }
            catch (Exception ex)
            {
                // Timeout or UI thread issue during restore - continue without restoring spinner
                // The operations will complete, just without visible spinner feedback
                logger.Error(this, "Failed to show/restore spinner after dialog - continuing anyway", ex);
            }
        }

        /// <summary>
        /// Restores a spinner that was active before dialog opened.
        /// Only shows if operations are still active, and closes if they finish during restore.
        /// </summary>
        private async Task RestorePreviouslyActiveSpinnerAsync()
        {
            // Final check: don't restore if all operations finished while dialog was open
            if (Volatile.Read(ref activeSpinnerOperations) <= 0)
            {
                logger.Debug(this, "Not restoring spinner - operations finished during dialog");
                return;
            }

            logger.Debug(this, $"Restoring spinner after dialog (activeOps={Volatile.Read(ref activeSpinnerOperations)})");

            using var showCts = new CancellationTokenSource(UI_CALL_TIMEOUT_MS);
            await spinnerUI.ShowSpinnerAsync(lastSpinnerMessage, lastSpinnerImage).WaitAsync(showCts.Token);

            // Small grace period to let operations complete
            await Task.Delay(100);

            // If operations finished during grace period, close spinner again
            if (Volatile.Read(ref activeSpinnerOperations) <= 0 && spinnerUI.IsSpinnerActive)
            {
                logger.Debug(this, "Closing restored spinner - no operations left after restore");
                using var closeCts = new CancellationTokenSource(UI_CALL_TIMEOUT_MS);
                await spinnerUI.CloseSpinnerAsync().WaitAsync(closeCts.Token);
            }
        }

        /// <summary>
        /// Shows a spinner that was deferred because an operation started during suspension.
        /// Sets deferredShownForOpId to prevent double-CloseSpinner when operation ends.
        /// </summary>
        private async Task ShowDeferredSpinnerAsync(long pendingOpId)
        {
            if (Volatile.Read(ref activeSpinnerOperations) <= 0)
            {
                return; // No active operations
            }

            logger.Debug(this, $"Showing deferred spinner for opId {pendingOpId}");
            // Set before showing so that, if the job ends during the show, cleanup still closes
            // the spinner.
            Interlocked.Exchange(ref deferredShownForOpId, pendingOpId);

            using var showCts = new CancellationTokenSource(UI_CALL_TIMEOUT_MS);
            await spinnerUI.ShowSpinnerAsync(lastSpinnerMessage, lastSpinnerImage).WaitAsync(showCts.Token);
        }
    }
}
