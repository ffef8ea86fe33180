/*
 * Implements the SQLite-backed persistence connector for the Android app. It opens one shared
 * connection and creates the schema when the file has no user tables. Rows are read into the
 * process-wide CacheManager and into the session's offline ticket object graph. Each Save or
 * Update method first registers the object in the cache and uses that call's result to choose an
 * INSERT, an UPDATE or a DELETE. The SQL text goes to the AsyncManager queue rather than being run
 * directly. InitialDatabase must run first, because it opens the connection and creates the
 * AsyncManager; StartUp then fills the cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Persistence;
using Vallalor.Babel.BO.Util;
using PellaLix.Session;

using SQLite;
using SapWas;

namespace Vallalor.Babel.Droid
{
    /// <summary>
    /// Keeps the connection, the AsyncManager and the session as instance state, while the cache is
    /// the shared CacheManager singleton, so two instances would see the same cached objects. Reads
    /// run synchronously on the connection; writes are built as SQL strings with literal values and
    /// queued through asyncManager.Add2Transaction.
    /// </summary>
    public class Database : IPersistenceConnector
    {
        /// <summary>
        /// Per-instance lock taken around schema creation, PerformAsyncCommand, BackupDB, Close and
        /// ResetAutoIncrement, so a backup copy or a close never overlaps one of those statements;
        /// the Load queries run without it.
        /// </summary>
        private readonly object syncRoot;
        /// <summary>
        /// The single open connection: null until InitialDatabase and again after Close. That null
        /// state is what lets InitialDatabase open a fresh connection later.
        /// </summary>
        SQLiteConnection connection;
        /// <summary>
        /// Created by InitialDatabase once the connection exists. Until then it is null, and the
        /// Save/Update/transaction methods skip their SQL while still changing the cache.
        /// </summary>
        AsyncManager asyncManager;
        /// <summary>
        /// Encrypts User.Password on every user save and decrypts it in LoadUser, so the User table
        /// holds only the encrypted form and the cached User holds the decrypted one.
        /// </summary>
        private StringCrypto crypto=new StringCrypto();

        /// <summary>
        /// Set once StartUp has filled the cache and never reset in this class, so later StartUp
        /// calls do nothing, even after Close.
        /// </summary>
        private bool loadedToCache;
        /// <summary>
        /// Assigned once in the constructor; most methods call it without a null check, and only a
        /// few use log?.
        /// </summary>
        private readonly ILoggingService log = null;
        /// <summary>
        /// Performs the actual copy when BackupDB runs.
        /// </summary>
        private readonly IBackup databaseBackupManager;

        /// <summary>
        /// Static, so it serialises connection creation across all Database instances, whereas
        /// syncRoot guards only one instance.
        /// </summary>
        private static readonly object gate = new object();
        /// <summary>
        /// Session that receives the online flag, the scanned offline ticket graph, order reasons
        /// and rejections. Several loaders write into ScannedOfflineTicket and assume it already
        /// exists.
        /// </summary>
        private readonly ISession babelSession;

        #region Const Values

        public const string folderBabelDB = "BabelDB";

        /// <summary>
        /// Counts user tables, skipping SQLite's internal sqlite_ tables such as sqlite_sequence. A
        /// result of 0 is what triggers CreateTables, so a file with even one user table is never
        /// re-created here.
        /// </summary>
        private const string dbIsEmptyStatement = "SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name NOT LIKE 'sqlite_%';";

        /// <summary>
        /// SQL string literal delimiters: GetQuotedString wraps values in Quote and replaces each
        /// embedded Quote with DoubleQuote, the standard SQL escape.
        /// </summary>
        private const string Quote = "'";
        private const string DoubleQuote = "''";
        /// <summary>
        /// Joins the shared container values in CommonContainerSaveString.
        /// </summary>
        private const string Separator = ",";
        private const string Terminator = ")";

        /// <summary>
        /// Booleans are written as the text literals '1' and '0' through GetQuotedString(bool); the
        /// column's affinity decides how SQLite stores them.
        /// </summary>
        private const string True = "1";
        private const string False = "0";

        #endregion

        /// <summary>
        /// Process-wide cache keyed by type plus a key string. The writers rely on Add returning
        /// false for a key not yet present (queue an INSERT) and true for one already there (queue
        /// an UPDATE).
        /// </summary>
        private CacheManager cacheManager = CacheManager.instance;

        /// <summary>
        /// Only stores the collaborators and opens no connection, so InitialDatabase must be called
        /// before any load or save.
        /// </summary>
        public Database(ILoggingService logging, IBackup databaseBackupManager, ISession babelSession)
        {
            this.log = logging;
            this.databaseBackupManager = databaseBackupManager;
            this.babelSession = babelSession;

            this.syncRoot = new object();
        }

        /// <summary>
        /// The 21 columns shared by GenericContainer, Pallet, Bundle, IceBin and Cylinder, in the
        /// same order as their CREATE TABLE statements and the values from
        /// CommonContainerSaveString. The Insert statements spell the list out again inline, so
        /// every copy has to change together.
        /// </summary>
        private const string commonContainerFieldList = "Barcode,ContainerId,ContainerNumb,MatNrEmpty,MatNrFull,CompanyCode,ContainerType,CustomerNumber,Status,Plant,StorageLoc,StockType,LockUser,LockType,LockNumber,AufNr,PosNr,LastMovementNr,PickingNumber,DeliveryNumber,HasUnknownProduct";


        /* ================= DB ENGINE HARDENING (SINGLETON) ================= */
        /*
          - Ein einziges SQLiteConnection für die gesamte App
          - WAL + synchronous=NORMAL (stabil auf Dateisystem + schneller)
          - BusyTimeout gegen "database is locked"
          - Trace raus (Energie + Speicher)
        */
        public SQLiteConnection InitialDatabase(string dbFilePath)
        {
            // Schon offen? -> gleiche Instanz zurückgeben
            if (connection != null)
                return connection;

            lock (gate)
            {
                // Double-checked locking: falls ein anderer Thread gerade aufgebaut hat
                if (connection == null)
                {
                    // Creates the parent folder first, because the Create flag makes the file but
                    // not missing directories. A bare file name gives an empty dir, and this step
                    // is then skipped.
                    var dir = Path.GetDirectoryName(dbFilePath);
                    if (!string.IsNullOrWhiteSpace(dir) && !Directory.Exists(dir))
                        Directory.CreateDirectory(dir);

                    // ReadWrite with Create opens an existing file or creates a new one; FullMutex
                    // puts the handle in SQLite's serialized threading mode, so the single shared
                    // connection can be used from several threads.
                    var flags =
                        SQLiteOpenFlags.ReadWrite |
                        SQLiteOpenFlags.Create |
                        SQLiteOpenFlags.FullMutex;

                    // With storeDateTimeAsTicks false, DateTime values are stored as text in the
                    // given format with millisecond precision, while TimeSpans stay as ticks.
                    // BusyTimeout makes SQLite wait up to 30 seconds for a lock before failing.
                    // Tracer is wired to the logger but stays silent while Trace is false.
                    connection = new SQLiteConnectionWithLock(
                        new SQLiteConnectionString(
                            databasePath: dbFilePath,
                            openFlags: flags,
                            storeDateTimeAsTicks: false,
                            dateTimeStringFormat: "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff",
                            storeTimeSpanAsTicks: true
                        ))
                    {
                        BusyTimeout = TimeSpan.FromSeconds(30),
                        Trace = false,
                        Tracer = (s) => { log.Debug("SQL", s); }
                    };

                    // PRAGMAs NACH Erstellung
                    // WAL = bessere Concurrency, weniger Locks, besser für SD/Emulator
                    var mode = connection.ExecuteScalar<string>("PRAGMA journal_mode=WAL;");   // returns row
                    // With WAL, NORMAL syncs at checkpoints instead of on every commit; a power
                    // loss can drop the latest commits but leaves the file consistent.
                    connection.Execute("PRAGMA synchronous=NORMAL;");                           // schneller
                    connection.Execute("PRAGMA cache_size=2000;");                              // ~8MB Cache (je nach Pagesize)
                    connection.Execute("PRAGMA temp_store=MEMORY;");                            // temp ins RAM
                    // SQLite enforces foreign keys per connection, so this must be set on each
                    // open; the tables created below declare no foreign keys of their own.
                    connection.Execute("PRAGMA foreign_keys=ON;");
                    // Some statements compare with double-quoted strings, which this SQLite build
                    // reads as column names unless double-quoted string literals are switched on
                    // (SQLITE_DBCONFIG_DQS_DML).
                    SQLitePCL.raw.sqlite3_db_config(connection.Handle, 1013, 1, out _);

                    log.Debug("DB", $"Journal mode: {mode}");
                    // Tabellen prüfen
                    if (connection.ExecuteScalar<long>(dbIsEmptyStatement) == 0L)
                    {
                        // Runs only for a file without user tables. CreateTables also takes
                        // syncRoot, which is independent of the gate already held here.
                        CreateTables();
                    }
                }
            }

            // Async Manager braucht connection -> nach Init
            asyncManager = new AsyncManager(this, log);

            // OfflineTicket im Offline-Fall sicher finden
            babelSession.BabelIsOnline = !CheckOfflineTicket();

            // Diagnose: wenn das scheitert, stimmt Datei/Rechte/SQLite/DB-Version nicht
            try
            {
                // Reads the user_version header field as a cheap end-to-end query; the value
                // itself is discarded.
                _ = connection.ExecuteScalar<long>("PRAGMA user_version;");
            }
            catch (System.Exception ex)
            {
                // Wraps any failure with the original exception as InnerException. By this point
                // asyncManager and the online flag have already been set.
                throw new System.Exception("Database can't be opened", ex);
            }

            // Returns the same instance that the later Load queries and PerformAsyncCommand use.
            return connection;
        }

        /// <summary>
        /// Reads asyncManager without a null check, unlike the members below, so InitialDatabase
        /// must have run first.
        /// </summary>
        public bool TransactionIsRunning
        {
            get { return asyncManager.TransactionIsRunning; }
        }

        /// <summary>
        /// These transaction calls, and every Add2Transaction in the writers, do nothing until
        /// InitialDatabase has created asyncManager.
        /// </summary>
        public void StartTransaction()
        {
            asyncManager?.StartTransaction();
        }

        public void CommitTransaction()
        {
            asyncManager?.CommitTransaction();
        }

        public void RollbackTransaction()
        {
            asyncManager?.RollbackTransaction();
        }

        /// <summary>
        /// Only queues a backup request with the AsyncManager; BackupDB is the method that performs
        /// the copy, under syncRoot.
        /// </summary>
        public void Backup()
        {
            asyncManager?.AddBackupRequest();
        }

        /// <summary>
        /// Stops AsyncDataProcessor and blocks on its Idle handle before closing, so work still in
        /// progress finishes before the connection is checkpointed and disposed. If the processor
        /// is not active, Close runs at once.
        /// </summary>
        public void ShutDown()
        {
            if (AsyncDataProcessor.IsActive)
            {
                AsyncDataProcessor.Shutdown();

                // Idle may be null; then there is nothing to wait on, and Close follows directly.
                if (AsyncDataProcessor.Idle != null)
                    AsyncDataProcessor.Idle.WaitOne();
            }

            Close();
        }

        /// <summary>
        /// Runs one raw SQL string on the shared connection under syncRoot. A failure is logged
        /// together with the full statement text, SQLite errors separately from others, and then
        /// rethrown with throw; so the caller sees the original exception and stack. If Close has
        /// set connection to null, the resulting exception lands in the general branch.
        /// </summary>
        public void PerformAsyncCommand(string sql)
        {
            // Schreibt direkt auf die bereits einmalig erstellte Connection.
            lock (syncRoot)
            {
                try
                {
                    connection.Execute(sql);
                }
                catch (SQLiteException e)
                {
                    log.Debug(this, "DB EXECUTE FAILED (SQLite):" + Environment.NewLine + sql);
                    log.Error(this, "PerformAsyncCommand", e);
                    throw;
                }
                catch (System.Exception e)
                {
                    log.Debug(this, "DB EXECUTE FAILED (General):" + Environment.NewLine + sql);
                    log.Error(this, "PerformAsyncCommand", e);
                    throw;
                }
            }
        }

        #region Initial methods

        /// <summary>
        /// Builds the whole schema in one pass. Tables declared INTEGER PRIMARY KEY AUTOINCREMENT
        /// keep their counters in sqlite_sequence once used; ResetAutoIncrement,
        /// DeleteProductInformation and DeleteOfflineTicket clear those counters to restart
        /// numbering.
        /// </summary>
        private void CreateTables()
        {
            // Hier auch lock nutzen, weil DB ggf. initialisiert wird
            lock (syncRoot)
            {
                // SaveParameter only ever inserts, so the AUTOINCREMENT Oid is this table's only
                // key.
                connection.Execute("CREATE TABLE Parameter(Oid INTEGER PRIMARY KEY AUTOINCREMENT,ParameterName VARCHAR(30),Companycode VARCHAR(4),ParameterValue VARCHAR(255));");

                // All five container tables begin with the same 21 columns, keyed by Barcode. The
                // columns after HasUnknownProduct differ per type and must match that type's
                // Insert and Update builders.
                connection.Execute("CREATE TABLE GenericContainer(Barcode VARCHAR(30),ContainerId VARCHAR(10),ContainerNumb VARCHAR(30),MatNrEmpty VARCHAR(18),MatNrFull VARCHAR(18),CompanyCode VARCHAR(30),ContainerType VARCHAR(2),CustomerNumber VARCHAR(10),Status VARCHAR(2),Plant VARCHAR(10),StorageLoc VARCHAR(4),StockType VARCHAR(10),LockUser VARCHAR(12),LockType VARCHAR(2),LockNumber VARCHAR(10),AufNr VARCHAR(10),PosNr VARCHAR(6),LastMovementNr VARCHAR(2),PickingNumber VARCHAR(17),DeliveryNumber VARCHAR(17),HasUnknownProduct VARCHAR(2),PRIMARY KEY(Barcode));");
                // Pallet adds only MaxCylQty, which is written from Pallet.MaxCylinderQuantity.
                connection.Execute("CREATE TABLE Pallet(Barcode VARCHAR(30),ContainerId VARCHAR(10),ContainerNumb VARCHAR(30),MatNrEmpty VARCHAR(18),MatNrFull VARCHAR(18),CompanyCode VARCHAR(30),ContainerType VARCHAR(2),CustomerNumber VARCHAR(10),Status VARCHAR(2),Plant VARCHAR(10),StorageLoc VARCHAR(4),StockType VARCHAR(10),LockUser VARCHAR(12),LockType VARCHAR(2),LockNumber VARCHAR(10),AufNr VARCHAR(10),PosNr VARCHAR(6),LastMovementNr VARCHAR(2),PickingNumber VARCHAR(17),DeliveryNumber VARCHAR(17),HasUnknownProduct VARCHAR(2),MaxCylQty VARCHAR(2),PRIMARY KEY(Barcode));");
                connection.Execute("CREATE TABLE Bundle(Barcode VARCHAR(30),ContainerId VARCHAR(10),ContainerNumb VARCHAR(30),MatNrEmpty VARCHAR(18),MatNrFull VARCHAR(18),CompanyCode VARCHAR(30),ContainerType VARCHAR(2),CustomerNumber VARCHAR(10),Status VARCHAR(2),Plant VARCHAR(10),StorageLoc VARCHAR(4),StockType VARCHAR(10),LockUser VARCHAR(12),LockType VARCHAR(2),LockNumber VARCHAR(10),AufNr VARCHAR(10),PosNr VARCHAR(6),LastMovementNr VARCHAR(2),PickingNumber VARCHAR(17),DeliveryNumber VARCHAR(17),HasUnknownProduct VARCHAR(2),BatchNumber VARCHAR(10),BestBeforeDate VARCHAR(10),ClaimLabel VARCHAR(10),PRIMARY KEY(Barcode));");
                // IceBin is the table SaveContainer writes for ContainerType.Tank; LoadIceBin
                // resolves ContentMatNr to the content product.
                connection.Execute("CREATE TABLE IceBin(Barcode VARCHAR(30),ContainerId VARCHAR(10),ContainerNumb VARCHAR(30),MatNrEmpty VARCHAR(18),MatNrFull VARCHAR(18),CompanyCode VARCHAR(30),ContainerType VARCHAR(2),CustomerNumber VARCHAR(10),Status VARCHAR(2),Plant VARCHAR(10),StorageLoc VARCHAR(4),StockType VARCHAR(10),LockUser VARCHAR(12),LockType VARCHAR(2),LockNumber VARCHAR(10),AufNr VARCHAR(10),PosNr VARCHAR(6),LastMovementNr VARCHAR(2),PickingNumber VARCHAR(17),DeliveryNumber VARCHAR(17),HasUnknownProduct VARCHAR(2),BatchNumber VARCHAR(10),ContentMatNr VARCHAR(18),ActualAmount REAL,AmountUnit VARCHAR(3),ClaimLabel VARCHAR(10),PRIMARY KEY(Barcode));");
                // Cylinder carries BundleBarcode and PalletBarcode; LoadCylinder uses them to
                // attach each cylinder to its pallet or bundle, so those two tables are loaded
                // first.
                connection.Execute("CREATE TABLE Cylinder(Barcode VARCHAR(30),ContainerId VARCHAR(10),ContainerNumb VARCHAR(30),MatNrEmpty VARCHAR(18),MatNrFull VARCHAR(18),CompanyCode VARCHAR(30),ContainerType VARCHAR(2),CustomerNumber VARCHAR(10),Status VARCHAR(2),Plant VARCHAR(10),StorageLoc VARCHAR(4),StockType VARCHAR(10),LockUser VARCHAR(12),LockType VARCHAR(2),LockNumber VARCHAR(10),AufNr VARCHAR(10),PosNr VARCHAR(6),LastMovementNr VARCHAR(2),PickingNumber VARCHAR(17),DeliveryNumber VARCHAR(17),HasUnknownProduct VARCHAR(2),BatchNumber VARCHAR(10),BestBeforeDate VARCHAR(10),ClaimLabel VARCHAR(10),ValveSerNumber VARCHAR(10),ManufDate VARCHAR(10),BundleBarcode VARCHAR(30),PalletBarcode VARCHAR(30),PRIMARY KEY(Barcode));");
                // OfflineContainer does not share the common container layout and has its own
                // insert in SaveOfflineContainer; when loaded, each row is linked to a Customer
                // through SoldToParty.
                connection.Execute("CREATE TABLE OfflineContainer(Barcode VARCHAR(30),BuKrs VARCHAR(4),BatchNumber VARCHAR(10),LockNumber VARCHAR(10),LockType VARCHAR(2),MatNrEmpty VARCHAR(18),MatNrFull VARCHAR(18),Plant VARCHAR(4),StorageLoc VARCHAR(4),StockType VARCHAR(1),Status VARCHAR(2),ContainerNumb VARCHAR(30),SoldToParty VARCHAR(10),BestBeforeDate VARCHAR(10),PRIMARY KEY(Barcode));");

                // Product and ProductDescription are keyed by string Oids that come from the
                // business objects, but LoadProduct joins descriptions to products by
                // ProductNumber, not by Oid.
                connection.Execute("CREATE TABLE Product(Oid VARCHAR(23),ProductNumber VARCHAR(18),BuKrs VARCHAR(4),ProductType VARCHAR(4),SalesUnit VARCHAR(3),Spart VARCHAR(2),BestBefore INT(16),CustomerOwned VARCHAR(1),ContainerType VARCHAR(2),Tracked VARCHAR(2),Batch VARCHAR(1),AnalysisType VARCHAR(2),Configurable VARCHAR(1),Volum REAL,VolEh VARCHAR(3),MhdRz REAL,Iprkz VARCHAR(1),BrGew REAL,TestPressure REAL,ProductGroup VARCHAR(4),ProductCategory VARCHAR(2),ProductSegment VARCHAR(2),FillPressure VARCHAR(3),ValuationCategory VARCHAR(1),MaterialGroup4 VARCHAR(3),PRIMARY KEY(Oid));");
                connection.Execute("CREATE TABLE ProductDescription(Oid VARCHAR(21),ProductNumber VARCHAR(18),Language VARCHAR(2),Description VARCHAR(40),Unit VARCHAR(3),PRIMARY KEY(Oid));");
                // ProductGroup is the one AUTOINCREMENT table whose sqlite_sequence row
                // DeleteOfflineTicket keeps; only DeleteProductInformation clears it.
                connection.Execute("CREATE TABLE ProductGroup(Oid INTEGER PRIMARY KEY AUTOINCREMENT,GasCode VARCHAR(4),Language VARCHAR(2),Description VARCHAR(40),BatchTerm VARCHAR(32));");
                connection.Execute("CREATE TABLE MassProduct(Oid VARCHAR(45),ProductNumber VARCHAR(18),BatchNumber VARCHAR(10),BuKrs VARCHAR(4),PickingNumber VARCHAR(17),Quantity REAL,QuantityDelivered REAL,PRIMARY KEY(Oid));");
                connection.Execute("CREATE TABLE ExtraService(Oid VARCHAR(34),ProductNumber VARCHAR(18),BuKrs VARCHAR(4),PickingNumber VARCHAR(17),Quantity REAL,QuantityDelivered REAL,PRIMARY KEY(Oid));");
                // ProductMapper stores only the company code; its mappings live in ProductMapping
                // and are reattached by BuKrs in LoadProduct.
                connection.Execute("CREATE TABLE ProductMapper(BuKrs VARCHAR(4),PRIMARY KEY(BuKrs));");
                connection.Execute("CREATE TABLE ProductMapping(Oid VARCHAR(23),BuKrs VARCHAR(4),FullNumber VARCHAR(18),EmptyNumber VARCHAR(18),PRIMARY KEY(Oid));");

                // SQLite accepts INT(0) as an integer-affinity type; the size in parentheses has
                // no effect.
                connection.Execute("CREATE TABLE TransactionCode(Oid INTEGER PRIMARY KEY AUTOINCREMENT,TransactionId INT(0));");
                // One timestamp per company code; StartUp loads it into the cache and
                // UpdateLastSyncTimeStamp writes it.
                connection.Execute("CREATE TABLE LastSyncTimeStamp(BuKrs VARCHAR(4),TimeStamp VARCHAR(18),PRIMARY KEY(BuKrs));");

                connection.Execute("CREATE TABLE OrderReason(Oid INTEGER PRIMARY KEY AUTOINCREMENT,Augru VARCHAR(3),Spras VARCHAR(2),Bezei VARCHAR(40));");
                // SaveRejectionReason writes one row per reason code and language.
                connection.Execute("CREATE TABLE RejectionReason(Oid INTEGER PRIMARY KEY AUTOINCREMENT,Augru VARCHAR(3),Language VARCHAR(2),Reason VARCHAR(80));");

                connection.Execute("CREATE TABLE Customer(KunNr VARCHAR(10),AufSd VARCHAR(2),CasSd VARCHAR(2),FakSd VARCHAR(2),LiefSd VARCHAR(2),Sperr VARCHAR(1),KtoKd VARCHAR(4),AufsdActive VARCHAR(1),LifsdActive VARCHAR(1),PRIMARY KEY(KunNr));");
                // Contacts point back to Customer only through KunNr; LoadCustomerContact expects
                // that customer to be cached already.
                connection.Execute("CREATE TABLE CustomerContact(Oid INTEGER PRIMARY KEY AUTOINCREMENT,KunNr VARCHAR(10),KunNr2 VARCHAR(10),ParVw VARCHAR(2),Name1 VARCHAR(35),Name2 VARCHAR(35),Ort01 VARCHAR(35),ParZa VARCHAR(3),Pstlz VARCHAR(10),Regio VARCHAR(3),Spart VARCHAR(2),Stras VARCHAR(35),Telf1 VARCHAR(16),VkOrg VARCHAR(4),VtWeg VARCHAR(2),DefPa VARCHAR(1),NoExtraload VARCHAR(1), MaxCylProdYear VARCHAR(4));");
                connection.Execute("CREATE TABLE CustomerMaterial(Oid INTEGER PRIMARY KEY AUTOINCREMENT,KunNr VARCHAR(10),KunNr2 VARCHAR(10),Matnr VARCHAR(18),KdMat VARCHAR(35));");
                connection.Execute("CREATE TABLE ProductListConfig(Oid INTEGER PRIMARY KEY AUTOINCREMENT,CompanyCode VARCHAR(4),MaterialDescription VARCHAR(1),QuantityActual INT(0),QuantityOrdered INT(0),QuantityUnit INT(0),Volume INT(0),VolumeUnit INT(0),Status INT(0),StorageLocation INT(0),StockType INT(0),ItemType INT(0),ItemInfo VARCHAR(1),TransactionCode VARCHAR(50),SortingType VARCHAR(2),Extraload VARCHAR(2), BoldText VARCHAR(1));");
                connection.Execute("CREATE TABLE AutoService(Oid INTEGER PRIMARY KEY AUTOINCREMENT,CompanyCode VARCHAR(4),MatnrService VARCHAR(18),MoveTypeAction VARCHAR(2),ContainerType VARCHAR(2),ContainerStatus VARCHAR(2),MatnrControl VARCHAR(18),MoveTypeControl VARCHAR(2),PresentFlag VARCHAR(1),ItemFlag VARCHAR(1),OfflineFlag VARCHAR(1),DeliveryType VARCHAR(2),Priority VARCHAR(5),Quantity REAL,Unit VARCHAR(3),AddFlag VARCHAR(1),ItemQtyFlag VARCHAR(1));");
                // Header text lines are loaded as one list and handed to the offline ticket
                // through InitDeliveryHeaderTexts, not cached per line.
                connection.Execute("CREATE TABLE DeliveryHeaderText(Oid INTEGER PRIMARY KEY AUTOINCREMENT,DeliveryNumber VARCHAR(10),TextId VARCHAR(4),Language VARCHAR(2),LineNumber Int(11),Text VARCHAR(132));");
                // Each row is rebuilt into a DeliveryStorageLocationDeterminatorItem and added to
                // its delivery's determinator, so deliveries must be loaded first.
                connection.Execute("CREATE TABLE StLocDetermination(Oid VARCHAR(46),DeliveryNumber VARCHAR(10),Werks VARCHAR(4),Mtart VARCHAR(4),Matnr VARCHAR(18),Pstyv VARCHAR(4),Kunnr VARCHAR(10),CustomerOwned VARCHAR(1),Lgort VARCHAR(4),PRIMARY KEY(Oid));");
                connection.Execute("CREATE TABLE CompanyCodeText(Oid INTEGER PRIMARY KEY AUTOINCREMENT,Language VARCHAR(2),TextId VARCHAR(32),LineId VARCHAR(3),Text VARCHAR(255));");

                // Any row here marks the app as offline at start (see CheckOfflineTicket); only
                // the first row is read back.
                connection.Execute("CREATE TABLE OfflineTicket(OfflineTicketNumber VARCHAR(1),Werks VARCHAR(10),PRIMARY KEY(OfflineTicketNumber));");
                connection.Execute("CREATE TABLE Plant(Werks VARCHAR(4),CompanyCode VARCHAR(4),Name1 VARCHAR(30),Ort01 VARCHAR(25),Pstlz VARCHAR(10),Stras VARCHAR(30),VkOrg VARCHAR(4),TelNo VARCHAR(30),PRIMARY KEY(Werks));");
                connection.Execute("CREATE TABLE StorageLocation(Oid VARCHAR(9),Werks VARCHAR(4),Number VARCHAR(4),Description VARCHAR(16),PRIMARY KEY(Oid));");
                connection.Execute("CREATE TABLE Shipment(Number VARCHAR(10),CompanyCode VARCHAR(4),Distance REAL,DistanceUnit VARCHAR(3),Duration INT(11),EndDate VARCHAR(10),EndPlant VARCHAR(4),EndTime VARCHAR(6),PlanningPoint VARCHAR(4),RestPeriod INT(11),StartDate VARCHAR(10),StartMileage REAL,StartTime VARCHAR(6),UpdateFlag VARCHAR(1),Vehicle VARCHAR(4),Status VARCHAR(2),PRIMARY KEY(Number));");
                // A delivery links to its shipment, offline ticket, parent delivery and customers
                // through these number columns; LoadDelivery resolves them against the cache.
                connection.Execute("CREATE TABLE Delivery(Number VARCHAR(10),BuKrs VARCHAR(4),DeliveryDate VARCHAR(10),ShipmentNumber VARCHAR(10),OfflineTicketNumber VARCHAR(10),DeliveryType VARCHAR(2),ShipToParty VARCHAR(10),SoldToParty VARCHAR(10),Spart VARCHAR(2),Status VARCHAR(2),UpdateFlag VARCHAR(1),VkBur VARCHAR(4),VkOrg VARCHAR(4),VStel VARCHAR(4),VtWeg VARCHAR(2),EkGrp VARCHAR(3),ParentNumber VARCHAR(10),OrderNumber VARCHAR(10),OrderReason VARCHAR(3),IsOpen BOOLEAN,SapMaxItemNumber VARCHAR(6),CustomerOrderNumber VARCHAR(35),CustomerOrderDate VARCHAR(8),Sto2Step VARCHAR(1),DePalletSto VARCHAR(1),RejectionReason VARCHAR(40),VehicleId VARCHAR(20),DriverId VARCHAR(20),DriverName VARCHAR(60),OrderType VARCHAR(4),PRIMARY KEY(Number));");
                // DeliveryItem.Oid is also the value that containers and untracked goods store in
                // PickingNumber or DeliveryNumber so they can find their item on load.
                connection.Execute("CREATE TABLE DeliveryItem(Oid VARCHAR(17),DeliveryNumber VARCHAR(10),ItemNumber VARCHAR(6),BuKrs VARCHAR(4),Charge VARCHAR(10),ItemType VARCHAR(4),LgOrt VARCHAR(4),MatNr VARCHAR(18),Status VARCHAR(2),QuantityActual REAL,QuantityOrdered REAL,QuantityDelivered REAL,UePos VARCHAR(6),Unit VARCHAR(3),UpdateFlag VARCHAR(1),VgBel VARCHAR(10),VgPos VARCHAR(6),Werks VARCHAR(4),Tracked VARCHAR(2),VgBelAcc VARCHAR(10),VgPosAcc VARCHAR(6),ReceivingPlant VARCHAR(4),ReceivingStorLoc VARCHAR(4),ContainerType VARCHAR(2),KdMat VARCHAR(35),PRIMARY KEY(Oid));");
                // Password holds the StringCrypto output, not the plain value.
                connection.Execute("CREATE TABLE User(UserId VARCHAR(30),CompanyCode VARCHAR(4),NameFirst VARCHAR(30),NameLast VARCHAR(30),Werks VARCHAR(4),VkOrg VARCHAR(30),VtWeg VARCHAR(30),SpArt VARCHAR(30),VkGrp VARCHAR(30),VkBur VARCHAR(30),EkOrg VARCHAR(30),EkGrp VARCHAR(30),Password VARCHAR(44),PRIMARY KEY(UserId));");
                // One row per offline ticket holding the last generated container id. The
                // container writers ask it whether an id was created locally.
                connection.Execute("CREATE TABLE ContainerIdCreator(OfflineTicketNumber VARCHAR(1),LastCreatedContainerId VARCHAR(16),PRIMARY KEY(OfflineTicketNumber));");
            }
        }

        #endregion

        #region IPersistenceConnect implementation
        #region Database specific methods

        public void DeleteBackup()
        {
            // Not needed, databaseBackupManager has his own purging process
        }

        /// <summary>
        /// Blocks PerformAsyncCommand, Close and the other syncRoot users for as long as the backup
        /// manager runs.
        /// </summary>
        public void BackupDB()
        {
            // Hier locken wir nur, um sicherzugehen, dass während des Kopierens keine Schreibvorgänge stattfinden
            lock (syncRoot)
            {
                databaseBackupManager.Backup();
            }
        }

        /// <summary>
        /// Checkpoints the WAL with TRUNCATE, which merges its content into the main file and
        /// empties the -wal file, then closes and disposes the connection. Each step has its own
        /// try, so one failure still lets the later steps run; errors are only logged. Setting
        /// connection to null allows a later InitialDatabase to open a new one, while asyncManager
        /// and loadedToCache keep their values.
        /// </summary>
        public void Close()
        {
            lock (syncRoot)
            {
                try { connection?.Execute("PRAGMA wal_checkpoint(TRUNCATE)"); }
                catch (System.Exception e) { log.Debug(this, "wal_checkpoint failed: " + e.Message); }

                try { connection?.Close(); }
                catch (System.Exception e) { log.Debug(this, "SQLite Close failed: " + e.Message); }

                try { connection?.Dispose(); }
                catch (System.Exception e) { log.Debug(this, "SQLite Dispose failed: " + e.Message); }

                connection = null;
            }
        }

        /// <summary>
        /// Deletes the sqlite_sequence row named after the type's short name. The next
        /// AUTOINCREMENT insert in that table then continues from the current largest Oid, or from
        /// 1 if the table is empty. This works only when the class name equals the table name; for
        /// example, typeof(OrderReason) resets the OrderReason table.
        /// </summary>
        public void ResetAutoIncrement(Type type)
        {
            log.Debug(this, "Database: ResetAutoIncrement: {0}" + type.ToString());
            lock (syncRoot)
            {
                connection.Execute("delete from sqlite_sequence where name = '" + type.Name + "'");
            }
        }
        #endregion

        #region Methods to fill XApp - Business objects

        #region Get one BO from DB

        /// <summary>
        /// These getters read only the cache, never the database, so they return what StartUp or
        /// the Update methods have put there.
        /// </summary>
        public LastSyncTimeStamp GetLastSyncTimeStamp(string companycode)
        {
            return (LastSyncTimeStamp)cacheManager.Get(typeof(LastSyncTimeStamp), companycode);
        }

        public ProductMapper GetProductMapper(string companycode)
        {
            return (ProductMapper)cacheManager.Get(typeof(ProductMapper), companycode);
        }

        /// <summary>
        /// Scans every cached Product and wraps those flagged as an online or offline service whose
        /// BuKrs equals companycode exactly. If there is no Product cache, the result is an empty
        /// list.
        /// </summary>
        public List<AvailableExtraService> GetServiceProducts(string companycode)
        {
            log.Debug(this, "Database: Start GetServiceProducts");

            List<AvailableExtraService> ret = new List<AvailableExtraService>();

            Hashtable products = cacheManager.Get(typeof(Product));
            if (products != null)
            {
                foreach (Product p in products.Values)
                {
                    if (p.IsServiceOnline || p.IsServiceOffline)
                    {
                        if (p.BuKrs.Equals(companycode))
                        {
                            ret.Add(new AvailableExtraService(p));
                        }
                    }
                }
            }

            log.Debug(this, "Database: End GetServiceProducts");
            return ret;
        }

        /// <summary>
        /// Null keys are rejected up front; any other key goes straight to the cache.
        /// </summary>
        public Product GetProduct(string Oid)
        {
            if (Oid == null)
            {
                throw new ArgumentNullException("Oid");
            }
            return (Product)cacheManager.Get(typeof(Product), Oid);
        }

        /// <summary>
        /// Returns the cache's Hashtable for Product, whose keys are product Oids as added by
        /// LoadProduct and UpdateProduct.
        /// </summary>
        public Hashtable GetProducts()
        {
            return cacheManager.Get(typeof(Product));
        }

        public OfflineContainer GetOfflineContainer(string barcode)
        {
            if (barcode == null)
            {
                throw new ArgumentNullException("barcode");
            }

            return (OfflineContainer)cacheManager.Get(typeof(OfflineContainer), barcode);
        }

        /// <summary>
        /// Looks the barcode up in the container caches in a fixed order (Cylinder, Pallet, Bundle,
        /// IceBin, GenericContainer) and returns the first hit. If a barcode were cached under two
        /// types, the earlier type wins, and a complete miss returns null. A null barcode raises
        /// NullReferenceException here, not ArgumentNullException as in the getters above.
        /// </summary>
        public IContainer GetContainer(string barcode)
        {
            if (barcode == null)
            {
                throw new NullReferenceException();
            }

            IContainer ret = null;
            object tmp = cacheManager.Get(typeof(Cylinder), barcode);
            if (tmp != null)
            {
                ret = (IContainer)tmp;
                return ret;
            }
            tmp = cacheManager.Get(typeof(Pallet), barcode);
            if (tmp != null)
            {
                ret = (IContainer)tmp;
                return ret;
            }
            tmp = cacheManager.Get(typeof(Bundle), barcode);
            if (tmp != null)
            {
                ret = (IContainer)tmp;
                return ret;
            }
            tmp = cacheManager.Get(typeof(IceBin), barcode);
            if (tmp != null)
            {
                ret = (IContainer)tmp;
                return ret;
            }
            tmp = cacheManager.Get(typeof(GenericContainer), barcode);
            if (tmp != null)
            {
                ret = (IContainer)tmp;
                return ret;
            }

            return (IContainer)tmp;
        }
        #endregion


        /// <summary>
        /// Fills the cache once per instance: first the sync timestamps and the product data, then
        /// the whole offline ticket graph, but only while the session is offline. InitialDatabase
        /// sets that flag from CheckOfflineTicket, so it must run before this. The ticket loaders
        /// depend on the products already being cached.
        /// </summary>
        public void StartUp()
        {
            if (!loadedToCache)
            {
                LoadLastSyncTimeStamp();
                LoadProduct();

                if (!babelSession.BabelIsOnline)
                {
                    LoadOfflineTicket();
                }
                loadedToCache = true;
            }
        }

        /// <summary>
        /// True when the OfflineTicket table has at least one row. A closed connection, a missing
        /// table or any other query error counts as no ticket and is only logged.
        /// </summary>
        public bool CheckOfflineTicket()
        {
            if (connection == null)
                return false;

            try
            {
                return connection
                    .Query<OfflineTicket>("SELECT * from OfflineTicket")
                    .Count > 0;
            }
            catch (System.Exception e)
            {
                // Falls DB gerade weg ist oder table fehlt
                log?.Debug(this, "CheckOfflineTicket failed: " + e.Message);
                return false;
            }
        }


        /// <summary>
        /// Loads product groups, mappers, mappings, products and descriptions, in that order. Each
        /// mapper opens an empty per-company table that the product loop fills by ProductNumber, so
        /// every product's BuKrs needs a ProductMapper row. Two products with the same number in
        /// one company code make Hashtable.Add throw. A description for number X is then added to
        /// product X in every company code that has one.
        /// </summary>
        private void LoadProduct()
        {
            log.Debug(this, "Database: Start loading products");
            // We need to use a Hashtable here because every table row may differ. TableMapping provide a mapping to the DB table name
            // Key is BuKrs here
            Hashtable tmpProducts = new Hashtable();

            // Product groups go to the ProductGroupUtil singleton, not to the cache.
            foreach (DbProductGroup dbProdGroup in connection.Query<DbProductGroup>("select * from productGroup"))
            {
                ProductGroupUtil.Instance.AddProductGroup(dbProdGroup.Group);
            }

            foreach (ProductMapper pm in connection.Query<ProductMapper>("select * from productMapper"))
            {
                // The mapper is cached by BuKrs and given its own empty product table, which the
                // product loop below fills.
                cacheManager.Add(pm, pm.BuKrs);
                tmpProducts.Add(pm.BuKrs, new Hashtable());
            }

            foreach (ProductMapping pm in connection.Query<ProductMapping>("select * from productMapping"))
            {
                cacheManager.Add(pm, pm.Oid);

                // A mapping whose BuKrs has no mapper is still cached but is not attached to
                // anything.
                object tmp = cacheManager.Get(typeof(ProductMapper), pm.BuKrs);
                if (tmp != null)
                {
                    (tmp as ProductMapper).AddProductMapping(pm);
                }
            }

            foreach (Product p in connection.Query<Product>("select * from product"))
            {
                // Each product is cached by Oid and then indexed by ProductNumber inside its
                // company's table.
                cacheManager.Add(p, p.Oid);
                (tmpProducts[p.BuKrs] as Hashtable).Add(p.ProductNumber, p);
            }
            foreach (ProductDescription pd in connection.Query<ProductDescription>("select * from productDescription"))
            {
                cacheManager.Add(pd, pd.Oid);
                // The inner loop visits every company table, which is how one description row
                // reaches same-numbered products in different company codes.
                foreach (object value in tmpProducts.Values)
                {
                    object tmp2 = (value as Hashtable)[pd.ProductNumber];
                    if (tmp2 != null)
                    {
                        (tmp2 as Product).ProductDescriptions.Add(pd);
                    }
                }
            }

            log.Debug(this, "Database: End loading products");
        }

        /// <summary>
        /// DeferredQuery yields rows lazily while the loop runs, instead of building a full list
        /// first as Query does; each timestamp is cached under its BuKrs.
        /// </summary>
        private void LoadLastSyncTimeStamp()
        {
            foreach (LastSyncTimeStamp tmp in connection.DeferredQuery<LastSyncTimeStamp>("select * from LastSyncTimeStamp"))
            {
                cacheManager.Add(tmp, tmp.BuKrs);
            }
        }

        /// <summary>
        /// Rebuilds the offline ticket graph into the session's ScannedOfflineTicket, which must
        /// already exist. The order is a dependency chain. Plants come before storage locations,
        /// and the user before parameters, configs and codes. Customers come before contacts,
        /// materials and offline containers; the shipment before deliveries; deliveries before
        /// items and storage location rules. Items come before the goods that point at them, and
        /// pallets and bundles before cylinders.
        /// </summary>
        private void LoadOfflineTicket()
        {
            OfflineTicket ot = babelSession.ScannedOfflineTicket;

            LoadPlant();
            LoadStorageLocation();
            User user = LoadUser();
            LoadParameter(user);
            LoadProductListConfig(user);
            LoadTransactionCode(user);
            LoadCustomer();
            LoadCustomerContact();
            LoadCustomerMaterial();
            LoadOfflineContainer();

            // Only the first OfflineTicket row is used. It supplies the plant number, and the
            // ticket also receives the user loaded above and the cached Plant for that number.
            foreach (OfflineTicket ot1 in connection.Query<OfflineTicket>("select * from offlineticket"))
            {
                ot.Werks = ot1.Werks;
                ot.User = user;
                ot.Plant = (Plant)cacheManager.Get(typeof(Plant), ot.Werks);
                break;
            }

            LoadContainerIdCreator();
            // The shipment comes before LoadDelivery, which adds deliveries to
            // ScannedOfflineTicket.Shipment, and before the container loaders, which compare
            // picking numbers with its number.
            LoadShipment();
            LoadDelivery();
            LoadDeliveryItem();

            // Needs the deliveries in the cache, because each determination row is added to its
            // delivery's StLocDeterminator.
            LoadStLocDeterminationItem();

            // Pallets and bundles come first so that LoadCylinder can add cylinders to them. All
            // container loaders need DeliveryItem cached for their picking and delivery links.
            LoadPallet();
            LoadBundle();
            LoadCylinder();
            LoadIceBin();
            LoadGenericContainer();

            // Mass products and extra services also route their picking number either to the
            // shipment or to a cached DeliveryItem.
            LoadMassProduct();
            LoadExtraService();

            LoadOrderReason();
            LoadAutoService();

            // The header texts are passed to the ticket in one call rather than cached line by
            // line.
            LoadDeliveryHeaderTextLines(ot);
            LoadCompanyCodeSpecificTexts();
        }

        /// <summary>
        /// Only the first row is cached and attached to the ticket; any further rows are ignored.
        /// </summary>
        private void LoadContainerIdCreator()
        {
            foreach (ContainerIdCreator idc in connection.Query<ContainerIdCreator>("select * from ContainerIdCreator"))
            {
                cacheManager.Add(idc, idc.OfflineTicketNumber);
                babelSession.ScannedOfflineTicket.ContainerIdCreator = idc;
                break;
            }
        }

        /// <summary>
        /// DePalletSto is not a Plant column, so each loaded plant has it set to an empty string
        /// before being cached by Werks.
        /// </summary>
        private void LoadPlant()
        {
            List<Plant> plants = connection.Query<Plant>("select * from Plant");

            foreach (Plant p in plants)
            {
                p.DePalletSto = string.Empty;
                cacheManager.Add(p, p.Werks);
            }
        }

        /// <summary>
        /// Attaches each storage location to its cached plant by Werks. The storage locations
        /// themselves are not cached here, whereas SaveStorageLoaction does cache them.
        /// </summary>
        private void LoadStorageLocation()
        {
            foreach (StorageLocation tmp in connection.Query<StorageLocation>("select * from StorageLocation"))
            {
                (cacheManager.Get(typeof(Plant), tmp.Werks) as Plant).StorageLocations.Add(tmp);
            }
        }

        /// <summary>
        /// Only the first shipment row is cached and set on the ticket, which holds a single
        /// shipment.
        /// </summary>
        private void LoadShipment()
        {
            foreach (Shipment s in connection.Query<Shipment>("select * from Shipment"))
            {
                cacheManager.Add(s, s.Number);
                babelSession.ScannedOfflineTicket.Shipment = s;
                break;
            }
        }

        /// <summary>
        /// Resolves each delivery's customers before linking it into the ticket. The ship-to
        /// customer is looked up by ShipToParty. If that fails and SoldToParty is non-empty, the
        /// sold-to customer is used instead. If the delivery then has no ship-to contact, the first
        /// cached customer for which HasShipToParty returns true for the ship-to number replaces
        /// it.
        /// </summary>
        private void LoadDelivery()
        {
            foreach (Delivery d in connection.Query<Delivery>("select * from Delivery"))
            {
                // Cached before the checks below, so a delivery without a ship-to customer can
                // still be found by number but is not linked to the ticket, the shipment or its
                // parent.
                cacheManager.Add(d, d.Number);
                d.ShipToCustomer = (Customer)cacheManager.Get(typeof(Customer), d.ShipToParty);
                // Example: ShipToParty A is not cached and SoldToParty B is. ShipToCustomer
                // becomes B, and then, with no contact set, a cached customer that owns ship-to A
                // replaces B if one exists.
                if (d.ShipToCustomer == null && !d.SoldToParty.Equals(string.Empty))
                {
                    d.ShipToCustomer = (Customer)cacheManager.Get(typeof(Customer), d.SoldToParty);
                    if (d.ShipToCustomerContact == null)
                    {
                        Hashtable htCust = cacheManager.Get(typeof(Customer));
                        if (htCust != null)
                        {
                            foreach (Customer c in htCust.Values)
                            {
                                if (c.HasShipToParty(d.ShipToParty))
                                {
                                    d.ShipToCustomer = c;
                                    break;
                                }
                            }
                        }
                    }
                }
                d.SoldToCustomer = (Customer)cacheManager.Get(typeof(Customer), d.SoldToParty);

                // Linking needs a ship-to customer. The delivery then joins the ticket if it has
                // an offline ticket number, the shipment if it has a shipment number, and its
                // parent's Claims if it has a parent number. The parent is looked up in the cache,
                // so it must have been read before the claim.
                if (d.ShipToCustomer != null)
                {
                    if (!d.OfflineTicketNumber.Equals(string.Empty))
                    {
                        babelSession.ScannedOfflineTicket.Deliveries.Add(d);
                    }

                    if (!d.ShipmentNumber.Equals(string.Empty))
                    {
                        babelSession.ScannedOfflineTicket.Shipment.Deliveries.Add(d);
                    }

                    if (!d.ParentNumber.Equals(string.Empty))
                    {
                        ((Delivery)cacheManager.Get(typeof(Delivery), d.ParentNumber)).Claims.Add(d);
                    }
                }
                else
                {
                    log.Debug(this, String.Format("Database: Delivery {0} of shipment {1} cannot be loaded because ship-to {2} is unavailable", d.Number, d.ShipmentNumber, d.ShipToParty));
                }

            }
        }

        /// <summary>
        /// Each row becomes an item cached by its Oid, and the same raw data is also added to the
        /// owning delivery's determinator; the delivery is expected to be cached.
        /// </summary>
        private void LoadStLocDeterminationItem()
        {
            foreach (DbStLocDetermination stLocDet in connection.Query<DbStLocDetermination>("select * from StLocDetermination"))
            {
                DeliveryStorageLocationDeterminatorItem item = new DeliveryStorageLocationDeterminatorItem(stLocDet.DeliveryNumber, stLocDet.Data);
                cacheManager.Add(item, item.Oid);

                Delivery del = (Delivery)cacheManager.Get(typeof(Delivery), item.DeliveryNumber);
                del.StLocDeterminator.AddEntry(stLocDet.Data);
            }
        }

        /// <summary>
        /// Returns the first User row with its password decrypted and its plant and product mapper
        /// resolved from the cache, or null when the table is empty. The user itself is not put
        /// into the cache here.
        /// </summary>
        private User LoadUser()
        {
            foreach (User user in connection.Query<User>("select * from User"))
            {
                user.Password = crypto.Decrypt(user.Password);
                user.Plant = (Plant)cacheManager.Get(typeof(Plant), user.Werks);
                user.ProductMapper = (ProductMapper)cacheManager.Get(typeof(ProductMapper), user.CompanyCode);
                return user;
            }
            return null;
        }

        /// <summary>
        /// Parameters, product list configs and transaction codes all hang off the user object
        /// passed in, so they need LoadUser's result.
        /// </summary>
        private void LoadParameter(User user)
        {
            foreach (Parameter tmp in connection.Query<Parameter>("select * from Parameter"))
            {
                user.AddParameter(tmp);
            }
        }

        private void LoadProductListConfig(User user)
        {
            foreach (ProductListConfig plc in connection.Query<ProductListConfig>("select * from ProductListConfig"))
            {
                user.ProductListConfigs.Add(plc);
            }
        }

        private void LoadTransactionCode(User user)
        {
            foreach (TransactionCode tCode in connection.Query<TransactionCode>("select * from TransactionCode"))
            {
                user.Credentials.Add(tCode);
            }
        }

        /// <summary>
        /// Appends to babelSession.OrderReasons; the list is not cleared here.
        /// </summary>
        private void LoadOrderReason()
        {
            foreach (OrderReason or in connection.Query<OrderReason>("select * from OrderReason"))
            {
                babelSession.OrderReasons.Add(or);
            }
        }

        /// <summary>
        /// Public and not called by StartUp; every call builds a new list from each row's Rejection
        /// projection.
        /// </summary>
        public List<ZMCT_S_REJECTION> LoadRejectionReason()
        {
            List<ZMCT_S_REJECTION> ret = new List<ZMCT_S_REJECTION>();
            foreach (DbRejectionReason dbRej in connection.Query<DbRejectionReason>("select * from RejectionReason"))
            {
                ret.Add(dbRej.Rejection);
            }
            return ret;
        }

        /// <summary>
        /// Wraps each stored row in a new AutoService and registers it in AutoServiceUtil, the same
        /// registry that SaveOfflineTicket writes back.
        /// </summary>
        private void LoadAutoService()
        {
            foreach (DbAutoService dbService in connection.Query<DbAutoService>("select * from AutoService"))
            {
                AutoService s = new AutoService(dbService.AutoService);
                AutoServiceUtil.instance.AddAutoService(s);
            }
        }

        /// <summary>
        /// Collects every stored text row and initialises CompanyCodeSpecificTextUtil once with the
        /// whole array; an empty table still calls Init, with an empty array.
        /// </summary>
        private void LoadCompanyCodeSpecificTexts()
        {
            List<ZMCT_S_SOAP_BUKRS_SPEC_TEXT> ccTexts = new List<ZMCT_S_SOAP_BUKRS_SPEC_TEXT>();

            foreach (DbCompanyCodeText dbCut in connection.Query<DbCompanyCodeText>("select * from CompanyCodeText"))
            {
                ccTexts.Add(dbCut.Data);
            }
            CompanyCodeSpecificTextUtil.instance.Init(ccTexts.ToArray());
        }

        private void LoadDeliveryHeaderTextLines(OfflineTicket ot)
        {
            List<DeliveryHeaderTextLine> headerTextLines = connection.Query<DeliveryHeaderTextLine>("select * from DeliveryHeaderText");
            ot.InitDeliveryHeaderTexts(headerTextLines);
        }

        /// <summary>
        /// Customers are cached by KunNr before contacts, materials, offline containers and
        /// deliveries look them up.
        /// </summary>
        private void LoadCustomer()
        {
            foreach (Customer cust in connection.Query<Customer>("select * from Customer"))
            {
                cacheManager.Add(cust, cust.KunNr);
            }
        }

        /// <summary>
        /// Expects the contact's customer to be cached. The contact is added to that customer and
        /// is not cached on its own.
        /// </summary>
        private void LoadCustomerContact()
        {
            foreach (CustomerContact custCont in connection.Query<CustomerContact>("select * from CustomerContact"))
            {
                (cacheManager.Get(typeof(Customer), custCont.KunNr) as Customer).AddContact(custCont);
            }
        }

        /// <summary>
        /// Each material is attached to the contact that GetContact returns for role "WE" and
        /// KunNr2. Rows without a matching customer or contact are dropped without logging.
        /// </summary>
        private void LoadCustomerMaterial()
        {
            foreach (CustomerMaterial custMat in connection.Query<CustomerMaterial>("select * from CustomerMaterial"))
            {
                Customer cust = cacheManager.Get(typeof(Customer), custMat.KunNr) as Customer;
                if (cust != null)
                {
                    CustomerContact custCont = cust.GetContact("WE", custMat.KunNr2);

                    if (custCont != null)
                    {
                        custCont.AddCustomerMaterial(custMat);
                    }
                }
            }
        }

        /// <summary>
        /// Links each container to its sold-to customer when that customer is cached and resolves
        /// the full and empty products by their Oid properties. The container is then cached by
        /// barcode, so one with an unknown customer stays cached but unlinked.
        /// </summary>
        private void LoadOfflineContainer()
        {
            foreach (OfflineContainer oc in connection.Query<OfflineContainer>("select * from OfflineContainer"))
            {
                Customer cust = (Customer)cacheManager.Get(typeof(Customer), oc.SoldToParty);
                if (cust != null)
                {
                    cust.OfflineContainer.Add(oc);
                }

                oc.MatFull = (Product)cacheManager.Get(typeof(Product), oc.MatNrFullOid);
                oc.MatEmpty = (Product)cacheManager.Get(typeof(Product), oc.MatNrEmptyOid);
                cacheManager.Add(oc, oc.Barcode);
            }
        }

        private void LoadPallet()
        {
            foreach (Pallet p in connection.Query<Pallet>("select * from Pallet"))
            {
                LoadIContainer(p);
            }
        }

        private void LoadBundle()
        {
            foreach (Bundle b in connection.Query<Bundle>("select * from Bundle"))
            {
                LoadIContainer(b);
            }
        }

        /// <summary>
        /// After the shared loading, a cylinder goes into its pallet's list if PalletBarcode is
        /// set, otherwise into its bundle's list if BundleBarcode is set; the pallet wins when both
        /// are set.
        /// </summary>
        private void LoadCylinder()
        {
            foreach (Cylinder c in connection.Query<Cylinder>("select * from Cylinder"))
            {
                LoadIContainer(c);

                if (!c.PalletBarcode.Equals(string.Empty))
                {
                    (cacheManager.Get(typeof(Pallet), c.PalletBarcode) as Pallet).Cylinder.Add(c);
                }
                else if (!c.BundleBarcode.Equals(string.Empty))
                {
                    (cacheManager.Get(typeof(Bundle), c.BundleBarcode) as Bundle).Cylinder.Add(c);
                }
            }
        }

        /// <summary>
        /// Also resolves the content product from ContentMatNrOid.
        /// </summary>
        private void LoadIceBin()
        {
            foreach (IceBin ib in connection.Query<IceBin>("select * from IceBin"))
            {
                LoadIContainer(ib);

                ib.ContentProduct = (Product)cacheManager.Get(typeof(Product), ib.ContentMatNrOid);
            }
        }

        private void LoadGenericContainer()
        {
            foreach (GenericContainer gen in connection.Query<GenericContainer>("select * from GenericContainer"))
            {
                LoadIContainer(gen);
            }
        }

        /// <summary>
        /// Resolves the full and empty products, caches the container by barcode, then links it. A
        /// PickingNumber equal to the ticket shipment's number means it was picked for the
        /// shipment; any other non-empty PickingNumber is taken as a DeliveryItem Oid, matching
        /// what SaveShipment and SaveDeliveryItem write. A non-empty DeliveryNumber is also a
        /// DeliveryItem Oid and adds the container to that item's delivered list. Empty strings
        /// mean no link, and Equals is called on both values, so they are expected to be non-null.
        /// </summary>
        private void LoadIContainer(IContainer cont)
        {
            cont.FullProduct = (Product)cacheManager.Get(typeof(Product), cont.MatNrFullOid);
            cont.EmptyProduct = (Product)cacheManager.Get(typeof(Product), cont.MatNrEmptyOid);

            cacheManager.Add(cont, cont.Barcode);

            if (!cont.PickingNumber.Equals(string.Empty))
            {
                if ((babelSession.ScannedOfflineTicket.Shipment != null) &&
                    cont.PickingNumber.Equals(babelSession.ScannedOfflineTicket.Shipment.Number))
                    babelSession.ScannedOfflineTicket.Shipment.PickedContainer.Add(cont);
                else
                    ((DeliveryItem)cacheManager.Get(typeof(DeliveryItem), cont.PickingNumber)).PickedContainer.Add(cont);
            }
            if (!cont.DeliveryNumber.Equals(string.Empty))
            {
                ((DeliveryItem)cacheManager.Get(typeof(DeliveryItem), cont.DeliveryNumber)).DeliveredContainer.Add(cont);
            }
        }

        /// <summary>
        /// Same picking rule as for containers, except that a picking number that matches no cached
        /// DeliveryItem is skipped.
        /// </summary>
        private void LoadMassProduct()
        {
            foreach (MassProduct p in connection.Query<MassProduct>("select * from MassProduct"))
            {
                cacheManager.Add(p, p.Oid);
                p.Product = (Product)cacheManager.Get(typeof(Product), p.MatnrOid);

                if (!p.PickingNumber.Equals(string.Empty))
                {
                    if ((babelSession.ScannedOfflineTicket.Shipment != null) &&
                        p.PickingNumber.Equals(babelSession.ScannedOfflineTicket.Shipment.Number))
                        babelSession.ScannedOfflineTicket.Shipment.PickedUntracked.Add(p);
                    else
                    {
                        DeliveryItem di = (DeliveryItem)cacheManager.Get(typeof(DeliveryItem), p.PickingNumber);
                        if (di != null)
                            di.Untracked.Add(p);
                    }
                }
            }
        }

        /// <summary>
        /// Routes extra services exactly like LoadMassProduct, into the same PickedUntracked and
        /// Untracked lists.
        /// </summary>
        private void LoadExtraService()
        {
            foreach (ExtraService e in connection.Query<ExtraService>("select * from ExtraService"))
            {
                cacheManager.Add(e, e.Oid);
                e.Product = (Product)cacheManager.Get(typeof(Product), e.MatnrOid);

                if (!e.PickingNumber.Equals(string.Empty))
                {
                    if ((babelSession.ScannedOfflineTicket.Shipment != null) &&
                        e.PickingNumber.Equals(babelSession.ScannedOfflineTicket.Shipment.Number))
                        babelSession.ScannedOfflineTicket.Shipment.PickedUntracked.Add(e);
                    else
                    {
                        DeliveryItem di = (DeliveryItem)cacheManager.Get(typeof(DeliveryItem), e.PickingNumber);
                        if (di != null)
                            di.Untracked.Add(e);
                    }
                }
            }
        }

        /// <summary>
        /// Caches each item by Oid, appends it to its cached delivery's Items and resolves its
        /// product from ProductOid, so this must run after LoadDelivery.
        /// </summary>
        private void LoadDeliveryItem()
        {
            foreach (DeliveryItem di in connection.Query<DeliveryItem>("select * from DeliveryItem"))
            {
                cacheManager.Add(di, di.Oid);
                ((Delivery)cacheManager.Get(typeof(Delivery), di.DeliveryNumber)).Items.Add(di);
                di.Product = (Product)cacheManager.Get(typeof(Product), di.ProductOid);
            }
        }
        #endregion

        #region Save fresh synchronized utils

        /// <summary>
        /// Persists the whole offline ticket graph by cascading through the per-type writers, all
        /// of which queue SQL on asyncManager. The ticket row is inserted if its number is new to
        /// the cache and updated otherwise. Then come deliveries, the shipment if present, the user
        /// and plant, and the container id creator. Last come the session- and utility-wide order
        /// reasons, auto services, rejections, header texts and company code texts. Several of
        /// those last groups are insert-only, so their rows are appended on every call.
        /// </summary>
        public void SaveOfflineTicket(OfflineTicket ot)
        {
            if (!cacheManager.Add(ot, ot.OfflineTicketNumber))
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Insert into OfflineTicket(OfflineTicketNumber,Werks) values(" + GetQuotedString(ot.OfflineTicketNumber) + "," + GetQuotedString(ot.Werks) + ")");
            }
            else
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Update OfflineTicket set Werks=" + GetQuotedString(ot.Werks) + " where OfflineTicketNumber=" + GetQuotedString(ot.OfflineTicketNumber));
            }
            foreach (Delivery d in ot.Deliveries)
            {
                SaveDelivery(d);
            }

            if (ot.HasShipment)
            {
                SaveShipment(ot.Shipment);
            }

            SaveUser(ot.User);

            SavePlant(ot.Plant);

            UpdateContainerIdCreator(ot.ContainerIdCreator);

            foreach (OrderReason or in babelSession.OrderReasons)
            {
                SaveOrderReason(or);
            }

            foreach (AutoService s in AutoServiceUtil.instance.AutoServices)
            {
                SaveAutoService(s);
            }

            foreach (Rejection rej in babelSession.Rejections)
            {
                SaveRejectionReason(rej);
            }

            foreach (DeliveryHeaderTextLine textLine in ot.DeliveryHeaderTextLines)
            {
                SaveDeliveryHeaderTextLine(textLine);
            }

            foreach (CompanyCodeSpecificTextLine line in CompanyCodeSpecificTextUtil.instance.TextLines)
            {
                SaveCompanyCodeSpecificText(line);
            }
        }

        /// <summary>
        /// Inserts one ProductGroup row per description of every group in ProductGroupUtil. There
        /// is no update path; DeleteProductInformation is what clears the table.
        /// </summary>
        public void SaveProductGroup()
        {
            foreach (ProductGroup prodGroup in ProductGroupUtil.Instance.GroupList)
            {
                foreach (ZMCT_S_PRODUCT_GROUP g in prodGroup.Descriptions)
                {
                    if (asyncManager != null)
                        asyncManager.Add2Transaction("Insert into ProductGroup(GasCode,Language,Description,BatchTerm) values(" + GetQuotedString(g.ZZ_PRODU) + "," + GetQuotedString(g.LANGUAGE) + "," + GetQuotedString(g.DESCRIPTION) + "," + GetQuotedString(g.BATCH_TERM) + ")");
                }
            }
        }

        /// <summary>
        /// Inserts or updates by Werks, then saves each storage location. SaveOfflineTicket reaches
        /// the same plant through SaveUser and again directly, so a plant saved twice gets an
        /// UPDATE the second time.
        /// </summary>
        private void SavePlant(Plant plant)
        {
            if (!cacheManager.Add(plant, plant.Werks))
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Insert into Plant(Werks,CompanyCode,Name1,Ort01,Pstlz,Stras,VkOrg,TelNo) values("
                                                    + GetQuotedString(plant.Werks) + "," + GetQuotedString(plant.CompanyCode) + "," + GetQuotedString(plant.Name1) + "," + GetQuotedString(plant.Ort01) + "," + GetQuotedString(plant.Pstlz) + "," + GetQuotedString(plant.Stras) + "," + GetQuotedString(plant.VkOrg) + "," + GetQuotedString(plant.TelephoneNumber) + ")");
            }
            else
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Update Plant set CompanyCode=" + GetQuotedString(plant.CompanyCode) + ",Name1=" + GetQuotedString(plant.Name1) + ",Ort01=" + GetQuotedString(plant.Ort01) + ",Pstlz=" + GetQuotedString(plant.Pstlz) + ",Stras=" + GetQuotedString(plant.Stras) + ",VkOrg=" + GetQuotedString(plant.VkOrg) + ",TelNo=" + GetQuotedString(plant.TelephoneNumber) + " where Werks=" + GetQuotedString(plant.Werks));
            }

            foreach (StorageLocation entry in plant.StorageLocations)
            {
                SaveStorageLoaction(entry);
            }
        }

        /// <summary>
        /// Insert-only: a storage location already cached under its Oid is not written again, so
        /// changes to a known one are not persisted here.
        /// </summary>
        private void SaveStorageLoaction(StorageLocation stLoc)
        {
            if (!cacheManager.Add(stLoc, stLoc.Oid))
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Insert into StorageLocation(Oid,Werks,Number,Description) values(" + GetQuotedString(stLoc.Oid) + "," + GetQuotedString(stLoc.Werks) + "," + GetQuotedString(stLoc.Number) + "," + GetQuotedString(stLoc.Description) + ")");
            }
        }

        /// <summary>
        /// Inserts or updates the user by UserId, re-encrypting the password each time. It then
        /// saves the parameters, the user's plant, the product list configs and the transaction
        /// codes; parameters, configs and codes are always inserted as new rows.
        /// </summary>
        private void SaveUser(User user)
        {
            if (!cacheManager.Add(user, user.UserId))
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Insert into User(UserId,CompanyCode,NameFirst,NameLast,Werks,VkOrg,VtWeg,SpArt,VkGrp,VkBur,EkOrg,EkGrp,Password) values("
                                                    + GetQuotedString(user.UserId) + "," + GetQuotedString(user.CompanyCode) + "," + GetQuotedString(user.NameFirst) + "," + GetQuotedString(user.NameLast) + "," + GetQuotedString(user.Werks) + "," + GetQuotedString(user.VkOrg) + "," + GetQuotedString(user.VtWeg) + "," + GetQuotedString(user.SpArt) + "," + GetQuotedString(user.VkGrp) + "," + GetQuotedString(user.VkBur) + "," + GetQuotedString(user.EkOrg) + "," + GetQuotedString(user.EkGrp) + "," + GetQuotedString(crypto.Encrypt(user.Password))
                                                    + ")");
            }
            else
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Update User set CompanyCode=" + GetQuotedString(user.CompanyCode) + ",NameFirst=" + GetQuotedString(user.NameFirst) + ",NameLast=" + GetQuotedString(user.NameLast) + ",Werks=" + GetQuotedString(user.Werks) + ",VkOrg=" + GetQuotedString(user.VkOrg) + ",VtWeg=" + GetQuotedString(user.VtWeg) + ",SpArt=" + GetQuotedString(user.SpArt) + ",VkGrp=" + GetQuotedString(user.VkGrp) + ",VkBur=" + GetQuotedString(user.VkBur) + ",EkOrg=" + GetQuotedString(user.EkOrg) + ",EkGrp=" + GetQuotedString(user.EkGrp) + ",Password=" + GetQuotedString(crypto.Encrypt(user.Password)) + " where UserId=" + GetQuotedString(user.UserId));
            }

            foreach (Parameter param in user.Parameter)
            {
                SaveParameter(param);
            }

            SavePlant(user.Plant);

            foreach (ProductListConfig p in user.ProductListConfigs)
            {
                SaveProductListConfig(p);
            }

            foreach (TransactionCode tCode in user.Credentials.TransactionCodes)
            {
                SaveTransactionCode(tCode);
            }
        }

        /// <summary>
        /// Always an insert; the AUTOINCREMENT Oid makes each call a new row.
        /// </summary>
        private void SaveParameter(Parameter param)
        {
            if (asyncManager != null)
                asyncManager.Add2Transaction("Insert into Parameter(ParameterName,Companycode,ParameterValue) values(" + GetQuotedString(param.ParameterName) + "," + GetQuotedString(param.Companycode) + "," + GetQuotedString(param.ParameterValue) + ")");
        }

        /// <summary>
        /// Inserts only when the barcode is new to the cache; an existing container's row is left
        /// as it is.
        /// </summary>
        private void SaveOfflineContainer(OfflineContainer oc)
        {
            if (!cacheManager.Add(oc, oc.Barcode))
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Insert into OfflineContainer(Barcode,BuKrs,BatchNumber,LockNumber,LockType,MatNrEmpty,MatNrFull,Plant,StorageLoc,StockType,Status,ContainerNumb,SoldToParty,BestBeforeDate) values("
                                                    + GetQuotedString(oc.Barcode) + "," + GetQuotedString(oc.BuKrs) + "," + GetQuotedString(oc.BatchNumber) + "," + GetQuotedString(oc.LockNumber) + "," + GetQuotedString(oc.LockType) + "," + GetQuotedString(oc.MatNrEmpty) + "," + GetQuotedString(oc.MatNrFull) + "," + GetQuotedString(oc.Plant) + "," + GetQuotedString(oc.StorageLoc) + "," + GetQuotedString(oc.StockType) + "," + GetQuotedString(oc.Status) + "," + GetQuotedString(oc.ContainerNumb) + "," + GetQuotedString(oc.SoldToParty) + "," + GetQuotedString(oc.BestBeforeDate)
                                                    + ")");
            }
        }

        /// <summary>
        /// TransactionId goes through whichever GetQuotedString overload matches its type, so it
        /// arrives as a quoted literal.
        /// </summary>
        private void SaveTransactionCode(TransactionCode tCode)
        {
            if (asyncManager != null)
                asyncManager.Add2Transaction("Insert into TransactionCode(TransactionId) values(" + GetQuotedString(tCode.TransactionId) + ")");
        }

        /// <summary>
        /// Insert-only and, unlike the cache-backed writers, it touches no cache, so every call
        /// appends a row.
        /// </summary>
        private void SaveOrderReason(OrderReason or)
        {
            if (asyncManager == null)
                return;

            asyncManager.Add2Transaction("Insert into OrderReason(Augru,Spras,Bezei) values(" + GetQuotedString(or.Augru) + "," + GetQuotedString(or.Spras) + "," + GetQuotedString(or.Bezei) + ")");
        }

        /// <summary>
        /// Writes one row per language key; a reason with descriptions in two languages produces
        /// two rows with the same Augru.
        /// </summary>
        private void SaveRejectionReason(Rejection rej)
        {
            foreach (string lang in rej.Descriptions.Keys)
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Insert into RejectionReason(Augru,Language,Reason) values("
                                                    + GetQuotedString(rej.Augru) + "," + GetQuotedString(lang) + "," + GetQuotedString(rej.Descriptions[lang]) + ")");
            }
        }

        /// <summary>
        /// Property names differ from the column names here: ServiceMaterial fills MatnrService and
        /// ControlMaterial fills MatnrControl. The value order must follow the column list exactly.
        /// </summary>
        private void SaveAutoService(AutoService service)
        {
            if (asyncManager == null)
                return;

            asyncManager.Add2Transaction("Insert into AutoService(CompanyCode,MatnrService,MoveTypeAction,ContainerType,ContainerStatus,MatnrControl,MoveTypeControl,PresentFlag,ItemFlag,OfflineFlag,DeliveryType,Priority,Quantity,Unit,AddFlag,ItemQtyFlag) values("
                                            + GetQuotedString(service.CompanyCode) + "," + GetQuotedString(service.ServiceMaterial) + "," + GetQuotedString(service.MoveTypeAction) + "," + GetQuotedString(service.ContainerType) + "," + GetQuotedString(service.ContainerStatus) + "," + GetQuotedString(service.ControlMaterial) + "," + GetQuotedString(service.MoveTypeControl) + "," + GetQuotedString(service.PresentFlag) + "," + GetQuotedString(service.ItemFlag) + "," + GetQuotedString(service.OfflineFlag) + "," + GetQuotedString(service.DeliveryType) + "," + GetQuotedString(service.Priority) + "," + GetQuotedString(service.Quantity) + "," + GetQuotedString(service.Unit) + "," + GetQuotedString(service.AddFlag) + "," + GetQuotedString(service.ItemQtyFlag)
                                            + ")");
        }

        private void SaveCompanyCodeSpecificText(CompanyCodeSpecificTextLine line)
        {
            if (asyncManager == null)
                return;

            asyncManager.Add2Transaction("Insert into CompanyCodeText(Language,TextId,LineId,Text) values(" + GetQuotedString(line.Language) + "," + GetQuotedString(line.TextId) + "," + GetQuotedString(line.LineId) + "," + GetQuotedString(line.Text) + ")");
        }

        private void SaveDeliveryHeaderTextLine(DeliveryHeaderTextLine textLine)
        {
            if (asyncManager == null)
                return;

            asyncManager.Add2Transaction("Insert into DeliveryHeaderText(DeliveryNumber,TextId,Language,LineNumber,Text) values(" + GetQuotedString(textLine.DeliveryNumber) + "," + GetQuotedString(textLine.TextId) + "," + GetQuotedString(textLine.Language) + "," + GetQuotedString(textLine.LineNumber) + "," + GetQuotedString(textLine.Text) + ")");
        }

        /// <summary>
        /// A null customer or a missing asyncManager is logged and skipped before the cache is
        /// touched. The customer row is inserted only when KunNr is new to the cache, and there is
        /// no update path. Its contacts, with their materials, and its offline containers are
        /// passed on either way: contacts as plain inserts, offline containers as inserts if new.
        /// </summary>
        private void SaveCustomer(Customer cust)
        {
            // Null / unvollständige BO sauber behandeln
            if (cust == null)
            {
                log?.Debug(this, "Database: SaveCustomer called with null => skipped.");
                return;
            }

            if (asyncManager == null)
            {
                log?.Debug(this, "Database: SaveCustomer called but asyncManager is null => skipped.");
                return;
            }

            if (!cacheManager.Add(cust, cust.KunNr))
            {
                asyncManager.Add2Transaction(
                    "Insert into Customer(KunNr,AufSd,CasSd,FakSd,LiefSd,Sperr,KtoKd,AufsdActive,LifsdActive) values(" +
                    GetQuotedString(cust.KunNr) + "," +
                    GetQuotedString(cust.AufSd) + "," +
                    GetQuotedString(cust.CasSd) + "," +
                    GetQuotedString(cust.FakSd) + "," +
                    GetQuotedString(cust.LiefSd) + "," +
                    GetQuotedString(cust.Sperr) + "," +
                    GetQuotedString(cust.KtoKd) + "," +
                    GetQuotedString(cust.AufsdActive) + "," +
                    GetQuotedString(cust.LifsdActive) +
                    ")"
                );
            }

            if (cust.Contacts != null)
            {
                foreach (CustomerContact custCont in cust.Contacts)
                {
                    if (custCont != null)
                        SaveCustomerContact(custCont);
                }
            }

            if (cust.OfflineContainer != null)
            {
                foreach (OfflineContainer oc in cust.OfflineContainer)
                {
                    if (oc != null)
                        SaveOfflineContainer(oc);
                }
            }
        }

        /// <summary>
        /// Always inserts the contact and then each of its customer materials as new rows.
        /// </summary>
        private void SaveCustomerContact(CustomerContact custCont)
        {
            if (asyncManager != null)
                asyncManager.Add2Transaction("Insert into CustomerContact(KunNr,KunNr2,ParVw,Name1,Name2,Ort01,ParZa,Pstlz,Regio,Spart,Stras,Telf1,VkOrg,VtWeg,DefPa,NoExtraload,MaxCylProdYear) values ("
                                                + GetQuotedString(custCont.KunNr) + "," + GetQuotedString(custCont.KunNr2) + "," + GetQuotedString(custCont.ParVw) + "," + GetQuotedString(custCont.Name1) + "," + GetQuotedString(custCont.Name2) + "," + GetQuotedString(custCont.Ort01) + "," + GetQuotedString(custCont.ParZa) + "," + GetQuotedString(custCont.Pstlz) + "," + GetQuotedString(custCont.Regio) + "," + GetQuotedString(custCont.Spart) + "," + GetQuotedString(custCont.Stras) + "," + GetQuotedString(custCont.Telf1) + "," + GetQuotedString(custCont.VkOrg) + "," + GetQuotedString(custCont.VtWeg) + "," + GetQuotedString(custCont.DefPa) + "," + GetQuotedString(custCont.NoExtraload) + "," + GetQuotedString(custCont.MaxCylProdYear) + ")");

            foreach (CustomerMaterial custMat in custCont.CustomerMaterials)
            {
                SaveCustomerMaterial(custMat);
            }
        }

        private void SaveCustomerMaterial(CustomerMaterial custMat)
        {
            if (asyncManager != null)
                asyncManager.Add2Transaction("Insert into CustomerMaterial(KunNr,KunNr2,Matnr,KdMat) values("
                                                + GetQuotedString(custMat.KunNr) + "," + GetQuotedString(custMat.KunNr2) + "," + GetQuotedString(custMat.Matnr) + "," + GetQuotedString(custMat.KdMat) + ")");
        }

        private void SaveProductListConfig(ProductListConfig plc)
        {
            if (asyncManager != null)
                asyncManager.Add2Transaction("Insert into ProductListConfig(CompanyCode,MaterialDescription,QuantityActual,QuantityOrdered,QuantityUnit,Volume,VolumeUnit,Status,StorageLocation,StockType,ItemType,ItemInfo,TransactionCode,SortingType,Extraload,BoldText) values("
                                                + GetQuotedString(plc.CompanyCode) + "," + GetQuotedString(plc.MaterialDescription) + "," + GetQuotedString(plc.QuantityActual) + "," + GetQuotedString(plc.QuantityOrdered) + "," + GetQuotedString(plc.QuantityUnit) + "," + GetQuotedString(plc.Volume) + "," + GetQuotedString(plc.VolumeUnit) + "," + GetQuotedString(plc.Status) + "," + GetQuotedString(plc.StorageLocation) + "," + GetQuotedString(plc.StockType) + "," + GetQuotedString(plc.ItemType) + "," + GetQuotedString(plc.ItemInfo) + "," + GetQuotedString(plc.TransactionCode) + "," + GetQuotedString(plc.SortingType) + "," + GetQuotedString(plc.Extraload) + "," + GetQuotedString(plc.BoldText)
                                                + ")");
        }
        
        /// <summary>
        /// Writes the delivery first (UpdateDelivery may delete it instead), then its items with
        /// their picked goods, then the customers, then the storage location rules. If
        /// ShipToCustomer is unset, it is looked up by ShipToParty and, failing that, taken from
        /// SoldToCustomer; whichever is found is stored back on the delivery. A missing ship-to
        /// customer only skips that one customer save.
        /// </summary>
        private void SaveDelivery(Delivery del)
        {
            // Null / unvollständige BO sauber behandeln
            if (del == null)
            {
                log?.Debug(this, "Database: SaveDelivery called with null => skipped.");
                return;
            }

            UpdateDelivery(del);

            if (del.Items != null)
            {
                foreach (DeliveryItem i in del.Items)
                {
                    if (i != null)
                        SaveDeliveryItem(i);
                }
            }

            // ShipToCustomer kann je nach Backend/Datenlage NULL sein
            Customer shipToCust = del.ShipToCustomer;

            if (shipToCust == null && !String.IsNullOrEmpty(del.ShipToParty))
            {
                // Falls ShipToCustomer nicht gesetzt ist, anhand der Nummer nachladen (falls vorhanden)
                shipToCust = (Customer)cacheManager.Get(typeof(Customer), del.ShipToParty);
                if (shipToCust != null)
                    del.ShipToCustomer = shipToCust;
            }

            if (shipToCust == null && del.SoldToCustomer != null)
            {
                // Fallback: wenn ShipToParty fehlt/unbekannt, aber SoldToCustomer da ist
                shipToCust = del.SoldToCustomer;
                del.ShipToCustomer = shipToCust;
            }

            if (shipToCust != null)
            {
                SaveCustomer(shipToCust);
            }
            else
            {
                log?.Debug(this, $"Database: SaveDelivery({del.Number}) ShipToCustomer is NULL (ShipToParty={del.ShipToParty}). Skipped SaveCustomer(shipTo).");
                // kein Exit: Delivery/Items/Untracked sollen trotzdem gespeichert werden
            }

            // SoldToCustomer kann ebenfalls NULL sein
            if (del.SoldToCustomer != null)
            {
                SaveCustomer(del.SoldToCustomer);
            }

            if (del.StLocDeterminator?.Items != null)
            {
                foreach (DeliveryStorageLocationDeterminatorItem item in del.StLocDeterminator.Items)
                {
                    if (item != null)
                        SaveStorageLocationDeterminatorItem(item);
                }
            }
        }

        /// <summary>
        /// Stamps the shipment number into the PickingNumber of every picked container and
        /// untracked item before saving it. That is the value LoadIContainer and the untracked
        /// loaders compare with the shipment number to route them back.
        /// </summary>
        private void SaveShipment(Shipment shipment)
        {
            UpdateShipment(shipment);

            foreach (Delivery d in shipment.Deliveries)
            {
                SaveDelivery(d);
            }

            foreach (IContainer c in shipment.PickedContainer)
            {
                c.PickingNumber = shipment.Number;
                SaveContainer(c);
            }
            foreach (IUntracked untr in shipment.PickedUntracked)
            {
                untr.PickingNumber = shipment.Number;
                SaveUntracked(untr);
            }
        }

        /// <summary>
        /// Like the shipment case, but PickingNumber becomes the item's Oid, so on load the goods
        /// are found through the cached DeliveryItem.
        /// </summary>
        private void SaveDeliveryItem(DeliveryItem item)
        {
            UpdateDeliveryItem(item);

            foreach (IContainer c in item.PickedContainer)
            {
                c.PickingNumber = item.Oid;
                SaveContainer(c);
            }

            foreach (IUntracked untr in item.Untracked)
            {
                untr.PickingNumber = item.Oid;
                SaveUntracked(untr);
            }
        }

        /// <summary>
        /// Dispatches on TypeOfContainer to the matching table writer: Bottle maps to Cylinder and
        /// Tank to IceBin, and any type not listed writes nothing.
        /// </summary>
        private void SaveContainer(IContainer cont)
        {
            switch (cont.TypeOfContainer)
            {
                case ContainerType.Bottle:
                    UpdateCylinder(cont as Cylinder);
                    break;
                case ContainerType.Bundle:
                    UpdateBundle(cont as Bundle);
                    break;
                case ContainerType.Pallet:
                    UpdatePallet(cont as Pallet);
                    break;
                case ContainerType.Tank:
                    UpdateIceBin(cont as IceBin);
                    break;
                case ContainerType.Generic:
                    UpdateGenericContainer(cont as GenericContainer);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only MassProduct and ExtraService have tables; any other IUntracked type is ignored.
        /// </summary>
        private void SaveUntracked(IUntracked untr)
        {
            if (untr is MassProduct)
            {
                UpdateMassProduct(untr as MassProduct);
            }
            else if (untr is ExtraService)
            {
                UpdateExtraService(untr as ExtraService);
            }
        }

        /// <summary>
        /// Insert-only by Oid; the StorageLocation property fills the Lgort column.
        /// </summary>
        private void SaveStorageLocationDeterminatorItem(DeliveryStorageLocationDeterminatorItem item)
        {
            if (!cacheManager.Add(item, item.Oid))
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Insert into StLocDetermination(Oid,DeliveryNumber,Werks,Mtart,Matnr,Pstyv,Kunnr,CustomerOwned,Lgort) values("
                                                    + GetQuotedString(item.Oid) + "," + GetQuotedString(item.DeliveryNumber) + "," + GetQuotedString(item.Werks) + "," + GetQuotedString(item.Mtart) + "," + GetQuotedString(item.Matnr) + "," + GetQuotedString(item.Pstyv) + "," + GetQuotedString(item.Kunnr) + "," + GetQuotedString(item.CustomerOwned) + "," + GetQuotedString(item.StorageLocation)
                                                    + ")");
            }
        }
        #endregion

        #region Update Database 

        /// <summary>
        /// Here Add returning true means the BuKrs was already cached, so an UPDATE is queued; a
        /// new key queues an INSERT.
        /// </summary>
        public void UpdateLastSyncTimeStamp(LastSyncTimeStamp lsts)
        {
            if (cacheManager.Add(lsts, lsts.BuKrs))
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("update LastSyncTimeStamp set TimeStamp=" + GetQuotedString(lsts.TimeStamp) + " where BuKrs=" + GetQuotedString(lsts.BuKrs));
            }
            else
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("insert into LastSyncTimeStamp(BuKrs, TimeStamp) values(" + GetQuotedString(lsts.BuKrs) + "," + GetQuotedString(lsts.TimeStamp) + ")");
            }
        }

        /// <summary>
        /// Same insert-or-update choice, keyed by the mapping's Oid.
        /// </summary>
        public void UpdateProductMapping(ProductMapping mapping)
        {
            if (cacheManager.Add(mapping, mapping.Oid))
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("update ProductMapping set BuKrs=" + GetQuotedString(mapping.BuKrs) + ", FullNumber=" + GetQuotedString(mapping.FullNumber) + ", EmptyNumber=" + GetQuotedString(mapping.EmptyNumber) + " where Oid=" + GetQuotedString(mapping.Oid));
            }
            else
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("insert into ProductMapping(Oid, BuKrs, FullNumber, EmptyNumber) values(" + GetQuotedString(mapping.Oid) + "," + GetQuotedString(mapping.BuKrs) + "," + GetQuotedString(mapping.FullNumber) + "," + GetQuotedString(mapping.EmptyNumber) + ")");
            }
        }

        /// <summary>
        /// Mappers can only be added: a BuKrs already in the cache throws. For a new mapper the row
        /// is inserted and each mapping is written through UpdateProductMapping. Once
        /// DeleteProductInformation has cleared the mapper cache, a mapper can be added again.
        /// </summary>
        public void UpdateProductMapper(ProductMapper mapper)
        {
            if (cacheManager.Add(mapper, mapper.BuKrs))
            {
                throw new System.Exception("Existing product mapper saved");
            }
            else
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("insert into ProductMapper(BuKrs) values(" + GetQuotedString(mapper.BuKrs) + ")");

                foreach (ProductMapping mapping in mapper.ProductMappings)
                {
                    UpdateProductMapping(mapping);
                }
            }
        }

        /// <summary>
        /// Writes the product's descriptions first and then the product itself, each as an UPDATE
        /// if its Oid was cached and an INSERT otherwise. The cache is updated even when
        /// asyncManager is null.
        /// </summary>
        public void UpdateProduct(Product product)
        {
            foreach (ProductDescription pd in product.ProductDescriptions)
            {
                if (cacheManager.Add(pd, pd.Oid))
                {
                    if (asyncManager != null)
                        asyncManager.Add2Transaction("update ProductDescription set ProductNumber=" + GetQuotedString(pd.ProductNumber) + ", Language=" + GetQuotedString(pd.Language) + ", Description=" + GetQuotedString(pd.Description) + ", Unit=" + GetQuotedString(pd.Unit) + " where Oid=" + GetQuotedString(pd.Oid));
                }
                else
                {
                    if (asyncManager != null)
                        asyncManager.Add2Transaction("insert into ProductDescription(Oid, ProductNumber, Language, Description, Unit) values(" + GetQuotedString(pd.Oid) + "," + GetQuotedString(pd.ProductNumber) + "," + GetQuotedString(pd.Language) + "," + GetQuotedString(pd.Description) + "," + GetQuotedString(pd.Unit) + ")");
                }
            }

            if (cacheManager.Add(product, product.Oid))
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("update Product set ProductNumber=" + GetQuotedString(product.ProductNumber) + ", BuKrs=" + GetQuotedString(product.BuKrs) + ", ProductType=" + GetQuotedString(product.ProductType) + ", SalesUnit=" + GetQuotedString(product.SalesUnit) + ", Spart=" + GetQuotedString(product.Spart) + ", BestBefore=" + GetQuotedString(product.BestBefore) + ", CustomerOwned=" + GetQuotedString(product.CustomerOwned) + ", ContainerType=" + GetQuotedString(product.ContainerType) + ", Tracked=" + GetQuotedString(product.Tracked) + ", Batch=" + GetQuotedString(product.Batch) + ", AnalysisType=" + GetQuotedString(product.AnalysisType) + ", Configurable=" + GetQuotedString(product.Configurable) + ", Volum=" + GetQuotedString(product.Volum) + ", VolEh=" + GetQuotedString(product.VolEh) + ", MhdRz=" + GetQuotedString(product.MhdRz) + ", Iprkz=" + GetQuotedString(product.Iprkz) + ", BrGew=" + GetQuotedString(product.BrGew) + ", TestPressure=" + GetQuotedString(product.TestPressure) + ", ProductGroup=" + GetQuotedString(product.ProductGroup) + ", ProductCategory=" + GetQuotedString(product.ProductCategory) + ", ProductSegment=" + GetQuotedString(product.ProductSegment) + ", FillPressure=" + GetQuotedString(product.FillPressure) + ", ValuationCategory=" + GetQuotedString(product.ValuationCategory) + ", MaterialGroup4=" + GetQuotedString(product.MaterialGroup4) + " where Oid=" + GetQuotedString(product.Oid));
            }
            else
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("insert into Product(Oid, ProductNumber, BuKrs, ProductType, SalesUnit, Spart, BestBefore, CustomerOwned, ContainerType, Tracked, Batch, AnalysisType, Configurable, Volum, VolEh, MhdRz, Iprkz, BrGew, TestPressure, ProductGroup, ProductCategory, ProductSegment, FillPressure, ValuationCategory, MaterialGroup4) values(" + GetQuotedString(product.Oid) + "," + GetQuotedString(product.ProductNumber) + "," + GetQuotedString(product.BuKrs) + "," + GetQuotedString(product.ProductType) + "," + GetQuotedString(product.SalesUnit) + "," + GetQuotedString(product.Spart) + "," + GetQuotedString(product.BestBefore) + "," + GetQuotedString(product.CustomerOwned) + "," + GetQuotedString(product.ContainerType) + "," + GetQuotedString(product.Tracked) + "," + GetQuotedString(product.Batch) + "," + GetQuotedString(product.AnalysisType) + "," + GetQuotedString(product.Configurable) + "," + GetQuotedString(product.Volum) + "," + GetQuotedString(product.VolEh) + "," + GetQuotedString(product.MhdRz) + "," + GetQuotedString(product.Iprkz) + "," + GetQuotedString(product.BrGew) + "," + GetQuotedString(product.TestPressure) + "," + GetQuotedString(product.ProductGroup) + "," + GetQuotedString(product.ProductCategory) + "," + GetQuotedString(product.ProductSegment) + "," + GetQuotedString(product.FillPressure) + "," + GetQuotedString(product.ValuationCategory) + "," + GetQuotedString(product.MaterialGroup4) + ")");
            }
        }

        /// <summary>
        /// A delivery with UpdateFlag "I" and no items is removed rather than saved: it leaves the
        /// cache, a DELETE is queued only if it was there, and it is never inserted. Otherwise the
        /// usual insert-or-update by Number applies. The Transport* properties fill the VehicleId,
        /// DriverId and DriverName columns.
        /// </summary>
        public void UpdateDelivery(Delivery delivery)
        {
            if ((delivery.UpdateFlag.Equals("I")) && (delivery.Items.Count == 0))
            {
                if (cacheManager.Remove(typeof(Delivery), delivery.Number))
                {
                    if (asyncManager != null)
                        asyncManager.Add2Transaction("Delete from Delivery where Number=" + GetQuotedString(delivery.Number));
                }
                return;
            }

            if (cacheManager.Add(delivery, delivery.Number))
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("update Delivery set BuKrs=" + GetQuotedString(delivery.BuKrs) + ",DeliveryDate=" + GetQuotedString(delivery.DeliveryDate) + ",ShipmentNumber=" + GetQuotedString(delivery.ShipmentNumber) + ",OfflineTicketNumber=" + GetQuotedString(delivery.OfflineTicketNumber) + ",DeliveryType=" + GetQuotedString(delivery.DeliveryType) + ",ShipToParty=" + GetQuotedString(delivery.ShipToParty) + ",SoldToParty=" + GetQuotedString(delivery.SoldToParty) + ",Spart=" + GetQuotedString(delivery.Spart) + ",Status=" + GetQuotedString(delivery.Status) + ",UpdateFlag=" + GetQuotedString(delivery.UpdateFlag) + ",VkBur=" + GetQuotedString(delivery.VkBur) + ",VkOrg=" + GetQuotedString(delivery.VkOrg) + ",VStel=" + GetQuotedString(delivery.VStel) + ",VtWeg=" + GetQuotedString(delivery.VtWeg) + ",EkGrp=" + GetQuotedString(delivery.EkGrp) + ",ParentNumber=" + GetQuotedString(delivery.ParentNumber) + ",OrderNumber=" + GetQuotedString(delivery.OrderNumber) + ",OrderReason=" + GetQuotedString(delivery.OrderReason) + ",IsOpen=" + GetQuotedString(delivery.IsOpen) + ",SapMaxItemNumber=" + GetQuotedString(delivery.SapMaxItemNumber) + ",CustomerOrderNumber=" + GetQuotedString(delivery.CustomerOrderNumber) + ",CustomerOrderDate=" + GetQuotedString(delivery.CustomerOrderDate) + ",Sto2Step=" + GetQuotedString(delivery.Sto2Step) + ",DePalletSto=" + GetQuotedString(delivery.DePalletSto) + ",RejectionReason=" + GetQuotedString(delivery.RejectionReason) + ",VehicleId=" + GetQuotedString(delivery.TransportVehicleId) + ",DriverId=" + GetQuotedString(delivery.TransportDriverId) + ",DriverName=" + GetQuotedString(delivery.TransportDriverName) + ",OrderType=" + GetQuotedString(delivery.OrderType) + " where Number=" + GetQuotedString(delivery.Number));
            }
            else
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("insert into Delivery(Number,BuKrs,DeliveryDate,ShipmentNumber,OfflineTicketNumber,DeliveryType,ShipToParty,SoldToParty,Spart,Status,UpdateFlag,VkBur,VkOrg,VStel,VtWeg,EkGrp,ParentNumber,OrderNumber,OrderReason,IsOpen,SapMaxItemNumber,CustomerOrderNumber,CustomerOrderDate,Sto2Step,DePalletSto,RejectionReason,VehicleId,DriverId,DriverName,OrderType) "
                   + "values("
                               + GetQuotedString(delivery.Number) + ","
                               + GetQuotedString(delivery.BuKrs) + ","
                               + GetQuotedString(delivery.DeliveryDate) + ","
                               + GetQuotedString(delivery.ShipmentNumber) + ","
                               + GetQuotedString(delivery.OfflineTicketNumber) + ","
                               + GetQuotedString(delivery.DeliveryType) + ","
                               + GetQuotedString(delivery.ShipToParty) + ","
                               + GetQuotedString(delivery.SoldToParty) + ","
                               + GetQuotedString(delivery.Spart) + ","
                               + GetQuotedString(delivery.Status) + ","
                               + GetQuotedString(delivery.UpdateFlag) + ","
                               + GetQuotedString(delivery.VkBur) + ","
                               + GetQuotedString(delivery.VkOrg) + ","
                               + GetQuotedString(delivery.VStel) + ","
                               + GetQuotedString(delivery.VtWeg) + ","
                               + GetQuotedString(delivery.EkGrp) + ","
                               + GetQuotedString(delivery.ParentNumber) + ","
                               + GetQuotedString(delivery.OrderNumber) + ","
                               + GetQuotedString(delivery.OrderReason) + ","
                               + GetQuotedString(delivery.IsOpen) + ","
                               + GetQuotedString(delivery.SapMaxItemNumber) + ","
                               + GetQuotedString(delivery.CustomerOrderNumber) + ","
                               + GetQuotedString(delivery.CustomerOrderDate) + ","
                               + GetQuotedString(delivery.Sto2Step) + ","
                               + GetQuotedString(delivery.DePalletSto) + ","
                               + GetQuotedString(delivery.RejectionReason) + ","
                               + GetQuotedString(delivery.TransportVehicleId) + ","
                               + GetQuotedString(delivery.TransportDriverId) + ","
                               + GetQuotedString(delivery.TransportDriverName) + ","
                               + GetQuotedString(delivery.OrderType) + ")");
            }
        }

        /// <summary>
        /// Insert-or-update keyed by shipment Number, with the same column order in both
        /// statements.
        /// </summary>
        public void UpdateShipment(Shipment shipment)
        {
            if (cacheManager.Add(shipment, shipment.Number))
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("update Shipment set CompanyCode=" + GetQuotedString(shipment.CompanyCode) + ",Distance=" + GetQuotedString(shipment.Distance) + ",DistanceUnit=" + GetQuotedString(shipment.DistanceUnit) + ",Duration=" + GetQuotedString(shipment.Duration) + ",EndDate=" + GetQuotedString(shipment.EndDate) + ",EndPlant=" + GetQuotedString(shipment.EndPlant) + ",EndTime=" + GetQuotedString(shipment.EndTime) + ",PlanningPoint=" + GetQuotedString(shipment.PlanningPoint) + ",RestPeriod=" + GetQuotedString(shipment.RestPeriod) + ",StartDate=" + GetQuotedString(shipment.StartDate) + ",StartMileage=" + GetQuotedString(shipment.StartMileage) + ",StartTime=" + GetQuotedString(shipment.StartTime) + ",UpdateFlag=" + GetQuotedString(shipment.UpdateFlag) + ",Vehicle=" + GetQuotedString(shipment.Vehicle) + ",Status=" + GetQuotedString(shipment.Status) + " where Number=" + GetQuotedString(shipment.Number));
            }
            else
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("insert into Shipment(Number,CompanyCode,Distance,DistanceUnit,Duration,EndDate,EndPlant,EndTime,PlanningPoint,RestPeriod,StartDate,StartMileage,StartTime,UpdateFlag,Vehicle,Status) "
                + "values("
                                 + GetQuotedString(shipment.Number) + ","
                                 + GetQuotedString(shipment.CompanyCode) + ","
                                 + GetQuotedString(shipment.Distance) + ","
                                 + GetQuotedString(shipment.DistanceUnit) + ","
                                 + GetQuotedString(shipment.Duration) + ","
                                 + GetQuotedString(shipment.EndDate) + ","
                                 + GetQuotedString(shipment.EndPlant) + ","
                                 + GetQuotedString(shipment.EndTime) + ","
                                 + GetQuotedString(shipment.PlanningPoint) + ","
                                 + GetQuotedString(shipment.RestPeriod) + ","
                                 + GetQuotedString(shipment.StartDate) + ","
                                 + GetQuotedString(shipment.StartMileage) + ","
                                 + GetQuotedString(shipment.StartTime) + ","
                                 + GetQuotedString(shipment.UpdateFlag) + ","
                                 + GetQuotedString(shipment.Vehicle) + ","
                                 + GetQuotedString(shipment.Status) + ")");
            }
        }

        /// <summary>
        /// A cylinder with an empty DeliveryNumber, whose ContainerId the ticket's
        /// ContainerIdCreator reports as created locally, is deleted if cached and is never
        /// inserted. Otherwise it is inserted or updated by barcode, the update being the common
        /// SET clause plus the cylinder columns. The other four container writers start with the
        /// same rule, so all need ScannedOfflineTicket.ContainerIdCreator to be set.
        /// </summary>
        private void UpdateCylinder(Cylinder cyl)
        {
            if (cyl.DeliveryNumber.Equals(string.Empty) && babelSession.ScannedOfflineTicket.ContainerIdCreator.IsCreatedContainerID(cyl.ContainerId))
            {
                if (cacheManager.Remove(typeof(Cylinder), cyl.Barcode))
                {
                    if (asyncManager != null)
                        asyncManager.Add2Transaction("Delete from Cylinder where Barcode=" + GetQuotedString(cyl.Barcode));
                }
                return;
            }

            if (cacheManager.Add(cyl, cyl.Barcode))
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Update Cylinder" + CommonContainerUpdateString(cyl) + ",BatchNumber=" + GetQuotedString(cyl.BatchNumber) + ",BestBeforeDate=" + GetQuotedString(cyl.BestBeforeDate) + ",ClaimLabel=" + GetQuotedString(cyl.ClaimLabel) + ",ValveSerNumber=" + GetQuotedString(cyl.ValveSerNumber) + ",BundleBarcode=" + GetQuotedString(cyl.BundleBarcode) + ",ManufDate=" + GetQuotedString(cyl.ManufDate) + ",PalletBarcode=" + GetQuotedString(cyl.PalletBarcode) + " where Barcode=" + GetQuotedString(cyl.Barcode));
            }
            else
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Insert into Cylinder(Barcode,ContainerId,ContainerNumb,MatNrEmpty,MatNrFull,CompanyCode,ContainerType,CustomerNumber,Status,Plant,StorageLoc,StockType,LockUser,LockType,LockNumber,AufNr,PosNr,LastMovementNr,PickingNumber,DeliveryNumber,HasUnknownProduct,BatchNumber,BestBeforeDate,ClaimLabel,ValveSerNumber,ManufDate,BundleBarcode,PalletBarcode) values("
                                                    + CommonContainerSaveString(cyl) + "," + GetQuotedString(cyl.BatchNumber) + "," + GetQuotedString(cyl.BestBeforeDate) + "," + GetQuotedString(cyl.ClaimLabel) + "," + GetQuotedString(cyl.ValveSerNumber) + "," + GetQuotedString(cyl.ManufDate) + "," + GetQuotedString(cyl.BundleBarcode) + "," + GetQuotedString(cyl.PalletBarcode)
                                                    + ")");
            }
        }

        /// <summary>
        /// Pallet adds only MaxCylQty after the common columns.
        /// </summary>
        private void UpdatePallet(Pallet pal)
        {
            if (pal.DeliveryNumber.Equals(string.Empty) && babelSession.ScannedOfflineTicket.ContainerIdCreator.IsCreatedContainerID(pal.ContainerId))
            {
                if (cacheManager.Remove(typeof(Pallet), pal.Barcode))
                {
                    if (asyncManager != null)
                        asyncManager.Add2Transaction("Delete from Pallet where Barcode=" + GetQuotedString(pal.Barcode));
                }
                return;
            }

            if (cacheManager.Add(pal, pal.Barcode))
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Update Pallet" + CommonContainerUpdateString(pal) + ",MaxCylQty=" + GetQuotedString(pal.MaxCylinderQuantity) + " where Barcode=" + GetQuotedString(pal.Barcode));
            }
            else
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Insert into Pallet(Barcode,ContainerId,ContainerNumb,MatNrEmpty,MatNrFull,CompanyCode,ContainerType,CustomerNumber,Status,Plant,StorageLoc,StockType,LockUser,LockType,LockNumber,AufNr,PosNr,LastMovementNr,PickingNumber,DeliveryNumber,HasUnknownProduct,MaxCylQty) values("
                   + CommonContainerSaveString(pal) + "," + GetQuotedString(pal.MaxCylinderQuantity)
                   + ")");
            }
        }

        /// <summary>
        /// Bundle adds batch number, best-before date and claim label after the common columns.
        /// </summary>
        private void UpdateBundle(Bundle bun)
        {
            if (bun.DeliveryNumber.Equals(string.Empty) && babelSession.ScannedOfflineTicket.ContainerIdCreator.IsCreatedContainerID(bun.ContainerId))
            {
                if (cacheManager.Remove(typeof(Bundle), bun.Barcode))
                {
                    if (asyncManager != null)
                        asyncManager.Add2Transaction("Delete from Bundle where Barcode=" + GetQuotedString(bun.Barcode));
                }
                return;
            }

            if (cacheManager.Add(bun, bun.Barcode))
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Update Bundle" + CommonContainerUpdateString(bun) + ",BatchNumber=" + GetQuotedString(bun.BatchNumber) + ",BestBeforeDate=" + GetQuotedString(bun.BestBeforeDate) + ",ClaimLabel=" + GetQuotedString(bun.ClaimLabel) + " where Barcode=" + GetQuotedString(bun.Barcode));
            }
            else
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Insert into Bundle(Barcode,ContainerId,ContainerNumb,MatNrEmpty,MatNrFull,CompanyCode,ContainerType,CustomerNumber,Status,Plant,StorageLoc,StockType,LockUser,LockType,LockNumber,AufNr,PosNr,LastMovementNr,PickingNumber,DeliveryNumber,HasUnknownProduct,BatchNumber,BestBeforeDate,ClaimLabel) values("
                    + CommonContainerSaveString(bun) + "," + GetQuotedString(bun.BatchNumber) + "," + GetQuotedString(bun.BestBeforeDate) + "," + GetQuotedString(bun.ClaimLabel)
                    + ")");
            }

        }

        /// <summary>
        /// IceBin adds batch, content material, actual amount with its unit, and claim label after
        /// the common columns.
        /// </summary>
        private void UpdateIceBin(IceBin ice)
        {
            if (ice.DeliveryNumber.Equals(string.Empty) && babelSession.ScannedOfflineTicket.ContainerIdCreator.IsCreatedContainerID(ice.ContainerId))
            {
                if (cacheManager.Remove(typeof(IceBin), ice.Barcode))
                {
                    if (asyncManager != null)
                        asyncManager.Add2Transaction("Delete from IceBin where Barcode=" + GetQuotedString(ice.Barcode));
                }
                return;
            }

            if (cacheManager.Add(ice, ice.Barcode))
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Update IceBin" + CommonContainerUpdateString(ice) + ",BatchNumber=" + GetQuotedString(ice.BatchNumber) + ",ContentMatNr=" + GetQuotedString(ice.ContentMatNr) + ",ActualAmount=" + GetQuotedString(ice.ActualAmount) + ",AmountUnit=" + GetQuotedString(ice.AmountUnit) + ",ClaimLabel=" + GetQuotedString(ice.ClaimLabel) + " where Barcode=" + GetQuotedString(ice.Barcode));
            }
            else
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Insert into IceBin(Barcode,ContainerId,ContainerNumb,MatNrEmpty,MatNrFull,CompanyCode,ContainerType,CustomerNumber,Status,Plant,StorageLoc,StockType,LockUser,LockType,LockNumber,AufNr,PosNr,LastMovementNr,PickingNumber,DeliveryNumber,HasUnknownProduct,BatchNumber,ContentMatNr,ActualAmount,AmountUnit,ClaimLabel) values("
                                         + CommonContainerSaveString(ice) + "," + GetQuotedString(ice.BatchNumber) + "," + GetQuotedString(ice.ContentMatNr) + "," + GetQuotedString(ice.ActualAmount) + "," + GetQuotedString(ice.AmountUnit) + "," + GetQuotedString(ice.ClaimLabel)
                       + ")");
            }
        }

        /// <summary>
        /// Only the common columns; the update string already starts with " set", so only the WHERE
        /// clause is appended.
        /// </summary>
        private void UpdateGenericContainer(GenericContainer gen)
        {
            if (gen.DeliveryNumber.Equals(string.Empty) && babelSession.ScannedOfflineTicket.ContainerIdCreator.IsCreatedContainerID(gen.ContainerId))
            {
                if (cacheManager.Remove(typeof(GenericContainer), gen.Barcode))
                {
                    if (asyncManager != null)
                        asyncManager.Add2Transaction("Delete from GenericContainer where Barcode=" + GetQuotedString(gen.Barcode));
                }
                return;
            }

            if (cacheManager.Add(gen, gen.Barcode))
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Update GenericContainer" + CommonContainerUpdateString(gen) + " where Barcode=" + GetQuotedString(gen.Barcode));
            }
            else
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Insert into GenericContainer(Barcode,ContainerId,ContainerNumb,MatNrEmpty,MatNrFull,CompanyCode,ContainerType,CustomerNumber,Status,Plant,StorageLoc,StockType,LockUser,LockType,LockNumber,AufNr,PosNr,LastMovementNr,PickingNumber,DeliveryNumber,HasUnknownProduct) values("
                                                    + CommonContainerSaveString(gen)
                                                    + ")");
            }
        }

        /// <summary>
        /// An item whose actual, ordered and delivered quantities are all zero is deleted instead
        /// of saved, with the DELETE queued only if it was cached. Any non-zero value keeps it; for
        /// example, actual 0, ordered 0, delivered 1 is written.
        /// </summary>
        private void UpdateDeliveryItem(DeliveryItem item)
        {
            if ((item.QuantityActual == 0) && (item.QuantityOrdered == 0) && (item.QuantityDelivered == 0))
            {
                if (cacheManager.Remove(typeof(DeliveryItem), item.Oid))
                {
                    if (asyncManager != null)
                        asyncManager.Add2Transaction("Delete from Deliveryitem where Oid=" + GetQuotedString(item.Oid));
                }
                return;
            }

            if (cacheManager.Add(item, item.Oid))
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Update DeliveryItem set DeliveryNumber=" + GetQuotedString(item.DeliveryNumber) + ",ItemNumber=" + GetQuotedString(item.ItemNumber) + ",BuKrs=" + GetQuotedString(item.BuKrs) + ",Charge=" + GetQuotedString(item.Charge) + ",ItemType=" + GetQuotedString(item.ItemType) + ",LgOrt=" + GetQuotedString(item.LgOrt) + ",MatNr=" + GetQuotedString(item.MatNr) + ",Status=" + GetQuotedString(item.Status) + ",QuantityActual=" + GetQuotedString(item.QuantityActual) + ",QuantityOrdered=" + GetQuotedString(item.QuantityOrdered) + ",QuantityDelivered=" + GetQuotedString(item.QuantityDelivered) + ",UePos=" + GetQuotedString(item.UePos) + ",Unit=" + GetQuotedString(item.Unit) + ",UpdateFlag=" + GetQuotedString(item.UpdateFlag) + ",VgBel=" + GetQuotedString(item.VgBel) + ",VgPos=" + GetQuotedString(item.VgPos) + ",Werks=" + GetQuotedString(item.Werks) + ",Tracked=" + GetQuotedString(item.Tracked) + ",VgBelAcc=" + GetQuotedString(item.VgBelAcc) + ",VgPosAcc=" + GetQuotedString(item.VgPosAcc) + ",ReceivingPlant=" + GetQuotedString(item.ReceivingPlant) + ",ReceivingStorLoc=" + GetQuotedString(item.ReceivingStorLoc) + ",ContainerType=" + GetQuotedString(item.ContainerType) + ",KdMat=" + GetQuotedString(item.KdMat) + " where Oid=" + GetQuotedString(item.Oid));
            }
            else
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Insert into DeliveryItem(Oid,DeliveryNumber,ItemNumber,BuKrs,Charge,ItemType,LgOrt,MatNr,Status,QuantityActual,QuantityOrdered,QuantityDelivered,UePos,Unit,UpdateFlag,VgBel,VgPos,Werks,Tracked,VgBelAcc,VgPosAcc,ReceivingPlant,ReceivingStorLoc,ContainerType, KdMat) values("
                                                + GetQuotedString(item.Oid) + "," + GetQuotedString(item.DeliveryNumber) + "," + GetQuotedString(item.ItemNumber) + "," + GetQuotedString(item.BuKrs) + "," + GetQuotedString(item.Charge) + "," + GetQuotedString(item.ItemType) + "," + GetQuotedString(item.LgOrt) + "," + GetQuotedString(item.MatNr) + "," + GetQuotedString(item.Status) + "," + GetQuotedString(item.QuantityActual) + "," + GetQuotedString(item.QuantityOrdered) + "," + GetQuotedString(item.QuantityDelivered) + "," + GetQuotedString(item.UePos) + "," + GetQuotedString(item.Unit) + "," + GetQuotedString(item.UpdateFlag) + "," + GetQuotedString(item.VgBel) + "," + GetQuotedString(item.VgPos) + "," + GetQuotedString(item.Werks) + "," + GetQuotedString(item.Tracked) + "," + GetQuotedString(item.VgBelAcc) + "," + GetQuotedString(item.VgPosAcc) + "," + GetQuotedString(item.ReceivingPlant) + "," + GetQuotedString(item.ReceivingStorLoc) + "," + GetQuotedString(item.ContainerType)
                + "," + GetQuotedString(item.KdMat)
                + ")");
            }
        }

        /// <summary>
        /// Insert-or-update of the last generated container id, keyed by the offline ticket number.
        /// </summary>
        private void UpdateContainerIdCreator(ContainerIdCreator idCreator)
        {
            if (cacheManager.Add(idCreator, idCreator.OfflineTicketNumber))
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Update ContainerIdCreator set LastCreatedContainerId=" + GetQuotedString(idCreator.LastCreatedContainerId) + " where OfflineTicketNumber=" + GetQuotedString(idCreator.OfflineTicketNumber));
            }
            else
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Insert into ContainerIdCreator(OfflineTicketNumber,LastCreatedContainerId) values(" + GetQuotedString(idCreator.OfflineTicketNumber) + "," + GetQuotedString(idCreator.LastCreatedContainerId) + ")");
            }
        }

        /// <summary>
        /// A mass product is deleted only when both Quantity and QuantityDelivered are zero; for
        /// example, Quantity 2 with nothing delivered is kept.
        /// </summary>
        private void UpdateMassProduct(MassProduct mp)
        {
            if ((mp.Quantity == 0) && (mp.QuantityDelivered == 0))
            {
                if (cacheManager.Remove(typeof(MassProduct), mp.Oid))
                {
                    if (asyncManager != null)
                        asyncManager.Add2Transaction("Delete from MassProduct where Oid=" + GetQuotedString(mp.Oid));
                }

                return;
            }

            if (cacheManager.Add(mp, mp.Oid))
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Update MassProduct set ProductNumber=" + GetQuotedString(mp.ProductNumber) + ",BatchNumber=" + GetQuotedString(mp.BatchNumber) + ",BuKrs=" + GetQuotedString(mp.BuKrs) + ",PickingNumber=" + GetQuotedString(mp.PickingNumber) + ",Quantity=" + GetQuotedString(mp.Quantity) + ",QuantityDelivered=" + GetQuotedString(mp.QuantityDelivered) + " where Oid=" + GetQuotedString(mp.Oid));
            }
            else
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Insert into MassProduct(Oid,ProductNumber,BatchNumber,BuKrs,PickingNumber,Quantity,QuantityDelivered) values(" + GetQuotedString(mp.Oid) + "," + GetQuotedString(mp.ProductNumber) + "," + GetQuotedString(mp.BatchNumber) + "," + GetQuotedString(mp.BuKrs) + "," + GetQuotedString(mp.PickingNumber) + "," + GetQuotedString(mp.Quantity) + "," + GetQuotedString(mp.QuantityDelivered) + ")");
            }
        }

        /// <summary>
        /// Only QuantityDelivered decides here: an extra service with Quantity 5 but nothing
        /// delivered is removed.
        /// </summary>
        private void UpdateExtraService(ExtraService es)
        {
            if (es.QuantityDelivered == 0)
            {
                if (cacheManager.Remove(typeof(ExtraService), es.Oid))
                {
                    if (asyncManager != null)
                        asyncManager.Add2Transaction("Delete from ExtraService where Oid=" + GetQuotedString(es.Oid));
                }

                return;
            }

            if (cacheManager.Add(es, es.Oid))
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Update ExtraService set ProductNumber=" + GetQuotedString(es.ProductNumber) + ",BuKrs=" + GetQuotedString(es.BuKrs) + ",PickingNumber=" + GetQuotedString(es.PickingNumber) + ",Quantity=" + GetQuotedString(es.Quantity) + ",QuantityDelivered=" + GetQuotedString(es.QuantityDelivered) + " where Oid=" + GetQuotedString(es.Oid));
            }
            else
            {
                if (asyncManager != null)
                    asyncManager.Add2Transaction("Insert into ExtraService(Oid,ProductNumber,BuKrs,PickingNumber,Quantity,QuantityDelivered) values(" + GetQuotedString(es.Oid) + "," + GetQuotedString(es.ProductNumber) + "," + GetQuotedString(es.BuKrs) + "," + GetQuotedString(es.PickingNumber) + "," + GetQuotedString(es.Quantity) + "," + GetQuotedString(es.QuantityDelivered) + ")");
            }
        }

        /// <summary>
        /// Routes an undo object to its writer by runtime type, checking in this order and stopping
        /// at the first match; any other type is ignored. Because each writer applies its own
        /// delete rule, an undo can remove rows as well as update them.
        /// </summary>
        public void UpdateUndoObject(IUndoObject obj)
        {
            if (obj is Cylinder)
            {
                UpdateCylinder(obj as Cylinder);
            }
            else if (obj is Pallet)
            {
                UpdatePallet(obj as Pallet);
            }
            else if (obj is Bundle)
            {
                UpdateBundle(obj as Bundle);
            }
            else if (obj is IceBin)
            {
                UpdateIceBin(obj as IceBin);
            }
            else if (obj is GenericContainer)
            {
                UpdateGenericContainer(obj as GenericContainer);
            }
            else if (obj is DeliveryItem)
            {
                UpdateDeliveryItem(obj as DeliveryItem);
            }
            else if (obj is Delivery)
            {
                UpdateDelivery(obj as Delivery);
            }
            else if (obj is ContainerIdCreator)
            {
                UpdateContainerIdCreator(obj as ContainerIdCreator);
            }
            else if (obj is MassProduct)
            {
                UpdateMassProduct(obj as MassProduct);
            }
            else if (obj is ExtraService)
            {
                UpdateExtraService(obj as ExtraService);
            }
        }
        #endregion

        #region Delete obsolete data from database

        /// <summary>
        /// Clears the product-related cache types and queues deletion of the matching tables plus
        /// ProductGroup. Removing ProductGroup's sqlite_sequence row restarts its Oid numbering;
        /// the double-quoted name depends on the double-quoted string setting enabled in
        /// InitialDatabase. It needs no running transaction, and with no asyncManager only the
        /// caches are cleared.
        /// </summary>
        public void DeleteProductInformation()
        {
            cacheManager.ClearCache(typeof(Product));
            cacheManager.ClearCache(typeof(ProductDescription));
            cacheManager.ClearCache(typeof(ProductMapper));
            cacheManager.ClearCache(typeof(ProductMapping));
            cacheManager.ClearCache(typeof(LastSyncTimeStamp));

            if (asyncManager != null) asyncManager.Add2Transaction("delete from Product");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from ProductDescription");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from ProductMapper");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from ProductMapping");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from LastSyncTimeStamp");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from ProductGroup");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from sqlite_sequence where name = \"ProductGroup\"");
        }

        /// <summary>
        /// Runs only inside a running transaction, so cache clearing and the queued deletes happen
        /// together or not at all from this method. It covers every offline ticket table and leaves
        /// the product tables alone.
        /// </summary>
        public void DeleteOfflineTicket()
        {
            if (asyncManager == null || !asyncManager.TransactionIsRunning)
            {
                log.Debug(this, "DeleteOfflineTicket called without an active transaction. Operation skipped.");
                return;
            }

            // CustomerMaterial, DeliveryHeaderText and CompanyCodeText have no cache entries of
            // their own, so they appear only in the table deletes below.
            cacheManager.ClearCache(typeof(OfflineTicket));
            cacheManager.ClearCache(typeof(Plant));
            cacheManager.ClearCache(typeof(StorageLocation));
            cacheManager.ClearCache(typeof(Shipment));
            cacheManager.ClearCache(typeof(Delivery));
            cacheManager.ClearCache(typeof(DeliveryItem));
            cacheManager.ClearCache(typeof(User));
            cacheManager.ClearCache(typeof(ContainerIdCreator));
            cacheManager.ClearCache(typeof(Parameter));
            cacheManager.ClearCache(typeof(GenericContainer));
            cacheManager.ClearCache(typeof(Pallet));
            cacheManager.ClearCache(typeof(Bundle));
            cacheManager.ClearCache(typeof(IceBin));
            cacheManager.ClearCache(typeof(Cylinder));
            cacheManager.ClearCache(typeof(OfflineContainer));
            cacheManager.ClearCache(typeof(MassProduct));
            cacheManager.ClearCache(typeof(ExtraService));
            cacheManager.ClearCache(typeof(TransactionCode));
            cacheManager.ClearCache(typeof(OrderReason));
            cacheManager.ClearCache(typeof(Rejection));
            cacheManager.ClearCache(typeof(Customer));
            cacheManager.ClearCache(typeof(CustomerContact));
            cacheManager.ClearCache(typeof(ProductListConfig));
            cacheManager.ClearCache(typeof(AutoService));
            cacheManager.ClearCache(typeof(DeliveryStorageLocationDeterminatorItem));

            if (asyncManager != null) asyncManager.Add2Transaction("delete from OfflineTicket");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from Plant");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from StorageLocation");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from Shipment");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from Delivery");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from DeliveryItem");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from User");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from ContainerIdCreator");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from Parameter");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from GenericContainer");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from Pallet");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from Bundle");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from IceBin");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from Cylinder");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from OfflineContainer");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from MassProduct");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from ExtraService");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from TransactionCode");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from OrderReason");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from RejectionReason");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from Customer");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from CustomerContact");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from CustomerMaterial");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from ProductListConfig");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from AutoService");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from DeliveryHeaderText");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from StLocDetermination");
            if (asyncManager != null) asyncManager.Add2Transaction("delete from CompanyCodeText");
            // Drops every sqlite_sequence row except ProductGroup's, so the ticket tables'
            // AUTOINCREMENT Oids restart at 1 while product group numbering continues; the
            // double-quoted literal again relies on the setting made in InitialDatabase.
            if (asyncManager != null) asyncManager.Add2Transaction("delete from sqlite_sequence where name != \"ProductGroup\"");
        }
        #endregion

        #region Database query string helper
        /// <summary>
        /// Builds an inline SQL literal: null becomes the bare keyword NULL, and any other value is
        /// wrapped in single quotes with each embedded quote doubled. For example, it's becomes
        /// 'it''s' and an empty string becomes ''. No other character is escaped.
        /// </summary>
        private string GetQuotedString(string val)
        {
            if (val != null)
                return Quote + val.Replace(Quote, DoubleQuote) + Quote;

            return "NULL";
        }

        /// <summary>
        /// Formats with the current culture and then replaces commas with dots, so 12,5 from a
        /// comma-decimal culture becomes '12.5'. The result is still quoted, leaving conversion to
        /// the column's affinity.
        /// </summary>
        private string GetQuotedString(decimal val)
        {
            return GetQuotedString(val.ToString().Replace(",", "."));
        }

        /// <summary>
        /// True becomes '1' and false becomes '0', both as quoted text.
        /// </summary>
        private string GetQuotedString(bool val)
        {
            if (val)
                return GetQuotedString(True);

            return GetQuotedString(False);
        }

        /// <summary>
        /// Converts with ToString and quotes the result, e.g. 42 becomes '42'.
        /// </summary>
        private string GetQuotedString(int val)
        {
            return GetQuotedString(val.ToString());
        }

        /// <summary>
        /// Returns the 21 common values comma-separated, in commonContainerFieldList order and
        /// without parentheses; callers append their type-specific values and the closing
        /// parenthesis.
        /// </summary>
        private string CommonContainerSaveString(IContainer cont)
        {
            return GetQuotedString(cont.Barcode) + Separator +
                GetQuotedString(cont.ContainerId) + Separator +
                GetQuotedString(cont.ContainerNumb) + Separator +
                GetQuotedString(cont.MatNrEmpty) + Separator +
                GetQuotedString(cont.MatNrFull) + Separator +
                GetQuotedString(cont.CompanyCode) + Separator +
                GetQuotedString(cont.ContainerType) + Separator +
                GetQuotedString(cont.CustomerNumber) + Separator +
                GetQuotedString(cont.Status) + Separator +
                GetQuotedString(cont.Plant) + Separator +
                GetQuotedString(cont.StorageLoc) + Separator +
                GetQuotedString(cont.StockType) + Separator +
                GetQuotedString(cont.LockUser) + Separator +
                GetQuotedString(cont.LockType) + Separator +
                GetQuotedString(cont.LockNumber) + Separator +
                GetQuotedString(cont.AufNr) + Separator +
                GetQuotedString(cont.PosNr) + Separator +
                GetQuotedString(cont.LastMovementNr) + Separator +
                GetQuotedString(cont.PickingNumber) + Separator +
                GetQuotedString(cont.DeliveryNumber) + Separator +
                GetQuotedString(cont.HasUnknownProduct);
        }

        /// <summary>
        /// Returns the SET clause for the common columns, starting with " set" and leaving out
        /// Barcode, which callers use in WHERE. Callers append further ",Column=value" pairs and
        /// then the WHERE clause.
        /// </summary>
        private string CommonContainerUpdateString(IContainer cont)
        {
            return " set ContainerId=" + GetQuotedString(cont.ContainerId) +
                   ",ContainerNumb=" + GetQuotedString(cont.ContainerNumb) +
                   ",MatNrEmpty=" + GetQuotedString(cont.MatNrEmpty) +
                   ",MatNrFull=" + GetQuotedString(cont.MatNrFull) +
                   ",CompanyCode=" + GetQuotedString(cont.CompanyCode) +
                   ",ContainerType=" + GetQuotedString(cont.ContainerType) +
                   ",CustomerNumber=" + GetQuotedString(cont.CustomerNumber) +
                   ",Status=" + GetQuotedString(cont.Status) +
                   ",Plant=" + GetQuotedString(cont.Plant) +
                   ",StorageLoc=" + GetQuotedString(cont.StorageLoc) +
                   ",StockType=" + GetQuotedString(cont.StockType) +
                   ",LockUser=" + GetQuotedString(cont.LockUser) +
                   ",LockType=" + GetQuotedString(cont.LockType) +
                   ",LockNumber=" + GetQuotedString(cont.LockNumber) +
                   ",AufNr=" + GetQuotedString(cont.AufNr) +
                   ",PosNr=" + GetQuotedString(cont.PosNr) +
                   ",LastMovementNr=" + GetQuotedString(cont.LastMovementNr) +
                   ",PickingNumber=" + GetQuotedString(cont.PickingNumber) +
                   ",DeliveryNumber=" + GetQuotedString(cont.DeliveryNumber) +
                   ",HasUnknownProduct=" + GetQuotedString(cont.HasUnknownProduct);
        }
        #endregion
        #endregion
    }

}
