namespace Vallalor.Babel.Dialog.Policy
{
    /// <summary>
    /// Awaits a worker task with a hard timeout. If the timeout elapses first,
    /// invokes <paramref name="onTimeout"/> and observes the eventual faults of the worker.
    /// Otherwise, rethrows/propagates the worker's exception via <paramref name="onError"/>.
    /// </summary>
    public sealed class HardTimeoutAwaiter : IHardTimeoutAwaiter
    {
    /// <inheritdoc/>
    public async Task AwaitAsync(Task worker, int timeoutMs, Action onTimeout, Action<Exception> onError)
    {
        var timeoutTask = Task.Delay(timeoutMs);
        var finished = await Task.WhenAny(worker, timeoutTask).ConfigureAwait(false);
        // On timeout the worker is not cancelled here. It keeps running, and this method returns
        // normally.
        if (finished == timeoutTask)
        {
            // Timeout path — stop awaiting, keep watching for eventual faults (observed).
            onTimeout();

            // Runs only if the worker later faults. A late success or a cancellation is ignored.
            // onError may then run on whichever thread completes the worker.
            worker.ContinueWith(t =>
            {
                // Reading Exception marks it observed, so it is not reported as an unobserved task
                // exception.
                _ = t.Exception; // observe
                if (t.Exception != null)
                    onError(t.Exception.GetBaseException());
            },
            TaskContinuationOptions.NotOnRanToCompletion |
            TaskContinuationOptions.NotOnCanceled |
            TaskContinuationOptions.ExecuteSynchronously);

            // IMPORTANT: return (do NOT throw). The caller sees completion.
            return;
        }

        // Worker finished first — propagate as before (await rethrows if faulted).
        try
        {
            await worker.ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // When the worker finishes first, onError gets the rethrown exception and the caller
            // still receives it.
            onError(ex);
            throw;
        }
    }
    }
}
