/*
 * Scans empty containers that are being returned against the selected delivery, with the item type
 * fixed to any return. When a scanned barcode has no known container, HandleScanException either
 * sends the user to choose a product or master-data maintenance, or reloads if a product is
 * already chosen. InitData then builds a container from the chosen product and the remembered
 * barcode, confirms it with the user, and delivers it through a DeliverContainer command before
 * the base reload. UpdateOnBackNavigation and a static flag together make initialization run again
 * when the screen reappears after that choice.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Prism.Events;

namespace PellaLix.Action
{
    public class DeliveryEmptyContainersAction : AQueuedDeliverHandlerAction
    {
        /// <summary>
        /// When true, the next InitData builds and delivers a container from
        /// session.SelectedProduct and session.Barcode instead of only reloading.
        /// </summary>
        private bool unknownContainerScanned;
        /// <summary>
        /// This flag is static, so it is shared by every instance of this action.
        /// UpdateOnBackNavigation sets it, and the next OnAppearing clears it.
        /// </summary>
        private static bool updateAfterBackNavigation;
        private string saveButtonText;
        private string changeProductButtonText;
        private string continuousScanLabel;
        private bool changeProductVisible;
        private bool changeProductEnabled;
        protected override bool EnableScanning => true;
        protected override bool SupportsScanQueueDuringSpinner => true;

        #region UI Properties

        public string SaveButtonText
        {
            get { return saveButtonText; }
            set
            {
                saveButtonText = value;
                OnPropertyChanged("SaveButtonText");
            }
        }

        public string ChangeProductButtonText
        {
            get { return changeProductButtonText; }
            set
            {
                changeProductButtonText = value;
                OnPropertyChanged("ChangeProductButtonText");
            }
        }

        public string ContinuousScanLabel
        {
            get { return continuousScanLabel; }
            set
            {
                continuousScanLabel = value;
                OnPropertyChanged("ContinuousScanLabel");
            }
        }

        public bool ChangeProductVisible
        {
            get { return changeProductVisible; }
            set
            {
                changeProductVisible = value;
                OnPropertyChanged("ChangeProductVisible");
            }
        }

        public bool ChangeProductEnabled
        {
            get { return changeProductEnabled; }
            set
            {
                changeProductEnabled = value;
                OnPropertyChanged("ChangeProductEnabled");
            }
        }

        #endregion

        [Inject]
        public DeliveryEmptyContainersAction(DeliverHandlerDependencies dependencies, IUIDispatcherService uIDispatcher, IKeyListener keyListener = null, IEventAggregator eventAggregator = null)
            : base(dependencies, ProductListTransaction.DeliveryReturn, uIDispatcher, keyListener, eventAggregator)
        {
        }

        public override void Perform()
        {
            // The flag is set on every Perform, so each opening of the screen runs
            // TasksOnInitialization.
            requiresTasksOnInitialization = true;

            DeliveryItemType = DeliveryItemType.AnyReturn;

            base.Perform();

            if (session.Transaction.Transaction == Transactions.OnlineDeliveryReturn)
            {
                NavigationFormTitle = manager.GetString("ONLINEDELIVERY");
            }
            else
            {
                NavigationFormTitle = manager.GetString("OFFLINEDELIVERY");
            }
            NavigationActionText = manager.GetString("MODHEAD_RETURN_SCAN");
            SaveButtonText = manager.GetString("LABEL_BUTTON_COMPLETE");
            ChangeProductButtonText = manager.GetString("CHANGE_CONTAINER_PRODUCT");
            ContinuousScanLabel = manager.GetString("CAMERA_SCANNER_CONTINUOUS");
            ScannedBarcode = string.Empty;

            // The change product button is only shown while the session is offline.
            ChangeProductVisible = !session.BabelIsOnline;
        }

        protected override async Task TasksOnInitialization()
        {
            // InitData is async void, so this task completes as soon as InitData reaches its first
            // await, such as the confirmation dialog.
            InitData();
            await Task.CompletedTask;
        }

        protected override async Task<bool> HandleScanException(Exception ex, string barcode)
        {
            if (ex is NoContainerFoundException)
            {
                // Setting this first means that InitData, whether it runs now or after the user
                // picks a product, builds a container for this barcode.
                unknownContainerScanned = true;
                // With no product chosen yet, the user is told about the barcode and sent to
                // choose one. Master-data maintenance replaces the product selection when its
                // parameter is active, the session is online and the user has the right.
                if (session.SelectedProduct == null)
                {
                    await dialog.QueueDialog(IDialogService.DialogType.Error, null, string.Format(manager.GetString("OFFLINE_ERROR_NO_CONTAINER_FOR_BARCODE"), barcode));
                    unknownContainerDialogShown = true;
                    if (session.User.ParameterActive("ONLINEDELI_USE_MDM") && session.BabelIsOnline && session.User.Credentials.IsValidTransaction(Transactions.MasterdataMaintenance))
                    {
                        navigator.SetMark();
                        session.Barcode = barcode;
                        Navigate("mdmSelectContainerTypeView");
                    }
                    else
                    {
                        Navigate("deliverySelectProductClassView");
                    }
                }
                else
                {
                    // With a product already chosen, the container is built immediately from that
                    // product.
                    InitData();
                }
                ScannedBarcode = string.Empty;
                // True marks the exception as handled here. False leaves any other exception to
                // the caller.
                return true;
            }
            if (ex is LegacyMappingException)
            {
                InitData();
                ScannedBarcode = string.Empty;
                return true;
            }
            return false;
        }

        public override async Task OkClicked(string barcodeAsString)
        {
            // An empty barcode is ignored and never reaches the base handler.
            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }

            await base.OkClicked(barcodeAsString);
        }

        public override void OnAppearing()
        {
            // After a back navigation has been flagged, initialization runs once more and the
            // shared flag is reset before the base handling.
            if (updateAfterBackNavigation)
            {
                requiresTasksOnInitialization = true;
                updateAfterBackNavigation = false;
            }
            base.OnAppearing();
        }

        protected override async void InitData()
        {
            // The change product button can only be used while a product is selected.
            ChangeProductEnabled = session.SelectedProduct != null;
            if (unknownContainerScanned)
            {
                var product = session.SelectedProduct;
                var mapper = session.ProductMapper;
                if (product != null)
                {
                    // The full and empty products are derived from the chosen product through the
                    // session's product mapper. An empty product E gives full = GetFull(E) and
                    // empty = E. A full product F gives full = F and empty = GetEmpty(F). A pallet
                    // that is not full is used for both.
                    var fullProduct = (product.IsFull || product.IsPallet) ? product : sessionService.GetProduct(mapper.GetFull(product.ProductNumber));
                    var emptyProduct = product.IsFull ? sessionService.GetProduct(mapper.GetEmpty(product.ProductNumber)) : product;
                    var container = Vallalor.Babel.BO.Util.ContainerCreator.GetContainer(fullProduct, emptyProduct,
                                                                       session.Barcode, session.SelectedDelivery, false);
                    // Any answer other than True drops the product and returns to the product
                    // pick.
                    if (await ShowNoContainerFoundDialog(container) != ConditionState.True)
                    {
                        session.SelectedProduct = null;
                        unknownContainerDialogShown = true;
                        Navigate("deliverySelectProductClassView");
                        return;
                    }

                    try
                    {
                        // The container is delivered against the selected delivery as any return.
                        ICommand command = new DeliverContainer(new Vallalor.Babel.Workflow.Operation.DeliverContainerOperation(manager, session, dialog), session.SelectedDelivery, container, DeliveryItemType.AnyReturn,
                        this);
                        CreateWorkflowController(command).Process(false);
                    }
                    catch (WrongContainerStateException)
                    {
                    }
                    catch (PalletisedContainerScannedException ex)
                    {
                        // For a palletised container, a Yes answer switches to scanning that
                        // pallet's cylinders and returns early. Any other answer falls through to
                        // the reset and reload below.
                        if (ex.Result == PalletDialogResult.Yes)
                        {
                            navigator.SetMark();
                            // The pallet is either the scanned container itself or the pallet that
                            // the scanned cylinder belongs to.
                            session.Palletisation = new Palletisation((session.ScannedContainer is Pallet) ? session.ScannedContainer as Pallet : (session.ScannedContainer as Cylinder).Pallet);
                            Navigate("palletScanCylindersView");
                            return;
                        }
                    }
                    catch (GotoMdmException)
                    {
                        // This return, and the ones above it, skip the reset below, so
                        // unknownContainerScanned stays true. After the product is cleared at the
                        // rejected dialog, the next InitData finds no product, skips building a
                        // container and then clears the flag.
                        return;
                    }
                    catch (Exception ex)
                    {
                        log.Error(this, "DeliveryClaimedContainersAction - SelectProduct", ex);
                    }
                }
            }
            // The flag is cleared only when this point is reached, and the base reload always
            // follows.
            unknownContainerScanned = false;
            base.InitData();
        }

        #region commands

        public void SelectProductClicked()
        {
            // This clears the barcode that InitData would otherwise pass to the container creator
            // along with the newly chosen product.
            session.Barcode = string.Empty;
            Navigate("deliverySelectProductClassView");
        }

        /// <summary>
        /// This prepares the screen before it is shown again after product selection. It re-marks
        /// the barcode as unknown so that the next InitData builds its container, and puts back the
        /// return item type and the selected delivery.
        /// </summary>
        public void UpdateOnBackNavigation()
        {
            unknownContainerScanned = true;
            unknownContainerDialogShown = true;
            DeliveryItemType = DeliveryItemType.AnyReturn;

            delivery = session.SelectedDelivery;
            // OnAppearing reads this static flag and uses it to force initialization once more.
            updateAfterBackNavigation = true;
        }

        #endregion
    }
}
