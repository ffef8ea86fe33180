/*
 * Keeps the set of transactions a user may run, keyed by Transactions value so that each value is
 * held at most once. The array form of Add turns each authorisation row's USER_TRANSACTION string
 * into one or, for empty rededication, two TransactionCode objects. It passes each one to the
 * single-item Add, which ignores a value that is already held, so the first object stored for a
 * value stays. IsValidTransaction answers membership, Remove and RemoveAll take entries out, and
 * TransactionCodes hands out a fresh list of the stored objects. UserId is carried as data only
 * and plays no part in the checks.
 */
using System.Collections;
using System.Collections.Generic;

namespace Vallalor.Babel.Transaction
{
    public class UserTransactions
    {

        #region Constructors and Destructor
        /// <summary>
        /// Leaves userId null until the UserId setter is used.
        /// </summary>
        public UserTransactions()
        {
        }

        public UserTransactions(string userId)
        {
            this.userId = userId;
        }
        #endregion
        #region Attributes
        private string userId;
        /// <summary>
        /// Key is the Transactions value, boxed, and the value is its TransactionCode. Boxed enums
        /// compare by value, so any TransactionCode with the same Transactions finds the entry.
        /// </summary>
        private Hashtable codes = new Hashtable();
        #endregion

        #region Operations
        /// <summary>
        /// Empties the set but keeps UserId, so the same object can be filled again from a new
        /// authorisation list.
        /// </summary>
        public void RemoveAll()
        {
            codes.Clear();
        }

        /// <summary>
        /// True only while a code for this value has been added and not removed since.
        /// </summary>
        public virtual bool IsValidTransaction(Transactions code)
        {
            if (codes.ContainsKey(code))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Authorisation strings, matched exactly and case-sensitively by the switch below. For
        /// example, "filling" matches nothing. A string that is not listed here grants nothing and
        /// raises no error.
        /// </summary>
        private const string authMdm = "MDM";
        private const string authFilling = "FILLING";
        private const string authCountFilling = "COUNTFILLING";
        private const string authMassProductsFilling = "MASSPRODUCTFILLING";
        private const string authPalletising = "PALLETISING";
        private const string authPicking = "PICKING";
        private const string authLoading = "LOADING";
        private const string authOnlineDelivery = "ONLINEDELIVERY";
        private const string authOfflineDelivery = "OFFLINEDELIVERY";
        private const string authTollmanuf = "TOLLMANUF";
        private const string authInventory = "INVENTORY";
        private const string authSorting = "SORTING";
        private const string authSortingReturnClaims = "SORT_RETURN_CLAIMS_FROM_PLANT";
        private const string authSortingMoveBlocked = "SORT_MOVE_FROM_BLOCKED_STOCK";
        private const string authSortingMoveToStLoc = "SORT_MOVE_TO_STLOC";
        private const string authTesting = "TESTING";
        private const string authAnalysis = "ANALYSIS";
        private const string authContainerService = "CONTAINERSERVICE";
        private const string authproductRededic = "PRODUCTREDEDIC";
        private const string authExitFlag = "EXITFLAG";
        private const string authExtraLoad = "EXTRALOAD";
        private const string authCrossborder = "CROSSBORDER";
        private const string authSortingArea = "SORTING_AREA";
        private const string authCostcenter = "COSTCENTER";
        private const string authRemoveOffline = "REMOVE_OFFLINE";
        private const string authCreateDelivery = "CREATE_DELIVERY";
        private const string authCalibration = "CALIBRATION";
        private const string authProductionOrder = "PRODUCTION_ORDER";
        private const string authPrintContainerTag = "PRINT_CONTAINER_TAG";
        private const string authReprintBatchLabel = "REPRINTLABELS";
        private const string authScrapGas = "SCRAPGAS";
        private const string authContainerList = "CONTAINERLIST";
        private const string authCreateDeliveryStock = "CREATE_STOCK_DEL";
        private const string authShipmentDeliveryOnline = "SHIPMENT_ONLINE";
        private const string authLoginToOtherPlant = "OTHER_PLANT";
        private const string authUnloading = "UNLOADING";
        private const string authFreeDelivery = "FREE_DELIVERY";
        private const string authAlertExpiredTestDate = "ALERT_TEST_DATE";
        private const string authGroupFilling = "GROUP_FILLING";
        private const string authClaimLabel = "CLAIMLABEL";
        private const string authReduceContent = "REDUCE_CONTENT";
        private const string authCompletePicking = "COMPLETE_PICKING";
        private const string authAllCustomers = "ALL_CUSTOMERS";
        private const string authReturnPlant = "RETURN_PLANT";
        private const string authCreateZtso = "CREATE_ZTSO";
        private const string authToBlockedStock = "TO_BLOCKED_STOCK";
        private const string authToClaimedStock = "TO_CLAIMED_STOCK";
        private const string authDeliverEmpties = "DELIVER_EMPTIES";
        private const string authPrintDeliveryAfterCreation = "PRINT_AFTER_CREATION";
        private const string authMdmChangeMatnr = "MDM_CHANGE_MATNR";
        private const string authChangeContainerPlant = "CHANGE_CONTAINER_PLANT";
        private const string authCorrectContainerPlant = "CORRECT_CONTAINER_PLANT";
        private const string authFull2Empty = "FULL2EMPTY";
        private const string authEmpty2Full = "EMPTY2FULL";
        private const string authPackagingRelease = "PACKAGING_RELEASE";
        private const string authLims = "LIMS";
        private const string authEmptyRededication = "EMPTY_REDEDICATION";
        private const string authExcludeMedicalDevices = "EXCLUDE_MEDICAL_DEVICES";
        private const string authExcludeDrugs = "EXCLUDE_DRUGS";
        private const string authExcludeStandardMaterials = "EXCLUDE_STANDARD_MATERIALS";

        /// <summary>
        /// Processes the rows in order, and rows whose string matches no constant are skipped. For
        /// example, FILLING, FILLING and EMPTY_REDEDICATION give three entries: Filling,
        /// EmptyRededication and SortingChangeEmptyProduct, with the second FILLING dropped. A null
        /// array throws on the foreach.
        /// </summary>
        public void Add(SapWas.ZMCT_S_SOAP_USER_AUTH[] authorisations)
        {
            foreach (var authorisation in authorisations)
            {
                // A null USER_TRANSACTION matches no case, and since there is no default, nothing
                // is added for that row.
                switch (authorisation.USER_TRANSACTION)
                {
                    case authMdm:
                        Add(new TransactionCode(Transactions.MasterdataMaintenance));
                        break;

                    case authFilling:
                        Add(new TransactionCode(Transactions.Filling));
                        break;

                    case authCountFilling:
                        Add(new TransactionCode(Transactions.CheckFilling));
                        break;

                    case authMassProductsFilling:
                        Add(new TransactionCode(Transactions.FillMassProduct));
                        break;

                    case authPalletising:
                        Add(new TransactionCode(Transactions.Palletisation));
                        break;

                    case authPicking:
                        Add(new TransactionCode(Transactions.Picking));
                        break;

                    case authLoading:
                        Add(new TransactionCode(Transactions.LoadVehicle));
                        break;

                    case authOnlineDelivery:
                        Add(new TransactionCode(Transactions.OnlineDelivery));
                        break;

                    case authOfflineDelivery:
                        Add(new TransactionCode(Transactions.OfflineDelivery));
                        break;

                    case authTollmanuf:
                        Add(new TransactionCode(Transactions.TollManufacturing));
                        break;

                    // Several strings map to enum members with other names, such as INVENTORY to
                    // StockTaking, EXITFLAG to ExitBabel and COSTCENTER to
                    // OnlineDeliveryCostCenter. Trace a permission by its string, not by the enum
                    // name.
                    case authInventory:
                        Add(new TransactionCode(Transactions.StockTaking));
                        break;

                    case authSorting:
                        Add(new TransactionCode(Transactions.Sorting));
                        break;

                    case authSortingReturnClaims:
                        Add(new TransactionCode(Transactions.SortingReturnClaims));
                        break;

                    case authSortingMoveBlocked:
                        Add(new TransactionCode(Transactions.SortingMoveFromBlocked));
                        break;

                    case authSortingMoveToStLoc:
                        Add(new TransactionCode(Transactions.SortingMoveToStorageLoc));
                        break;

                    case authTesting:
                        Add(new TransactionCode(Transactions.Testing));
                        break;

                    case authAnalysis:
                        Add(new TransactionCode(Transactions.Analysis));
                        break;

                    case authContainerService:
                        Add(new TransactionCode(Transactions.ContainerServices));
                        break;

                    case authproductRededic:
                        Add(new TransactionCode(Transactions.ProductRededication));
                        break;

                    case authExitFlag:
                        Add(new TransactionCode(Transactions.ExitBabel));
                        break;

                    case authExtraLoad:
                        Add(new TransactionCode(Transactions.ExtraLoad));
                        break;

                    case authCrossborder:
                        Add(new TransactionCode(Transactions.CrossBorderMovement));
                        break;

                    case authSortingArea:
                        Add(new TransactionCode(Transactions.SortingArea));
                        break;

                    case authCostcenter:
                        Add(new TransactionCode(Transactions.OnlineDeliveryCostCenter));
                        break;

                    case authRemoveOffline:
                        Add(new TransactionCode(Transactions.RemoveOfflineLock));
                        break;

                    case authCreateDelivery:
                        Add(new TransactionCode(Transactions.OnlineDeliveryCreate));
                        break;

                    case authCalibration:
                        Add(new TransactionCode(Transactions.Calibration));
                        break;

                    case authProductionOrder:
                        Add(new TransactionCode(Transactions.OnlineDeliveryProductionOrder));
                        break;

                    case authPrintContainerTag:
                        Add(new TransactionCode(Transactions.PrintContainerTag));
                        break;

                    case authReprintBatchLabel:
                        Add(new TransactionCode(Transactions.ReprintBatchLabel));
                        break;

                    case authScrapGas:
                        Add(new TransactionCode(Transactions.ScrapGas));
                        break;

                    case authContainerList:
                        Add(new TransactionCode(Transactions.ContainerList));
                        break;

                    case authCreateDeliveryStock:
                        Add(new TransactionCode(Transactions.OnlineDeliveryCreateStock));
                        break;

                    case authShipmentDeliveryOnline:
                        Add(new TransactionCode(Transactions.ShipmentDeliveryOnline));
                        break;

                    case authLoginToOtherPlant:
                        Add(new TransactionCode(Transactions.LoginToOtherPlant));
                        break;

                    case authUnloading:
                        Add(new TransactionCode(Transactions.Unloading));
                        break;

                    case authFreeDelivery:
                        Add(new TransactionCode(Transactions.OnlineDeliveryCreateFreeOfCharge));
                        break;

                    case authAlertExpiredTestDate:
                        Add(new TransactionCode(Transactions.AlertExpiredTestDate));
                        break;

                    case authGroupFilling:
                        Add(new TransactionCode(Transactions.GroupFilling));
                        break;

                    case authClaimLabel:
                        Add(new TransactionCode(Transactions.ClaimLabel));
                        break;

                    case authReduceContent:
                        Add(new TransactionCode(Transactions.ReduceContent));
                        break;

                    case authCompletePicking:
                        Add(new TransactionCode(Transactions.CompletePicking));
                        break;

                    case authAllCustomers:
                        Add(new TransactionCode(Transactions.OnlineDeliveryCreateForAllCustomers));
                        break;

                    case authReturnPlant:
                        Add(new TransactionCode(Transactions.ReturnPlant));
                        break;

                    case authCreateZtso:
                        Add(new TransactionCode(Transactions.OnlineDeliveryCreateWithTransport));
                        break;

                    case authToBlockedStock:
                        Add(new TransactionCode(Transactions.ToBlockedStock));
                        break;

                    case authToClaimedStock:
                        Add(new TransactionCode(Transactions.ToClaimedStock));
                        break;

                    case authPrintDeliveryAfterCreation:
                        Add(new TransactionCode(Transactions.PrintDeliveryAfterCreation));
                        break;

                    case authMdmChangeMatnr:
                        Add(new TransactionCode(Transactions.MdmChangeMaterial));
                        break;

                    case authChangeContainerPlant:
                        Add(new TransactionCode(Transactions.ChangeContainerPlant));
                        break;

                    case authCorrectContainerPlant:
                        Add(new TransactionCode(Transactions.CorrectContainerPlant));
                        break;

                    case authFull2Empty:
                        Add(new TransactionCode(Transactions.ChangeFull2Empty));
                        break;

                    case authEmpty2Full:
                        Add(new TransactionCode(Transactions.ChangeEmpty2Full));
                        break;

                    case authPackagingRelease:
                        Add(new TransactionCode(Transactions.PackagingRelease));
                        break;

                    case authLims:
                        Add(new TransactionCode(Transactions.Lims));
                        break;

                    // This authorisation is the only one that grants two transactions:
                    // EmptyRededication and SortingChangeEmptyProduct.
                    case authEmptyRededication:
                        Add(new TransactionCode(Transactions.EmptyRededication));
                        Add(new TransactionCode(Transactions.SortingChangeEmptyProduct));
                        break;

                    case authDeliverEmpties:
                        Add(new TransactionCode(Transactions.DeliverEmpties));
                        break;

                    case authExcludeMedicalDevices:
                        Add(new TransactionCode(Transactions.ExcludeMedicalDevices));
                        break;

                    case authExcludeDrugs:
                        Add(new TransactionCode(Transactions.ExcludeDrugs));
                        break;

                    case authExcludeStandardMaterials:
                        Add(new TransactionCode(Transactions.ExcludeStandardMaterials));
                        break;
                }
            }
        }

        /// <summary>
        /// Keyed by code.Transaction. If that value is already present, the new object is dropped
        /// and the earlier one, with its Oid, stays. A null code throws when its Transaction is
        /// read.
        /// </summary>
        public void Add(TransactionCode code)
        {
            if (!codes.ContainsKey(code.Transaction))
            {
                codes.Add(code.Transaction, code);
            }
        }

        /// <summary>
        /// Removes by transaction value, not by object identity, so a new TransactionCode with the
        /// same value removes the stored one.
        /// </summary>
        public void Remove(TransactionCode code)
        {
            if (codes.ContainsKey(code.Transaction))
            {
                codes.Remove(code.Transaction);
            }
        }
        #endregion

        #region Properties
        public string UserId
        {
            get
            {
                return userId;
            }

            set
            {
                userId = value;
            }
        }

        /// <summary>
        /// Builds a new list on each read, so adding to or removing from the list leaves the set
        /// unchanged. The TransactionCode objects themselves are shared, though, and changing
        /// Transaction on one leaves it stored under its old key. The order follows Hashtable
        /// enumeration, which is neither insertion order nor enum order.
        /// </summary>
        public List<TransactionCode> TransactionCodes
        {
            get
            {
                List<TransactionCode> _transactionCodes = new List<TransactionCode>();
                // Values only ever come from Add(TransactionCode), so the as cast yields the
                // stored objects themselves.
                foreach (var value in codes.Values)
                    _transactionCodes.Add(value as TransactionCode);

              return _transactionCodes;
            }
        }
        #endregion


    }
}
