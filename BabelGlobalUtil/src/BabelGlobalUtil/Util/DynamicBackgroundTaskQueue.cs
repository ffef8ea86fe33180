using System.Threading.Channels;
using BabelGlobalInterface.Interface;
using Vallalor.Babel;
using Vallalor.Babel.Util;

namespace BabelGlobalUtil.Util
{
    /// <summary>
    /// A dynamic‐size background queue that never blocks on enqueue (as long as capacity isn’t exceeded).
    /// Uses a listener‐started pattern instead of an always‐on loop:
    /// - You call QueueBackgroundWorkItem(...).
    /// - That writes into the channel and then calls runner.EnsureRunning(this).
    /// - The QueueRunner spins up (at most) one listener per queue, which calls DequeueAndRunAsync(...) until the channel is empty.
    /// </summary>
    public sealed class DynamicBackgroundTaskQueue : IBackgroundTaskQueue
    {
        private readonly Channel<Func<CancellationToken, Task>> channel;
        private readonly IQueueRunner runner;
        private readonly ILoggingService log;

        /// <param name="runner">Singleton runner that knows how to start/stop listeners keyed by queue instance.</param>
        /// <param name="log">Your logging abstraction (so we don’t rely on Android.Util.Log in unit tests).</param>
        /// <param name="capacity">Hard upper‐bound on how many items can pile up before writes start to fail.</param>
        [Inject]
        public DynamicBackgroundTaskQueue(IQueueRunner runner, ILoggingService log, int capacity = 100)
        {
            // Null runner or log is rejected up front, before the channel is built.
            this.runner = runner ?? throw new ArgumentNullException(nameof(runner));
            this.log = log ?? throw new ArgumentNullException(nameof(log));

            // Zero or negative capacity would make a channel that can never accept work.
            if (capacity <= 0)
                throw new ArgumentOutOfRangeException(nameof(capacity), "capacity must be > 0");

            // Bounded so a stalled listener cannot let work pile up without limit; with capacity
            // 100, item 101 fails until one is read.
            channel = Channel.CreateBounded<Func<CancellationToken, Task>>(
                new BoundedChannelOptions(capacity)
                {
                    // Full channel: TryWrite returns false instead of dropping items.
                    FullMode = BoundedChannelFullMode.Wait,

                    // Exactly one listener will drain the queue.
                    SingleReader = true,

                    // Any thread may enqueue simultaneously.
                    SingleWriter = false
                }
            );
        }

        /// <inheritdoc/>
        public void QueueBackgroundWorkItem(Func<CancellationToken, Task> workItem)
        {
            // A null item would fail only later on the listener, so it is rejected here.
            if (workItem == null)
                throw new ArgumentNullException(nameof(workItem));

            // 1) Attempt a non‐blocking TryWrite.
            //
            //    If the channel is under its capacity, this will succeed immediately and return true.
            //    If the channel is at capacity, TryWrite returns false and we throw here.
            if (!channel.Writer.TryWrite(workItem))
                throw new InvalidOperationException("Queue is full.");

            // 2) Wake up a listener (if there isn’t one already running for this queue instance).
            runner.EnsureRunning(this);
        }

        /// <summary>
        /// Called by the queue runner's listener.
        /// Attempts to read one work item from the channel via TryRead; if successful, executes it.
        /// Returns true if we just ran one item; false if the channel was empty (so the listener can exit cleanly).
        /// </summary>
        public async Task<bool> DequeueAndRunAsync(CancellationToken ct)
        {
            // TryRead is a fully synchronous “peek/pop” from the channel’s buffer.
            // If there’s nothing in the channel, we get `false` immediately and return—no Task.Delay.
            if (!channel.Reader.TryRead(out var workItem))
            {
                return false;
            }

            // We did get a work item—run it. If it throws, just log and swallow it.
            try
            {
                // The listener's token is passed on so each item can stop on shutdown.
                await workItem(ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Swallowing failures keeps one bad item from ending the listener and stranding
                // later items.
                log.Error(this, "DynamicBackgroundTaskQueue item threw:", ex);
            }

            // Tell QueueRunner “Yes, I did something, so loop again.”
            return true;
        }




    }
}
