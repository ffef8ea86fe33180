/*
 * Process-wide, lock-guarded FIFO of log message strings, backed by a private singleton. A
 * ManualResetEvent is set by every Enqueue and reset when Dequeue takes the last message or finds
 * the queue empty, so a consumer can wait on MessageInQueue and then drain the queue. Example:
 * after two Enqueue calls, the first Dequeue leaves the event set, the second resets it, and a
 * third returns null.
 */
using System.Collections;
using System.Threading;

namespace Vallalor.Babel.Utility.Logger
{
    internal class MessageQueue
    {
        private static MessageQueue instance = new MessageQueue();

        private MessageQueue()
        {
            messageInQueue = new ManualResetEvent(false);
        }

        public static ManualResetEvent MessageInQueue
        {
            get
            {
                return instance.messageInQueue;
            }
        }

        private ManualResetEvent messageInQueue;
        private Queue queue = new Queue();

        /// <summary>
        /// Any exception while adding or signalling is swallowed, and the message is then lost
        /// without notice.
        /// </summary>
        public static void Enqueue(string message)
        {
            lock (instance.queue.SyncRoot)
            {
                try
                {
                    instance.queue.Enqueue(message);
                    MessageInQueue.Set();
                }
                catch
                {
                }
            }
        }

        public static string? Dequeue()
        {
            lock (instance.queue.SyncRoot)
            {
                switch (instance.queue.Count)
                {
                    case 0:
                        MessageInQueue.Reset();
                        return null;
                    // The reset happens under the same lock as Enqueue, so a message added right
                    // after this still sets the event again.
                    case 1:
                        MessageInQueue.Reset();
                        return instance.queue.Dequeue() as string;
                    default:
                        return instance.queue.Dequeue() as string;
                }
            }
        }

        public static bool ContainsMessage
        {
            get
            {
                lock (instance.queue.SyncRoot)
                {
                    return instance.queue.Count > 0;
                }
            }
        }
    }
}
