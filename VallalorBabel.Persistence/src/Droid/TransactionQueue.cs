using System.Collections;
using System.Threading;

namespace Vallalor.Babel.Droid {
	/// <summary>
	/// This class is wrapping a queue and should store all transactions for the AsyncDataProcessor queue. It is a singleton class allowing global access.
	/// </summary>
	internal class TransactionQueue {
		public static ManualResetEvent DataInQueue {
			get { return TransactionQueue.instance.dataInQueue; }
		}

		/// <summary>
		/// Add new AsyncTransaction to queue.
		/// </summary>
		/// <param name="t">new AsyncTransaction</param>
		public static void Enqueue(AsyncTransaction t) {
			lock (TransactionQueue.instance.queue.SyncRoot) {
				TransactionQueue.instance.queue.Enqueue(t);
				TransactionQueue.DataInQueue.Set();
			}
		}

		/// <summary>
		/// Take next AsyncTransaction from queue and return. Remove it from queue.
		/// </summary>
		/// <returns>next AsyncTransaction if in queue. null if queue is empty.</returns>
		public static AsyncTransaction Dequeue() {
			lock (TransactionQueue.instance.queue.SyncRoot) {
				if (TransactionQueue.instance.queue.Count > 0) {
					AsyncTransaction s = TransactionQueue.instance.queue.Dequeue() as AsyncTransaction;
					AsyncDataProcessor.Idle?.Reset();
					return s;
				}
				DataInQueue.Reset();
				return default(AsyncTransaction);
			}
		}
		private static TransactionQueue instance = new TransactionQueue();

		/// <summary>
		/// Queue with AsynTransactions.
		/// </summary>
		private Queue queue = new Queue();

		private TransactionQueue() {
			dataInQueue = new ManualResetEvent(false);
		}

		private ManualResetEvent dataInQueue;
	}
}
