/*
 * Wraps one client parameter record and reads its raw string value in a way that depends on the
 * parameter's name. The constructors take or create the record. The Companycode, ParameterName and
 * ParameterValue properties read and write that same record directly, with nothing cached. Active,
 * ComposedValue and IntegerValue each switch on the stored name against the name constants and
 * then read the value as a flag, a bitmask byte or an integer. Because every reading goes through
 * that switch, the name has to be set before these results mean anything. GetIdentifier builds the
 * object's persistence key from the same record.
 */
using System;
using System.Linq;

using Vallalor.Babel.Interface;
using Vallalor.Babel.Persistence;

namespace Vallalor.Babel.BO
{
    /// <summary>
    /// Wraps one client parameter record, keyed by company code and parameter name. The raw string
    /// value is read per name through Active, ComposedValue and IntegerValue.
    /// </summary>
    public class Parameter : APersistentObject
    {
        /// <summary>
        /// Names as stored in PARAMETERNAME. Some of them are matched in the switches below, so
        /// changing one of those strings changes how that parameter is read.
        /// </summary>
        public const String AlertCompanyCode = "ALERT_COMPANYCODE";
        /// <summary>
        /// The names are const so that the switches in Active, ComposedValue and IntegerValue can
        /// use them as case labels. A static readonly field could not be used there.
        /// </summary>
        public const String AlertContainerState = "ALERT_CONTAINERSTATE";
        public const String AlertDeliverablePicked = "ALERT_DELIVERABLE_PICKED";
        /// <summary>
        /// Active accepts "L" and "E" for this name as well as "X".
        /// </summary>
        public const String AlertExpiredTestDate = "ALERT_EXPIRED_TEST_DATE";
        public const String AlertIncompleteServerData = "ALERT_INCOMPLETE_SERVER_DATA";
        public const String AlertInventoryContainerPicked = "ALERT_INV_CONTAINER_PICKED";
        public const String AlertItemMaterialError = "ALERT_ITEM_MATERIAL_ERROR";
        /// <summary>
        /// Active also accepts "L" for this name, through ActiveFlagAlertOfflineLockTollMa.
        /// </summary>
        public const String AlertOfflineLock = "ALERT_OFFLINE_LOCK";
        public const String AlertOwnershipMismatch = "ALERT_OWNERSHIP_MISMATCH";
        public const String AlertPalletStLocMismatch = "ALERT_PALLET_STLOC_MISMATCH";
        public const String AlertUnderrunMinShelfLife = "ALERT_UNDERRUN_MIN_SHELF_LIFE";
        public const String AlertWrongPlant = "ALERT_WRONG_PLANT";
        public const String AllowAnyPalletBreak = "ALLOW_ANY_PALLET_BREAK";
        public const String AllowBlankVouchers = "ALLOW_BLANK_VOUCHERS";
        public const String AllowCashSales = "ALLOW_CASH_SALES";
        public const String AllowContainerMesser2Customer = "ALLOW_CONTAINER_MESSER2_CUSTOM";
        public const String ALLOW_CONTAINER_FENVOVAN2_CUSTOM = "ALLOW_CONTAINER_FENVOVAN2_CUSTOM";
        public const String AllowContainerStateChange = "ALLOW_CONTAINERSTATE_CHANGE";
        public const String AllowCServiceInDelivery = "ALLOW_CSERVICE_IN_DELIVERY";
        public const String AllowFillDateChange = "ALLOW_FILL_DATE_CHANGE";
        public const String AllowMdmBookSap = "ALLOW_MDM_BOOK_SAP";
        public const String AllowProductChangeComponent = "ALLOW_PRODUCT_CHANGE_COMP";
        public const String AllowProductChangePO = "ALLOW_PRODUCT_CHANGE_PO";
        public const String AllowReturnEmpies = "ALLOW_RETURN_EMPTIES";
        public const String AllowScrappedContainer = "ALLOW_SCRAPPED_CONTAINER";
        public const String AllowUntrackedTrackedEmpty = "ALLOW_UNTRACKED_TRACKED_EMPTY";
        public const String AnalysisCharContainerOk = "ANALYSIS_CHAR_CONTAINER_OK";
        public const String AnalysisEnterValues = "ANALYSIS_ENTER_VALUES";
        public const String AnalysisPackagingRelease = "ANALYSIS_PACKAGING_RELEASE";
        public const String AnalysisSortValues = "ANALYSIS_SORT_VALUES";
        public const String AskBeforeDeliveringEmpty = "ASK_BEFORE_DELIVER_EMPTY";
        public const String AutoBatchCreator = "AUTO_BATCH_CREATOR";
        public const String AvailabilityCheck = "AVAILABILITY_CHECK";
        public const String BarcodeScanHandling = "BARCODE_SCAN_HANDLING";
        public const String BatchlabelPrinter = "BATCHLABEL_PRINTER";
        public const String CalibrationScanSerial = "CALIBRATION_SCAN_SERIAL";
        public const String CheckOffline = "CHECK_OFFLINE";
        public const String ClaimLabelUsed = "CLAIMLABEL_USED";
        public const String ClaimValidateCustomer = "CLAIM_VALIDATE_CUSTOMER";
        public const String ComPort = "COM_PORT";
        public const String ConfigurableNeedsOrderRef = "CONFIGURABLE_NEEDS_ORDER_REF";
        public const String DefaultConfMatnrCylinder = "DEFAULT_CONF_MATNR_CYLINDER";
        public const String DefaultConfMatnrBundle   = "DEFAULT_CONF_MATNR_BUNDLE";
        public const String DeliveryAutoDeliverUntracked = "DELIVERY_AUTO_DELIV_UNTRACKED";
        public const String DeliveryAutoDeliverServices = "DELIVERY_AUTO_DELIV_SERVICES";
        public const String DeliverDeleteNoRejection = "DELIVER_DELETE_NO_REJECTION";
        public const String DeliveryECSalesOffice = "DELIVERY_EC_SALES_OFFICE";
        /// <summary>
        /// ComposedValue decodes a bitmask only for this name and the next one. Every other name
        /// gives 0 there.
        /// </summary>
        public const String DeliverEnterVehicleId = "DELIVER_ENTER_VEHICLE_ID";
        public const String DeliverStockEnterVehicleId = "DELIVER_STOCK_ENTER_VEHICLE_ID";
        public const String DeliverESignMandatory = "DELIVER_ESIGN_MANDATORY";
        public const String DeliverESignEuroCylinder = "DELIVER_ESIGN_EUROCYLINDER";
        public const String DeliveryNoteWithReservation = "DELIVER_NOTE_WITH_RESERV";
        public const String DeliverOnCostcenter = "DELIVER_ON_COSTCENTER";
        public const String DeliverOnProductionOrder = "DELIVER_ON_PRODUCTION_ORDER";
        public const String DeliverOnSpartLevel = "DELIVER_ON_SPART_LEVEL";
        public const String DeliverPalletNoDialog = "DELIVER_PALLET_NO_DIALOG";
        /// <summary>
        /// Active also accepts "A" for this name, through ActiveFlagEDeliveryNotMandatory.
        /// </summary>
        public const String DeliverPrintESignature = "DELIVER_PRINT_ESIGNATURE";
        public const String DeliverSkipPrintLanguage = "DELIVER_SKIP_PRINT_LANGUAGE";
        public const String DeliverStock = "DELIVER_STOCK";
        public const String DeliverHeaderText = "DELIVER_HEADER_TEXT";
        public const String DeliverUseSapStorageLocDetermination = "DELIVER_USE_SAP_STLOC_DET";
        public const String EanAddPrefix = "EAN_ADD_PREFIX";
        public const String ExternalReturn = "EXTERNAL_RETURN";
        public const String FillingBookMat2MatGm = "FILLING_BOOK_MAT2MAT_GM";
        public const String FillingCheckOverDelivery = "FILLING_CHECK_OVERDELIVERY";
        public const String FillingCheckPoStorageLoc = "FILLING_CHECK_PO_STORAGE_LOC";
        public const String FillingCorrectTestDate = "FILLING_CORRECT_TEST_DATE";
        public const String FillingPalletisation = "FILLING_PALLETISATION";
        /// <summary>
        /// Active also accepts "F" for this name, through ActiveFillingUseGasCodesNoEmpty.
        /// </summary>
        public const String FillingUseGasCodes = "FILLING_USE_GASCODES";
        public const String FillingUsePreparation = "FILLING_USE_PREPARATION";
        public const String FillingUseProductGroups = "FILLING_USE_PRODUCT_GROUPS";
        /// <summary>
        /// IntegerValue converts the value to a number only for this name.
        /// </summary>
        public const String FillingMaxAllowed = "FILLING_MAX_ALLOWED";
        public const String InventoryErrorCompanyCode = "INVENTORY_ERR_COMPANY_CODE";
        public const String InventoryErrorContainerState = "INVENTORY_ERR_CONTAINER_STATE";
        public const String InventoryErrorBestBeforeDate = "INVENTORY_ERR_BEST_BEFORE_DATE";
        public const String InventoryErrorOffline = "INVENTORY_ERR_OFFLINE";
        public const String InventoryErrorPlant = "INVENTORY_ERR_PLANT";
        public const String InventoryErrorStockType = "INVENTORY_ERR_STOCK_TYPE";
        public const String InventoryErrorStorageLocation = "INVENTORY_ERR_STORAGE_LOC";
        public const String InventoryErrorTestDate = "INVENTORY_ERR_TEST_DATE";
        public const String MatnrFromProductList = "MATNR_FROM_PRODUCTLIST";
        public const String MdmAllowUntracked           = "MDM_ALLOW_UNTRACKED";
        public const String MdmAutoFillDates4CustomerContainer = "MDM_AUTO_DATES4CUSTOMER";
        public const String MdmDisplayProductByState = "MDM_DISPLAY_PRODUCT_BY_STATE";
        public const String MdmUseProduct = "MDM_USE_PRODUCT";
        public const String MdmValveSerialAllProducts = "MDM_VALVE_SERIAL_ALL_PRODUCTS";
        public const String Offline3gNoServerAccess = "OFFLINE_3G_NO_SERVER_ACCESS";
        public const String OfflineAskUnknownProduct = "OFFLINE_ASK_UNKNOWN_PRODUCT";
        public const String OfflinePrinter = "OFFLINE_PRINTER";
        public const String OfflinePrintFormFeed = "OFFLINE_PRINT_FORM_FEED";
        public const String OfflinePrintLayout = "OFFLINE_PRINT_LAYOUT";
        public const String OnlineDeliveryUseMdm = "ONLINEDELI_USE_MDM";
        /// <summary>
        /// Active also accepts "A" for this name, through ActivFlagOnlineDeliveryUseWadat.
        /// </summary>
        public const String OnlineDeliveryUseWadat = "ONLINEDELI_USE_WADAT";
        public const String PalletCheckStockType = "PALLET_CHECK_STOCKTYPE";
        public const String PickPalletNoDialog = "PICK_PALLET_NO_DIALOG";
        public const String PickSdUpdateR3 = "PICK_SD_UPDATE_R3";
        public const String ReduceContentCostCenter = "REDUCE_CONTENT_COSTCENTER";
        public const String RetestQaStLoc = "RETEST_QA_STLOC";
        public const String RetestToleranceFilling = "RETEST_TOLERANCE_FILLING";
        public const String RetestToleranceMdm = "RETEST_TOLERANCE_MDM";
        public const String ReturnCustContUpdateOwner = "RETURN_CUST_CONT_UPDATE_OWNER";
        public const String ScanContainer4CustomerNo = "SCAN_CONTAINER4CUSTOMER_NO";
        public const String ScanContainer4ProductNo = "SCAN_CONTAINER4PRODUCT_NO";
        public const String SeparateUnknownContainer    = "SEPARATE_UNKNOWN_CONTAINER";
        public const String ShowContainerInfos = "SHOW_CONTAINER_INFOS";
        public const String ShowContainerMessages = "SHOW_CONTAINER_MESSAGES";
        public const String SortingStorageLocationHardware = "SORTING_STLOC_HAWA";
        public const String SoapCheckTime = "SOAP_CHECK_TIME";
        public const String SoapCheckRetry = "SOAP_CHECK_RETRY";
        public const String TemporaryBarcodePrefix = "TEMP_BC_PREFIX";
        /// <summary>
        /// Active also accepts "A" for this name, through ActiveFlagCheckReceiveOnlyTollMa.
        /// </summary>
        public const String TollManufacturingCheckLastMovement = "TOLLMA_CHECK_LAST_MVT";
        public const String TollManufacturingEnterProductionDate = "TOLLMA_ENTER_PRODUCTION_DATE";
        public const String TollManufacturingGmVendorStock = "TOLLMA_GM_VENDOR_STOCK";
        public const String TollManufacturingMandatoryItemSelect = "TOLLMA_MANDATORY_ITEM_SELECT";
        public const String TourSyncNoMessages = "TOUR_SYNC_NO_MSG";
        public const String UpdateCylOnBundleMaint = "UPDATE_CYL_ON_BUNDLE_MAINT";




        /// <summary>
        /// Extra values, besides "X", that Active counts as on. Several share "L" or "A"; each is
        /// checked only under its own parameter name, so they do not collide.
        /// </summary>
        public const String ActiveFlagAlertExpiredTestDateLB = "L";
        public const String ActiveFlagAlertExpiredTestDateEmpties = "E";
        /// <summary>
        /// These two codes are private, so only Active inside this class can compare against them.
        /// The other flag codes are public.
        /// </summary>
        private const String ActivFlagOnlineDeliveryUseWadat = "A";
        private const String ActiveFillingUseGasCodesNoEmpty = "F";
                            
        /// <summary>
        /// Both TollMa alert codes are "L", and the receive-only code is "A". Which one applies is
        /// decided only by the parameter name that Active is switching on.
        /// </summary>
        public const String ActiveFlagAlertCompanyCodeTollMa = "L";
        public const String ActiveFlagAlertOfflineLockTollMa = "L";
        public const String ActiveFlagCheckReceiveOnlyTollMa = "A";

        public const String ActiveFlagEDeliveryNotMandatory = "A";

        /// <summary>
        /// Active does not check these value codes. A parameter holding one of them reads as
        /// inactive there unless its value is "X".
        /// </summary>
        public const String PrintContNumbers = "A";
        public const String PrintBarcodes = "B";
        public const String PrintContNumbersBatches = "C";
        public const String PrintBarcodesBatches = "D";

        /// <summary>
        /// These four codes reuse the letters "A" to "D" that PrintContNumbers through
        /// PrintBarcodesBatches also use. So a bare value cannot be mapped to a meaning without
        /// knowing the parameter name.
        /// </summary>
        public const String DeliverESignMandatoryOnline = "A";
        public const String DeliverESignMandatoryOffline = "B";
        public const String DeliverESignMandatoryOnlineButReplenishment = "C";
        public const String DeliverESignMandatoryOfflineButReplenishment = "D";

        /// <summary>
        /// BarcodeScanAskUser shares "A" with several other codes, so comparing against it only
        /// makes sense for the barcode scan parameter's value.
        /// </summary>
        public const String BarcodeScanTakeContainer = "C";
        public const String BarcodeScanTakeMassProduct = "M";
        public const String BarcodeScanAskUser = "A";

        /// <summary>
        /// Bit flags. Visible bits are 1, 2 and 4; mandatory bits are 8, 16 and 32, each being its
        /// visible bit shifted left by three.
        /// </summary>
        public const byte DeliveryEnterNone = 0;
        /// <summary>
        /// Visible and mandatory bits combine with OR. For example, 4 | 32 = 36 means the vehicle
        /// id is both visible and mandatory, while 1 alone shows the driver name as optional.
        /// </summary>
        public const byte DeliveryEnterVehicleIdVisible = 4;
        public const byte DeliveryEnterDriverIdVisible = 2;
        public const byte DeliveryEnterDriverNameVisible = 1;
        public const byte DeliveryEnterVehicleIdMandatory = 32;
        public const byte DeliveryEnterDriverIdMandatory = 16;
        public const byte DeliveryEnterDriverNameMandatory = 8;
        
        /// <summary>
        /// 4 | 2 | 1 = 7 and 32 | 16 | 8 = 56.
        /// </summary>
        public const byte DeliveryEnterAllVisible = DeliveryEnterVehicleIdVisible | DeliveryEnterDriverIdVisible | DeliveryEnterDriverNameVisible;
        /// <summary>
        /// The two masks do not overlap, so 7 | 56 = 63 covers all six bits, and any byte value
        /// above 63 carries bits that no constant here names.
        /// </summary>
        public const byte DeliveryEnterAllMandatory = DeliveryEnterVehicleIdMandatory | DeliveryEnterDriverIdMandatory | DeliveryEnterDriverNameMandatory;

        /// <summary>
        /// Kept as a four-character string, so the leading zeros are part of the value, and it is
        /// not treated as a number in this class.
        /// </summary>
        public const String HeaderTextCustomerOrder = "0019";
        /// <summary>
        /// IntegerValue returns 0, not this value, for names it does not read, so a caller cannot
        /// use -1 from IntegerValue to detect a missing parameter.
        /// </summary>
        public const int IntegerValueNotSet = -1;


        /// <summary>
        /// Keeps the passed record itself, so the setters write through to it.
        /// </summary>
        public Parameter(SapWas.ZMCT_S_PARAMETER_CLIENT param)
        {
            // Because the record is shared, changes made to it elsewhere also appear in the
            // getters and in the derived Active, ComposedValue and IntegerValue results.
            this.param = param;
        }

        public Parameter()
        {
            // The new record's fields start with whatever its own constructor gives them. Set
            // ParameterName and ParameterValue before reading Active, ComposedValue or
            // IntegerValue.
            this.param = new SapWas.ZMCT_S_PARAMETER_CLIENT();
        }

        /// <summary>
        /// The only state in the class: every property reads or writes this record, and
        /// GetIdentifier reads it too.
        /// </summary>
        private SapWas.ZMCT_S_PARAMETER_CLIENT param;

        public String Companycode
        {
            get
            {
                // The company code is part of GetIdentifier, so changing it through the setter
                // changes the object's identity.
                return param.COMPANYCODE;
            }
            set
            {
                this.param.COMPANYCODE = value;
            }
        }

		/// <summary>
		/// The name chooses the branch in all three switches below. Setting a different name
		/// changes how the same value is read, without touching the value itself.
		/// </summary>
		public virtual String ParameterName
        {
            get
            {
                return param.PARAMETERNAME;
            }
            set
            {
                this.param.PARAMETERNAME = value;
            }
        }

		/// <summary>
		/// The raw value is returned as stored. The interpreted forms are recomputed on each read
		/// of Active, ComposedValue or IntegerValue, so a new value takes effect immediately.
		/// </summary>
		public virtual String ParameterValue
        {
            get
            {
                return param.PARAMETERVALUE;
            }
            set
            {
                this.param.PARAMETERVALUE = value;
            }
        }

        /// <summary>
        /// "X" turns every parameter on. The names listed also accept one more code. Equals
        /// compares ordinally and case-sensitively, so "x" is off. PARAMETERVALUE must not be null,
        /// because every branch calls Equals on it.
        /// </summary>
        public virtual Boolean Active
        {
            get
            {
                // A C# switch on a null string matches no case and falls to default. So a null
                // name is read with the plain "X" rule rather than throwing at the switch.
                switch (param.PARAMETERNAME)
                {
                    // Example: a value of "L" or "E" gives true, while "A" gives false because
                    // this branch does not list it.
                    case AlertExpiredTestDate:
                        return 
                            param.PARAMETERVALUE.Equals("X") || 
                            param.PARAMETERVALUE.Equals(ActiveFlagAlertExpiredTestDateLB) || 
                            param.PARAMETERVALUE.Equals(ActiveFlagAlertExpiredTestDateEmpties);
                    case OnlineDeliveryUseWadat:
                        return
                            param.PARAMETERVALUE.Equals("X") || 
                            param.PARAMETERVALUE.Equals(ActivFlagOnlineDeliveryUseWadat);
                    case FillingUseGasCodes:
                        return
                            param.PARAMETERVALUE.Equals("X") || 
                            param.PARAMETERVALUE.Equals(ActiveFillingUseGasCodesNoEmpty);
                    case AlertCompanyCode:
                        return
                            param.PARAMETERVALUE.Equals("X") || 
                            param.PARAMETERVALUE.Equals(ActiveFlagAlertCompanyCodeTollMa);
                    case AlertOfflineLock:
                        return
                            param.PARAMETERVALUE.Equals("X") || 
                            param.PARAMETERVALUE.Equals(ActiveFlagAlertOfflineLockTollMa);
                    case TollManufacturingCheckLastMovement:
                        return
                            param.PARAMETERVALUE.Equals("X") || 
                            param.PARAMETERVALUE.Equals(ActiveFlagCheckReceiveOnlyTollMa);
                    // Example: "A" gives true here. Under DeliverESignMandatory, which has no case
                    // and uses the default, the same "A" gives false.
                    case DeliverPrintESignature:
                        return
                            param.PARAMETERVALUE.Equals("X") || 
                            param.PARAMETERVALUE.Equals(ActiveFlagEDeliveryNotMandatory);
                    default:
                        // Every name without its own case, including AllowCashSales or ComPort,
                        // counts as active only for exactly "X".
                        return param.PARAMETERVALUE.Equals("X");
                }
            }
        }

        /// <summary>
        /// Bitmask of which vehicle, driver id and driver name fields are visible or mandatory.
        /// Only the two vehicle id parameters produce one; every other name gives 0.
        /// </summary>
        public virtual Byte ComposedValue
        {
            get
            {
                switch (param.PARAMETERNAME)
                {
                    // For these names the value is "X", empty, or the decimal form of the bitmask.
                    // For example, "36" gives 36, which is vehicle id visible (4) plus vehicle id
                    // mandatory (32).
                    case DeliverEnterVehicleId:
                    case DeliverStockEnterVehicleId:
                        // The call is made on the literal "X", so a null value does not throw
                        // here. In Active, by contrast, Equals is called on the value itself.
                        if ("X".Equals(param.PARAMETERVALUE))
                        {
                            // "X" sets the three mandatory bits (8 + 16 + 32 = 56) but none of the
                            // visible bits.
                            return
                                DeliveryEnterVehicleIdMandatory + DeliveryEnterDriverIdMandatory + DeliveryEnterDriverNameMandatory;
                        }
                        else if (String.IsNullOrEmpty(param.PARAMETERVALUE))
                        {
                            // The null-or-empty test must come before the digit test. All on null
                            // throws, and All on an empty string returns true, which would send ""
                            // to Byte.Parse and fail with a FormatException.
                            return DeliveryEnterNone;
                        }
                        else if (param.PARAMETERVALUE.All(Char.IsDigit))
                        {
                            // Digit strings above 255, such as "300", make Byte.Parse throw
                            // OverflowException.
                            return Byte.Parse(param.PARAMETERVALUE);
                        }
                        // Any other text, such as "Y" or "-4", means no fields.
                        return DeliveryEnterNone;
                    // Returns 0, the same as DeliveryEnterNone, so callers cannot tell a name
                    // without a bitmask from a bitmask with no fields set.
                    default:
                        return 0;

                }
            }
        }
        /// <summary>
        /// Only FillingMaxAllowed is read as a number; every other name gives 0.
        /// </summary>
        public virtual Int32 IntegerValue
        {
            get
            {
                switch (param.PARAMETERNAME)
                {
                    case FillingMaxAllowed:
                        // The conversion is handed to StringUtil.ConvertToInteger, so what a blank
                        // or non-numeric value yields depends on that method, not on this switch.
                        return Vallalor.Babel.Util.StringUtil.ConvertToInteger(param.PARAMETERVALUE);
                    default:
                        // A real zero stored under another name and an unread name both come back
                        // as 0 here.
                        return 0;
                }
            }
        }

        /// <summary>
        /// Type name, company code and parameter name joined by "#". There is one identity per
        /// company and name, and the value is not part of it.
        /// </summary>
        public override object GetIdentifier()
        {
            // GetType gives the runtime type, so a subclass gets a different prefix. For example,
            // company "C1" and name "COM_PORT" on this class give
            // "Vallalor.Babel.BO.Parameter#C1#COM_PORT", and a null field joins in as an empty
            // string.
            return this.GetType().ToString() + "#" + param.COMPANYCODE + "#"
                + param.PARAMETERNAME;
        }
	}
}
