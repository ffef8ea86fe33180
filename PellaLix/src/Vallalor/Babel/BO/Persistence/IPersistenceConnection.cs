/*
 * Declares the persistence layer. It reads containers, products, product mappers, sync timestamps,
 * service products and rejection reasons. It also updates deliveries, shipments and product data,
 * and saves and deletes offline tickets. Lifecycle calls are StartUp, ShutDown, Backup and
 * DeleteBackup. Two transaction kinds exist, a plain one and an undo one, each with start, commit
 * and rollback plus a running flag that callers can query.
 */
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Persistence;
using SapWas;
using System.Collections;
using System.Collections.Generic;

namespace Vallalor.Babel.BO.Persistence
{
    public interface IPersistenceConnection
    {
        public bool UndoTransactionRunning { get; }
        public bool TransactionIsRunning { get; }

        /// <summary>
        /// AddUndoObject takes an identifier with each object; IUntracked implements IUndoObject,
        /// so untracked quantities can be registered here.
        /// </summary>
        public void AddUndoObject(IUndoObject obj, object identifier);
        public void Backup();
        public void CommitTransaction();
        public void CommitUndoTransaction();
        public void DeleteOfflineTicket();
        void DeleteProductInformation();
        public IContainer GetContainer(string barcode);

        public LastSyncTimeStamp GetLastSyncTimeStamp(string companyCode);
        public OfflineContainer GetOfflineContainer(string barcode);
        public Product GetProduct(string productNumberOid);
        public ProductMapper GetProductMapper(string companyCode);
        public Hashtable GetProducts();
        public List<AvailableExtraService> GetServiceProducts(string companyCode);
        public List<ZMCT_S_REJECTION> LoadRejectionReason();
        public void RollbackTransaction();
        public void RollbackUndoTransaction();

        /// <summary>
        /// SaveOfflineTicket is overloaded: one form takes the ticket to save, and the other takes
        /// no argument.
        /// </summary>
        public void SaveOfflineTicket(OfflineTicket offlineTicket);

        public void SaveOfflineTicket();
        public void SaveProductGroup();

        public void ShutDown();
        public void StartTransaction();
        public void StartUndoTransaction();
        public void StartUp();
        void UpdateDelivery(Delivery d);
        void UpdateLastSyncTimeStamp(LastSyncTimeStamp lsts);
        void UpdateProduct(Product product);
        void UpdateProductMapper(ProductMapper pm);
        void UpdateProductMapping(ProductMapping productMapping);
        void UpdateShipment(Shipment shipment);
        public bool UndoRequiresEDeliveryDeletion { get; }

        public void DeleteBackup();
        public bool CheckOfflineTicket();
    }

}
