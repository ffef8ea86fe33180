/*
 * Runs a scan-driven delivery screen for deliveries, returns and claims. Perform sets the label
 * texts and picks the delivery or claim from the session. InitData applies pending untracked scans
 * through a workflow command, keeps the items that match the current DeliveryItemType, totals
 * their delivered quantity and refreshes the observable ProductList in place. OkClicked lets only
 * one scan run at a time and passes the barcode to ProcessOkClicked, which runs the container-scan
 * command and then reads session.ScannedContainer or session.ScannedUntracked to validate,
 * deliver, branch to other views, or clear the barcode and reload. CancelClicked rereads the
 * delivery after a yes/no dialog, and SaveClicked syncs the delivery and returns to the main view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PellaLix.Data.CardView;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Helper;
using Vallalor.Babel.Workflow.Helper.Delivering;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace PellaLix.Action.Abstract
{
    /// <summary>
    /// Represents an action performing a delivery.
    /// Derived actions implement the specific aspects of their use cases.
    /// </summary>
    public abstract class ADeliverHandlerAction : AContainerAction
    {
        /// <summary>
        /// The delivery that shall be delivered
        /// </summary>
        protected Delivery delivery;

        /// <summary>
        /// Whether the 'unknown container' dialog has already been shown
        /// </summary>
        protected bool unknownContainerDialogShown;

        /// <summary>
        /// Selects the kind of delivery work being done. Perform uses it to choose the claim over
        /// the delivery, InitData uses it to filter items, ProcessOkClicked uses it for the offline
        /// container type and the online validation transaction, and SaveClicked passes it to the
        /// sync. Derived actions set it through DeliveryItemType, and it must be set before Perform
        /// runs.
        /// </summary>
        private DeliveryItemType deliveryItemType = DeliveryItemType.AnyDeliver;

        /// <summary>
        /// Used only by SaveClicked to delete the e-signature of the selected delivery before
        /// syncing.
        /// </summary>
        private Vallalor.Babel.Printing.ESign.IESignFactory eSignFactory;
        /// <summary>
        /// Shared by SaveClicked (the deletion check and the sync operation) and CancelClicked (the
        /// reread operation).
        /// </summary>
        private Vallalor.Babel.BO.Persistence.IPersistenceConnection connection;

        /// <summary>
        /// Gets or sets ProductList of <see cref="ProductList"/> with an observable range collection to inform the view about changes in the collection so it can be updated accordingly.
        /// </summary>
        public MvvmHelpers.ObservableRangeCollection<ProductList> ProductList { get; } = [];

        /// <summary>
        /// Copies the bundled dependencies into the ActionConfig the base action expects. The key
        /// listener and event aggregator are optional and reach the base as null when they are
        /// omitted. deliveryClaim is the transaction later used to look up the user's product list
        /// column configuration.
        /// </summary>
        public ADeliverHandlerAction(PellaLix.Data.Objects.DeliverHandlerDependencies dependencies, ProductListTransaction deliveryClaim, IUIDispatcherService uIDispatcher, IKeyListener? keyListener = null, Prism.Events.IEventAggregator? eventAggregator = null)
            : base(dependencies.HardwareType, new PellaLix.Data.Objects.ActionConfig
            {
                ResourceManager = dependencies.Manager,
                SessionManager = dependencies.SessionManager,
                Log = dependencies.Log,
                Dialog = dependencies.Dialog,
                BabelConfig = dependencies.BabelConfig,
                Languages = dependencies.Languages,
                Navigator = dependencies.Navigator,
                SessionService = dependencies.SessionService,
                ScannerService = dependencies.ScannerService,
                KeyListener = keyListener,
                EventAggregator = eventAggregator
            })
        {
            eSignFactory = dependencies.ESignFactory;
            connection = dependencies.PersistenceConnection;
            this.deliveryClaim = deliveryClaim;
            this.uIDispatcher = uIDispatcher;
        }

        /// <summary>
        /// Plain accessor with no change notification, so setting it does not update any binding.
        /// Only the next Perform, InitData or scan picks up the new value.
        /// </summary>
        protected DeliveryItemType DeliveryItemType
        {
            get { return this.deliveryItemType; }
            set { this.deliveryItemType = value; }
        }

        /// <summary>
        /// Must run before InitData or a scan, because it fills the delivery field that both of
        /// them read.
        /// </summary>
        public override void Perform()
        {
            // properties
            this.NavigationActionText = manager.GetString("MODHEAD_DELIVERY_SCAN");
            this.ScanButtonText = manager.GetString("SCAN_CONTAINER");
            this.BarcodeLabelText = manager.GetString("BARCODE");
            this.OkButtonText = manager.GetString("OK");
            // The colon is appended in code, so the translated QUANTITY text carries no trailing
            // colon.
            this.ScannedQuantityLabelText = manager.GetString("QUANTITY") + ":";
            this.ScannedQuantityValueLabelText = string.Empty;

            // session 
            this.delivery = session.SelectedDelivery;

            // For claims the selected claim replaces the selected delivery, even when the session
            // holds no claim, in which case delivery becomes null.
            if (this.deliveryItemType.Equals(DeliveryItemType.Claim))
            {
                this.delivery = session.SelectedClaim;
            }

            // Cleared first so that a null delivery leaves the number field blank instead of
            // showing a previous value.
            this.DeliveryNumber = string.Empty;
            if (this.delivery != null)
            {
                // For a new delivery the field shows the total weight instead of a number. For
                // example, a new delivery shows GetCompleteWeight().ToString() under the
                // COMPLETE_WEIGHT label, while an existing one shows delivery.Number under the
                // delivery label.
                this.DeliveryNoLabelText = this.delivery.IsNew
                    ? manager.GetString("COMPLETE_WEIGHT")
                    : manager.GetString("CUSTOMERDETAILS_LABEL_DELIVERY");
                this.DeliveryNumber = this.delivery.IsNew
                    ? this.delivery.GetCompleteWeight().ToString()
                    : this.delivery.Number;
            }

            this.ScannedBarcode = string.Empty;
        }

        public override void Navigate(string nextView)
        {
            // After each navigation the inherited requiresTasksOnInitialization flag is raised.
            // This includes the navigations started from ProcessOkClicked and SaveClicked.
            base.Navigate(nextView);
            this.requiresTasksOnInitialization = true;
        }

        /// <summary>
        /// Prepares the item list for display. With no user, IsMatnrFromProductListActive keeps its
        /// previous value. With no column config the method returns before refreshing, so
        /// ProductList keeps its old entries.
        /// </summary>
        protected virtual async Task InitColumnsData(ProductListTransaction trans, List<IProductItem> productItems)
        {
            if (session.User != null)
            {
                this.IsMatnrFromProductListActive = session.User!.ParameterActive("MATNR_FROM_PRODUCTLIST");
            }

            // init productitem view with default selected columns
            ProductListConfig config = session?.User?.GetProductListConfig(trans);
            if (config == null)
            {
                return;
            }

            // sorting DeliveryItems instead of sorting CardViews, because CardView already
            // has formatted strings without possible date or numeric comparison
            IComparer<IProductItem> comparer = ProductItemComparerFactory.GetComparer(config.SortingTypeInt);
            if (comparer != null)
            {
                // Sorts the caller's list in place, so the list passed in by InitData is reordered
                // as well.
                productItems.Sort(comparer);
            }

            await RefreshProductListAsync(config, productItems);
        }

        /// <summary>
        /// Updates the observable collection in place by replacing, adding and removing entries
        /// instead of creating a new collection.
        /// </summary>
        /// <param name="plc"></param>
        /// <param name="items"></param>
        /// <returns></returns>
        protected virtual async Task RefreshProductListAsync(ProductListConfig plc, IReadOnlyCollection<IProductItem> items)
        {
            if (items == null)
            {
                return;
            }

            // Lets only one refresh run at a time. A call that arrives while another is running
            // returns immediately and its items are not applied.
            if (Interlocked.Exchange(ref this.isRefreshing, 1) == 1)
            {
                return;
            }

            try
            {
                // Cards are built before switching to the main thread. OfType drops the null
                // entries that CreateProductListEntry returns for items without a headline.
                var newCards = items
                    .Select(i => this.CreateProductListEntry(i, plc))
                    .OfType<ProductList>()
                    .ToList();

                await this.uIDispatcher.BeginInvokeOnMainThreadAsync(
                    async () =>
                    {
                        foreach (var card in newCards)
                        {
                            // IndexOf matches cards by whatever equality ProductList defines. A
                            // matching entry is replaced in its slot and a non-matching one is
                            // appended.
                            int idx = ProductList.IndexOf(card);
                            if (idx >= 0)
                            {
                                ProductList[idx] = card;
                            }
                            else
                            {
                                ProductList.Add(card);
                            }
                        }

                        // Walks backwards so that RemoveAt does not shift entries that have not
                        // been checked yet. For example, [A, B, C, D] with new cards [B, D] keeps
                        // D, removes C, keeps B and removes A, leaving [B, D].
                        for (int i = ProductList.Count - 1; i >= 0; i--)
                        {
                            if (!newCards.Contains(ProductList[i]))
                            {
                                ProductList.RemoveAt(i);
                            }
                        }

                        await Task.Delay(50);
                    });
            }
            finally
            {
                // Runs in finally so that an exception during the refresh does not leave later
                // refreshes blocked.
                Interlocked.Exchange(ref this.isRefreshing, 0);
            }
        }

        /// <summary>
        /// Builds one card per item, or returns null when AddToGroupedHeaders yields no headline,
        /// which removes the item from the list. The description column uses a fixed position, and
        /// so does the material column.
        /// </summary>
        public virtual ProductList? CreateProductListEntry(IProductItem item, ProductListConfig plc)
        {
            KeyValuePair<string, string>? headline =
                ProductListUtil.AddToGroupedHeaders(new ProductListColumn<object>(ProductListColumnType.Description, 1,
                                 item.DisplayedDescription, manager.GetString("PRODUCT")));
            if (headline == null)
            {
                return null;
            }

            var card = new ProductList
            {
                DisplayedItemNumber = item.DisplayedItemNumber,
                Headline = headline.Value,
                IsCustomerOwned = item.IsCustomerOwned,
                Actual = item.DisplayedQuantityActual,
                Ordered = item.DisplayedQuantityOrdered,
                DisplayType = item.DisplayType,
                IsError = item.IsError
            };

            // Every column after the description goes through AddToggleHeaderIfExists. Except for
            // the material number, each takes its setting from plc. Quantities, volume and volume
            // unit pass true for both flags, and the other columns pass false.
            ProductListUtil.AddToggleHeaderIfExists(card, new ProductListColumn<object>(ProductListColumnType.MaterialNumber, 66, item.DisplayedMaterialNumber, manager.GetString("MATERIAL")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(card, new ProductListColumn<object>(ProductListColumnType.ActualQuantity, plc.QuantityActual, item.DisplayedQuantityActual, manager.GetString("DELIVERYDETAILS_LABEL_DELIVERED")), true, true);
            ProductListUtil.AddToggleHeaderIfExists(card, new ProductListColumn<object>(ProductListColumnType.OrderedQuantity, plc.QuantityOrdered, item.DisplayedQuantityOrdered, manager.GetString("DELIVERYDETAILS_LABEL_ORDERED")), true, true);
            ProductListUtil.AddToggleHeaderIfExists(card, new ProductListColumn<object>(ProductListColumnType.SalesUnit, plc.QuantityUnit, item.DisplayedSalesUnit, manager.GetString("UNIT")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(card, new ProductListColumn<object>(ProductListColumnType.Status, plc.Status, item.DisplayedStatus, manager.GetString("STATUS")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(card, new ProductListColumn<object>(ProductListColumnType.Volume, plc.Volume, item.DisplayedVolume, manager.GetString("DELIVERYDETAILS_LABEL_SIZE")), true, true);
            ProductListUtil.AddToggleHeaderIfExists(card, new ProductListColumn<object>(ProductListColumnType.VolumeUnit, plc.VolumeUnit, item.DisplayedVolumeUnit, manager.GetString("LABEL_UNIT")), true, true);
            ProductListUtil.AddToggleHeaderIfExists(card, new ProductListColumn<object>(ProductListColumnType.ItemType, plc.ItemType, item.DisplayedItemType, manager.GetString("ITEM_TYPE")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(card, new ProductListColumn<object>(ProductListColumnType.StorageLocation, plc.StorageLocation, item.DisplayedStorageLocation, manager.GetString("STORAGE_LOCATION")), false, false);
            ProductListUtil.AddToggleHeaderIfExists(card, new ProductListColumn<object>(ProductListColumnType.StockType, plc.StockType, item.DisplayedStockType, manager.GetString("STOCK_TYPE")), false, false);

            return card;
        }

        /// <summary>
        /// (Re)loads the delivered items and label texts.
        /// </summary>
        protected virtual async void InitData()
        {
            this.countDeliveredContainers = 0;

            List<IProductItem> itemObjects = new List<IProductItem>();
            if (this.delivery == null)
            {
                return;
            }

            try
            {
                // Applies session.ScannedUntracked to the delivery before the items are read, so
                // the list includes those entries.
                ICommand command =
                    new AddUntracked2Deliverable(
                        new AddUntracked2DeliverableOperation(this.dialog, this.session, this.sessionService,
                            manager),
                        this.delivery, this.session.ScannedUntracked, this.deliveryItemType, false);
                IWorkflowController wfController = new WorkflowController(command);
                wfController.Process(false);
            }
            catch (ActionAbortedException)
            {
                // ignore exception
            }
            catch (Exception e)
            {
                this.log.Error(this, "ADeliverHandlerAction - InitData", e, nameof(InitData), 299);
            }

            // Keeps only the items that fit the current item type and online state. Each kept
            // item's QuantityDelivered is cast to int before it is added to the shown total.
            foreach (DeliveryItem item in this.delivery.Items)
            {
                if (item.IsFittingItemType(this.deliveryItemType, this.session.BabelIsOnline))
                {
                    itemObjects.Add(item);
                    this.countDeliveredContainers += (int)item.QuantityDelivered;
                }
            }

            // Refreshes the weight shown for new deliveries, since added items can change the
            // total weight computed by GetCompleteWeight.
            if (this.delivery.IsNew)
            {
                this.DeliveryNumber = this.delivery.GetCompleteWeight().ToString();
            }
            await InitColumnsData(this.deliveryClaim, itemObjects);

            // Set after the awaited refresh, so the total appears only once the list has been
            // rebuilt.
            ScannedQuantityValueLabelText = countDeliveredContainers.ToString();
        }

        /// <summary>
        /// Lets only one scan be processed at a time. A second tap while one is running returns at
        /// once and discards that barcode, and the flag is cleared in finally even if processing
        /// throws.
        /// </summary>
        public virtual async Task OkClicked(string barcodeAsString)
        {
            if (Interlocked.Exchange(ref isOkClickedRunning, 1) == 1) return;

            try
            {
                await ProcessOkClicked(barcodeAsString);
            }
            finally
            {
                Interlocked.Exchange(ref isOkClickedRunning, 0);
            }
        }

        /// <summary>
        /// Needs both a user and a delivery, and otherwise does nothing. The whole scan runs inside
        /// a spinner task with a 360000 timeout argument.
        /// </summary>
        protected virtual async Task ProcessOkClicked(string barcodeAsString)
        {
            if (this.session.User == null || this.delivery == null)
            {
                return;
            }

            await this.dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                try
                {
                    ContainerType containerType = ContainerType.None;
                    // The container type is Offline only when offline for returns and claims. In
                    // every other case it stays None.
                    if (!(this.session.BabelIsOnline))
                    {
                        if (this.deliveryItemType.Equals(DeliveryItemType.AnyReturn) || this.deliveryItemType.Equals(DeliveryItemType.Claim))
                        {
                            containerType = ContainerType.Offline;
                        }
                    }

                    // The last argument is true when the user's ALLOW_UNTRACKED_TRACKED_EMPTY
                    // parameter has any non-empty value. CreateWorkflowController is the
                    // overridable factory, unlike the direct WorkflowController used elsewhere
                    // here.
                    ICommand command = new ContainerScanned(new ContainerScannedOperation(manager, dialog, session, sessionService), barcodeAsString, containerType, string.Empty, false, !this.session.User.GetParameterValue("ALLOW_UNTRACKED_TRACKED_EMPTY").Equals(string.Empty));
                    IWorkflowController workflowController = CreateWorkflowController(command);
                    workflowController.Process(false);

                    // After the scan command, a scanned container takes this branch and a scanned
                    // untracked item takes the else branch. If neither is set, the method falls
                    // through to the common reset at the end.
                    if (this.session.ScannedContainer != null)
                    {
                        // A container of stock type "2" is refused unless the delivery is stock,
                        // stock CC or a component delivery. The user sees an error, and the
                        // barcode is cleared and the list reloaded before returning.
                        if (this.session.ScannedContainer.StockType.Equals("2") && !delivery.IsStock && !delivery.IsStockCC && !delivery.IsComponent)
                        {
                            dialog.QueueDialog(IDialogService.DialogType.ErrorDialog, null, manager.GetString("ERROR_CONTAINER_NEEDS_QUALITIY_INSPECTION")).GetAwaiter().GetResult();
                            ScannedBarcode = string.Empty;
                            InitData();
                            return;
                        }

                        /* Receiving items in any return delivery:
                         * the container status is set to '01 - in storage'
                         * when the container has no picking number.
                         */
                        if (this.deliveryItemType.Equals(DeliveryItemType.AnyReturn) && this.session.ScannedContainer.PickingNumber.Equals(string.Empty))
                        {
                            this.session.ScannedContainer.Status = "01";
                        }

                        // Validation runs only online. The transaction is chosen by item type:
                        // Claim gives OnlineDeliveryClaim, AnyReturn gives OnlineDeliveryReturn,
                        // and everything else gives OnlineDelivery.
                        if (this.session.BabelIsOnline)
                        {
                            containerType = ContainerType.None;

                            Transactions transaction;
                            switch (this.deliveryItemType)
                            {
                                case DeliveryItemType.Claim:
                                    transaction = Transactions.OnlineDeliveryClaim;
                                    break;
                                case DeliveryItemType.AnyReturn:
                                    transaction = Transactions.OnlineDeliveryReturn;
                                    break;
                                default:
                                    transaction = Transactions.OnlineDelivery;
                                    break;
                            }

                            IValidator validator = ValidatorFactory.instance.GetValidator(this.session.ScannedContainer);

                            validator.Validate(transaction);

                            // When ErrorsHandled returns false, the scan stops with the barcode
                            // cleared and the list reloaded. A GotoMdmException returns without
                            // clearing or reloading.
                            if (validator.HasErrors)
                            {
                                try
                                {
                                    if (!(await this.ErrorsHandled(this.delivery, validator.Errors, transaction, this.session.ScannedContainer)))
                                    {
                                        this.ScannedBarcode = string.Empty;
                                        InitData();
                                        return;
                                    }
                                }
                                catch (GotoMdmException)
                                {
                                    return;
                                }
                            }
                        }

                        #region Cautious approach

                        // Delivers the container to the delivery.
                        try
                        {
                            command =
                                new DeliverContainer(
                                    new DeliverContainerOperation(this.manager, this.session,
                                        dialog), this.delivery,
                                    this.session.ScannedContainer, this.deliveryItemType, this);
                            IWorkflowController wfController = new WorkflowController(command);
                            wfController.Process(false);
                        }
                        catch (PalletisedContainerScannedException scEx)
                        {
                            if (scEx.Result.Equals(PalletDialogResult.Scan))
                            {
                                this.navigator.SetMark();
                                this.session.Palletisation = new Palletisation(
                                    (session.ScannedContainer is Pallet)
                                        ? (session.ScannedContainer as Pallet)
                                        : (session.ScannedContainer as Cylinder)!.Pallet);
                                session.DeliveryToProcess = this.delivery;
                                Navigate("palletScanCylindersView");
                                return;
                            }
                        }
                        catch (GotoMdmException)
                        {
                            return;
                        }


                        #endregion
                    }
                    else if (this.session.ScannedUntracked != null)
                    {
                        /* Creating untracked returns in any return delivery:
                        * the returned product must not be full. A full product is replaced
                        * by its empty counterpart; if it is still full, an error is shown.
                        */
                        if (this.deliveryItemType.Equals(DeliveryItemType.AnyReturn) && this.session.ScannedUntracked.Product.IsFull)
                        {
                            string empty = string.Empty;

                            // An empty result means no empty counterpart is mapped, and
                            // ScannedUntracked then stays unchanged.
                            empty = session.ProductMapper.GetEmpty(session.ScannedUntracked.ProductNumber);
                            if (!empty.Equals(string.Empty))
                            {
                                Product? product = sessionService.GetProduct(empty);
                                if (product != null)
                                {
                                    this.session.ScannedUntracked = new MassProduct(product);
                                }
                            }

                            // Checks again after the mapping, since the mapped product may also be
                            // full or may not have been found. The error path clears the barcode
                            // but does not reload.
                            if (this.session.ScannedUntracked.Product.IsFull)
                            {
                                string message = string.Format(manager.GetString("ERROR_RETURN_PRODUCT_IS_FULL"), session.ScannedUntracked.Product.ProductNumber, session.ScannedUntracked.Product.GetProductDescription().Description);
                                dialog.QueueDialog(IDialogService.DialogType.ErrorDialog, null, message).GetAwaiter().GetResult();
                                ScannedBarcode = string.Empty;
                                return;
                            }
                        }

                        // Untracked items that are not rejected always go on to quantity entry,
                        // which skips the reset at the end.
                        Navigate("glEnterQuantityView");
                        return;
                    }
                }
                catch (WrongContainerStateException)
                {
                }
                catch (NoContainerFoundException)
                {
                    throw;
                }
                catch (ContainerNotNeededException)
                {
                    // When no container is needed, the user goes to product selection without the
                    // reset.
                    Navigate("deliverySelectProductView");
                    return;
                }
                catch (LegacyMappingException)
                {
                    throw;
                }
                catch (WasConnectionErrorException)
                {
                }
                catch (EmptyBarcodeException e)
                {
                    // for MDM
                    if (session.BabelIsOnline && this.session.User.Credentials.IsValidTransaction(Transactions.MasterdataMaintenance))
                    {
                        this.navigator.SetMark();
                        this.log.Error(this, "ADeliverHandlerAction - OkClicked", e, nameof(this.ProcessOkClicked), 506);

                        Navigate("mdmSelectContainerTypeView");
                        return;
                    }
                }
                catch (InvalidBarcodeException e)
                {
                    // The exception message is shown as the error text. The barcode is cleared,
                    // and the list is not reloaded.
                    dialog.QueueDialog(IDialogService.DialogType.ErrorDialog, null, e.Message).GetAwaiter().GetResult();
                    ScannedBarcode = string.Empty;
                    return;
                }
                catch (Exception e)
                {
                    this.log.Error(this, "ADeliverHandlerAction - OkClicked", e, nameof(this.ProcessOkClicked), 519);
                }

                // Common end for outcomes that neither returned nor navigated: the barcode is
                // cleared and the list is rebuilt.
                ScannedBarcode = string.Empty;
                InitData();
                await Task.CompletedTask;
            }, null, 360000);
        }

        /// <summary>
        /// Asks whether to cancel. The first dialog callback completes the task with false and the
        /// second with true. A true result returns at once without rereading.
        /// </summary>
        public override async Task<bool> CancelClicked()
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            await this.dialog.QueueDialog(
                IDialogService.DialogType.MessageBox,
                IDialogService.DialogButtons.YesNo,
                null,
                manager.GetString("DIALOG_CANCEL_TRANSACTION"),
                new Func<Task>[]
                {
                    async () => { tcs.TrySetResult(false); await Task.CompletedTask; },
                    async () => { tcs.TrySetResult(true); await Task.CompletedTask; }
                });

            if (await tcs.Task)
            {
                return true;
            }

            // undo all changes by rereading the delivery
            try
            {
                // Rereads the delivery to drop local changes and then returns false. If the
                // workflow throws, the error is logged and true is returned.
                await this.dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    ICommand command = new ReReadDelivery(new ReReadDeliveryOperation(connection));
                    IWorkflowController workflowController = new WorkflowController(command);
                    workflowController.Process(false);
                    await Task.CompletedTask;
                }, null, 360000);

                return false;
            }
            catch (Exception e)
            {
                this.log.Error(this, "CancelClicked - Error processing workflow", e, nameof(this.CancelClicked), 576);
                return true;
            }
        }

        /// <summary>
        /// Synchronizes the selected delivery and navigates back to the delivery main view
        /// </summary>
        [SuppressMessage("Usage", "VSTHRD100:Avoid async void methods", Justification = "<Pending>")]
        public virtual async void SaveClicked()
        {
            await ExecuteProtected("Save", async () =>
            {
                await this.dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    try
                    {
                        // The signature is deleted only when the connection requires it. The info
                        // dialog appears only if the deletion reports success, and it blocks until
                        // it is dismissed.
                        if (connection.UndoRequiresEDeliveryDeletion && eSignFactory.DeleteSignature(session.SelectedDelivery.Number))
                        {
                            dialog.QueueDialog(IDialogService.DialogType.ErrorDialog, null, manager.GetString("DIALOG_ESIGN_DELETED")).GetAwaiter().GetResult();
                        }

                        // The sync uses session.SelectedDelivery rather than the delivery field,
                        // together with the current item type.
                        ICommand command = new SyncDelivery(new SyncDeliveryOperation(session, connection), session.SelectedDelivery, deliveryItemType);
                        IWorkflowController workflowController = CreateWorkflowController(command);
                        workflowController.Process();

                        // navigate back
                        Navigate("deliveryMainView");
                    }
                    catch (Exception e)
                    {
                        this.log.Error(this, "DeliveryDeliverContainersAction - SaveClicked", e, nameof(this.SaveClicked), 606);
                    }
                    await Task.CompletedTask;
                }, null, 360000);
            });
        }

        /// <summary>
        /// Handles possible errors that occur during delivery/return/claim.
        /// </summary>
        /// <param name="reference">Reference for PrinterErrorCode print.</param>
        /// <param name="errors">Errors which might have occurred on validating <paramref name="container"/>.</param>
        /// <param name="transaction">Transaction currently processed.</param>
        /// <param name="container">Container whose validating was completed with the errors given by parameter <paramref name="errors"/> </param>
        /// <returns>true when no errors to handle or errors were handled and processing might continue, or false when errors were handled and processing must stop.</returns>
        public new Task<bool> ErrorsHandled(object reference, Hashtable errors, Transactions transaction, IContainer container)
        {
            if (!this.session.BabelIsOnline)
            {
                // offline errors are accepted here
                return Task.FromResult(true);
            }

            return base.ErrorsHandled(reference, errors, transaction, container);
        }

        /// <summary>
        /// Shows 'unknown container' info for a container that has not been processed yet (only once).
        /// </summary>
        /// <param name="container">Scanned container</param>
        protected void ShowNoContainerFoundInfo(IContainer container)
        {
            if (!ContainerIsAlreadyProcessed(container) && !this.unknownContainerDialogShown)
            {
                this.dialog.QueueDialog(IDialogService.DialogType.ErrorDialog, null, string.Format(manager.GetString("OFFLINE_ERROR_NO_CONTAINER_FOR_BARCODE"), container.Barcode)).GetAwaiter().GetResult();
            }

            this.unknownContainerDialogShown = false;
        }

        /// <summary>
        /// Shows 'unknown container' dialog for unprocessed container once (only once).
        /// </summary>
        /// <param name="container">Scanned container</param>
        protected async Task<ConditionState> ShowNoContainerFoundDialog(IContainer container)
        {
            ConditionState result = ConditionState.True;

            if (!ContainerIsAlreadyProcessed(container) && !this.unknownContainerDialogShown)
            {
                if (session.SelectedProduct != null && session.SelectedProduct.IsBatchOrSplitValuation)
                {
#pragma warning disable CA1416
                    await dialog.QueueDialog(IDialogService.DialogType.ErrorDialog, null, string.Format(this.manager.GetString("OFFLINE_ERROR_NO_CONTAINER_FOR_BARCODE"), container.Barcode));
#pragma warning restore CA1416

                    result = ConditionState.Product;
                }
                else if (session.User!.ParameterActive("OFFLINE_ASK_UNKNOWN_PRODUCT"))
                {
                    string message = string.Format(this.manager.GetString("OFFLINE_ERROR_NO_CONTAINER_FOR_BARCODE"), container.Barcode) + " " + string.Format(this.manager.GetString("QUESTION_RETURN_UNKNOWN_WITH_SET_PRODUCT"), session.SelectedProduct!.ProductNumber, session.SelectedProduct.GetProductDescription().Description);
#pragma warning disable CA1416
                    await this.dialog.QueueDialog(IDialogService.DialogType.MessageBox, IDialogService.DialogButtons.YesNo, null, message,
                                                  new Func<Task>[]
                                                  {
                                                      async () => { result = ConditionState.True; await Task.CompletedTask; },
                                                      async () => { result = ConditionState.False; await Task.CompletedTask; }
                                                  });
#pragma warning restore CA1416
                }
            }

            this.unknownContainerDialogShown = false;
            return result;
        }

        /// <summary>
        /// The helper is chosen from the item type, the current delivery and the container. The
        /// result is true if either the delivered check or the processed check is true.
        /// </summary>
        protected bool ContainerIsAlreadyProcessed(IContainer container)
        {
            IDeliveringHelper deliveringHelper =
                DeliveringHelperFactory.GetInstance(DeliveryItemType, delivery, container);

            return deliveringHelper.ContainerIsAlreadyDelivered() || deliveringHelper.ContainerIsAlreadyProcessed();
        }


        // ############################################################################################################
        // view properties (getters and setters)
        // ############################################################################################################

        public String ScannedBarcode
        {
            get { return scannedBarcode; }
            set => SetProperty(ref scannedBarcode, value);
        }

        public String BarcodeLabelText
        {
            get { return barcodeLabelText; }
            set
            {
                this.barcodeLabelText = value;
                OnPropertyChanged(nameof(this.BarcodeLabelText));
            }
        }

        public String DeliveryNoLabelText
        {
            get { return deliveryNoLabelText; }
            set
            {
                this.deliveryNoLabelText = value;
                OnPropertyChanged(nameof(this.DeliveryNoLabelText));
            }
        }

        public String OkButtonText
        {
            get { return okButtonText; }
            set
            {
                this.okButtonText = value;
                OnPropertyChanged(nameof(this.OkButtonText));
            }
        }

        public String ScannedQuantityLabelText
        {
            get { return scannedQuantityLabelText; }
            set
            {
                this.scannedQuantityLabelText = value;
                OnPropertyChanged(nameof(this.ScannedQuantityLabelText));
            }
        }

        public String ScannedQuantityValueLabelText
        {
            get { return scannedQuantityValueLabelText; }
            set
            {
                this.scannedQuantityValueLabelText = value;
                OnPropertyChanged(nameof(this.ScannedQuantityValueLabelText));
            }
        }

        public String DeliveryNumber
        {
            get { return deliveryNumber; }
            set
            {
                this.deliveryNumber = value;
                OnPropertyChanged(nameof(this.DeliveryNumber));
            }
        }

        public bool IsMatnrFromProductListActive
        {
            get { return this.isMatnrFromProductListActive; }
            set
            {
                this.isMatnrFromProductListActive = value;
                OnPropertyChanged(nameof(this.IsMatnrFromProductListActive));
            }
        }

        /// <summary>
        /// Unlike the other setters, this one raises change notification only when the value
        /// actually changes.
        /// </summary>
        public bool IsScanButtonVisible
        {
            get { return this.isScanButtonVisible; }
            set
            {
                if (this.isScanButtonVisible != value)
                {
                    this.isScanButtonVisible = value;
                    OnPropertyChanged(nameof(this.IsScanButtonVisible));
                }
            }
        }

        public bool IsContinuousScan
        {
            get { return isContinuousScan; }
            set
            {
                this.isContinuousScan = value;
                OnPropertyChanged(nameof(this.IsContinuousScan));
            }
        }
        public string ScanButtonText
        {
            get { return this.scanButtonText; }
            set
            {
                this.scanButtonText = value;
                OnPropertyChanged(nameof(this.ScanButtonText));
            }
        }

        public record Row(string Key, string Value);

        /// <summary>
        /// The results of ShowNoContainerFoundDialog: True to continue, False when the second
        /// dialog callback runs, and Product after the batch or split-valuation error.
        /// </summary>
        public enum ConditionState
        {
            True, False, Product
        }
        #region member variables

        /// <summary>
        /// The product list transaction passed to GetProductListConfig when InitData builds the
        /// columns.
        /// </summary>
        private ProductListTransaction deliveryClaim;

        private string scannedBarcode;
        private string barcodeLabelText;
        private string deliveryNoLabelText;
        private string okButtonText;
        private string scannedQuantityLabelText;
        private string scannedQuantityValueLabelText;

        private string deliveryNumber;

        private bool isMatnrFromProductListActive;
        private bool isScanButtonVisible;
        private bool isContinuousScan;
        private string scanButtonText;

        /// <summary>
        /// Marshals ProductList changes onto the main thread, because the collection is bound to
        /// the view.
        /// </summary>
        protected IUIDispatcherService uIDispatcher;
        /// <summary>
        /// Set to 1 with Interlocked while RefreshProductListAsync runs and back to 0 when it ends.
        /// It is protected, so derived actions share the same guard.
        /// </summary>
        protected int isRefreshing;
        /// <summary>
        /// Recomputed from zero by each InitData and shown through ScannedQuantityValueLabelText.
        /// </summary>
        private int countDeliveredContainers;
        /// <summary>
        /// Set to 1 while OkClicked processes a barcode, so overlapping taps are ignored.
        /// </summary>
        private int isOkClickedRunning;

        #endregion
    }
}
