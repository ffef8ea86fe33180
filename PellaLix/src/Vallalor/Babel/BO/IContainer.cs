/*
 * Describes a container's persisted state, mostly as settable strings, along with its empty and
 * full products, check result and messages. It also exposes read-only members such as
 * StorageLocText, TypeOfContainer and the initial products. Because it extends IPersistentObject,
 * every container also supplies GetIdentifier. HasErrorMessage and HasInformationMessage query
 * messages for one Transaction.Transactions value.
 */
using Vallalor.Babel.Persistence;
using SapWas;
using System.Collections.Generic;

namespace Vallalor.Babel.BO
{
    public interface IContainer : IPersistentObject
    {
        #region Properties
        public string Mandt { get; set; }
        public string ContainerId { get; set; }
        public string Barcode { get; set; }
        public string ContainerNumb { get; set; }
        public string MatNrEmpty { get; set; }
        public string MatNrFull { get; set; }
        public string CompanyCode { get; set; }
        public string ContainerType { get; set; }
        public string CustomerNumber { get; set; }
        public string Status { get; set; }
        public string Plant { get; set; }
        public string StorageLoc { get; set; }
        public string StorageLocText { get; }
        public string StockType { get; set; }
        public string LabelDate { get; set; }
        public string LabelNumber { get; set; }
        public string ErNam { get; set; }
        public string ErType { get; set; }
        public string ErDat { get; set; }
        public string AeNam { get; set; }
        public string AeDat { get; set; }
        public string AeType { get; set; }
        public string DeletionFlag { get; set; }
        public string LockUser { get; set; }
        public string LockUserType { get; set; }
        public string LockType { get; set; }
        public string LockNumber { get; set; }
        public string AufNr { get; set; }
        public string PosNr { get; set; }
        public string InventoryMissed { get; set; }
        public string OriginCode { get; set; }
        public string CustDeptId { get; set; }
        public string LastMovementNr { get; set; }
        /// <summary>
        /// EmptyProduct and FullProduct are settable, while InitialEmptyProduct and
        /// InitialFullProduct further down are read-only. Through this interface callers can
        /// reassign the current products but never the initial ones.
        /// </summary>
        public Product EmptyProduct { get; set; }
        public Product FullProduct { get; set; }
        public CheckResult CheckResult { get; set; }
        public bool PropertyChanged { get; set; }
        public ZMCT_CONTAINDATA ContainerData { get; }
        public bool Delivered { get; }
        /// <summary>
        /// IsFull and IsEmpty are separate settable flags. Nothing in this interface keeps them
        /// opposite, so implementations decide whether both can be true or both false at once.
        /// </summary>
        public bool IsFull { get; set; }
        public bool IsEmpty { get; set; }
        public string PickingNumber { get; set; }
        public string DeliveryNumber { get; set; }

        #endregion

        #region Methods
        public string GetNameString();

        public string GetStockTypeString();
        #endregion

        #region Messages
        /// <summary>
        /// Messages cannot be reassigned through this interface; AddMessage is the declared way to
        /// add an entry.
        /// </summary>
        public List<ContainerMessage> Messages { get; }
        public void AddMessage(ContainerMessage message);

        public bool HasErrorMessage(Transaction.Transactions transaction);
        public bool HasInformationMessage(Transaction.Transactions transaction);
        #endregion

        public ContainerType TypeOfContainer { get;  }
        public bool IsCustomerOwned { get; }
        public bool IsTempCont { get; }
        /// <summary>
        /// HasUnknownProduct is a settable string, not a bool.
        /// </summary>
        public string HasUnknownProduct { get; set; }
        public bool BookSapGoodsReceipt { get; set; }
        public string MatNrEmptyOid { get; }
        public string MatNrFullOid { get; }
        public Product InitialEmptyProduct { get; }
        public Product InitialFullProduct { get; }
        public ContainerMovement LastMovement { get; set; }
        public string StockTypeDescription { get;  }

        public bool AllowsContainerStateChange();
        bool IsOwnershipMismatch(Product product);
    }
}
