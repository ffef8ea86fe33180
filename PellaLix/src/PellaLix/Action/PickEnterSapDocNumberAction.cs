/*
 * Takes a tour or delivery number, typed or scanned, and starts picking for it. The
 * EnterSapDocNumber workflow resolves the number. If session.ScannedDeliverable is set afterwards,
 * the deliverable is locked through Lock4Picking. Component and returns-PO deliveries then go to
 * the empty-container list, and everything else goes to the full-container list. Perform clears
 * DeliveryToProcess and TasksOnInitialization unlocks all session locks before each entry. The
 * isOkRunning flag allows one run at a time, and any exception is logged.
 */
using BabelGlobalInterface.Interface;

using System;
using System.Threading;
using System.Threading.Tasks;


using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;

using Vallalor.Babel.BO;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;

using static BabelGlobalInterface.Interface.IDialogService;

namespace PellaLix.Action
{
    public class PickEnterSapDocNumberAction : AAction
    {
        /// <summary>
        /// Re-entrancy flag, 0 or 1, swapped with Interlocked. A second call during a run returns
        /// at once.
        /// </summary>
        private int isOkRunning;

        private string tourDeliveryLabelText;
        private string okButtonText;
        private string cancelButtonText;
        private string number;
        private string scanButtonText;

        protected override bool EnableScanning => true;

        [Vallalor.Babel.Util.Inject]

        public PickEnterSapDocNumberAction(ActionConfig actionConfig)
             : base(actionConfig)
        { }

        public override void Perform()
        {
            requiresTasksOnInitialization = true;
            // Initialisation tasks run without the spinner in this view.
            showSpinnerOnPerformTasksInit = false;

            NavigationFormTitle = manager.GetString("PICKING");
            // Cleared each time the view is performed, so no earlier delivery carries over.
            session.DeliveryToProcess = null;
            NavigationActionText = manager.GetString("DELIVERY_LABEL_DELIVERYNUMBER") + "/" + manager.GetString("MODHEAD_ENTER_TOUR");
            TourDeliveryLabelText = manager.GetString("TOURNUMBER") + "/" + manager.GetString("DELIVERYNUMBER");
            OkButtonText = manager.GetString("OK");
            CancelButtonText = manager.GetString("CANCEL");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
        }

        protected override async Task TasksOnInitialization()
        {
            sessionService.UnlockAll();
            await Task.CompletedTask;
        }

        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);

            if (string.IsNullOrEmpty(barcodeAsString))
                return;

            // Shows the scanned value in the bound field. The finally block in OkClicked empties
            // it again.
            Number = barcodeAsString;
            OkClicked(barcodeAsString);
        }


        public async void OkClicked(string barcodeAsString)
        {
            if (Interlocked.Exchange(ref isOkRunning, 1) == 1)
                return;

            try
            {
                // This local shadows the field of the same name. It checks the passed value, not
                // the Number property.
                string number = barcodeAsString;

                // Empty input returns here, but the finally block still resets the flag and
                // Number.
                if (string.IsNullOrEmpty(number))
                    return;

                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    WorkflowController wc = new(new EnterSapDocNumber(new EnterSapDocNumberOperation(session, dialog, manager, sessionService), number));

                    wc.Process(false);

                    // A null deliverable after the workflow means no lock and no navigation, so
                    // the view stays open.
                    if (session.ScannedDeliverable is not null)
                    {
                        // The lock is taken before navigation, on the same deliverable the
                        // workflow stored.
                        wc = new(new Lock4Picking(new Lock4PickingOperation(sessionService), session.ScannedDeliverable));
                        wc.Process(false);

                        // Only a Delivery whose IsComponent or IsReturnsPO is true goes to the
                        // empty-container list. Every other deliverable goes to the full-container
                        // list.
                        if (session.ScannedDeliverable is Delivery && ((session.ScannedDeliverable as Delivery).IsComponent || (session.ScannedDeliverable as Delivery).IsReturnsPO))
                        {
                            Navigate("pickEmptyContainerListView");
                            return;
                        }

                        Navigate("pickFullContainerListView");
                    }

                    await Task.CompletedTask;
                });

            }
            catch (Exception ex)
            {

                // Exceptions from the workflows or navigation are only logged, with no dialog
                // shown here.
                log.Error(this, nameof(OkClicked), ex);
            }
            finally
            {
                // Runs on every path, including the early return for empty input.
                Number = string.Empty;
                Interlocked.Exchange(ref isOkRunning, 0);
            }
        }

        public string TourDeliveryLabelText
        {
            get => tourDeliveryLabelText;
            set
            { tourDeliveryLabelText = value; OnPropertyChanged("TourDeliveryLabelText"); }
        }

        public string OkButtonText
        {
            get => okButtonText;
            set
            { okButtonText = value; OnPropertyChanged("OkButtonText"); }
        }

        public string CancelButtonText
        {
            get => cancelButtonText;
            set
            {
                cancelButtonText = value; OnPropertyChanged("CancelButtonText");
            }
        }

        public string Number
        {
            get => number;
            set => SetProperty(ref number, value);
        }
        public string ScanButtonText
        {
            get => scanButtonText; set
            {
                scanButtonText = value; OnPropertyChanged("ScanButtonText");
            }
        }
    }
}
