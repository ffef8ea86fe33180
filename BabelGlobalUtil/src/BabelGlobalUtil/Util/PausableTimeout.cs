using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using BabelGlobalInterface.Interface;

namespace BabelGlobalUtil.Util
{
    /// <summary>
    /// Provides a per-dialog timeout that pauses when app goes to background.
    /// Only counts time when app is in foreground.
    /// </summary>
    public sealed class PausableTimeout : IDisposable
    {
        private readonly IAppLifecycleService lifecycle;
        private readonly object @lock = new();
        private readonly Stopwatch foregroundStopwatch = new();
        /// <summary>
        /// Runs continuations asynchronously so the waiter never resumes inside a timer callback or
        /// lifecycle handler while the lock is held.
        /// </summary>
        private readonly TaskCompletionSource<bool> timeoutTcs = new(TaskCreationOptions.RunContinuationsAsynchronously);
        private int timeoutMs;
        private bool isPaused;
        private bool isDisposed;
        private Timer? checkTimer;

        /// <summary>
        /// Subscribes with instance methods, which satisfies the lifecycle service's rule that
        /// handlers need a target.
        /// </summary>
        public PausableTimeout(IAppLifecycleService lifecycle)
        {
            this.lifecycle = lifecycle;
            // Starts paused if created in background, so background time before the first
            // foreground is never counted.
            this.isPaused = !lifecycle.IsInForeground;

            // Subscribe to lifecycle events
            this.lifecycle.AppBackgrounded += OnAppBackgrounded;
            this.lifecycle.AppForegrounded += OnAppForegrounded;

            // Start counting if we are in foreground
            if (!this.isPaused)
            {
                this.foregroundStopwatch.Start();
            }
        }

        /// <summary>
        /// Waits for the specified timeout, but only counts foreground time.
        /// Returns true if timeout expired, false if cancelled or disposed.
        /// </summary>
        public async Task<bool> WaitAsync(int timeoutMs, CancellationToken cancellationToken = default)
        {
            // A zero or negative timeout is reached on the first check.
            this.timeoutMs = timeoutMs;

            // Register cancellation
            using var cancellationRegistration = cancellationToken.Register(() =>
            {
                this.timeoutTcs.TrySetResult(false);
            });

            // Start a timer to check the timeout
            this.checkTimer = new Timer(CheckTimeout, null, 0, 250); // Check every 250ms

            try
            {
                // The completion source finishes only once, so a second wait on the same instance
                // returns the first result immediately.
                return await this.timeoutTcs.Task.ConfigureAwait(false);
            }
            finally
            {
                this.checkTimer?.Dispose();
                this.checkTimer = null;
            }
        }

        private void CheckTimeout(object? state)
        {
            lock (@lock)
            {
                if (this.isDisposed)
                {
                    return;
                }

                // Compares foreground time only; background periods are left out because the
                // stopwatch is stopped then.
                if (this.foregroundStopwatch.ElapsedMilliseconds >= timeoutMs)
                {
                    this.timeoutTcs.TrySetResult(true);
                }
            }
        }

        private void OnAppBackgrounded(object? sender, EventArgs e)
        {
            lock (@lock)
            {
                if (this.isDisposed || this.isPaused)
                {
                    return;
                }

                // The isPaused guard keeps repeated events from stopping or restarting the
                // stopwatch twice.
                this.isPaused = true;
                this.foregroundStopwatch.Stop();
            }
        }

        private void OnAppForegrounded(object? sender, EventArgs e)
        {
            lock (@lock)
            {
                if (this.isDisposed || !this.isPaused)
                {
                    return;
                }

                this.isPaused = false;
                this.foregroundStopwatch.Start();
            }
        }

        /// <summary>
        /// Gets the total time the app has been in foreground since this timeout was created.
        /// </summary>
        public long ElapsedForegroundMs
        {
            get
            {
                lock (@lock)
                {
                    return this.foregroundStopwatch.ElapsedMilliseconds;
                }
            }
        }

        /// <summary>
        /// Gets whether the timeout is currently paused due to app being in background.
        /// </summary>
        public bool IsPaused
        {
            get
            {
                lock (@lock)
                {
                    return this.isPaused;
                }
            }
        }

        public void Dispose()
        {
            lock (@lock)
            {
                if (this.isDisposed)
                {
                    return;
                }

                // After disposal the lifecycle handlers and timer checks return early, so late
                // callbacks do nothing.
                this.isDisposed = true;
                this.foregroundStopwatch.Stop();
                this.checkTimer?.Dispose();
                this.checkTimer = null;

                // Unsubscribe from lifecycle events
                this.lifecycle.AppBackgrounded -= OnAppBackgrounded;
                this.lifecycle.AppForegrounded -= OnAppForegrounded;

                // Cancel any pending operations
                this.timeoutTcs.TrySetResult(false);
            }
        }
    }
}
