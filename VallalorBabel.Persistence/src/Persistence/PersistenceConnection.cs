/*
 * Fronts the persistence layer: most calls pass straight through to a Database connector built in
 * the constructor, while this class runs an in-memory undo transaction itself.
 * StartUndoTransaction creates undoHash, and AddUndoObject records each IUndoObject it is given by
 * type and identifier and has the object clone its undo data. CommitUndoTransaction then deletes
 * the undo data, first handing each object to the connector when the session is offline, or
 * RollbackUndoTransaction replays PerformUndo on every recorded object. Both finish with
 * ResetUndo, which sets undoHash back to null, the sign that no undo transaction is running.
 */
using System.Collections;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Droid;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.Persistence
{
    public class PersistenceConnection : IPersistenceConnection
    {
        ILoggingService log;

        PellaLix.Session.ISession babelSession;
 
        IPersistenceConnector connector;


        /// <summary>
        /// Returned by InitialDatabase for the database file path and exposed unchanged through
        /// SQLiteConnection.
        /// </summary>
        private SQLite.SQLiteConnection sqlLiteConnection;

        /// <summary>
        /// Hashtable structure: Type(Class) -> Hashtable : Identifier -> Object
        /// </summary>
        private Hashtable undoHash;

        /// <summary>
        /// List to store objects with changed undoIdentifier
        /// </summary>
        private List<IUndoObject> undoList = new List<IUndoObject>();

        /// <summary>
        /// True only while RollbackUndoTransaction runs, so saves made by PerformUndo are not
        /// recorded again and UndoRequiresEDeliveryDeletion reports false.
        /// </summary>
        private bool undoInProgress;

        [Inject]
        public PersistenceConnection(ILoggingService logging, PellaLix.Session.Util.ISessionManager sessionManager, IPathUtil pathUtil, IBackup databaseBackupManager)
        {
            // Any failure while getting the session, resolving the path or opening the database is
            // logged and then ends the process with exit code 1. The log?. call covers the case
            // where a null logging service was passed in.
            try
            {
                this.log = logging;

                this.babelSession = sessionManager.GetSession();

                var dbFilePath = pathUtil.GetDbFilePath();
               
                // The connector is built with this session and the backup manager before
                // InitialDatabase is called on it.
                connector = new Database(this.log, databaseBackupManager, this.babelSession);

                sqlLiteConnection = connector.InitialDatabase(dbFilePath);
            }
            catch (Exception exc)
            {
                log?.Error(this, $"An error occurred while initializing {nameof(PersistenceConnection)}: {exc.Message}", exc);
                System.Environment.Exit(1);
            }
        }


        public bool TransactionIsRunning 
        {
            get
            {
                return connector.TransactionIsRunning;
            }
        }

        public bool UndoTransactionRunning
        {
            get
            {
                return this.undoHash != null;
            }
        }

        public SQLite.SQLiteConnection SQLiteConnection
        {
            get
            {
                return this.sqlLiteConnection;
            }
        }

        public bool UndoRequiresEDeliveryDeletion
        {
            get
            {
                // Returns false when no undo transaction exists or a rollback is running.
                // Otherwise it returns true as soon as any type other than Delivery has undo
                // entries. Example: entries only for Delivery give false, while Delivery plus one
                // other type give true.
                if (this.undoHash == null || undoInProgress)
                {
                    return false;
                }
                else
                {
                    IEnumerator enumerator = this.undoHash.Keys.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        if (!((Type)enumerator.Current).Equals(typeof(Delivery)))
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
        }

        public void StartUp()
        {
            connector.StartUp();
        }

        public void ShutDown()
        {
            try
            {
                // Failures while shutting down are only logged at debug level, so ShutDown never
                // passes on an exception from the connector.
                connector.ShutDown();
            }
            catch (Exception exc)
            {
                this.log.Debug(this, "connector.ShutDown() failed: " + exc.Message);
            }
        }

        public void StartTransaction()
        {
            connector.StartTransaction();
        }

        public void CommitTransaction()
        {
            connector.CommitTransaction();
        }

        public void RollbackTransaction()
        {
            connector.RollbackTransaction();
        }

        public void Backup()
        {
            connector.Backup();
        }

        public void DeleteBackup()
        {
            connector.DeleteBackup();
        }

        public void SaveOfflineTicket(OfflineTicket offlineTicket)
        {
            connector.SaveOfflineTicket(offlineTicket);
        }

        public bool CheckOfflineTicket()
        {
            return connector.CheckOfflineTicket();
        }

        public void SaveProductGroup()
        {
            connector.SaveProductGroup();
        }

        public LastSyncTimeStamp GetLastSyncTimeStamp(string companycode)
        {
            return connector.GetLastSyncTimeStamp(companycode);
        }

        public ProductMapper GetProductMapper(string companycode)
        {
            return connector.GetProductMapper(companycode);
        }

        public List<AvailableExtraService> GetServiceProducts(string companycode)
        {
            return connector.GetServiceProducts(companycode);
        }

        public List<SapWas.ZMCT_S_REJECTION> LoadRejectionReason()
        {
            return connector.LoadRejectionReason();
        }

        public virtual Product GetProduct(string Oid)
        {
            return connector.GetProduct(Oid);
        }

        public Hashtable GetProducts()
        {
            return connector.GetProducts();
        }

        public OfflineContainer GetOfflineContainer(string barcode)
        {
            return connector.GetOfflineContainer(barcode);
        }

        public IContainer GetContainer(string barcode)
        {
            return connector.GetContainer(barcode);
        }

        public void UpdateLastSyncTimeStamp(LastSyncTimeStamp lsts)
        {
            connector.UpdateLastSyncTimeStamp(lsts);
        }

        public void UpdateProductMapping(ProductMapping mapping)
        {
            connector.UpdateProductMapping(mapping);
        }

        public void UpdateProductMapper(ProductMapper mapper)
        {
            connector.UpdateProductMapper(mapper);
        }

        public void UpdateProduct(Product product)
        {
            connector.UpdateProduct(product);
        }

        public void UpdateShipment(Shipment shipment)
        {
            connector.UpdateShipment(shipment);
        }

        public void UpdateDelivery(Delivery delivery)
        {
            connector.UpdateDelivery(delivery);
        }


        public void DeleteProductInformation()
        {
            connector.DeleteProductInformation();
        }


        public void DeleteOfflineTicket()
        {
            connector.DeleteOfflineTicket();
        }

        /// <summary>
        /// A second call while a transaction is running keeps the existing undoHash and its entries
        /// instead of starting over.
        /// </summary>
        public void StartUndoTransaction()
        {
            if (this.undoHash != null)
            {
                return;
            }
            this.undoHash = new Hashtable();
        }

        public void CommitUndoTransaction()
        {
            if (this.undoHash != null)
            {
                IEnumerator undoTypesEnumerator = this.undoHash.Values.GetEnumerator();
                Hashtable typeHash;
                IUndoObject undoObject;
                while (undoTypesEnumerator.MoveNext())
                {
                    typeHash = (Hashtable)undoTypesEnumerator.Current;
                    IEnumerator undoObjectsEnumerator = typeHash.Values.GetEnumerator();
                    while (undoObjectsEnumerator.MoveNext())
                    {
                        undoObject = undoObjectsEnumerator.Current as IUndoObject;
                        // Undo data is written through the connector only while the session is
                        // offline. In both cases each object's undo data is deleted afterwards.
                        if (!this.babelSession.BabelIsOnline)
                        {
                            connector.UpdateUndoObject(undoObject);
                        }

                        undoObject.DeleteUndoData();
                    }
                }
            }
            // Objects set aside in undoList are not visited here, and ResetUndo discards them
            // along with undoHash. This line runs even when no undo transaction was started.
            this.ResetUndo();
        }

        public void RollbackUndoTransaction()
        {
            // Set before the replay so that AddUndoObject ignores saves made by PerformUndo, and
            // cleared only after ResetUndo.
            this.undoInProgress = true;
            if (this.undoHash != null)
            {
                IEnumerator undoTypesEnumerator = this.undoHash?.Values.GetEnumerator();
                Hashtable typeHash;
                IUndoObject undoObject;
                while (undoTypesEnumerator.MoveNext())
                {
                    typeHash = (Hashtable)undoTypesEnumerator.Current;
                    IEnumerator undoObjectsEnumerator = typeHash.Values.GetEnumerator();
                    while (undoObjectsEnumerator.MoveNext())
                    {
                        undoObject = undoObjectsEnumerator.Current as IUndoObject;
                        undoObject.PerformUndo();
                        undoObject.DeleteUndoData();
                    }
                }

                // also do all undo actions for objects which had 
                // a changed UndoIdentifier
                foreach (IUndoObject undoObject2 in this.undoList)
                {
                    // undoList holds the earlier objects that were displaced when the same
                    // identifier came back with a different UndoIdentifier, so both states get
                    // undone. These run after the hash entries.
                    undoObject2.PerformUndo();
                    undoObject2.DeleteUndoData();
                }
            }

            this.ResetUndo();
            this.undoInProgress = false;
        }

        public void AddUndoObject(IUndoObject obj, object identifier)
        {
            // The call is ignored when no undo transaction is running or while a rollback is in
            // progress.
            if (this.undoHash == null || this.undoInProgress)
            {
                return;
            }

            Hashtable typeHash = null;
            Type type = obj.GetType();

            lock (this.undoHash.SyncRoot)
            {
                // Entries are grouped first by the object's runtime type and then by the
                // identifier the caller passes.
                typeHash = this.undoHash[type] as Hashtable;
                if (typeHash == null)
                {
                    typeHash = new Hashtable();
                    this.undoHash.Add(type, typeHash);
                }
                else if (typeHash.Contains(identifier))
                {
                    // object already in undohash, check if the object undoIdentifier has changed
                    if ((typeHash[identifier] as IUndoObject).UndoIdentifier.Equals(obj.UndoIdentifier))
                    {
                        // the identifier has not changed, ignore the save to the undotransaction and continue
                        return;
                    }

                    // the identifier has changed, store the object in a separate list
                    // why: if you save an object multiple times and the undo-identifier has changed, you don't know, which undo-identifier has same value as before for DeliveryCylinder.IsSaved. Two objects are required in the undo-list. One with the old state and one with the changed state.
                    this.undoList.Add(typeHash[identifier] as IUndoObject);
                    // Example: saving id 7 with UndoIdentifier A and then with B leaves the A
                    // object in undoList and the B object in the hash. A third save with B is
                    // ignored.
                    typeHash.Remove(identifier);
                }

                typeHash.Add(identifier, obj);
                // The snapshot is taken only on first registration or after a change of
                // UndoIdentifier, so later saves with the same UndoIdentifier keep the first
                // state.
                obj.CloneUndoData();
            }
        }

        /// <summary>
        /// Called at the end of both the commit and rollback paths. A new undoList replaces the old
        /// one rather than clearing it.
        /// </summary>
        public void ResetUndo()
        {
            this.undoHash = null;
            this.undoList = new List<IUndoObject>();
        }

        public void SaveOfflineTicket()
        {
            // Unlike the overload that takes a ticket, this saves whichever ticket the session
            // last scanned.
            OfflineTicket offlineTicket = babelSession.ScannedOfflineTicket;
            connector.SaveOfflineTicket(offlineTicket);
        }
    }
}
