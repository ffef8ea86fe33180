/*
 * Scans containers against the delivery selected in the session, using the queued deliver handler
 * in the base class. Perform requires that delivery, takes the item type from it and sets the
 * titles. When the scan queue drains after processing items, the data is reloaded on the main
 * thread. A barcode with no known container either opens master-data maintenance or shows an
 * error, depending on a user parameter, the online state and the user's rights. The scanned
 * barcode field is cleared after every processed scan.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Prism.Events;

namespace PellaLix.Action
{
    public class DeliveryDeliverContainersAction : AQueuedDeliverHandlerAction
    {
        private string saveButtonText;
        private string continuousScanLabel;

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

        public string ContinuousScanLabel
        {
            get { return continuousScanLabel; }
            set
            {
                continuousScanLabel = value;
                OnPropertyChanged("ContinuousScanLabel");
            }
        }

        #endregion

        [Inject]
        public DeliveryDeliverContainersAction(DeliverHandlerDependencies dependencies, IUIDispatcherService uIDispatcherService, IKeyListener keyListener = null, IEventAggregator eventAggregator = null)
            : base(dependencies, ProductListTransaction.DeliveryDeliver, uIDispatcherService, keyListener, eventAggregator)
        {
            requiresTasksOnInitialization = true;
            // This handler is attached once, in the constructor, and stays attached for the life
            // of the action.
            QueueFullChanged += OnQueueFullChangedHandler;
        }

        private async void OnQueueFullChangedHandler(object sender, bool isFull)
        {
            // The processing indicator follows the queue's full state directly.
            IsQueueProcessing = isFull;
            // Data is reloaded only when the queue has drained and at least one item was
            // processed. An empty queue with nothing processed changes only the indicator.
            if (!isFull && LastProcessedCount > 0)
            {
                await uIDispatcher.BeginInvokeOnMainThreadAsync(async () =>
                {
                    InitData();
                    await Task.CompletedTask;
                });
            }
        }

        public override void Perform()
        {
            // The delivery has to be chosen before this screen opens, and a missing one aborts
            // Perform with an exception.
            delivery = session.SelectedDelivery;
            if (delivery == null)
            {
                throw new ArgumentNullException("session.SelectedDelivery is null");
            }

            // The delivery and its item type are set before base.Perform runs, so both are already
            // in place when it runs.
            DeliveryItemType = delivery.GetOutboundDeliveryItemType();

            base.Perform();

            if (session.Transaction.Transaction == Transactions.OnlineDelivery)
            {
                NavigationFormTitle = manager.GetString("ONLINEDELIVERY");
            }
            else
            {
                NavigationFormTitle = manager.GetString("OFFLINEDELIVERY");
            }

            SaveButtonText = manager.GetString("LABEL_BUTTON_COMPLETE");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
            ContinuousScanLabel = manager.GetString("CAMERA_SCANNER_CONTINUOUS");
        }

        protected override Task TasksOnInitialization()
        {
            InitData();
            return base.TasksOnInitialization();
        }

        protected override async Task ProcessOkClicked(string barcodeAsString)
        {
            try
            {
                await base.ProcessOkClicked(barcodeAsString);
            }
            catch (Vallalor.Babel.Workflow.Operation.Exceptions.NoContainerFoundException)
            {
                // Master-data maintenance is offered only when the parameter is active, the
                // session is online and the user may run that transaction. In every other case,
                // the error dialog below is shown.
                if (session.User.ParameterActive("ONLINEDELI_USE_MDM") && session.BabelIsOnline && session.User.Credentials.IsValidTransaction(Transactions.MasterdataMaintenance))
                {
                    // The mark records where navigation should return to once maintenance is done.
                    navigator.SetMark();
                    ScannedBarcode = string.Empty;
                    Navigate("mdmSelectContainerTypeView");
                    return;
                }
                // The unknown barcode is inserted into the localized message.
                await dialog.QueueDialog(IDialogService.DialogType.Error, null, string.Format(manager.GetString("OFFLINE_ERROR_NO_CONTAINER_FOR_BARCODE"), barcodeAsString));
            }
            catch (Vallalor.Babel.Workflow.Operation.Exceptions.LegacyMappingException)
            {
            }
            finally
            {
                // The field is cleared after every scan, successful or not. Exceptions other than
                // the two caught above still propagate once this has run.
                ScannedBarcode = string.Empty;
            }
        }
    }
}
