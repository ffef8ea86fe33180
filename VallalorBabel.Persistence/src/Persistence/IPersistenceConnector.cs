/*
 * Declares the operations a storage backend exposes: startup and shutdown, transactions, backup,
 * and reads, updates and deletes of sync timestamps, product mappings, products, containers,
 * shipments, deliveries and offline tickets. It holds only signatures, so any behaviour comes from
 * the implementing class.
 */
using System.Collections;
using System.Collections.Generic;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;
using SQLite;


namespace Vallalor.Babel.Persistence
{
    public interface IPersistenceConnector
    {
        void StartUp();
        void ShutDown();
        void StartTransaction();
        void CommitTransaction();
        void RollbackTransaction();
        void Backup();
        void DeleteBackup();
        void SaveOfflineTicket(OfflineTicket offlineTicket);
        void SaveProductGroup();
       
        LastSyncTimeStamp GetLastSyncTimeStamp(string companycode);
        ProductMapper GetProductMapper(string companycode);
        List<AvailableExtraService> GetServiceProducts(string companycode);
        Product GetProduct(string Oid);
        /// <summary>
        /// The non-generic Hashtable leaves keys and values typed as object, so callers must cast
        /// what they read.
        /// </summary>
        Hashtable GetProducts();
        OfflineContainer GetOfflineContainer(string barcode);
        IContainer GetContainer(string barcode);


        void UpdateLastSyncTimeStamp(LastSyncTimeStamp lsts);
        void UpdateProductMapping(ProductMapping mapping);
        void UpdateProductMapper(ProductMapper mapper);
        void UpdateProduct(Product product);
        void UpdateShipment(Shipment shipment);
        void UpdateDelivery(Delivery delivery);
        void UpdateUndoObject(IUndoObject obj);

        void DeleteProductInformation();
        void DeleteOfflineTicket();

        /// <summary>
        /// Returning an SQLiteConnection ties every implementation to the SQLite library.
        /// </summary>
        SQLiteConnection InitialDatabase(string dbFilePath);

        List<SapWas.ZMCT_S_REJECTION> LoadRejectionReason();

        bool CheckOfflineTicket();

        /// <summary>
        /// Callers can only read this flag, because the contract declares no setter.
        /// </summary>
        bool TransactionIsRunning { get;  }
    }
}
