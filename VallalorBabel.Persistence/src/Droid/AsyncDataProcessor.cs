namespace Vallalor.Babel.Droid {
	
	/// <summary>
	/// Processes the items of the transaction in the queue asynchronously.
	/// </summary>
	public class AsyncDataProcessor {
		public static bool SpeedUp {
			set {
				if(instance != null)
					instance.speedUp = value;
			}
		}

		internal static ManualResetEvent Idle {
			get { return instance?.idleEvent; }
		}

		/// <exception cref="ArgumentNullException">db is null or loggingService is null</exception>
		internal static void Start(Database db, ILoggingService loggingService) {
			if (db == null) {
				throw new ArgumentNullException("db");
			}
			if (loggingService == null) {
				throw new ArgumentNullException("loggingService");
			}
			lock (syncRoot) {
				if (instance == null) {
					instance = new AsyncDataProcessor(db, loggingService);
				}
			}
		}

		internal static void Shutdown() {
			AsyncDataProcessor processor;

			lock (syncRoot) {
				processor = instance;
				if (processor == null)
					return;
				if (processor.active) {
					processor.active = false;
					processor.speedUp = true; // if processing something set speedUp to true so it will finish as soon as possible
					processor.idleEvent.Reset(); // it will be set to signal if the queue is empty and all transactions are processed
					TransactionQueue.DataInQueue.Set(); // terminate potential waiting situation
				}
			}
			processor.workerThread.Join(TimeSpan.FromSeconds(30));

			lock (syncRoot) {
				instance = null;
			}
		}

		internal static bool IsActive {
			get { return AsyncDataProcessor.instance != null; }
		}

		private AsyncDataProcessor(Database db, ILoggingService loggingService) {
			this.log = loggingService;
			this.db = db;
			this.active = true;
			idleEvent = new ManualResetEvent(true);
			workerThread = new Thread(Run) { Priority = ThreadPriority.Lowest, IsBackground = true };
			workerThread.Start();
		}


		/// <summary>
		/// Loop through queue and processing all element as transactions.
		/// </summary>
		private void Run() {
			while (active) { // Repeat as long as active
				TransactionQueue.DataInQueue.WaitOne();

				AsyncTransaction transaction;
				while ((transaction = TransactionQueue.Dequeue()) != null) {
					ProcessTransaction(transaction);
				}

				if (active)
					idleEvent.Set();
			}
			// process/finish remains items in queue since avtive == false
			AsyncTransaction ta;
			while ((ta = TransactionQueue.Dequeue()) != null) {
				ProcessTransaction(ta);
			}
			idleEvent.Set();
		}

		/// <summary>
		/// Performs the statements of the given transaction or a database backup
		/// </summary>
		/// <param name="transaction">transaction to process</param>
		private void ProcessTransaction(AsyncTransaction transaction) {

			if (transaction == null) {
				return;
			}

			workerThread.Priority = speedUp ? ThreadPriority.Normal : ThreadPriority.Lowest;
			log.Debug(this, $"AsyncDataProcessor: start transaction {transaction.GetHashCode()}. Items to proceeded {transaction?.Items?.Count}");

			if (!transaction.IsBackupRequest)
			{
				foreach (var item in transaction.Items)
				{
					db.PerformAsyncCommand(item);
				}
			}
			else
			{
				db.BackupDB();
			}
			log.Debug(this, $"AsyncDataProcessor: commit transaction {transaction.GetHashCode()} and items proceeded: {transaction?.Items?.Count}");

		}
		// Holds the sync root object used to synchronize the start and shutdown processes of an instance of the manager.
		private static readonly object syncRoot = new object();

		/// <summary>
		/// Holds the singleton instance reference.
		/// </summary>
		private static AsyncDataProcessor instance;

		private readonly ILoggingService log;

		/// <summary>
		/// Handle for worker thread.
		/// </summary>
		private Thread workerThread;

		/// <summary>
		/// To interact with DB in a different thread, e.g. procces TransactionItems in the TransactionsQueue.
		/// </summary>
		private readonly Database db;

		/// <summary>
		/// Indicates if the current processor is active if not it shutdowns.
		/// </summary>
		private bool active;

		/// <summary>
		/// Indicates that processing should finish as soon as possible
		/// </summary>
		private bool speedUp;

		/// <summary>
		/// Event is in signaled state when no element is currently processed and the queue is empty. Otherwise, it's in reset state.
		/// </summary>
		private readonly ManualResetEvent idleEvent;
	}
}
