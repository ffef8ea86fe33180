using Autofac;
using BabelGlobalUtil;
using Vallalor.Babel;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Process;
using Vallalor.Babel.Printing.ESign;
using Vallalor.Babel.Util;
using Prism.Events;
using BO_Cylinder = Vallalor.Babel.BO.Cylinder;
using BO_GenericContainer = Vallalor.Babel.BO.GenericContainer;
using BO_IceBin = Vallalor.Babel.BO.IceBin;
using BO_ProductSearchParameter = Vallalor.Babel.BO.ProductSearchParameter;
using BO_SearchCriterium = Vallalor.Babel.BO.SearchCriterium;
using BO_SearchResult = Vallalor.Babel.BO.SearchResult;
using BO_User = Vallalor.Babel.BO.User;
using Transaction_TransactionCode = Vallalor.Babel.Transaction.TransactionCode;
using IContainer = Vallalor.Babel.BO.IContainer;

namespace PellaLix.Session;

public class BabelSession : ISession
{
    /// <summary>
    /// Only the field access runs under stateLock. Collections and entities handed out here are the
    /// live instances, and callers keep using them after the lock is released.
    /// </summary>
    private T Read<T>(Func<T> read)
    {
        lock (stateLock)
        {
            return read();
        }
    }

    private void Write(System.Action write)
    {
        lock (stateLock)
        {
            write();
        }
    }

    /// <summary>
    /// Guards every field of the session. All property accessors and Reset go through Read and
    /// Write with this lock.
    /// </summary>
    [IgnoreResetCheck] private readonly object stateLock = new();

    [IgnoreResetCheck] private readonly SemaphoreSlim gate = new(1, 1);

    /// <summary>
    /// Runs at most one work item at a time for the session. The semaphore is separate from
    /// stateLock because a lock cannot be held across an await. It is not reentrant: calling this
    /// again from inside work waits on itself and never completes. Reset does not take this gate,
    /// so it can run while a work item is in progress.
    /// </summary>
    public async Task RunExclusiveAsync(Func<Task> work)
    {
        // If the wait does not complete at once, work is started on a thread-pool thread rather
        // than the caller's context.
        await gate.WaitAsync().ConfigureAwait(false);
        try
        {
            await work().ConfigureAwait(false);
        }
        finally
        {
            // Released in finally so that a work item that throws, or a null work delegate, does
            // not leave the gate taken for every later caller.
            gate.Release();
        }
    }

    public const string ActionPickDelivery = "01";
    public const string ActionLoad = "03";
    public const string ActionCreate = "04";
    public const string ActionUpdate = "05";
    public const string ActionDelete = "06";
    public const string ActionUnpick = "07";
    public const string ActionPickShipment = "08";
    public const string ActionPickOnlineP2P = "09";
    public const string ActionPickOnline = "10";

    public const char headerTextTrimChar = '\r';
    public const string babelUser = "01";
    public const int timestamp2actualDateDifference = 2;

    private string
        actualPickListSortOrder = string.Empty;

    private bool actualPickOnShipmentLevel;

    [IgnoreResetCheck] private OfflineTicket scannedOfflineTicket = new();

    private IDeliverable scannedDeliverable;
    private string barcode = string.Empty;
    private string sessionId = string.Empty;

    private List<Product> products = new();
    private List<ManufacturingCode> manufacturerCodes = new();
    private List<CompanyIdentification> companyIdentifications = new();
    private List<MdmScreenConfig> mdmScreenConfigs = new();
    private List<TextOnCyl> textOnCyls = new();
    private Dictionary<string, PorousMass> porousMassCodes = new();
    [IgnoreResetCheck] private GasCodeUtil gasCodeUtil = new();
    private List<Plant> plantList = new();

    [IgnoreResetCheck] private TestingListViewConfig testingListViewConfig = new();

    private Transaction_TransactionCode transaction;
    private string targetUrl = string.Empty;
    /// <summary>
    /// Reset never reassigns this list, so order reasons carry over across resets.
    /// </summary>
    [IgnoreResetCheck] private List<OrderReason> orderReasons = new();
    private List<Rejection> rejections = new();
    private string assignedTestDate = string.Empty;

    private Delivery delivery4Printing;

    private BO_User user;

    [IgnoreResetCheck] private bool online;
    private BO_Cylinder existingManufDataCylinder;
    private string batchNumber = string.Empty;
    [IgnoreResetCheck] private CheckFillingProcess checkFillingProcess = new();

    private FillBatch fillBatch;
    private ContainerType selectedContainerType;
    private Delivery deliveryToProcess;
    private IUntracked scannedUntracked;
    private Pallet scannedPallet;
    private Plant plant;
    private List<BO_SearchResult> searchResults;
    private BO_SearchCriterium searchCriterium;
    private IContainer scannedContainer;
    private BO_Cylinder scannedCylinder;
    private Bundle scannedBundle;
    private BO_IceBin scannedIceBin;
    private BO_GenericContainer scannedGenericContainer;
    private IContainer templateContainer;
    private IContainer scannedTemporaryContainer;

    private string processName = string.Empty;

    private Delivery selectedDelivery;
    private Delivery selectedClaim;
    private Product selectedProduct;

    private Palletisation palletisation;
    private Bundle bundleArrangement;
    private Analysing analysing;
    private ContainerServices containerServices;
    private SortingArea sortingArea;
    private LimsFillBatch limsFillBatch;

    private string lastEndMileAge = string.Empty;
    private string foundCustomerNumber = string.Empty;
    [IgnoreResetCheck] private ContainerListProcess containerListProcess = new();

    private Stock stock;
    private IESign eSign;
    private Testing testing;

    private string actualSalesOffice = string.Empty;
    private string actualBookingDate = string.Empty;
    private string actualFillingStation = string.Empty;
    private string actualFillingProduct = string.Empty;
    private string actualPlant = string.Empty;

    private BO_ProductSearchParameter actualProductSearchParameter;

    private SortingParameter actualSortingParameter;

    private string actualInventoryNumber = string.Empty;

    private string nextImpDate = string.Empty;
    private string scheduledTestDate = string.Empty;

    private TempInventoryInfo tempInventory;

    private string sortingTitle = string.Empty;

    private bool ignoreSapConnectionError;
    private bool finishAfterESign;
    private bool isContinuousScan;

    private ProcessOrder limsSelectedOrder;
    private IEnumerable<string> actualAvailableBatchs;

    private PalletDialogResult palletProcessingMode;

    private List<AvailableExtraService> offlineExtraServices = new();
    private Dictionary<string, AvailableExtraService> onlineExtraServices = new();

    [IgnoreResetCheck] private BarcodeFormatter barcodeFormatter = new();

    [IgnoreResetCheck] private readonly Lazy<IPersistenceConnection> persistenceConnection;

    public BabelSession(ILoggingService loggingService, Lazy<IPersistenceConnection> persistenceConnection)
    {
        // Both dependencies are required. A null throws ArgumentNullException before anything is
        // logged.
        ArgumentNullException.ThrowIfNull(loggingService);
        ArgumentNullException.ThrowIfNull(persistenceConnection);
        loggingService.Debug(this, "New session is created");
        // The Lazy is not evaluated here. The connection is first created when Reset reads Value.
        this.persistenceConnection = persistenceConnection;
    }

    /// <summary>
    /// Gets or sets the scanned cylinder.
    /// </summary>
    /// <value>The scanned cylinder.</value>
    public BO_Cylinder ScannedCylinder
    {
        get => Read(() => scannedCylinder);
        set => Write(() => scannedCylinder = value);
    }

    /// <summary>
    /// Gets or sets the scanned IceBin.
    /// </summary>
    /// <value>The scanned IceBin.</value>
    public BO_IceBin ScannedIceBin
    {
        get => Read(() => scannedIceBin);
        set => Write(() => scannedIceBin = value);
    }

    /// <summary>
    /// Gets or sets the scanned bundle.
    /// </summary>
    /// <value>The scanned bundle.</value>
    public Bundle ScannedBundle
    {
        get => Read(() => scannedBundle);
        set => Write(() => scannedBundle = value);
    }


    /// <summary>
    /// Gets or sets the scanned generic container.
    /// </summary>
    /// <value>The scanned generic container.</value>
    public BO_GenericContainer ScannedGenericContainer
    {
        get => Read(() => scannedGenericContainer);
        set => Write(() => scannedGenericContainer = value);
    }

    /// <summary>
    /// Gets or sets the scanned container.
    /// </summary>
    /// <value>
    /// The scanned container.
    /// </value>
    public virtual IContainer ScannedContainer
    {
        get => Read(() => scannedContainer);
        set => Write(() => scannedContainer = value);
    }


    /// <summary>
    /// Gets or sets the scanned pallet.
    /// </summary>
    /// <value>
    /// The scanned pallet.
    /// </value>
    public Pallet ScannedPallet
    {
        get => Read(() => scannedPallet);
        set => Write(() => scannedPallet = value);
    }

    public IContainer ScannedTemporaryContainer
    {
        get => Read(() => scannedTemporaryContainer);
        set => Write(() => scannedTemporaryContainer = value);
    }

    public string Barcode
    {
        get => Read(() => barcode);
        // Null is stored as an empty string, so the getter never returns null. The other string
        // properties that use ?? string.Empty follow the same rule.
        set => Write(() => barcode = value ?? string.Empty);
    }

    public string BatchNumber
    {
        get => Read(() => batchNumber);
        set => Write(() => batchNumber = value ?? string.Empty);
    }

    /// <summary>
    /// Gets or sets the online state.
    /// </summary>
    /// <value>
    /// Whether Babel is online.
    /// </value>
    public virtual bool BabelIsOnline
    {
        get => Read(() => online);
        set => Write(() => online = value);
    }

    /// <summary>
    /// Gets the offline extra services.
    /// </summary>
    /// <value>
    /// The offline extra services.
    /// </value>
    public List<AvailableExtraService> OfflineExtraServices
    {
        // There is no setter, so the instance changes only when Reset replaces it. Changes go
        // through the returned collection.
        get => Read(() => offlineExtraServices);
    }

    /// <summary>
    /// Gets the online extra services.
    /// </summary>
    /// <value>
    /// The online extra services.
    /// </value>
    public Dictionary<string, AvailableExtraService> OnlineExtraServices
    {
        get => Read(() => onlineExtraServices);
    }


    /// <summary>
    /// Gets or sets the selected container type.
    /// </summary>
    /// <value>
    /// The selected container type.
    /// </value>
    public ContainerType SelectedContainerType
    {
        get => Read(() => selectedContainerType);
        set => Write(() => selectedContainerType = value);
    }

    /// <summary>
    /// Gets or sets the transaction.
    /// </summary>
    /// <value>The transaction.</value>
    public Transaction_TransactionCode Transaction
    {
        // The getter creates the transaction on first read and after Reset, and the setter swaps
        // null for a new instance, so this property never returns null. Creation happens under
        // stateLock, so concurrent first reads share one instance.
        get => Read(() => transaction ??= new Transaction_TransactionCode());
        set => Write(() => transaction = value ?? new Transaction_TransactionCode());
    }


    /// <summary>
    /// Gets or sets the user.
    /// </summary>
    /// <value>
    /// The user.
    /// </value>
    public BO_User User
    {
        get => Read(() => user);
        set => Write(() => user = value);
    }

    /// <summary>
    /// Gets or sets the session id.
    /// </summary>
    /// <value>The session id.</value>
    public string SessionId
    {
        get => Read(() => sessionId);
        set => Write(() => sessionId = value ?? string.Empty);
    }

    /// <summary>
    /// Gets or sets the scanned untracked.
    /// </summary>
    /// <value>
    /// The scanned Untracked.
    /// </value>
    public IUntracked ScannedUntracked
    {
        get => Read(() => scannedUntracked);
        set => Write(() => scannedUntracked = value);
    }

    /// <summary>
    /// Gets the companies.
    /// </summary>
    /// <value>
    /// The companies.
    /// </value>
    public List<CompanyIdentification> Companies
    {
        // Reads the same field as CompanyIdentifications; this view has no setter.
        get => Read(() => companyIdentifications);
    }

    public List<TextOnCyl> TextOnCyls
    {
        get => Read(() => textOnCyls);
    }

    public Dictionary<string, PorousMass> PorousMassCodes
    {
        get => Read(() => porousMassCodes);
    }

    public List<OrderReason> OrderReasons
    {
        get => Read(() => orderReasons);
    }

    public List<Rejection> Rejections
    {
        get => Read(() => rejections);
    }

    /// <summary>
    /// Gets or sets the gas code util.
    /// </summary>
    /// <value>The gas code util.</value>
    public GasCodeUtil GasCodeUtil
    {
        get => Read(() => gasCodeUtil);
        // A null value is replaced by a new instance and Reset also replaces it, so this property
        // never returns null. CheckFillingProcess, ContainerListProcess, ScannedOfflineTicket and
        // TestingListViewConfig follow the same pattern.
        set => Write(() => gasCodeUtil = value ?? new GasCodeUtil());
    }

    public List<Plant> PlantList
    {
        get => Read(() => plantList);
        // Null is stored as an empty list; Reset also installs a new empty list.
        set => Write(() => plantList = value ?? new List<Plant>());
    }

    /// <summary>
    /// Gets or sets the scanned offline ticket
    /// </summary>
    public OfflineTicket ScannedOfflineTicket
    {
        get => Read(() => scannedOfflineTicket);
        set => Write(() => scannedOfflineTicket = value ?? new OfflineTicket());
    }

    /// <summary>
    /// Gets or sets the scanned deliverable.
    /// </summary>
    /// <value>
    /// The scanned deliverable.
    /// </value>
    public IDeliverable ScannedDeliverable
    {
        get => Read(() => scannedDeliverable);
        set => Write(() => scannedDeliverable = value);
    }

    /// <summary>
    /// Gets or sets the delivery to process
    /// </summary>
    public Delivery DeliveryToProcess
    {
        get => Read(() => deliveryToProcess);
        set => Write(() => deliveryToProcess = value);
    }

    /// <summary>
    /// Gets or sets the Plant.
    /// </summary>
    /// <value>
    /// The plant.
    /// </value>
    public Plant Plant
    {
        get => Read(() => plant);
        set => Write(() => plant = value);
    }

    public List<BO_SearchResult> SearchResults
    {
        get => Read(() => searchResults);
        set => Write(() => searchResults = value);
    }

    public BO_SearchCriterium SearchCriterium
    {
        get => Read(() => searchCriterium);
        set => Write(() => searchCriterium = value);
    }

    /// <summary>
    /// Gets or sets the selected delivery.
    /// </summary>
    /// <value>
    /// The selected delivery.
    /// </value>
    public virtual Delivery SelectedDelivery
    {
        get => Read(() => selectedDelivery);
        set => Write(() => selectedDelivery = value);
    }

    /// <summary>
    /// Gets or sets the delivery for printing.
    /// </summary>
    /// <value>The delivery for printing.</value>
    public Delivery Delivery4Printing
    {
        get => Read(() => delivery4Printing);
        set => Write(() => delivery4Printing = value);
    }


    /// <summary>
    /// Gets or sets the selected claim.
    /// </summary>
    /// <value>
    /// The selected claim.
    /// </value>
    public Delivery SelectedClaim
    {
        get => Read(() => selectedClaim);
        set => Write(() => selectedClaim = value);
    }

    /// <summary>
    /// Gets or sets the selected product.
    /// </summary>
    /// <value>The selected product.</value>
    public virtual Product SelectedProduct
    {
        get => Read(() => selectedProduct);
        set => Write(() => selectedProduct = value);
    }

    /// <summary>
    /// Gets or sets the palletisation.
    /// </summary>
    /// <value>The palletisation.</value>
    public Palletisation Palletisation
    {
        get => Read(() => palletisation);
        set => Write(() => palletisation = value);
    }

    /// <summary>
    /// Gets or sets the bundle arrangement.
    /// </summary>
    /// <value>The bundle arrangement.</value>
    public Bundle BundleArrangement
    {
        get => Read(() => bundleArrangement);
        set => Write(() => bundleArrangement = value);
    }

    public ProductMapper ProductMapper
    {
        get => Read(() =>
        {
            var pm = user?.ProductMapper;
            // Thrown when there is no user or the user has no ProductMapper. The user is null
            // right after Reset.
            if (pm == null) throw new InvalidOperationException("Session.User is null (ProductMapper not available).");
            return pm;
        });
    }


    /// <summary>
    /// Gets or sets the processing mode for pallet CreatePalletProcess dialog.
    /// </summary>
    /// <value>The pallet processing mode.</value>
    public PalletDialogResult PalletProcessingMode
    {
        get => Read(() => palletProcessingMode);
        set => Write(() => palletProcessingMode = value);
    }

    /// <summary>
    /// Gets the barcode formatter.
    /// </summary>
    /// <value>The barcode formatter.</value>
    public BarcodeFormatter BarcodeFormatter => Read(() => barcodeFormatter);

    /// <summary>
    /// Gets or sets the fill batch.
    /// </summary>
    /// <value>
    /// The fill batch.
    /// </value>
    public FillBatch FillBatch
    {
        get => Read(() => fillBatch);
        set => Write(() => fillBatch = value);
    }


    /// <summary>
    /// Gets or sets the lims fill batch.
    /// </summary>
    /// <value>
    /// The lims fill batch.
    /// </value>
    public LimsFillBatch LimsFillBatch
    {
        get => Read(() => limsFillBatch);
        set => Write(() => limsFillBatch = value);
    }

    /// <summary>
    /// Gets or sets the checking filling process.
    /// </summary>
    /// <value>The checking filling process.</value>
    public CheckFillingProcess CheckFillingProcess
    {
        get => Read(() => checkFillingProcess);
        set => Write(() => checkFillingProcess = value ?? new CheckFillingProcess());
    }

    /// <summary>
    /// Gets or sets the analysing.
    /// </summary>
    /// <value>
    /// The analysing.
    /// </value>
    public virtual Analysing Analysing
    {
        get => Read(() => analysing);
        set => Write(() => analysing = value);
    }

    public virtual Testing Testing
    {
        get => Read(() => testing);
        set => Write(() => testing = value);
    }

    /// <summary>
    /// Reads the same field as Stock; this view has no setter.
    /// </summary>
    public Stock CurrentStock
    {
        get => Read(() => stock);
    }

    /// <summary>
    /// Gets or sets the test date entered for an assigned testing container (manual entry by user)
    /// </summary>
    /// <value>
    /// The assigned test date.
    /// </value>
    public string AssignedTestDate
    {
        get => Read(() => assignedTestDate);
        set => Write(() => assignedTestDate = value ?? string.Empty);
    }

    /// <summary>
    /// Gets or sets the container services.
    /// </summary>
    /// <value>
    /// The container services.
    /// </value>
    public ContainerServices ContainerServices
    {
        get => Read(() => containerServices);
        set => Write(() => containerServices = value);
    }

    /// <summary>
    /// Gets or sets the sorting process.
    /// </summary>
    /// <value>
    /// The sorting process.
    /// </value>
    public SortingArea SortingArea
    {
        get => Read(() => sortingArea);
        set => Write(() => sortingArea = value);
    }

    /// <summary>
    /// Gets or sets the name of the process.
    /// </summary>
    /// <value>
    /// The name of the process.
    /// </value>
    public string ProcessName
    {
        get => Read(() => processName);
        set => Write(() => processName = value ?? string.Empty);
    }

    public BO_Cylinder ExistingManufDataCylinder
    {
        get => Read(() => existingManufDataCylinder);
        set => Write(() => existingManufDataCylinder = value);
    }

    public IESign ESign
    {
        get => Read(() => eSign);
        set => Write(() => eSign = value);
    }

    public string FoundCustomerNumber
    {
        // Reading consumes the value. The getter returns the stored number and clears it, so a
        // second read returns an empty string until a new value is set, and so does a read from
        // logging or a debugger watch.
        get => Read(() =>
        {
            var result = foundCustomerNumber;
            foundCustomerNumber = string.Empty;
            return result;
        });
        set => Write(() => foundCustomerNumber = value ?? string.Empty);
    }

    public ContainerListProcess ContainerListProcess
    {
        get => Read(() => containerListProcess);
        set => Write(() => containerListProcess = value ?? new ContainerListProcess());
    }

    public virtual string ActualSalesOffice
    {
        get => Read(() => actualSalesOffice);
        set => Write(() => actualSalesOffice = value ?? string.Empty);
    }

    public string ActualBookingDate
    {
        get => Read(() => actualBookingDate);
        set => Write(() => actualBookingDate = value ?? string.Empty);
    }

    public string ActualFillingStation
    {
        get => Read(() => actualFillingStation);
        set => Write(() => actualFillingStation = value ?? string.Empty);
    }

    public string ActualFillingProduct
    {
        get => Read(() => actualFillingProduct);
        set => Write(() => actualFillingProduct = value ?? string.Empty);
    }

    public string ActualPlant
    {
        get => Read(() => actualPlant);
        set => Write(() => actualPlant = value ?? string.Empty);
    }

    public BO_ProductSearchParameter ActualProductSearchParameter
    {
        get => Read(() => actualProductSearchParameter);
        set => Write(() => actualProductSearchParameter = value);
    }

    public SortingParameter ActualSortingParameter
    {
        get => Read(() => actualSortingParameter);
        set => Write(() => actualSortingParameter = value);
    }

    public string ActualInventoryNumber
    {
        get => Read(() => actualInventoryNumber);
        set => Write(() => actualInventoryNumber = value ?? string.Empty);
    }

    /// <summary>
    /// The present pick document sort order
    /// </summary>
    public string ActualPickListSortOrder
    {
        get => Read(() => actualPickListSortOrder);
        set => Write(() => actualPickListSortOrder = value ?? string.Empty);
    }

    public bool ActualPickOnShipmentLevel
    {
        get => Read(() => actualPickOnShipmentLevel);
        set => Write(() => actualPickOnShipmentLevel = value);
    }

    public IContainer TemplateContainer
    {
        get => Read(() => templateContainer);
        set => Write(() => templateContainer = value);
    }

    public TestingListViewConfig TestingListViewConfig
    {
        get => Read(() => testingListViewConfig);
        set => Write(() =>
            testingListViewConfig = value ??
                                    new TestingListViewConfig());
    }

    public string NextImpDate
    {
        get => Read(() => nextImpDate);
        set => Write(() => nextImpDate = value ?? string.Empty);
    }

    /// <summary>
    /// Scheduled date for the assigned testing
    /// </summary>
    public string ScheduledTestDate
    {
        get => Read(() => scheduledTestDate);
        set => Write(() => scheduledTestDate = value ?? string.Empty);
    }

    public TempInventoryInfo TempInventory
    {
        get => Read(() => tempInventory);
        set => Write(() => tempInventory = value);
    }

    /// <summary>
    /// The present sorting title in the sorting order dialog
    /// </summary>
    public string SortingTitle
    {
        get => Read(() => sortingTitle);
        set => Write(() => sortingTitle = value ?? string.Empty);
    }

    public bool IgnoreSapConnectionError
    {
        get => Read(() => ignoreSapConnectionError);
        set => Write(() => ignoreSapConnectionError = value);
    }

    public bool FinishAfterESign
    {
        get => Read(() => finishAfterESign);
        set => Write(() => finishAfterESign = value);
    }

    public bool IsContinuousScan
    {
        get => Read(() => isContinuousScan);
        set => Write(() => isContinuousScan = value);
    }

    public ProcessOrder LimsSelectedOrder
    {
        get => Read(() => limsSelectedOrder);
        set => Write(() => limsSelectedOrder = value);
    }

    public IEnumerable<string> ActualAvailableBatchs
    {
        get => Read(() => actualAvailableBatchs);
        set => Write(() => actualAvailableBatchs = value);
    }

    /// <summary>
    /// Gets the number of steps
    /// </summary>
    /// <value>
    /// The step count.
    /// </value>
    public int UploadStepCount
        =>
            Read(() =>
            {
                // A shipment on the ticket counts 1 plus 1 per shipment delivery. Each loose
                // delivery counts 1 plus 1 per claim, and claims of shipment deliveries are not
                // counted. Example: a shipment with 3 deliveries, plus loose deliveries with 2 and
                // 0 claims, gives 1 + 3 + (1 + 2) + (1 + 0) = 8.
                var sot = scannedOfflineTicket;
                var count = 0;
                if (sot.Shipment != null)
                {
                    count = 1;
                    count += sot.Shipment.Deliveries.Count;
                }

                // Shipment may be null, but Deliveries must not be, or the foreach throws.
                foreach (var delivery in sot.Deliveries)
                {
                    count += 1;
                    count += delivery.Claims.Count;
                }

                return count;
            });

    /// <summary>
    /// Gets the company code.
    /// </summary>
    /// <value>
    /// The company code.
    /// </value>
    public string CompanyCode
    {
        // Empty when no user is set, as after Reset.
        get => Read(() => user?.CompanyCode ?? string.Empty);
    }


    public List<MdmScreenConfig> MdmScreenConfigs
    {
        get => Read(() => mdmScreenConfigs);
    }

    public List<CompanyIdentification> CompanyIdentifications
    {
        get => Read(() => companyIdentifications);
        set => Write(() => companyIdentifications = value ?? new List<CompanyIdentification>());
    }

    public List<ManufacturingCode> ManufacturerCodes
    {
        get => Read(() => manufacturerCodes);
        set => Write(() => manufacturerCodes = value ?? new List<ManufacturingCode>());
    }


    public Stock Stock
    {
        get => Read(() => stock);
        set => Write(() => stock = value);
    }

    public string TargetUrl
    {
        get => Read(() => targetUrl);
        set => Write(() => targetUrl = value ?? string.Empty);
    }

    /// <summary>
    /// Resets the session.
    /// </summary>
    public void Reset()
    {
        // The persistence check runs before stateLock is taken, so that call is never made while
        // the lock is held. The session is online when there is no connection, when Value is null
        // or when the check throws. It is offline only when CheckOfflineTicket returns true.
        var newOnline = true;
        try
        {
            if (persistenceConnection?.Value != null) newOnline = !persistenceConnection.Value.CheckOfflineTicket();
        }
        catch (Exception)
        {
            newOnline = true;
        }

        // Perform the reset, including the online state, under a single lock
        Write(() =>
        {
            // scalars/strings
            actualPickListSortOrder = string.Empty;
            actualPickOnShipmentLevel = false;
            barcode = string.Empty;
            sessionId = string.Empty;
            assignedTestDate = string.Empty;
            targetUrl = string.Empty;
            batchNumber = string.Empty;
            processName = string.Empty;
            lastEndMileAge = string.Empty;
            foundCustomerNumber = string.Empty;
            actualSalesOffice = string.Empty;
            actualBookingDate = string.Empty;
            actualFillingStation = string.Empty;
            actualFillingProduct = string.Empty;
            actualPlant = string.Empty;
            actualInventoryNumber = string.Empty;
            nextImpDate = string.Empty;
            scheduledTestDate = string.Empty;
            sortingTitle = string.Empty;

            // references/entities
            scannedDeliverable = null;
            // A fresh ticket rather than null keeps ScannedOfflineTicket and UploadStepCount from
            // failing on a null ticket after a reset.
            scannedOfflineTicket = new OfflineTicket();
            // The Transaction getter creates a fresh instance on its next read, so this null is
            // never returned to callers.
            transaction = null;
            delivery4Printing = null;
            // Until User is set again, ProductMapper throws and CompanyCode returns an empty
            // string.
            user = null;
            existingManufDataCylinder = null;
            fillBatch = null;
            deliveryToProcess = null;
            scannedUntracked = null;
            scannedPallet = null;
            plant = null;
            searchResults = null;
            searchCriterium = null;
            scannedContainer = null;
            scannedCylinder = null;
            scannedBundle = null;
            scannedIceBin = null;
            scannedGenericContainer = null;
            templateContainer = null;
            scannedTemporaryContainer = null;
            selectedDelivery = null;
            selectedClaim = null;
            selectedProduct = null;
            palletisation = null;
            bundleArrangement = null;
            containerServices = null;
            sortingArea = null;
            limsFillBatch = null;
            stock = null;
            eSign = null;
            testing = null;
            analysing = null;
            containerListProcess = new ContainerListProcess();
            actualProductSearchParameter = null;
            actualSortingParameter = null;
            tempInventory = null;
            limsSelectedOrder = null;
            // Lists and dictionaries are replaced, not cleared. References obtained before the
            // reset keep their old contents, and later changes to them do not reach the session.
            offlineExtraServices = new List<AvailableExtraService>();
            onlineExtraServices = new Dictionary<string, AvailableExtraService>();
            palletProcessingMode = default;
            products = new List<Product>();
            manufacturerCodes = new List<ManufacturingCode>();
            companyIdentifications = new List<CompanyIdentification>();
            mdmScreenConfigs = new List<MdmScreenConfig>();
            textOnCyls = new List<TextOnCyl>();
            porousMassCodes = new Dictionary<string, PorousMass>();
            plantList = new List<Plant>();
            rejections = new List<Rejection>();
            actualAvailableBatchs = null;
            gasCodeUtil = new GasCodeUtil();
            testingListViewConfig = new TestingListViewConfig();
            barcodeFormatter = new BarcodeFormatter();
            checkFillingProcess = new CheckFillingProcess();
            selectedContainerType = ContainerType.None;
            ignoreSapConnectionError = false;
            finishAfterESign = false;
            isContinuousScan = false;
            // Set inside the same lock as the clearing above, so no reader sees cleared state
            // paired with the previous online flag.
            online = newOnline;
        });
    }
}
