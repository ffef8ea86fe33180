/*
 * Backs the view for creating a delivery against a cost center, entered or scanned together with
 * an optional header text. OkClicked looks the cost center up through sessionService, runs the
 * CreateDelivery workflow for it and navigates to the delivery main view. A scan fills the cost
 * center field and submits at once. An Interlocked flag lets only one OkClicked run at a time, and
 * both input fields are cleared after each run whether it succeeded or not.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalUtil.Util;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using System;
using System.Diagnostics.Contracts;
using System.Threading;
using System.Threading.Tasks;

namespace PellaLix.Action
{
    public class DeliveryCreateDeliveryOnCostcenterAction : AContainerAction
    {
        protected override bool EnableScanning
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Holds 0 when idle and 1 while OkClicked runs; it is only changed through
        /// Interlocked.Exchange.
        /// </summary>
        int isOkRunning = 0;
        private string costcenterText;
        public string CostcenterText
        {
            get { return costcenterText; }
            set
            {
                SetProperty(ref costcenterText, value);
            }
        }
        private string okButtonText;
        public string OkButtonText
        {
            get { return okButtonText; }
            set
            {
                okButtonText = value;
                OnPropertyChanged("OkButtonText");
            }
        }

        private string costcenterLabelText;
        public string CostcenterLabelText { get => costcenterLabelText;set
            {
                costcenterLabelText = value;
                OnPropertyChanged("CostcenterLabelText");
            }
        }
        private string headerTextLabelText;
        public string HeaderTextLabelText { get => headerTextLabelText;set
            {
                headerTextLabelText = value;
                OnPropertyChanged("HeaderTextLabelText");
            }
        }
        private string headerText;
        public string HeaderText { get => headerText;set
            {
                headerText = value;
                OnPropertyChanged("HeaderText");
            }
        }

        private string scanButtonText;
        public string ScanButtonText
        {
            get { return scanButtonText; }
            set
            {
                scanButtonText = value;
                OnPropertyChanged("ScanButtonText");
            }
        }

        [Inject]
        public DeliveryCreateDeliveryOnCostcenterAction(ActionConfig actionConfig, IHardwareType hardwareType) : base(hardwareType, actionConfig)
        {

        }

        /// <summary>
        /// Sets the title and labels and clears both inputs each time the action is performed.
        /// </summary>
        public override void Perform()
        {
            NavigationFormTitle = manager.GetString("ONLINEDELIVERY");
            NavigationActionText = manager.GetString("DELIVERY_INFO");
            OkButtonText = manager.GetString("OK");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
            CostcenterLabelText = manager.GetString("COSTCENTER");
            HeaderTextLabelText = manager.GetString("MATERIAL_DOCUMENT_HEADER_TEXT");
            CostcenterText = string.Empty;
            HeaderText = string.Empty;
        }
        /// <summary>
        /// A scan replaces the cost center text and submits at once with the scanned value; null or
        /// empty scans are ignored after the base handling.
        /// </summary>
        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);
            if (string.IsNullOrEmpty(barcodeAsString)) { return; }
            CostcenterText = barcodeAsString;
            OkClicked(barcodeAsString);
        }
        public async void OkClicked(string barcodeAsString)
        {
            // Exchange sets the flag to 1 and returns the old value. For example, a second scan
            // arriving while the first call waits on the spinner sees 1 and returns before the
            // try, so its own finally never runs.
            if (Interlocked.Exchange(ref isOkRunning, 1) == 1)
            {
                return;
            }
            try
            {
                // An empty code still passes through finally, which clears the fields and releases
                // the flag.
                if (string.IsNullOrEmpty(barcodeAsString)) { return; }
                // Header text is captured before the spinner, with null turned into empty, so the
                // value sent is the one present at this point.
                string currentHeaderText = HeaderText ?? string.Empty;
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    Costcenter costcenter = null;
                    try
                    {
                        // An InvalidCostcenterException leaves costcenter null, so no delivery is
                        // created and this code shows no dialog.
                        costcenter = sessionService.GetCostcenter(barcodeAsString, true);
                    }
                    catch (InvalidCostcenterException icEx) { }
                    if (costcenter != null)
                    {
                        try
                        {
                            ICommand create = new CreateDelivery(new CreateDeliveryOperation(session, dialog, manager, languages, sessionService),
                                costcenter, currentHeaderText
                            );
                            CreateWorkflowController(create).Process();
                            Navigate("deliveryMainView");
                        }
                        catch (Exception ex)
                        {
                            // Failures of the workflow or of navigation are logged and end the
                            // run; finally still resets the view.
                            log.Error(this, "DeliveryCreateDeliveryOnCostcenterAction - OkClicked", ex);
                            return;
                        }
                    }
                    await Task.CompletedTask;
                });
            }
            finally
            {
                CostcenterText = string.Empty;
                HeaderText = string.Empty;
                Interlocked.Exchange(ref isOkRunning, 0);
            }
        }
    }
}
