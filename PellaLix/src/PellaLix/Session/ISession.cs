/*
 * Defines the contract for a session object that carries working state between the steps of the
 * program: what was scanned last, which delivery, product, plant and user are selected, search
 * inputs and results, and lookup collections. Each piece of state is a property, so implementers
 * choose the storage and callers read or replace values between steps. Members with only a getter
 * cannot be replaced through this interface, though the lists and dictionaries they return can
 * still be changed by callers. Reset is the only method declared.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Process;
using Vallalor.Babel.Printing.ESign;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PellaLix.Session
{
    /// <summary>
    /// Members carry explicit public modifiers, which needs C# 8 or later; SortingTitle omits it
    /// and is still public, because interface members are public by default.
    /// </summary>
    public interface ISession
    {
        public String ActualPickListSortOrder { get; set; }

        public bool ActualPickOnShipmentLevel { get; set; }

        public IDeliverable ScannedDeliverable { get; set; }

        public OfflineTicket ScannedOfflineTicket { get; set; }

        public TransactionCode Transaction { get; set; }

        public Delivery Delivery4Printing { get; set; }

        public User User { get; set; }

        public bool BabelIsOnline { get; set; }

        public Delivery SelectedDelivery { get; set; }

        /// <summary>
        /// Only a getter is exposed, so callers can change the list's contents through this
        /// interface but cannot assign a different list.
        /// </summary>
        public List<Rejection> Rejections { get; }

        public bool FinishAfterESign { get; set; }

        public Bundle ScannedBundle { get; set; }

        public IContainer ScannedTemporaryContainer { get; set; }

        public Pallet ScannedPallet { get; set; }

        public ContainerType SelectedContainerType { get; set; }

        public IceBin ScannedIceBin { get; set; }

        public GenericContainer ScannedGenericContainer { get; set; }

        public Cylinder ScannedCylinder { get; set; }
        /// <summary>
        /// Typed as the IContainer interface rather than a concrete class, so it can hold any
        /// implementing container; the interface does not tie it to the concrete scanned members
        /// above.
        /// </summary>
        public IContainer ScannedContainer { get; set; }

        public Vallalor.Babel.BO.Util.ProductMapper ProductMapper { get; }

        public IUntracked ScannedUntracked { get; set; }

        public Palletisation Palletisation { get; set; }
        public List<TextOnCyl> TextOnCyls { get; }

        public List<CompanyIdentification> Companies { get; }

        /// <summary>
        /// Keyed by string; reading a missing key through the indexer throws KeyNotFoundException,
        /// so use TryGetValue when a code may be absent.
        /// </summary>
        public Dictionary<string, PorousMass> PorousMassCodes { get; }

        public BarcodeFormatter BarcodeFormatter { get; }
        string SortingTitle { get; set; }


        public string Barcode { get; set; }


        /// <summary>
        /// Only one product from database can be stored here 
        /// (and the material number is a certain input!)
        /// </summary>
        public Product SelectedProduct { get; set; }

        public String BatchNumber { get; set; }


        public Delivery SelectedClaim { get; set; }

        public Delivery DeliveryToProcess { get; set; }


        /// <summary>
        /// The test and booking dates in this interface are plain strings, so the type enforces no
        /// date format or validity and callers must agree on one.
        /// </summary>
        public String AssignedTestDate { get; set; }

        public String NextImpDate { get; set; }

        public String ScheduledTestDate { get; set; }

        public Plant Plant { get; set; }

        public ProductSearchParameter ActualProductSearchParameter { get; set; }

        public String FoundCustomerNumber { get; set; }

        public IContainer TemplateContainer { get; set; }

        public String ActualBookingDate { get; set; }

        public Bundle BundleArrangement { get; set; }

        public SearchCriterium SearchCriterium { get; set; }

        public List<SearchResult> SearchResults { get; set; }

        public TestingListViewConfig TestingListViewConfig { get; set; }

        public IEnumerable<String> ActualAvailableBatchs { get; set; }

        public String ActualFillingStation { get; set; }

        public String ActualFillingProduct { get; set; }

        /// <summary>
        /// Online extra services are a string-keyed dictionary, while the offline ones below are a
        /// list, so only the online set supports lookup by key.
        /// </summary>
        public Dictionary<String, AvailableExtraService> OnlineExtraServices { get; }

        public ProcessOrder LimsSelectedOrder { get; set; }

        public List<AvailableExtraService> OfflineExtraServices { get; }

        public String ActualSalesOffice { get; set; }


        public String ActualPlant { get; set; }

        public List<Plant> PlantList { get; set; }

        public TempInventoryInfo TempInventory { get; set; }

        /// <summary>
        /// Read-only count with no setter here, so only the implementation can change it.
        /// </summary>
        public int UploadStepCount { get; }


        public String ActualInventoryNumber { get; set; }

        public List<OrderReason> OrderReasons { get; }

        public String SessionId { get; set; }


        public GasCodeUtil GasCodeUtil { get; set; }


        public string CompanyCode { get; }


        public Cylinder ExistingManufDataCylinder { get; set; }

        public FillBatch FillBatch { get; set; }

        public Analysing Analysing { get; set; }

        public LimsFillBatch LimsFillBatch { get; set; }

        public CheckFillingProcess CheckFillingProcess { get; set; }

        public ContainerListProcess ContainerListProcess { get; set; }

        public PalletDialogResult PalletProcessingMode { get; set; }

        public Stock Stock { get; set; }

        public List<MdmScreenConfig> MdmScreenConfigs { get; }

        /// <summary>
        /// Settable, unlike Companies of the same element type, which has only a getter.
        /// </summary>
        public List<CompanyIdentification> CompanyIdentifications { get; set; }


        public List<ManufacturingCode> ManufacturerCodes { get; set; }

        public SortingArea SortingArea { get; set; }

        public String TargetUrl { get; set; }


        public ContainerServices ContainerServices { get; set; }

        public Testing Testing { get; set; }

        /// <summary>
        /// Declared without parameters or a result; which properties it clears is up to the
        /// implementation.
        /// </summary>
        public void Reset();

        /// <summary>
        /// Get-only, while Stock above is settable; the interface does not say how the two relate.
        /// </summary>
        public Stock CurrentStock { get; }

        public IESign ESign { get; set; }
        public bool IgnoreSapConnectionError { get; set; }

        public bool IsContinuousScan { get; set; }
    }
}
