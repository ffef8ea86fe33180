/*
 * Drives the screen where a delivery number is typed or scanned, looked up through a
 * SelectDelivery workflow command and then opened in the delivery main view. The same screen also
 * offers creating deliveries, closing an offline ticket and dropping offline data. Perform sets
 * every label and visibility flag from the session's online state, the user's credentials and
 * parameters, and the scanned offline ticket. OkClicked, reached from the button or from
 * OnBarcodeScanned, routes by transaction type to the online or offline handler. Both handlers
 * judge success by whether session.SelectedDelivery is set after the command runs, so the session
 * is the state shared by nearly every method.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.ImageManager;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ActionAbortedException = Vallalor.Babel.Workflow.Operation.Exceptions.ActionAbortedException;

namespace PellaLix.Action
{
    public class DeliveryEnterDeliveryNumberAction : AContainerAction
    {
        /// <summary>
        /// Used only by SyncClicked, to refuse closing the offline ticket when there is no
        /// connection.
        /// </summary>
        private IWirelessConnection wirelessConnection;
        /// <summary>
        /// Used to clear images before a new or selected delivery is opened, and passed on to the
        /// operation that drops an offline ticket.
        /// </summary>
        private IImageManager imageManager;
        /// <summary>
        /// These two are only passed on to DropOfflineTicketOperation in DeleteOfflineData.
        /// </summary>
        private readonly IPersistenceConnection persistenceConnection;
        private readonly IImagesBackupManager imagesBackupManager;

        /// <summary>
        /// Kept as an int because Interlocked.Exchange needs one; only OkClicked sets it to 1 and
        /// clears it back to 0.
        /// </summary>
        private int isOkRunning = 0; // 0 = false, 1 = true
        private string syncButtonText;
        private string hintDeleteButton;
        private bool syncButtonVisible;
        private string okButtonText;
        private bool isScanButtonVisible = false;
        private bool okButtonEnabled;

        private bool newDeliveryVisible;
        private string newDeliveryStockButtonText;
        private string newDeliveryOnProductionOrderText;
        private string newDeliveryOnCostcenterButtonText;
        private string newDeliveryButtonText;
        private string deliveryNoLabelText;
        /// <summary>
        /// Backs the bound delivery number field: OnBarcodeScanned fills it, while Perform and the
        /// end of every OkClicked call empty it again.
        /// </summary>
        private string deliveryNo;

        private bool deliverStockVisible;
        private bool deliverOnProductionOrderVisible;
        private bool deliverOnCostcenterVisible;
        private bool deleteOfflineDataCheckBoxVisible;
        private bool deleteOfflineDataButtonVisible;
        private string deleteOfflineDataButtonText;
        private string scanButtonText;
        /// <summary>
        /// Set in Perform from the number of open deliveries on the scanned offline ticket; the
        /// count label is shown only when this is above zero.
        /// </summary>
        private int openDeliveriesCount;
        private bool openDeliveriesCountVisible;

        /// <summary>
        /// Turns scanning on for this screen, so scans arrive through OnBarcodeScanned below.
        /// </summary>
        protected override bool EnableScanning => true;

        /// <summary>
        /// Only hardwareType and actionConfig go to the base class; the other services are kept for
        /// the workflow operations started below.
        /// </summary>
        [Inject]
        public DeliveryEnterDeliveryNumberAction(ActionConfig actionConfig, Vallalor.Babel.Interface.IHardwareType hardwareType, 
            IPersistenceConnection persistenceConnection, IImagesBackupManager imagesBackupManager, IWirelessConnection wirelessConnection, IImageManager imageManager)
            : base(hardwareType, actionConfig)
        {
            this.wirelessConnection = wirelessConnection;
            this.imageManager = imageManager;
            this.persistenceConnection = persistenceConnection;
            this.imagesBackupManager = imagesBackupManager;
        }

        /// <summary>
        /// Runs each time the screen is shown and rebuilds all texts and flags from the current
        /// session, so none of them keep values from an earlier visit.
        /// </summary>
        public override void Perform()
        {
            // Asks the base class to run TasksOnInitialization (which unlocks all session locks)
            // and to do so without a spinner.
            requiresTasksOnInitialization = true;
            showSpinnerOnPerformTasksInit = false;

            // For checking if the Controller.Process is exited with an exception befor creating a new delivery.
            session.DeliveryToProcess = null;

            // Only the plain OnlineDelivery transaction gets the online title here; every other
            // transaction gets the offline title.
            if (session.Transaction.Transaction == Transactions.OnlineDelivery)
            {
                NavigationFormTitle = manager.GetString("ONLINEDELIVERY");
            }
            else
            {
                NavigationFormTitle = manager.GetString("OFFLINEDELIVERY");
            }
            NavigationActionText = manager.GetString("MODHEAD_ENTER_DELIVERYNUMBER");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
            DeliveryNoLabelText = manager.GetString("DELIVERY_LABEL_DELIVERYNUMBER");
            OkButtonText = manager.GetString("OK");
            SyncButtonText = manager.GetString("DELIVERY_UPLOAD");
            DeleteOfflineDataButtonText = manager.GetString("DELETE_OFFLINE_DATA");
            HintDeleteButton = manager.GetString("OFFLINE_DELIVERY_HINT_DELETE_BUTTON");

            // When offline, only the generic new-delivery text is set and the title is forced to
            // the offline one, whatever the transaction was.
            if (session.BabelIsOnline)
            {
                NewDeliveryButtonText = manager.GetString("CREATE_DELIVERY");
                NewDeliveryOnCostcenterButtonText = manager.GetString("CREATE_DELIVERY_ON_COSTCENTER");
                NewDeliveryOnProductionOrderText = manager.GetString("CREATE_DELIVERY_ON_PRODUCTION_ORDER");
                NewDeliveryStockButtonText = manager.GetString("CREATE_DELIVERY_STOCK");
            }
            else
            {
                NewDeliveryButtonText = manager.GetString("BLANK_DELIVERY");
                NavigationFormTitle = manager.GetString("OFFLINEDELIVERY");
            }
            // Offline, OK is usable only if the ticket still has open deliveries or the
            // transaction is plain OfflineDelivery. For example, an OfflineDeliveryClaim with no
            // open deliveries leaves OK disabled; online, the line further down enables it anyway.
            OkButtonEnabled = session.ScannedOfflineTicket.HasOpenDeliveries ||
                session.Transaction.Transaction == Transactions.OfflineDelivery;

            OpenDeliveriesCount = session.ScannedOfflineTicket.GetOpenDeliveries().Count;
            OpenDeliveriesCountVisible = OpenDeliveriesCount > 0;

            // Each creation button needs the session to be online and the matching transaction
            // right. The three specialised ones also need their user parameter to be active.
            NewDeliveryVisible = session.BabelIsOnline && session.User.Credentials.IsValidTransaction(Transactions.OnlineDeliveryCreate);
            DeliverOnCostcenterVisible = session.User.ParameterActive("DELIVER_ON_COSTCENTER") &&
                                          session.User.Credentials.IsValidTransaction(Transactions.OnlineDeliveryCostCenter) && session.BabelIsOnline;
            DeliverOnProductionOrderVisible = session.User.ParameterActive("DELIVER_ON_PRODUCTION_ORDER") &&
                                               session.User.Credentials.IsValidTransaction(Transactions.OnlineDeliveryProductionOrder) && session.BabelIsOnline;
            DeliverStockVisible = session.User.ParameterActive("DELIVER_STOCK") &&
                                   session.User.Credentials.IsValidTransaction(Transactions.OnlineDeliveryCreateStock) && session.BabelIsOnline;
            
            // Upload and delete of offline data are offered only while offline.
            SyncButtonVisible = !session.BabelIsOnline;
            DeleteOfflineDataButtonVisible = !session.BabelIsOnline;
            DeleteOfflineDataCheckBoxVisible = !session.BabelIsOnline;

            if (session.BabelIsOnline == true)
            {
                OkButtonEnabled = true;
            }

            // Online, and for a delivery created offline, any earlier selection is dropped. An
            // existing offline delivery stays selected, so returning to this screen offline keeps
            // it.
            if (session.SelectedDelivery != null)
            {
                if(session.BabelIsOnline == true || session.SelectedDelivery.IsNew == true)
                {
                    session.SelectedDelivery = null;
                }
            }

            DeliveryNo = string.Empty;
        }

        /// <summary>
        /// Unlocks all session locks on a thread-pool thread, so the wait is not on the calling
        /// thread.
        /// </summary>
        protected override async Task TasksOnInitialization()
        {
            await Task.Run(() =>
            {
                sessionService.UnlockAll();
            });
        }

        /// <summary>
        /// async void: callers do not await it. Both the button and OnBarcodeScanned start it, and
        /// errors inside the spinner task are caught and handled there.
        /// </summary>
        public async void OkClicked(string barcodeAsString)
        {
            // Prevent OkClicked from running again while still running
            if (Interlocked.Exchange(ref isOkRunning, 1) == 1)
            {
                return;
            }
            try
            {
                // Hardware button can create empty navigation steps
                if (string.IsNullOrEmpty(barcodeAsString) && session.BabelIsOnline == true)
                {
                    // This return is inside the try, so the finally still resets the flag and the
                    // field. Offline, an empty number is not stopped here; the offline handler
                    // passes it on as an empty string.
                    return;
                }

                // Cleared first so that the handlers can tell from a non-null SelectedDelivery
                // afterwards that the command found a delivery.
                session.SelectedDelivery = null;

                await dialog.ShowSpinnerAndRunTaskAsync(
                    async () =>
                    {
                        try
                        {
                            // Any transaction outside the six listed raises NotSupportedException,
                            // which the catch below passes to HandleGeneralException and so gets
                            // logged.
                            switch (session.Transaction.Transaction)
                            {
                                case Transactions.OnlineDelivery:
                                case Transactions.OnlineDeliveryClaim:
                                case Transactions.OnlineDeliveryReturn:
                                    HandleOnlineDelivery(barcodeAsString);
                                    break;
                                case Transactions.OfflineDelivery:
                                case Transactions.OfflineDeliveryClaim:
                                case Transactions.OfflineDeliveryReturn:
                                    HandleOfflineDelivery(barcodeAsString);
                                    break;
                                default:
                                    throw new NotSupportedException();
                            }
                            // Reached only when the handler did not throw, so images are left in
                            // place after a failed lookup.
                            ResetCylinderImageManager();
                        }
                        catch (Exception exception)
                        {
                            // Catching here keeps exceptions out of the spinner task;
                            // HandleGeneralException either navigates, does nothing, or logs.
                            HandleGeneralException(exception);
                        }
                        await Task.CompletedTask;
                    },
                 null,
                 360 * 1000);
            }
            finally
            {
                // Ensure lock is released even if exceptions occur
                DeliveryNo = string.Empty;
                // Runs on every path past the guard, including the early return for an empty
                // online number, so later scans or clicks are accepted again.
                Interlocked.Exchange(ref isOkRunning, 0);
            }
        }

        /// <summary>
        /// Looks up an offline delivery with the command flag false and Process(false). If a
        /// delivery is selected, it shows its header text and opens the main view. Unlike the
        /// online path, it neither locks the delivery nor adds saved barcodes.
        /// </summary>
        private void HandleOfflineDelivery(string deliveryNo)
        {
            // A null number becomes an empty string, so an empty number still goes through
            // SelectDelivery and is not rejected here.
            if (deliveryNo == null)
            {
                deliveryNo = string.Empty;
            }
            try
            {
                Vallalor.Babel.Workflow.Command.SelectDelivery selectDelivery = new Vallalor.Babel.Workflow.Command.SelectDelivery(
                    new SelectDeliveryOperation(session, manager, log, dialog, sessionService), deliveryNo, false);
                CreateWorkflowController(selectDelivery).Process(false);

                log.Debug(this, "deliveryEnterDeliveryNumberView - delivery" + deliveryNo);

                // The command can end without selecting anything; the user then stays on this
                // screen.
                if (session.SelectedDelivery == null)
                {
                    log.Debug(this, "Selected delivery is null after processing for delivery number " + deliveryNo);
                    return;
                }

                DisplayDeliveryHeaderText();
                Navigate("deliveryMainView");
            }
            catch (ActionAbortedException exception)
            {
                // Workaround: When a delivery was selected, but bookings have not been uploaded before.
                if (session.SelectedDelivery != null && !session.SelectedDelivery.IsOpen)
                {
                    NavigateToPrintNote();
                }
                else
                {
                    log.Debug(this, "ActionAbortedException occurred for delivery number " + deliveryNo);
                    throw exception;
                }
            }
        }

        /// <summary>
        /// Does nothing on a Babel PC; elsewhere, it deletes only the images of new deliveries and
        /// then resets the image manager.
        /// </summary>
        private void ResetCylinderImageManager()
        {
            if (!babelConfig.IsBabelPc)
            {
                imageManager.DeleteImageFiles(DeletionMode.OnlyNewDeliveriesImages);
                imageManager.Reset();
            }
        }

        /// <summary>
        /// The selection is copied into Delivery4Printing before navigating to the print-language
        /// view.
        /// </summary>
        private void NavigateToPrintNote()
        {
            session.Delivery4Printing = session.SelectedDelivery;
            Navigate("deliverySelectPrintLanguageView");
        }

        /// <summary>
        /// Looks up an online delivery with the command flag true and Process(true). If a delivery
        /// is selected, the steps run in this order: lock it for picking, show its header text, add
        /// barcodes saved for its order, then open the main view.
        /// </summary>
        private void HandleOnlineDelivery(string deliveryNo)
        {
            // OkClicked already drops empty online numbers, so this guard only matters for other
            // callers.
            if (deliveryNo is null or "")
            {
                return;
            }

            Vallalor.Babel.Workflow.Command.SelectDelivery controller = new Vallalor.Babel.Workflow.Command.SelectDelivery(
                new SelectDeliveryOperation(session, manager, log, dialog, sessionService), deliveryNo, true);
            CreateWorkflowController(controller).Process(true);

            if (session.SelectedDelivery != null)
            {
                LockDeliveryForPicking();
                DisplayDeliveryHeaderText();
                AddScannedBarcodes();
                Navigate("deliveryMainView");
            }
        }

        private void DisplayDeliveryHeaderText()
        {
            // The language key is the upper-cased two-letter culture name, e.g. "de" becomes "DE".
            // An empty header text shows no dialog.
            string headerText = session.SelectedDelivery.GetHeaderText(cultureInfo.TwoLetterISOLanguageName.ToUpper());
            if (!headerText.Equals(string.Empty))
            {
                // The returned task is waited on synchronously, so navigation in the caller
                // happens only after it completes.
                dialog.QueueDialog(IDialogService.DialogType.Information,
                    session.SelectedDelivery.Number,
                    headerText).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Runs a Lock4Picking command for the selected delivery through the workflow controller.
        /// </summary>
        private void LockDeliveryForPicking()
        {
            Lock4Picking sperr4Picking = new Lock4Picking(
                new Lock4PickingOperation(
                sessionService), session.SelectedDelivery);

            CreateWorkflowController(sperr4Picking).Process();
        }

        private void AddScannedBarcodes()
        {
            // The command runs only when barcodes were saved for this delivery's order; otherwise
            // nothing is done.
            if (session.SelectedDelivery.BarcodesSavedForOrder.Count > 0)
            {
                AddBarcodesSavedForOrder command = new AddBarcodesSavedForOrder(
                    new AddBarcodesSavedForOrderOperation(manager, dialog, session, sessionService), session.SelectedDelivery);
                CreateWorkflowController(command).Process();
            }
        }

        /// <summary>
        /// An empty or unknown delivery number sends offline transactions back to the delivery
        /// selection view and is not logged. Online, the user simply stays on this screen. Every
        /// other exception is logged as an error and no dialog is shown here.
        /// </summary>
        private void HandleGeneralException(Exception ex)
        {
            if (ex is EmptyDeliveryNumberException || ex is DeliveryNumberNotFoundException)
            {
                switch (session.Transaction.Transaction)
                {
                    case Transactions.OfflineDelivery:
                    case Transactions.OfflineDeliveryClaim:
                    case Transactions.OfflineDeliveryReturn:
                        Navigate("deliverySelectDeliveryView");
                        break;
                }
                return;
            }

            log.Error(this, "DeliveryEnterDeliveryNumberAction - OkClicked", ex);
        }

        /// <summary>
        /// Offline with a scanned ticket, cancel is accepted at once with true and the base
        /// handling is skipped; all other cases use the base class.
        /// </summary>
        public async override Task<bool> CancelClicked()
        {
            if (!session.BabelIsOnline)
            {
                if (session?.ScannedOfflineTicket != null)
                {
                    return await Task.FromResult(true);
                }
            }
            return await base.CancelClicked();
        }

        /// <summary>
        /// Clears new-delivery images under a spinner before opening the creation view; the stock
        /// variant below does the same, while the cost-center and production-order variants
        /// navigate directly.
        /// </summary>
        public async void NewDeliveryClicked()
        {
            await dialog.ShowSpinnerAndRunTaskAsync(
                async () =>
                {
                    ResetCylinderImageManager();
                    Navigate("deliveryCreateDeliveryView");
                    await Task.CompletedTask;
                });
        }

        public void NewDeliveryOnCostcenterClicked()
        {
            Navigate("deliveryCreateDeliveryOnCostcenterView");
        }

        public void NewDeliveryOnProductionOrderClicked()
        {
            Navigate("deliveryCreateDeliveryOnProductionOrderView");
        }

        public async void NewDeliveryStockClicked()
        {
            await dialog.ShowSpinnerAndRunTaskAsync(
                async () =>
                {
                    ResetCylinderImageManager();
                    Navigate("deliveryCreateDeliveryStockView");
                    await Task.CompletedTask;
                });
        }

        /// <summary>
        /// CloseOfflineTicket (Abschluss Offlinebelege).
        /// </summary>
        public async void SyncClicked()
        {
            // The checks run in a fixed order: no connection stops the upload, then any delivery
            // still to be closed stops it with an error. Remaining open deliveries only bring a
            // warning that the user may confirm.
            await dialog.ShowSpinnerAndRunTaskAsync(
                async () =>
                {
                    #region Implementation
                    // Taken before the connection check, but only used after that check passes.
                    List<Vallalor.Babel.BO.Delivery> notClosedDeliveries = session.ScannedOfflineTicket.GetOpenDeliveries2Close();

                    if (!wirelessConnection.HasConnection(true))
                    {
                        dialog.QueueDialog(IDialogService.DialogType.Error,
                            null,
                            manager.GetString("ERROR_NO_WLAN_CONNECTION")
                            ).GetAwaiter().GetResult();
                        return;
                    }

                    // The error text is followed by the numbers, e.g. deliveries 100 and 200 give
                    // the message plus " 100, 200".
                    if (notClosedDeliveries.Count > 0)
                    {
                        dialog.QueueDialog(IDialogService.DialogType.Error,
                            null,
                            manager.GetString("ERROR_UNPROCESSED_DELIVERY")
                            + FormatOpenDeliveryNumbers(notClosedDeliveries)).GetAwaiter().GetResult();
                        return;
                    }

                    // Now the list holds all open deliveries, which only warrant a confirmable
                    // warning and do not block the upload.
                    notClosedDeliveries = session.ScannedOfflineTicket.GetOpenDeliveries();
                    string message = manager.GetString("WARNING_UNPROCESSED_DELIVERY")
                        + FormatOpenDeliveryNumbers(notClosedDeliveries);

                    if (notClosedDeliveries.Count > 0)
                    {
                        // The two callbacks follow the OK_Cancel buttons; the first continues to
                        // the same target the branches below choose, and the second does nothing.
                        dialog.QueueDialog(IDialogService.DialogType.Warning,
                                            IDialogService.DialogButtons.OK_Cancel,
                                            null,
                                            message,
                                            new Func<Task>[] {
                                            async () =>
                                            {
                                                // A ticket with a shipment goes through the
                                                // end-performance-data view first; otherwise
                                                // straight to the offline sync view.
                                                if (session.ScannedOfflineTicket.HasShipment)
                                                {
                                                    Navigate("deliveryEndPerformanceDataView");
                                                }
                                                else
                                                {
                                                    Navigate("deliverySyncOfflineDeliveryView");
                                                }
                                                await Task.CompletedTask;
                                            },
                                            async () =>
                                            {
                                                // No more actions necessary
                                                await Task.CompletedTask;
                                            }
                                            }).GetAwaiter().GetResult();
                    }
                    else if (session.ScannedOfflineTicket.HasShipment)
                    {
                        Navigate("deliveryEndPerformanceDataView");
                    }
                    else
                    {
                        Navigate("deliverySyncOfflineDeliveryView");
                    }
                    await Task.CompletedTask;
                    #endregion
                });
        }

        /// <summary>
        /// Without a scanned offline ticket there is nothing to drop, so no dialog is shown.
        /// </summary>
        public async void DeleteOfflineData()
        {
            if (session.ScannedOfflineTicket == null)
            {
                return;
            }

            await dialog.ShowSpinnerAndRunTaskAsync(
                async () =>
                {
                    #region Implementation
                    dialog.QueueDialog(IDialogService.DialogType.Warning,
                                IDialogService.DialogButtons.OK_Cancel,
                                manager.GetString("MODHEAD_WARNING"),
                                manager.GetString("QUESTION_DELETE_OFFLINE_DATA"),
                                new Func<Task>[] {
                                async () =>
                                {
                                    try
                                    {
                                        // Drops the whole scanned ticket, passing true to the
                                        // command, with image backup, image manager and
                                        // persistence services for the operation.
                                        DropOfflineTicket controller = new DropOfflineTicket(
                                            new DropOfflineTicketOperation(imagesBackupManager, imageManager, log, persistenceConnection, sessionService),
                                                session.ScannedOfflineTicket, true);
                                        CreateWorkflowController(controller).Process();

                                        // Runs only if dropping did not throw: the session is
                                        // switched back to online and the navigator is flagged
                                        // with SessionBroken. If dropping failed, the error is
                                        // only logged and the session stays offline.
                                        session.BabelIsOnline = true;
                                        navigator.SessionBroken = true;
                                        
                                        await Task.CompletedTask;
                                    }
                                    catch (Exception exception)
                                    {
                                        log.Error(this, "DeliveryEnterDeliveryNumberAction - DeleteOfflineData", exception);
                                    }
                                    await Task.CompletedTask;
                                },
                                async () =>
                                {
                                    // No more actions necessary
                                    await Task.CompletedTask;
                                }
                                }).GetAwaiter().GetResult();
                    await Task.CompletedTask;
                    #endregion
                });
        }

        /// <summary>
        /// Joins delivery numbers with ", " and a leading space so the text can be appended
        /// directly to a message. For example, numbers 100, 200 and 300 give " 100, 200, 300"; an
        /// empty list gives an empty string.
        /// </summary>
        private string FormatOpenDeliveryNumbers(List<Vallalor.Babel.BO.Delivery> deliveries)
        {
            string msg = string.Empty;
            foreach (Vallalor.Babel.BO.Delivery delivery in deliveries)
            {
                if (msg == string.Empty)
                {
                    msg = " " + delivery.Number;
                }
                else
                {
                    msg += ", " + delivery.Number;
                }

            }

            return msg;
        }

        /// <summary>
        /// The base handling runs first. An empty scan is then ignored. Otherwise the number is
        /// shown in the field and OkClicked starts without being awaited; its finally empties the
        /// field again.
        /// </summary>
        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);

            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }

            DeliveryNo = barcodeAsString;
            OkClicked(barcodeAsString);
        }

        public override void OnDisappearing()
        {
            // Scanning is stopped before the base class handles the screen going away.
            scannerService.StopScanning();
            base.OnDisappearing();
        }

        #region properties

        /// <summary>
        /// Most setters here raise PropertyChanged on every assignment, even when the value does
        /// not change; IsScanButtonVisible compares first, and DeliveryNo goes through SetProperty.
        /// </summary>
        public string SyncButtonText
        {
            get
            {
                return syncButtonText;
            }

            set
            {
                syncButtonText = value;
                OnPropertyChanged("SyncButtonText");
            }
        }

        public string HintDeleteButton
        {
            get
            {
                return hintDeleteButton;
            }

            set
            {
                hintDeleteButton = value;
                OnPropertyChanged("HintDeleteButton");
            }
        }

        public bool SyncButtonVisible
        {
            get
            {
                return syncButtonVisible;
            }

            set
            {
                syncButtonVisible = value;
                OnPropertyChanged("SyncButtonVisible");
            }
        }

        public string OkButtonText
        {
            get
            {
                return okButtonText;
            }

            set
            {
                okButtonText = value;
                OnPropertyChanged("OkButtonText");
            }
        }

        public bool IsScanButtonVisible
        {
            get
            {
                return isScanButtonVisible;
            }

            set
            {
                // The only property in this class that raises a change only when the value
                // actually differs.
                if (isScanButtonVisible != value)
                {
                    isScanButtonVisible = value;
                    OnPropertyChanged("IsScanButtonVisible");
                }
            }
        }

        public bool OkButtonEnabled
        {
            get
            {
                return okButtonEnabled;
            }

            set
            {
                okButtonEnabled = value;
                OnPropertyChanged("OkButtonEnabled");
            }
        }

        public bool NewDeliveryVisible
        {
            get { return newDeliveryVisible; }
            set
            {
                newDeliveryVisible = value;
                OnPropertyChanged("NewDeliveryVisible");
            }
        }

        public string NewDeliveryStockButtonText
        {
            get { return newDeliveryStockButtonText; }
            set
            {
                newDeliveryStockButtonText = value;
                OnPropertyChanged("NewDeliveryStockButtonText");
            }
        }

        public string NewDeliveryOnProductionOrderText
        {
            get { return newDeliveryOnProductionOrderText; }
            set
            {
                newDeliveryOnProductionOrderText = value;
                OnPropertyChanged("NewDeliveryOnProductionOrderText");
            }
        }

        public string NewDeliveryOnCostcenterButtonText
        {
            get { return newDeliveryOnCostcenterButtonText; }
            set
            {
                newDeliveryOnCostcenterButtonText = value;
                OnPropertyChanged("NewDeliveryOnCostcenterButtonText");
            }
        }

        public string NewDeliveryButtonText
        {
            get { return newDeliveryButtonText; }
            set
            {
                newDeliveryButtonText = value;
                OnPropertyChanged("NewDeliveryButtonText");
            }
        }

        public string DeliveryNoLabelText
        {
            get { return deliveryNoLabelText; }
            set
            {
                deliveryNoLabelText = value;
                OnPropertyChanged("DeliveryNoLabelText");
            }
        }

        public string DeliveryNo
        {
            get { return deliveryNo; }
            set { SetProperty(ref deliveryNo, value); }
        }

        public bool DeliverStockVisible
        {
            get { return deliverStockVisible; }
            set
            {
                deliverStockVisible = value;
                OnPropertyChanged("DeliverStockVisible");
            }
        }

        public bool DeliverOnProductionOrderVisible
        {
            get { return deliverOnProductionOrderVisible; }
            set
            {
                deliverOnProductionOrderVisible = value;
                OnPropertyChanged("DeliverOnProductionOrderVisible");
            }
        }

        public bool DeliverOnCostcenterVisible
        {
            get { return deliverOnCostcenterVisible; }
            set
            {
                deliverOnCostcenterVisible = value;
                OnPropertyChanged("DeliverOnCostcenterVisible");
            }
        }

        public bool DeleteOfflineDataCheckBoxVisible
        {
            get { return deleteOfflineDataCheckBoxVisible; }
            set
            {
                deleteOfflineDataCheckBoxVisible = value;
                OnPropertyChanged("DeleteOfflineDataCheckBoxVisible");
            }
        }

        public bool DeleteOfflineDataButtonVisible
        {
            get { return deleteOfflineDataButtonVisible; }
            set
            {
                deleteOfflineDataButtonVisible = value;
                OnPropertyChanged("DeleteOfflineDataButtonVisible");
            }
        }

        public string DeleteOfflineDataButtonText
        {
            get { return deleteOfflineDataButtonText; }
            set
            {
                deleteOfflineDataButtonText = value;
                OnPropertyChanged("DeleteOfflineDataButtonText");
            }
        }

        public string ScanButtonText
        {
            get
            {
                return scanButtonText;
            }

            set
            {
                scanButtonText = value;
                OnPropertyChanged("ScanButtonText");
            }
        }

        public int OpenDeliveriesCount
        {
            get
            {
                return openDeliveriesCount;
            }

            set
            {
                openDeliveriesCount = value;
                OnPropertyChanged("OpenDeliveriesCount");
            }
        }

        public bool OpenDeliveriesCountVisible
        {
            get
            {
                return openDeliveriesCountVisible;
            }

            set
            {
                openDeliveriesCountVisible = value;
                OnPropertyChanged("OpenDeliveriesCountVisible");
            }
        }

        #endregion
    }
}
