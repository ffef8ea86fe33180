/*
 * Drives the main application menu: it builds localised captions and per-user visibility for each
 * workflow button, and on a click it records the chosen transaction in the shared session and
 * navigates to that workflow's first view. Perform runs when the menu is shown. When online it
 * loads the captions, derives visibility from the user's credentials and clears the session's
 * transaction and scanned deliverable. When offline it skips the menu and jumps straight to
 * offline delivery. Click handlers write session.Transaction, and sometimes ScannedDeliverable or
 * other session fields, before calling Navigate, so several handlers share one entry view and
 * differ only in the session state they leave behind. Initialisation tasks run one at a time under
 * a semaphore and unlock all session locks, and cancelling closes the session service before the
 * base cancel runs.
 */
using Autofac;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using Vallalor.Babel;
using Vallalor.Babel.BO;
using Vallalor.Babel.Process;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PellaLix.Action
{
    public class GlSelectApplicationAction : AAction
    {
        /// <summary>
        /// Guards PerformTasksOnInitializationAsync. It has one slot and is waited on with a zero
        /// timeout, so a second call that arrives while the first is still running is dropped
        /// rather than queued behind it.
        /// </summary>
        readonly SemaphoreSlim initializationLock = new(1, 1);
        
        #region Fields

        /// <summary>
        /// Captions for the menu buttons, filled from the resource manager in Perform when online.
        /// On the offline path Perform returns before assigning them, so they keep whatever value
        /// they had, null on a first visit.
        /// </summary>
        string masterDataButtonText;
        string fillBottlesButtonText;
        string checkFillingButtonText;
        string palletiseButtonText;
        string testingButtonText;
        string analyseButtonText;
        string onlineDeliveryButtonText;
        string pickBottlesButtonText;
        string pickSelectFromWorklistButtonText;
        string loadVehicleButtonText;
        string unloadCheckButtonText;
        string tollManufacturingButtonText;
        string sortingReturnClaimsButtonText;
        string sortingMoveFromBlockedButtonText;
        string sortingMoveToStorageLocButtonText;
        string sortingChangeEmptyProductButtonText;
        string sortingAreaButtonText;
        string inventoryButtonText;
        string containerServicesButtonText;
        string changeProductButtonText;
        string calibrationButtonText;
        string containerListButtonText;
        string fillMassProductButtonText;
        string scrapGasButtonText;
        string printContainerTagButtonText;
        string reprintBatchLabelButtonText;
        string reduceContentButtonText;
        string containerReturnPlantText;
        string toBlockedStockButtonText;
        string toClaimedStockButtonText;
        string scrapContainerButtonText;
        string packagingReleaseButtonText;
        string limsButtonText;

        #endregion

        #region Properties

        /// <summary>
        /// Caption properties wrap the fields above through the base class's SetProperty, so each
        /// assignment in Perform goes through that change handling and bound buttons can pick up
        /// the new text.
        /// </summary>
        public string MasterDataButtonText
        {
            get => masterDataButtonText;
            set => SetProperty(ref masterDataButtonText, value);
        }

        public string FillBottlesButtonText
        {
            get => fillBottlesButtonText;
            set => SetProperty(ref fillBottlesButtonText, value);
        }

        public string CheckFillingButtonText
        {
            get => checkFillingButtonText;
            set => SetProperty(ref checkFillingButtonText, value);
        }

        public string PalletiseButtonText
        {
            get => palletiseButtonText;
            set => SetProperty(ref palletiseButtonText, value);
        }

        public string TestingButtonText
        {
            get => testingButtonText;
            set => SetProperty(ref testingButtonText, value);
        }

        public string AnalyseButtonText
        {
            get => analyseButtonText;
            set => SetProperty(ref analyseButtonText, value);
        }

        public string OnlineDeliveryButtonText
        {
            get => onlineDeliveryButtonText;
            set => SetProperty(ref onlineDeliveryButtonText, value);
        }

        public string PickBottlesButtonText
        {
            get => pickBottlesButtonText;
            set => SetProperty(ref pickBottlesButtonText, value);
        }

        public string PickSelectFromWorklistButtonText
        {
            get => pickSelectFromWorklistButtonText;
            set => SetProperty(ref pickSelectFromWorklistButtonText, value);
        }

        public string LoadVehicleButtonText
        {
            get => loadVehicleButtonText;
            set => SetProperty(ref loadVehicleButtonText, value);
        }

        public string UnloadCheckButtonText
        {
            get => unloadCheckButtonText;
            set => SetProperty(ref unloadCheckButtonText, value);
        }

        public string TollManufacturingButtonText
        {
            get => tollManufacturingButtonText;
            set => SetProperty(ref tollManufacturingButtonText, value);
        }

        public string SortingReturnClaimsButtonText
        {
            get => sortingReturnClaimsButtonText;
            set => SetProperty(ref sortingReturnClaimsButtonText, value);
        }

        public string SortingMoveFromBlockedButtonText
        {
            get => sortingMoveFromBlockedButtonText;
            set => SetProperty(ref sortingMoveFromBlockedButtonText, value);
        }

        public string SortingMoveToStorageLocButtonText
        {
            get => sortingMoveToStorageLocButtonText;
            set => SetProperty(ref sortingMoveToStorageLocButtonText, value);
        }
            
        public string SortingChangeEmptyProductButtonText
        {
            get => sortingChangeEmptyProductButtonText;
            set => SetProperty(ref sortingChangeEmptyProductButtonText, value);
        }

        public string SortingAreaButtonText
        {
            get => sortingAreaButtonText;
            set => SetProperty(ref sortingAreaButtonText, value);
        }

        public string InventoryButtonText
        {
            get => inventoryButtonText;
            set => SetProperty(ref inventoryButtonText, value);
        }

        public string ContainerServicesButtonText
        {
            get => containerServicesButtonText;
            set => SetProperty(ref containerServicesButtonText, value);
        }

        public string ChangeProductButtonText
        {
            get => changeProductButtonText;
            set => SetProperty(ref changeProductButtonText, value);
        }

        public string CalibrationButtonText
        {
            get => calibrationButtonText;
            set => SetProperty(ref calibrationButtonText, value);
        }

        public string ContainerListButtonText
        {
            get => containerListButtonText;
            set => SetProperty(ref containerListButtonText, value);
        }

        public string FillMassProductButtonText
        {
            get => fillMassProductButtonText;
            set => SetProperty(ref fillMassProductButtonText, value);
        }

        public string ScrapGasButtonText
        {
            get => scrapGasButtonText;
            set => SetProperty(ref scrapGasButtonText, value);
        }

        public string PrintContainerTagButtonText
        {
            get => printContainerTagButtonText;
            set => SetProperty(ref printContainerTagButtonText, value);
        }

        public string ReprintBatchLabelButtonText
        {
            get => reprintBatchLabelButtonText;
            set => SetProperty(ref reprintBatchLabelButtonText, value);
        }

        public string ReduceContentButtonText
        {
            get => reduceContentButtonText;
            set => SetProperty(ref reduceContentButtonText, value);
        }

        public string ContainerReturnPlantText
        {
            get => containerReturnPlantText;
            set => SetProperty(ref containerReturnPlantText, value);
        }

        public string ToBlockedStockButtonText
        {
            get => toBlockedStockButtonText;
            set => SetProperty(ref toBlockedStockButtonText, value);
        }

        public string ToClaimedStockButtonText
        {
            get => toClaimedStockButtonText;
            set => SetProperty(ref toClaimedStockButtonText, value);
        }

        public string ScrapContainerButtonText
        {
            get => scrapContainerButtonText;
            set => SetProperty(ref scrapContainerButtonText, value);
        }

        public string PackagingReleaseButtonText
        {
            get => packagingReleaseButtonText;
            set => SetProperty(ref packagingReleaseButtonText, value);
        }

        public string LimsButtonText
        {
            get => limsButtonText;
            set => SetProperty(ref limsButtonText, value);
        }
        
        #endregion

        #region visibility of buttons

        /// <summary>
        /// Visibility flags for the menu buttons, one per button. Within this class they are
        /// assigned only by SetButtonsVisibility, from the transactions the current user may run.
        /// </summary>
        bool isAnalysisButtonVisible;
        bool isContainerListButtonVisible;
        bool isContainerServicesButtonVisible;
        bool isFillingButtonVisible;
        bool isCheckFillingButtonVisible;
        bool isFillMassProductButtonVisible;
        bool isInventoryButtonVisible;
        bool isLoadVehicleButtonVisible;
        bool isMdmButtonVisible;
        bool isOnlineDeliveryButtonVisible;
        bool isPalletisationButtonVisible;
        bool isPickingButtonVisible;
        bool isPickFromWorklistButtonVisible;
        bool isRededicateProductButtonVisible;
        bool isReduceContentButtonVisible;
        bool isReleasePackagingButtonVisible;
        bool isPrintContainerTagButtonVisible;
        bool isReprintLabelsButtonVisible;
        bool isReturnPlantButtonVisible;
        bool isScrapContainerButtonVisible;
        bool isScrapGasButtonVisible;
        bool isSortReturnClaimsButtonVisible;
        bool isSortMoveFromBlockedButtonVisible;
        bool isSortMoveToStLocButtonVisible;
        bool isSortChangeEmptyProdButtonVisible;
        bool isSortingAreaButtonVisible;
        bool isTestingButtonVisible;
        bool isToBlockedStockButtonVisible;
        bool isToClaimedStockButtonVisible;
        bool isTollManufacturingButtonVisible;
        bool isUnloadCheckButtonVisible;
        bool isLimsButtonVisible;

        /// <summary>
        /// Visibility properties also go through SetProperty, like the captions, so a rerun of
        /// SetButtonsVisibility updates the bound buttons as well.
        /// </summary>
        public bool IsAnalysisButtonVisible
        {
            get => isAnalysisButtonVisible;
            set => SetProperty(ref isAnalysisButtonVisible, value);
        }

        public bool IsContainerListButtonVisible
        {
            get => isContainerListButtonVisible;
            set => SetProperty(ref isContainerListButtonVisible, value);
        }

        public bool IsContainerServicesButtonVisible
        {
            get => isContainerServicesButtonVisible;
            set => SetProperty(ref isContainerServicesButtonVisible, value);
        }

        public bool IsFillingButtonVisible
        {
            get => isFillingButtonVisible;
            set => SetProperty(ref isFillingButtonVisible, value);
        }

        public bool IsCheckFillingButtonVisible
        {
            get => isCheckFillingButtonVisible;
            set => SetProperty(ref isCheckFillingButtonVisible, value);
        }

        public bool IsFillMassProductButtonVisible
        {
            get => isFillMassProductButtonVisible;
            set => SetProperty(ref isFillMassProductButtonVisible, value);
        }

        public bool IsInventoryButtonVisible
        {
            get => isInventoryButtonVisible;
            set => SetProperty(ref isInventoryButtonVisible, value);
        }

        public bool IsLoadVehicleButtonVisible
        {
            get => isLoadVehicleButtonVisible;
            set => SetProperty(ref isLoadVehicleButtonVisible, value);
        }

        public bool IsMdmButtonVisible
        {
            get => isMdmButtonVisible;
            set => SetProperty(ref isMdmButtonVisible, value);
        }

        public bool IsOnlineDeliveryButtonVisible
        {
            get => isOnlineDeliveryButtonVisible;
            set => SetProperty(ref isOnlineDeliveryButtonVisible, value);
        }

        public bool IsPalletisationButtonVisible
        {
            get => isPalletisationButtonVisible;
            set => SetProperty(ref isPalletisationButtonVisible, value);
        }

        public bool IsPickingButtonVisible
        {
            get => isPickingButtonVisible;
            set => SetProperty(ref isPickingButtonVisible, value);
        }

        public bool IsPickFromWorklistButtonVisible
        {
            get => isPickFromWorklistButtonVisible;
            set => SetProperty(ref isPickFromWorklistButtonVisible, value);
        }

        public bool IsRededicateProductButtonVisible
        {
            get => isRededicateProductButtonVisible;
            set => SetProperty(ref isRededicateProductButtonVisible, value);
        }

        public bool IsReduceContentButtonVisible
        {
            get => isReduceContentButtonVisible;
            set => SetProperty(ref isReduceContentButtonVisible, value);
        }

        public bool IsReleasePackagingButtonVisible
        {
            get => isReleasePackagingButtonVisible;
            set => SetProperty(ref isReleasePackagingButtonVisible, value);
        }

        public bool IsPrintContainerTagButtonVisible
        {
            get => isPrintContainerTagButtonVisible;
            set => SetProperty(ref isPrintContainerTagButtonVisible, value);
        }

        public bool IsReprintLabelsButtonVisible
        {
            get => isReprintLabelsButtonVisible;
            set => SetProperty(ref isReprintLabelsButtonVisible, value);
        }

        public bool IsReturnPlantButtonVisible
        {
            get => isReturnPlantButtonVisible;
            set => SetProperty(ref isReturnPlantButtonVisible, value);
        }

        public bool IsScrapContainerButtonVisible
        {
            get => isScrapContainerButtonVisible;
            set => SetProperty(ref isScrapContainerButtonVisible, value);
        }

        public bool IsScrapGasButtonVisible
        {
            get => isScrapGasButtonVisible;
            set => SetProperty(ref isScrapGasButtonVisible, value);
        }

        public bool IsSortReturnClaimsButtonVisible
        {
            get => isSortReturnClaimsButtonVisible;
            set => SetProperty(ref isSortReturnClaimsButtonVisible, value);
        }

        public bool IsSortMoveFromBlockedButtonVisible
        {
            get => isSortMoveFromBlockedButtonVisible;
            set => SetProperty(ref isSortMoveFromBlockedButtonVisible, value);
        }

        public bool IsSortMoveToStLocButtonVisible
        {
            get => isSortMoveToStLocButtonVisible;
            set => SetProperty(ref isSortMoveToStLocButtonVisible, value);
        }

        public bool IsSortChangeEmptyProdButtonVisible
        {
            get => isSortChangeEmptyProdButtonVisible;
            set => SetProperty(ref isSortChangeEmptyProdButtonVisible, value);
        }

        public bool IsSortingAreaButtonVisible
        {
            get => isSortingAreaButtonVisible;
            set => SetProperty(ref isSortingAreaButtonVisible, value);
        }

        public bool IsTestingButtonVisible
        {
            get => isTestingButtonVisible;
            set => SetProperty(ref isTestingButtonVisible, value);
        }

        public bool IsToBlockedStockButtonVisible
        {
            get => isToBlockedStockButtonVisible;
            set => SetProperty(ref isToBlockedStockButtonVisible, value);
        }

        public bool IsToClaimedStockButtonVisible
        {
            get => isToClaimedStockButtonVisible;
            set => SetProperty(ref isToClaimedStockButtonVisible, value);
        }

        public bool IsTollManufacturingButtonVisible
        {
            get => isTollManufacturingButtonVisible;
            set => SetProperty(ref isTollManufacturingButtonVisible, value);
        }

        public bool IsUnloadCheckButtonVisible
        {
            get => isUnloadCheckButtonVisible;
            set => SetProperty(ref isUnloadCheckButtonVisible, value);
        }

        public bool IsLimsButtonVisible
        {
            get => isLimsButtonVisible;
            set => SetProperty(ref isLimsButtonVisible, value);
        }

        #endregion

        #region ctor

        /// <summary>
        /// Built by the container through the Inject attribute, and the config is passed on to the
        /// base constructor. All menu state (captions, visibility, session resets) is filled later
        /// by Perform, not here.
        /// </summary>
        [Inject]
        public GlSelectApplicationAction(ActionConfig actionConfig) : base(actionConfig)
        {
            // nothing to do.
        }


        #endregion

        #region click and event handlers

        /// <summary>
        /// Analysis shares mdmScanContainerView with the reprint, reduce-content and
        /// release-packaging entries. The only difference this class leaves between those entries
        /// is the Transaction value in the session, for example Analysis here versus ReduceContent
        /// in OnReduceContentClicked.
        /// </summary>
        public void OnAnalysisClicked()
        {
            session.Transaction.Transaction = Transactions.Analysis;
            Navigate("mdmScanContainerView");
        }

        /// <summary>
        /// Blocked stock, claimed stock and scrap gas all open sortScanContainersView. The
        /// ToBlockedStockMovement placed in ScannedDeliverable is what sets this entry apart from
        /// the other two. SortingTitle is emptied so that no title set earlier carries over into
        /// the scan view.
        /// </summary>
        public void OnBlockedStockClicked()
        {
            session.Transaction.Transaction = Transactions.Sorting;
            session.ScannedDeliverable = new ToBlockedStockMovement();
            session.SortingTitle = string.Empty;
            Navigate("sortScanContainersView");
        }

        /// <summary>
        /// Opens the same scan view as OnBlockedStockClicked, but the session carries
        /// SortingReturnClaims as the transaction and a ToClaimedStockMovement as the deliverable.
        /// </summary>
        public void OnClaimedStockClicked()
        {
            session.Transaction.Transaction = Transactions.SortingReturnClaims;
            session.ScannedDeliverable = new ToClaimedStockMovement();
            Navigate("sortScanContainersView");
        }

        /// <summary>
        /// The ContainerServices object lives in the session across visits to this menu. The first
        /// click creates it for the session's current Plant, and later clicks call Reset on that
        /// same instance instead of building a new one.
        /// </summary>
        public void OnContServiceClicked()
        {
            session.Transaction.Transaction = Transactions.ContainerServices;

            if (session.ContainerServices == null)
            {
                session.ContainerServices = new ContainerServices(session.Plant);
            }
            else
            {
                session.ContainerServices.Reset();
            }
            Navigate("containerServicesSelectServiceView");
        }

        /// <summary>
        /// Count-list entry. Its button is shown when the user holds the ContainerList transaction,
        /// as checked in SetButtonsVisibility.
        /// </summary>
        public void OnCountListClicked()
        {
            session.Transaction.Transaction = Transactions.ContainerList;
            Navigate("containerListScanContainerView");
        }

        /// <summary>
        /// Check-filling starts from the fillings-number entry view, not from the station-product
        /// view used by OnFillInputStationProductClicked.
        /// </summary>
        public void OnCheckFillingClicked()
        {
            session.Transaction.Transaction = Transactions.CheckFilling;
            Navigate("fillCheckFillingsNumberView");
        }

        /// <summary>
        /// Plain filling entry. Its button is shown when the user holds the Filling transaction.
        /// </summary>
        public void OnFillInputStationProductClicked()
        {           
            session.Transaction.Transaction = Transactions.Filling;
            Navigate("fillInputStationProductView");
        }

        /// <summary>
        /// Mass-product filling runs under its own FillMassProduct transaction and opens at
        /// process-order entry.
        /// </summary>
        public void OnFillMassProductClicked()
        {
            session.Transaction.Transaction = Transactions.FillMassProduct;
            Navigate("fillMassProductEnterProcessOrderView");
        }

        /// <summary>
        /// Sets the same transaction and view as OnReprintClicked, so either handler leaves
        /// identical session state.
        /// </summary>
        public void OnFillPrintLabelsClicked()
        {
            session.Transaction.Transaction = Transactions.ReprintBatchLabel;
            Navigate("mdmScanContainerView");
        }

        /// <summary>
        /// Stock taking records the StockTaking transaction and begins with entry of a document
        /// number.
        /// </summary>
        public void OnInventoryClicked()
        {
            session.Transaction.Transaction = Transactions.StockTaking;
            Navigate("inventoryEnterSapDocNumberView");
        }

        /// <summary>
        /// The transaction is set before navigating, so the session already names LIMS when its
        /// data-entry view opens.
        /// </summary>
        public void OnLimsClicked()
        {
            session.Transaction.Transaction = Transactions.Lims;
            Navigate("limsEnterDataView");
        }

        /// <summary>
        /// Loading and unloading (OnUnLoadVehicleClicked) share loadEnterSapDocNumberView.
        /// LoadVehicle versus Unloading in the session is the only difference this class leaves
        /// between them.
        /// </summary>
        public void OnLoadVehicleClicked()
        {
            session.Transaction.Transaction = Transactions.LoadVehicle;
            Navigate("loadEnterSapDocNumberView");
        }

        /// <summary>
        /// Master-data maintenance begins with choosing a container type, unlike the other entries
        /// that open mdmScanContainerView directly.
        /// </summary>
        public void OnMasterDataClicked()
        {
            session.Transaction.Transaction = Transactions.MasterdataMaintenance;
            Navigate("mdmSelectContainerTypeView");
        }

        /// <summary>
        /// Online delivery uses the same delivery-number view that GoOffline opens, but records
        /// OnlineDelivery instead of OfflineDelivery as the transaction.
        /// </summary>
        public void OnOnlineDeliveryClicked()
        {
            session.Transaction.Transaction = Transactions.OnlineDelivery;
            Navigate("deliveryEnterDeliveryNumberView");
        }

        /// <summary>
        /// Both picking entries record Picking. They differ only in the view reached:
        /// document-number entry here and the worklist in OnPickSelectFromWorklist.
        /// </summary>
        public void OnOnPickSapDockNumberClicked()
        {
            session.Transaction.Transaction = Transactions.Picking;
            Navigate("pickEnterSapDocNumberView");
        }

        /// <summary>
        /// Palletisation records its transaction and starts by scanning a pallet.
        /// </summary>
        public void OnPalletScanClicked()
        {
            session.Transaction.Transaction = Transactions.Palletisation;
            Navigate("palletScanPalletView");
        }

        /// <summary>
        /// Worklist variant of picking. Its button's visibility is tied to the same Picking
        /// permission as the document-number entry.
        /// </summary>
        public void OnPickSelectFromWorklist()
        {
            session.Transaction.Transaction = Transactions.Picking;
            Navigate("pickSelectFromWorklistView");
        }

        /// <summary>
        /// Container-tag printing has its own transaction and view and sets no other session state.
        /// </summary>
        public void OnPrintContainerTagClicked()
        {
            session.Transaction.Transaction = Transactions.PrintContainerTag;
            Navigate("printContainerTagView");
        }

        /// <summary>
        /// Product rededication. Its button uses ChangeProductButtonText as the caption and
        /// IsRededicateProductButtonVisible for visibility.
        /// </summary>
        public void OnRededicEnterProductClicked()
        {
            session.Transaction.Transaction = Transactions.ProductRededication;
            Navigate("rededicEnterProductView");
        }

        /// <summary>
        /// Reduce-content is another entry into mdmScanContainerView, told apart only by the
        /// ReduceContent transaction.
        /// </summary>
        public void OnReduceContentClicked()
        {
            session.Transaction.Transaction = Transactions.ReduceContent;
            Navigate("mdmScanContainerView");
        }

        /// <summary>
        /// Release-packaging also enters through mdmScanContainerView, with ReleasePkg as the
        /// session transaction.
        /// </summary>
        public void OnReleasePkgClicked()
        {
            session.Transaction.Transaction = Transactions.ReleasePkg;
            Navigate("mdmScanContainerView");
        }

        /// <summary>
        /// Reprint entry. It leaves the same session state as OnFillPrintLabelsClicked.
        /// </summary>
        public void OnReprintClicked()
        {
            session.Transaction.Transaction = Transactions.ReprintBatchLabel;
            Navigate("mdmScanContainerView");
        }

        /// <summary>
        /// Return-to-plant records its transaction and opens its own container-scan view.
        /// </summary>
        public void OnReturnPlantClicked()
        {
            session.Transaction.Transaction = Transactions.ReturnPlant;
            Navigate("returnPlantScanContainerView");
        }

        /// <summary>
        /// Scrap-container entry. The session gets a ScrapMovement built with the arguments shown,
        /// and navigation goes to reason entry before any containers are scanned.
        /// </summary>
        public void OnScrapConClicked()
        {
            session.Transaction.Transaction = Transactions.Sorting;
            session.ScannedDeliverable = new ScrapMovement("553", "1", true);            
            Navigate("scrapContainerEnterReasonView");
        }

        /// <summary>
        /// Scrap gas reuses the sorting scan view with a ScrapMovement built from different
        /// arguments than in OnScrapConClicked. Like OnBlockedStockClicked, it clears SortingTitle.
        /// </summary>
        public void OnScrapGasClicked()
        {
            session.Transaction.Transaction = Transactions.Sorting;
            session.ScannedDeliverable = new ScrapMovement("101", "1", false);
            session.SortingTitle = string.Empty;
            Navigate("sortScanContainersView");
        }

        /// <summary>
        /// Sorting area records SortingArea and starts at booking-date entry.
        /// </summary>
        public void OnSortingAreaClicked()
        {
            session.Transaction.Transaction = Transactions.SortingArea;
            Navigate("sortAreaEnterBookingDateView");
        }

        /// <summary>
        /// The four sorting submenus that follow all record Sorting and differ only in the target
        /// view. None of them sets ScannedDeliverable, so it stays as Perform left it, null.
        /// </summary>
        public void OnSortingChangeEmptyProdClicked()
        {
            session.Transaction.Transaction = Transactions.Sorting;
            Navigate("sortChangeEmptyProductView");
        }

        /// <summary>
        /// Move-out-of-blocked submenu. Its button follows the SortingMoveFromBlocked permission.
        /// </summary>
        public void OnSortingMoveFromBlockedClicked()
        {
            session.Transaction.Transaction = Transactions.Sorting;
            Navigate("sortOutOfBlockedView");
        }

        /// <summary>
        /// Storage-location submenu. Its button follows the SortingMoveToStorageLoc permission.
        /// </summary>
        public void OnSortingMoveToStLocClicked()
        {
            session.Transaction.Transaction = Transactions.Sorting;
            Navigate("sortChangeStorageLocationView");
        }

        /// <summary>
        /// Return-claims submenu. It opens a view distinct from the claimed-stock scan entry.
        /// </summary>
        public void OnSortingReturnClaimsClicked()
        {
            session.Transaction.Transaction = Transactions.Sorting;
            Navigate("sortReturnClaimFromPlantView");
        }

        /// <summary>
        /// Testing fixes the selected container type to Cylinder in the session before navigating,
        /// so the session already holds that type when the action-selection view opens.
        /// </summary>
        public void OnTestingClicked()
        {
            session.Transaction.Transaction = Transactions.Testing;
            session.SelectedContainerType = ContainerType.Cylinder;
            Navigate("testSelectActionView");
        }

        /// <summary>
        /// Toll manufacturing records its transaction and begins with order-number entry.
        /// </summary>
        public void OnTollManufacturingClicked()
        {
            session.Transaction.Transaction = Transactions.TollManufacturing;
            Navigate("tollEnterPoNumberView");
        }

        /// <summary>
        /// Unloading shares the document-number view with OnLoadVehicleClicked and differs only in
        /// the transaction recorded.
        /// </summary>
        public void OnUnLoadVehicleClicked()
        {
            session.Transaction.Transaction = Transactions.Unloading;
            Navigate("loadEnterSapDocNumberView");
        }

        #endregion

        #region action execution

        /// <summary>
        /// Runs each time the menu action is performed. The title is set first so that it is
        /// present on both the online and the offline path.
        /// </summary>
        override public void Perform()
        {
	        NavigationFormTitle = manager.GetString("HEAD_APPLICATIONS");

	        // When offline there is no menu. Initialisation tasks are switched off and control
	        // leaves at once for offline delivery, so captions and visibility are not set and the
	        // session's transaction ends as OfflineDelivery.
	        if (session.BabelIsOnline == false)
	        {
		        requiresTasksOnInitialization = false;
		        GoOffline();
		        return;
	        }

	        // Online, the initialisation tasks are requested again on every visit, so returning to
	        // the menu asks the base class to run them once more.
	        requiresTasksOnInitialization = true;

	        #region texts

	        // Each caption is looked up by resource key, and the keys do not always follow the
	        // property names. For example, InventoryButtonText reads STOCKTAKING and
	        // ChangeProductButtonText reads PRODUCT_REDEDIC.
	        MasterDataButtonText = manager.GetString("MASTERDATA_MAINTENANCE");
	        FillBottlesButtonText = manager.GetString("FILLING");
	        CheckFillingButtonText = manager.GetString("CHECK_FILLING");
	        PalletiseButtonText = manager.GetString("PALLETIZING");
	        TestingButtonText = manager.GetString("TESTING");
	        AnalyseButtonText = manager.GetString("ANALYSIS");
	        OnlineDeliveryButtonText = manager.GetString("ONLINEDELIVERY");
	        PickBottlesButtonText = manager.GetString("PICKING");
	        PickSelectFromWorklistButtonText = manager.GetString("PICK_FROM_WORKLIST");
	        LoadVehicleButtonText = manager.GetString("MODHEAD_LOAD_VEHICLE");
	        UnloadCheckButtonText = manager.GetString("UNLOADING");
	        TollManufacturingButtonText = manager.GetString("TOLL_MANUFACTURING");
	        SortingReturnClaimsButtonText = manager.GetString("SORT_RETURN_CLAIMS_FROM");
	        SortingMoveFromBlockedButtonText = manager.GetString("OUT_OF_BLOCKED_STOCK");
	        SortingMoveToStorageLocButtonText = manager.GetString("MOVE_TO_STORAGE_LOCATION");
	        SortingChangeEmptyProductButtonText = manager.GetString("SORT_CHANGE_EMPTY_PRODUCT_MENU");
	        SortingAreaButtonText = manager.GetString("SORTING_AREA");
	        InventoryButtonText = manager.GetString("STOCKTAKING");
	        ContainerServicesButtonText = manager.GetString("CONTAINER_SERVICES");
	        ChangeProductButtonText = manager.GetString("PRODUCT_REDEDIC");
	        CalibrationButtonText = manager.GetString("CALIBRATION");
	        ContainerListButtonText = manager.GetString("CONTAINER_LIST");
	        FillMassProductButtonText = manager.GetString("MASS_PRODUCT_FILLING");
	        ScrapGasButtonText = manager.GetString("SCRAP_GAS");
	        PrintContainerTagButtonText = manager.GetString("PRINT_CONTAINER_TAG");
	        ReprintBatchLabelButtonText = manager.GetString("BATCH_LABEL");
	        ReduceContentButtonText = manager.GetString("REDUCE_CONTENT");
	        ContainerReturnPlantText = manager.GetString("CONTAINER_RETURN_PLANT");
	        ToBlockedStockButtonText = manager.GetString("TO_BLOCKED_STOCK");
	        ToClaimedStockButtonText = manager.GetString("TO_CLAIMED_STOCK");
	        ScrapContainerButtonText = manager.GetString("SCRAP_CONTAINER");
	        PackagingReleaseButtonText = manager.GetString("ANALYSIS_RELEASE_PACKAGING");
	        LimsButtonText = manager.GetString("LIMS");

            #endregion

            // Visibility follows the permissions of the current session user. Running Perform
            // again after the user changes refreshes every flag.
            SetButtonsVisibility(session.User.Credentials);

            // Returning to the menu clears any workflow chosen earlier: the transaction goes back
            // to None and the scanned deliverable is dropped. Each click handler therefore starts
            // from a reset session state.
            session.Transaction.Transaction = Transactions.None;
            session.ScannedDeliverable = null;
        }

        /// <summary>
        /// Offline fallback. It records OfflineDelivery and goes straight to delivery-number entry,
        /// the same view that online delivery uses.
        /// </summary>
        void GoOffline()
        {
	        session.Transaction.Transaction = Transactions.OfflineDelivery;
	        Navigate("deliveryEnterDeliveryNumberView");
        }

        /// <summary>
        /// Runs the base initialisation at most once at a time. WaitAsync(0) returns false
        /// immediately when another run holds the semaphore, and that call then simply returns
        /// without doing anything.
        /// </summary>
        protected override async Task PerformTasksOnInitializationAsync()
        {
	        if (!await initializationLock.WaitAsync(0))
	        {
		        return;
	        }

	        // Release sits in finally so that an exception from the base run still frees the
	        // semaphore. The early return above happens before the try block, so a call that never
	        // acquired the semaphore never releases it.
	        try
	        {
		        // Offline, nothing runs. Online, the base flow runs, and afterwards the flags are
		        // set so that tasks stay requested while the spinner is no longer shown for them.
		        if (session.BabelIsOnline)
		        {
			        await base.PerformTasksOnInitializationAsync();

			        requiresTasksOnInitialization = true;
			        showSpinnerOnPerformTasksInit = false;
		        }
	        }
	        finally
	        {
		        initializationLock.Release();
	        }
        }

        /// <summary>
        /// Initialisation work for this menu: it releases every lock held through sessionService.
        /// The awaited completed task only gives the async method an await and adds no delay.
        /// </summary>
        override protected async Task TasksOnInitialization()
        {
            #region from Babel-1

            sessionService.UnlockAll();

            await Task.CompletedTask;

            #endregion
        }		
        #endregion

        #region on cancel clicked handling

        /// <summary>
        /// Cancel from the menu first closes the session service while a spinner is shown. Only
        /// after that does it defer to the base cancel, whose result is returned unchanged.
        /// </summary>
        public override async Task<bool> CancelClicked()
        {
            await dialog.ShowSpinnerAndRunTaskAsync(async () => { sessionService.Close(); await Task.CompletedTask; });
            return await base.CancelClicked();
        }
        
        #endregion

        #region set buttons

        /// <summary>
        /// Maps each button to one permission check on the user's transactions, so a button is
        /// visible exactly when IsValidTransaction returns true for its transaction. The method is
        /// public, so it can also be called with any UserTransactions, not only from Perform.
        /// </summary>
        public void SetButtonsVisibility(UserTransactions userTransactions)
        {
            IsAnalysisButtonVisible = userTransactions.IsValidTransaction(Transactions.Analysis);
            IsContainerListButtonVisible = userTransactions.IsValidTransaction(Transactions.ContainerList);
            IsContainerServicesButtonVisible = userTransactions.IsValidTransaction(Transactions.ContainerServices);
            IsFillingButtonVisible = userTransactions.IsValidTransaction(Transactions.Filling);
            IsCheckFillingButtonVisible = userTransactions.IsValidTransaction(Transactions.CheckFilling);
            IsFillMassProductButtonVisible = userTransactions.IsValidTransaction(Transactions.FillMassProduct);
            IsInventoryButtonVisible = userTransactions.IsValidTransaction(Transactions.StockTaking);
            IsLoadVehicleButtonVisible = userTransactions.IsValidTransaction(Transactions.LoadVehicle);
            IsMdmButtonVisible = userTransactions.IsValidTransaction(Transactions.MasterdataMaintenance);
            IsOnlineDeliveryButtonVisible = userTransactions.IsValidTransaction(Transactions.OnlineDelivery);
            IsPalletisationButtonVisible = userTransactions.IsValidTransaction(Transactions.Palletisation);
            IsPickingButtonVisible = userTransactions.IsValidTransaction(Transactions.Picking);
            // Both picking buttons depend on the single Picking permission, so they always appear
            // or hide together.
            IsPickFromWorklistButtonVisible = userTransactions.IsValidTransaction(Transactions.Picking);
            IsRededicateProductButtonVisible = userTransactions.IsValidTransaction(Transactions.ProductRededication);
            IsReduceContentButtonVisible = userTransactions.IsValidTransaction(Transactions.ReduceContent);
            IsReleasePackagingButtonVisible = userTransactions.IsValidTransaction(Transactions.PackagingRelease);
            IsPrintContainerTagButtonVisible = userTransactions.IsValidTransaction(Transactions.PrintContainerTag);
            IsReprintLabelsButtonVisible = userTransactions.IsValidTransaction(Transactions.ReprintBatchLabel);
            IsReturnPlantButtonVisible = userTransactions.IsValidTransaction(Transactions.ReturnPlant);
            IsScrapContainerButtonVisible = userTransactions.IsValidTransaction(Transactions.Testing);
            IsScrapGasButtonVisible = userTransactions.IsValidTransaction(Transactions.ScrapGas);
            IsSortReturnClaimsButtonVisible = userTransactions.IsValidTransaction(Transactions.SortingReturnClaims);
            IsSortMoveFromBlockedButtonVisible = userTransactions.IsValidTransaction(Transactions.SortingMoveFromBlocked);
            IsSortMoveToStLocButtonVisible = userTransactions.IsValidTransaction(Transactions.SortingMoveToStorageLoc);
            IsSortChangeEmptyProdButtonVisible = userTransactions.IsValidTransaction(Transactions.SortingChangeEmptyProduct);
            IsSortingAreaButtonVisible = userTransactions.IsValidTransaction(Transactions.SortingArea);
            IsTestingButtonVisible = userTransactions.IsValidTransaction(Transactions.Testing);
            IsToBlockedStockButtonVisible = userTransactions.IsValidTransaction(Transactions.ToBlockedStock);
            IsToClaimedStockButtonVisible = userTransactions.IsValidTransaction(Transactions.ToClaimedStock);
            IsTollManufacturingButtonVisible = userTransactions.IsValidTransaction(Transactions.TollManufacturing);
            IsUnloadCheckButtonVisible = userTransactions.IsValidTransaction(Transactions.Unloading);
            IsLimsButtonVisible = userTransactions.IsValidTransaction(Transactions.Lims);
        }
        #endregion
    }
}
