namespace Vallalor.Babel.BO;

public abstract partial class ABabelObjectConst
{
    /// <summary>
    /// Container object type
    /// </summary>
    public const string ObjectTypeContainer = "001";
    /// <summary>
    /// SalesOrder object type
    /// </summary>
    public const string ObjectTypeSdOrder = "002";
    /// <summary>
    /// SalesOrderItem object type
    /// </summary>
    public const string ObjectTypeSdOrderItem = "003";
    /// <summary>
    /// Delivery object type
    /// </summary>
    public const string ObjectTypeDelivery = "004";
    /// <summary>
    /// DeliveryItem object type
    /// </summary>
    public const string ObjectTypeDeliveryItem = "005";
    /// <summary>
    /// Tour object type
    /// </summary>
    public const string ObjectTypeTour = "006";
    /// <summary>
    /// PurcharseOrder object type
    /// </summary>
    public const string ObjectTypePOrder = "007";
    /// <summary>
    /// PurcharseOrderItem object type
    /// </summary>
    public const string ObjectTypePOrderItem = "008";
    /// <summary>
    /// Inventory object type
    /// </summary>
    public const string ObjectTypeInventory = "009";
    /// <summary>
    /// InventoryItem object type
    /// </summary>
    public const string ObjectTypeInventoryItem = "010";
    /// <summary>
    /// MaterialDoc object type
    /// </summary>
    public const string ObjectTypeMaterialDoc = "011";
    /// <summary>
    /// MaterialDocItem object type
    /// </summary>
    public const string ObjectTypeMaterialDocItem = "012";
    /// <summary>
    /// FillStation object type
    /// </summary>
    public const string ObjectTypeFillStation = "013";
    /// <summary>
    /// ProcessOrder object type
    /// </summary>
    public const string ObjectTypeProcessOrder = "014";
    /// <summary>
    /// SepProcess object type
    /// </summary>
    public const string ObjectTypeSepProcess = "015";
    /// <summary>
    /// TestDate object type
    /// </summary>
    public const string ObjectTypeTestDate = "019";

    /// <summary>
    /// LockType Customer
    /// </summary>
    public const string LockTypeCustomer = "01";
    /// <summary>
    /// LockType Vendor
    /// </summary>
    public const string LockTypeVendor = "02";
    /// <summary>
    /// LockType STO
    /// </summary>
    public const string LockTypeSto = "03";
    /// <summary>
    /// LockType GM
    /// </summary>
    public const string LockTypeGm = "04";

    /// <summary>
    /// Update flag DELETE
    /// </summary>
    public const string UpdateFlagDelete = "D";
    /// <summary>
    /// Update flag INSERT
    /// </summary>
    public const string UpdateFlagInsert = "I";
    /// <summary>
    /// Update flag UPDATE
    /// </summary>
    public const string UpdateFlagUpdate = "U";

    public const string UpdateFlagComplete = "C";
    /// <summary>
    /// Stock type WAREHOUSE
    /// </summary>
    public const string StockTypeWarehouse = "1";
    /// <summary>
    /// Stock type QUALITY INSPECTION
    /// </summary>
    public const string StockTypeQualityInspection = "2";
    /// <summary>
    /// Stock type BLOCKED
    /// </summary>
    public const string StockTypeBlocked = "3";
    /// <summary>
    /// Stock type  CLAIMED
    /// </summary>
    public const string StockTypeClaimed = "4";
    /// <summary>
    /// Stock type CONSIGNMENT
    /// </summary>
    public const string StockTypeConsignment = "5";

    /// <summary>
    /// Movement status VALID
    /// </summary>
    public const string MovementStatusValid = "01";
    /// <summary>
    /// Movement status INVALID
    /// </summary>
    public const string MovementStatusInvalid = "02";
    /// <summary>
    /// Movement status SOLVED
    /// </summary>
    public const string MovementStatusSolved = "03";

    /// <summary>
    /// Tracking type TRACKED
    /// </summary>
    public const string TrackingTypeTracked = "01";
    /// <summary>
    /// Tracking type UNTRACKED
    /// </summary>
    public const string TrackingTypeUntracked = "02";

    /// <summary>
    /// Tracking type OFFLINE SERVICE
    /// </summary>
    public const string TrackingTypeOfflineService = "03";

    /// <summary>
    /// Tracking type ONLINE SERVICE
    /// </summary>
    public const string TrackingTypeOnlineService = "04";

    /// <summary>
    /// Storage location WAREHOUSE
    /// </summary>
    public const string StorageLocationWarehouse = "0001";
    /// <summary>
    /// Storage location TESTING CENTER
    /// </summary>
    public const string StorageLocationTesting = "0002";
    /// <summary>
    /// Storage location ANALYSIS CENTER
    /// </summary>
    public const string StorageLocationAnalysis = "0003";

    /// <summary>
    /// Storage locations are four-character strings. The leading zeros are part of the value, so
    /// "0006" and "6" do not match.
    /// </summary>
    public const string StorageLocationPolandScrapping = "0006";
    /// <summary>
    /// Storage location EMPTIES (LEERGUT)
    /// </summary>
    public const string StorageLocationEmpties = "0011";

    /// <summary>
    /// Zero-padded like the other location codes, so comparisons must keep all four characters.
    /// </summary>
    public const string StorageLocationPolandQa = "0106";
    /// <summary>
    /// Zero-padded like the other location codes, so comparisons must keep all four characters.
    /// </summary>
    public const string StorageLocationPolandWgm = "0108";

    // Define maximum test interval (years)
    public const int MaxTestInterval = 999;
    /// <summary>
    /// Default manufacturer identfiication
    /// </summary>
    public const string ManufacturerIdUnknown = "99";

    /// <summary>
    /// Customer partner function WE
    /// </summary>
    public const string customerPartnerFunctionWE = "WE";
    /// <summary>
    /// Customer partner function AG
    /// </summary>
    public const string customerPartnerFunctionAG = "AG";
    /// <summary>
    /// Document type "Delivery"
    /// </summary>
    public const string docTypeDelivery = "J";
    /// <summary>
    /// Default SAP sales unit is "ST" for piece
    /// </summary>
    public const string salesUnitPiece = "ST";
    /// <summary>
    /// Default SAP weight unit is kg
    /// </summary>
    public const string defaultWeightUnit = "KG";
    /// <summary>
    /// Upper case like "KG" and "ST". The unit codes are compared as exact strings.
    /// </summary>
    public const string defaultVolumeUnit = "L";

    /// <summary>
    /// Default value for all divisions
    /// </summary>
    public const string divisionDefault = "99";
    /// <summary>
    /// Default value for distribution channel
    /// </summary>
    public const string distributionChannelDefault = "01";

    /// <summary>
    /// Period indicator "DAY"
    /// </summary>
    public const string PeriodIndicatorDay = "";
    /// <summary>
    /// Period indicator "week"
    /// </summary>
    public const string PeriodIndicatorWeek = "1";
    /// <summary>
    /// Period indicator "MONTH"
    /// </summary>
    public const string PeriodIndicatorMonth = "2";
    /// <summary>
    /// Period indicator "YEAR"
    /// </summary>
    public const string PeriodIndicatorYear = "3";

    /// <summary>
    /// An int, unlike most constants here, which are string codes.
    /// </summary>
    public const int matnrLength = 9;

    // terminals online/offline-modes
    public const string OnlineOffline = "0";
    /// <summary>
    /// The mode codes "0", "1" and "2" are strings, so compare them as text, not as numbers.
    /// </summary>
    public const string Online = "1";
    /// <summary>
    /// "2" here is a string, so comparing it to an int value never matches.
    /// </summary>
    public const string Offline = "2";

    /// <summary>
    /// Single-letter flags "A" and "X". Comparison is case-sensitive.
    /// </summary>
    public const string GmTestersFlagAll = "A";
    public const string GmTestersFlagEmpties = "X";


    /// <summary>
    /// EXCEPT_STATUS = 1, BAR LIGHT RED
    /// </summary>
    public const string ExceptStatusRed = "1";

    /// <summary>
    /// Exception Satus = 2, BAR LIGHT YELLOW
    /// </summary>
    public const string ExceptStatusYellow = "2";

    /// <summary>
    /// Exception Status = 3, BAR LIGHT GREEN
    /// </summary>
    public const string ExceptStatusGreen = "3";

    /// <summary>
    /// Exact upper-case text, and string comparison is case-sensitive.
    /// </summary>
    public const string HeaderTextSoldToCustomer = "SELLING";

    /// <summary>
    /// Exact-case key with an underscore. It must match character for character.
    /// </summary>
    public const string evaluationEigenFert = "EIGEN_FERT";

    /// <summary>
    /// Exact-case key with an underscore. It must match character for character.
    /// </summary>
    public const string evaluationFremdFert = "FREMD_FERT";

    /// <summary>
    /// Order type codes range from two to four characters ("SO" up to "ZTSO"), so code must not
    /// assume a fixed width.
    /// </summary>
    public const string defaultOrderTypeRushOrder = "SO";
    public const string defaultOrderTypeCashSales = "BV";
    public const string defaultOrderTypeRetPackagingPickup = "LA";
    public const string defaultOrderTypeBlankVoucher = "BLNK";
    public const string defaultOrderTypeFreeOfCharge = "FREE";
    public const string defaultOrderTypeDelWithTransport = "ZTSO";
    public const string defaultOrderTypeReturns = "RE";
    /// <summary>
    /// A separate code from defaultOrderTypeFreeOfCharge ("FREE"). The two values are not
    /// interchangeable.
    /// </summary>
    public const string sapCustomerOrderTypeFreeOfCharge = "KL";

}
