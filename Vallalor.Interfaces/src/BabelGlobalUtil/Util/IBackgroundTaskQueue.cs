using System.Threading;
using System.Threading.Tasks;

namespace BabelGlobalUtil.Util
{
    /// <summary>
    /// Background task queue service for processing background tasks sequentially.
    /// </summary>
    public interface IBackgroundTaskQueue
    {
        /// <summary>
        /// Enqueues a work item that receives a CancellationToken.
        /// </summary>
        void QueueBackgroundWorkItem(System.Func<CancellationToken, Task> workItem);
        /// <summary>
        /// Work items receive a CancellationToken, so long-running items should check it in order
        /// to stop.
        /// </summary>
        Task<bool> DequeueAndRunAsync(CancellationToken token);
    }
}
