namespace Vallalor.Babel.Dialog.Policy
{
    /// <summary>
    /// Awaits a worker task with a hard timeout.
    /// </summary>
    public interface IHardTimeoutAwaiter
    {
        /// <summary>
        /// Awaits the worker; on timeout invokes the timeout callback, on failure the error callback.
        /// </summary>
        Task AwaitAsync(Task worker, int timeoutMs, Action onTimeout, Action<Exception> onError);
    }
}
