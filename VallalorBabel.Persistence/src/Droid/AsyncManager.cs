namespace Vallalor.Babel.Droid {
	
	/// <summary>
	/// This class manages all asynchronous transactions which are supposed to hit the database at some point in time
	/// </summary>
	internal class AsyncManager {
		private readonly ILoggingService log;

		private AsyncTransaction transaction;

		private readonly object transactionLock = new object();

		public AsyncManager(Database db, ILoggingService loggingService) {
			this.log = loggingService;
			AsyncDataProcessor.Start(db, loggingService); // store instance
		}

		/// <summary>
		/// Wenn eine Transaktion läuft sollen neue Einfüge-/Update-Anweisungen hinzugefügt werden können, ansonsten nimmt man die Transaktion als "begonnen" an und verklemmt die Tasks hier.
		/// </summary>
		public bool TransactionIsRunning {
			get {
				return transaction != null;
			}
		}

		/// <summary>
		/// Startet eine neue Transaktion; eine noch laufende wird verworfen.
		/// </summary>
		public void StartTransaction() {
			lock (transactionLock) {
				if (transaction != null) {
					log.Debug(this, $"Async: StartTransaction called, but transaction {transaction.GetHashCode()} Still running – will be discarded.");
				}

				transaction = new AsyncTransaction();

				if (transaction == null)
				{
					log.Error(this, "StartTransaction", new InvalidOperationException("Failed to create AsyncTransaction"));
					throw new InvalidOperationException("Failed to create AsyncTransaction");
				}
				log.Debug(this, $"Async: StartTransaction: TxId={transaction.GetHashCode()}");
			}
		}

		/// <summary>
		/// Transaction verarbeiten
		/// </summary>
		public void CommitTransaction() {
			lock (transactionLock) {
				if (transaction == null) {
					log.Debug(this, "Async: CommitTransaction without an active transaction – is ignored.");
					return;
				}

				log.Debug(this, $"Async: CommitTransaction: TxId={transaction.GetHashCode()}");
                if (AsyncDataProcessor.Idle is not null)
                {
	                AsyncDataProcessor.Idle.Reset();
                }

				TransactionQueue.Enqueue(transaction);
				transaction = null;
			}

		}

		/// <summary>
		/// Aktuelle Transaktion verwerfen
		/// </summary>
		public void RollbackTransaction() {
			lock (transactionLock) {
				if (transaction == null) {
					log.Debug(this, "Async: Rollback transaction without an active transaction – is ignored.");
					return;
				}

				log.Debug(this, $"Async: RollbackTransaction: TxId={transaction.GetHashCode()}");
				transaction = null;
			}

		}

		/// <exception cref="InvalidOperationException">transaction is null</exception>
		public void Add2Transaction(string sql) {
			lock (transactionLock) {
				if(transaction == null) {
					const string message = "Saving is only allowed within an ongoing transaction (StartTransaction was not called).";
					log.Error(this, "Add2Transaction", new InvalidOperationException(message)); 
					throw new InvalidOperationException(message);
				}
				transaction.AddItem(sql);
			}
		}

		/// <summary>
		/// Creates an AsyncTransaction with isBackupRequest true
		/// </summary>
		public void AddBackupRequest()
		{
			bool tranCreated = false;
			lock (transactionLock)
			{
				tranCreated = transaction != null;
			}

			if (tranCreated)
			{
				CommitTransaction();
			}

			log.Debug(this, "Async: Backup Database – Create backup transaction");
			this.StartTransaction();
			
			lock (transactionLock)
			{
				transaction.IsBackupRequest = true;
			}
			this.CommitTransaction();

			if (tranCreated)
			{
				this.StartTransaction();
			}
		}
	}
}
