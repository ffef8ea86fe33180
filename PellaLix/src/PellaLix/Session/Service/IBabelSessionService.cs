/*
 * Declares the session-level operations the client calls for business documents and containers.
 * These cover lookups of deliveries, shipments, products, plants, customers and containers;
 * completing processes such as filling, sorting, testing or unloading; and locking, unlocking and
 * updating containers. It also covers opening and closing the session. Most Complete, Set and
 * Update members return a bool, while lookups return domain objects or lists. Every member is
 * synchronous except GetShipment, which returns a Task. Two lookups also hand values back through
 * ref parameters.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Process;
using SapWas;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace PellaLix.Session.Service
{
    public interface IBabelSessionService
    {
        /// <summary>
        /// CheckAvailability has four overloads, all void: a mapping, an untyped ICollection, a
        /// mapping with a picking flag, or an untracked quantity with unit and storage location.
        /// Because nothing is returned, any outcome must reach the caller by side effect or
        /// exception.
        /// </summary>
        void CheckAvailability(ContainerItemMapping containerItemMapping);

        void CheckAvailability(ICollection values);

        void CheckAvailability(ContainerItemMapping containerItemMapping, bool picking);

        void CheckAvailability(IUntracked untracked, decimal quantity, string unit, string storageLocation);

        bool CompleteAnalysis(Analysing analysing);

        bool CompleteContainerServices(ContainerServices containerServices, bool updateEntries);

        bool CompleteFilling(FillBatch fillBatch);

        bool CompleteLims(LimsFillBatch fillbatch);

        /// <summary>
        /// barcodes and rets default to null, so callers may pass only the session id and delivery
        /// number, and implementations then receive null for both arrays.
        /// </summary>
        PrintContainerTagData CompletePrintContainerTagData(string sessionId, string deliveryNumber, ZMCT_S_BARCODE[] barcodes = null, BAPIRET2[] rets = null);

        bool CompleteReduceIcebinQuantity(CostcenterMovement gm, IceBin icebin);

        bool CompleteSorting(IGoodsMovement goodsMovement);

        bool CompleteSortingArea(SortingArea sortingArea);

        bool CompleteTollManufacturing(PurchaseOrder purchaseOrder, Pallet pallet);

        string CompleteUnloading();

        /// <summary>
        /// parentBarcode is passed by ref, so the implementation can overwrite the caller's
        /// variable as well as returning the characteristic list. C# requires the variable to be
        /// assigned before the call.
        /// </summary>
        List<AnalysisCharacteristic> GetAnalysisValues(string matNr, string batchNumber, string barcode, ref string parentBarcode, bool showErrors);

        /// <summary>
        /// Seven ref parameters let one call return the container list together with filling
        /// station, date, user, material number and three flags. The caller must declare and assign
        /// each variable first, and any of them may hold a different value on return.
        /// </summary>
        List<IBatchable> GetBatchContainer(IBatchable chargeable, ref string fillingStation, ref string date, ref string user, ref string matNr, ref bool isControlAnalysis, ref bool qmActive, ref bool packagingRelease);

        List<UntrackedFillingInfo> GetBatchUntracked(string productNumber);

        List<IUntracked> GetContainerServiceQty(List<IContainer> containers, bool byPlant, List<CServiceItemContainer> cServiceItemContainer, bool ignoreProductError);

        Customer GetCustomer(string soldToParty, string spart, string deliveryType);

        Cylinder GetCylinderByManufacturerData(string manufacturerId, string manufCylNr, string manufDate);

        CustomerText GetDefaultCustomerText(string kunag, string kunnr, string uppercasedISOLanguageName, string spart);

        Delivery GetDelivery(string number, string knownContainersFlag, bool supressErrors);

        FillingStation GetFillingStation(string fillingStation, bool noLock, bool noDeleted, bool showErrors);

        /// <summary>
        /// GetHardware is overloaded: a list of product numbers yields a dictionary of Product
        /// keyed by string, while a single product number yields one Hardware object.
        /// </summary>
        Dictionary<string, Product> GetHardware(List<string> hardwareProductNumbers);
        
        Hardware GetHardware(string productNumber);

        Inventory GetInventory(string inventory, string storageLocation, string stockType, string status, string fiscalYear);

        ContainerMovement GetLastCustomerMovement(string barcode, bool deliverMvt, bool returnMvt, bool claimMvt);

        List<ProcessOrder> GetLimsDocument(string processOrderNumber, string salesOrderNumber, string salesItem);

        /// <summary>
        /// This GetOfflineContainer form adds plant, buKrs and an optional containers array that
        /// defaults to null; the barcode-only overload further down takes just the barcode.
        /// </summary>
        OfflineContainer GetOfflineContainer(string barcode, string plant, string buKrs, ZMCT_S_OFFLINE_CONTAINER[] containers = null);

        string GetOrderReasonText(string orderReason, CultureInfo cultureInfo);

        List<Plant> GetPlants(string id, bool readStorageLocations);

        bool GetPricing(Delivery delivery);

        List<ProcessOrder> GetProcessOrders(Filling filling);

        Product GetProduct(string materialNumber);

        /// <summary>
        /// GetShipment is the only member returning a Task, so callers must await it or block on it
        /// to get the Shipment.
        /// </summary>
        Task<Shipment> GetShipment(string number, string knownContainersFlag, bool supressErrors);

        DeliveryStorageLocationDeterminator GetStLocData(Delivery delivery);

        Dictionary<string, TestingListViewItem> GetTestingContainerList();
        
        UnloadCollection GetUnloading();
        
        IDeliverable GetUnloadingDoc(string number);

        void LoadAvailableBatchs(string material);

        bool LoadDelivery(Delivery delivery);

        bool LoadShiment(Shipment shipment);

        bool Lock4Picking(IDeliverable deliverable);

        string MapContainer(IContainer temporaryContainer, IContainer existingContainer);
        
        bool MapContainerHistory(string containerid, string tempBarcode);

        bool MdmPropertyIsMandatory(string containerNumb);
        
        /// <summary>
        /// Open takes both encryptedPasswd and passwd, as SetUserPasswd does, plus plant, a
        /// parameter named empty and a fromOffline flag, and returns a bool.
        /// </summary>
        bool Open(string username, string encryptedPasswd, string passwd, string plant, string empty, bool fromOffline);
        
        bool PickOnlineDelivery(Delivery delivery);
        
        bool PickOnlineDelivery4P2P(Delivery delivery);
        
        bool SaveContainer(IContainer container);
        
        List<SearchResult> SearchContainer(string containerNumber, string empty, string containerTypeBundle);
        
        List<CustomerContact> SearchCustomer(string searchTerm, string partnerFunction);
        
        bool SetContainerMessage(ContainerMessage message, bool delete);
        
        bool SetContainerServiceHist(List<IContainer> containers, string clearing_doc, string clearing_doctype, bool byPlant);
        
        void SetFillingCounter(List<IBatchable> batchables, int counter);
        
        bool SetRfidTag(string containerId, string rfidTag);
        
        bool SetTestingDate(List<IContainer> containers, string testingDate);
        
        bool SetUserPasswd(string encryptedPasswd, string passwd);
        
        void UnlockAll();
        
        void UnlockContainer(IContainer container);
        
        /// <summary>
        /// The two UpdateContainer overloads differ only by the noDeaggregation flag; which
        /// behaviour the shorter form picks is left to the implementation.
        /// </summary>
        bool UpdateContainer(IContainer container);
        
        bool UpdateContainer(IContainer container, bool noDeaggregation);

        bool UpdateProducts(bool reloadProducts);
        
        bool UploadDelivery(Delivery delivery);

        bool UploadOfflineTicket();
        
        PurchaseOrder GetPurchaseOrder(string number, string bookingDate);

        List<string> GetManufacturerIdNames();

        string GetManufacturerIDName(string manufCode);

        string GetCompanyName(string stampedFor);

        bool PickDelivery(Delivery scannedDeliverable);

        bool PickShipment(Shipment scannedDeliverable);

        void Close();

        string GetManufacturerName(string manufacturerId);

        string CompleteContainerList();

        bool CompleteBatchLabel(IContainer scannedContainer, string reprintReason);

        bool SetInventory(Inventory inventory);

        string GetDeliveryWadat(Delivery delivery);

        bool CompleteCalibration(IContainer scannedContainer, string serialNumber);

        void LanguageChanged(string connector);

        string GetNextContainerId();

        decimal ReadCurrentStock(string plant, string storageLocation, string productNumber, string batch, string unit);

        void CompleteESignUpload(List<Delivery> deliveries);

        List<PickWorklistItem> GetDeliveries2Pick();

        Plant GetPlant(string plantFrom);

        string GetAutoBatch();

        Costcenter GetCostcenter(string costcenter, bool displayMessage);

        List<ProductUnit> GetProductUnits(string productNumber);

        List<ContainerMovement> GetMovements(string containerId, string lastMovementNr);

        bool MdmScreenPropertyIsVisible(string certifNumber);

        OfflineContainer GetOfflineContainer(string barcode);

        List<IContainer> GetContainer(string barcode, string id, string aggregationFlag, bool getLastMovement);

        /// <summary>
        /// secondsToWait is a decimal, so fractional seconds can be passed alongside the waitForErp
        /// string.
        /// </summary>
        void CheckServerTimeout(string waitForErp, decimal secondsToWait);

        void InitRejectionReasons();

        void ResetOfflineTicket();

        ExternalReturn GetExternalReturnData(string barcode);

        bool CompleteTesting(Testing testing);

        void UnlockContainers(List<IContainer> containers);

        List<ContainerMessage> GetContainerMessages();
    }
}
