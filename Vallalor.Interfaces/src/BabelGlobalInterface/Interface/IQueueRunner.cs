using BabelGlobalUtil.Util;

namespace BabelGlobalInterface.Interface
{
    /// <summary>
    /// Queue-runner abstraction over the background task queue.
    /// </summary>
    public interface IQueueRunner
    {
        /// <summary>
        /// The queue is passed on every call rather than held by this contract.
        /// </summary>
        void EnsureRunning(IBackgroundTaskQueue queue);
    }
}
