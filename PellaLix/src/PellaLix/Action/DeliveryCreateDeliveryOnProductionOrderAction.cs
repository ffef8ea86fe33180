/*
 * Turns a production order number, typed or scanned, plus an optional header text into a new
 * delivery. Perform fills the localized labels and clears both inputs. A scan copies the barcode
 * into the order field and calls OkClicked directly. OkClicked lets one run through at a time,
 * converts the number to the internal format, and passes a CreateDelivery command to a workflow
 * controller behind a spinner. It moves to the delivery main view only when processing does not
 * throw, and clears the order field afterwards whether the run succeeded or failed.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using Vallalor.Babel.BO;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using System.Threading;

namespace PellaLix.Action
{
    public class DeliveryCreateDeliveryOnProductionOrderAction : AContainerAction
    {
        /// <summary>
        /// Re-entry guard for OkClicked: 0 when idle, 1 while a run is in progress. It is an int so
        /// that Interlocked.Exchange can swap it atomically.
        /// </summary>
        private int isOkRunning;

        #region Fields

        private string okButtonText;
        private string scanButtonText;
        private string productionOrderLabelText;
        private string headerTextLabelText;

        private string productionOrderText;
        /// <summary>
        /// OnBarcodeScanned ignores any scan equal to this value.
        /// </summary>
        protected string previousProductionOrderText;

        private string headerText;

        #endregion Fields

        protected override bool EnableScanning => true;

        [Inject]
        public DeliveryCreateDeliveryOnProductionOrderAction(ActionConfig actionConfig, IHardwareType hardwareType) : base(hardwareType, actionConfig)
        {
        }

        public override void Perform()
        {
            NavigationFormTitle = manager.GetString("ONLINEDELIVERY");
            NavigationActionText = manager.GetString("DELIVERY_INFO");

            OkButtonText = manager.GetString("OK");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
            ProductionOrderLabelText = manager.GetString("PRODUCTION_ORDER");
            HeaderTextLabelText = manager.GetString("MATERIAL_DOCUMENT_HEADER_TEXT");

            // Both inputs start empty each time Perform runs.
            ProductionOrderText = string.Empty;
            HeaderText = string.Empty;
        }

        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            // The base handler runs for every scan, including the ones filtered out below.
            base.OnBarcodeScanned(barcodeAsString);

            if (string.IsNullOrEmpty(barcodeAsString) || previousProductionOrderText == barcodeAsString)
                return;

            // The scan replaces any typed number and is submitted at once, without a separate OK
            // press.
            ProductionOrderText = barcodeAsString;
            OkClicked();
        }

        #region Commands

        public async void OkClicked()
        {
            // Exchange returns the old value, so a 1 means another run holds the guard, for
            // example a scan arriving while a manual OK is still processing. That call returns
            // before the try block, so it neither clears the field nor releases the guard.
            if (Interlocked.Exchange(ref isOkRunning, 1) == 1)
                return;
            try
            {
                // An empty number still passes through the finally block, which releases the
                // guard.
                if (string.IsNullOrEmpty(ProductionOrderText))
                    return;
                // The header is read once, before the spinner starts, and null is passed on as an
                // empty string.
                string currentHeaderText = HeaderText ?? string.Empty;
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    // ProductionOrderText still holds the entered value here, because it is only
                    // cleared in the finally block after the spinner task has been awaited.
                    var productionOrder = new ProductionOrder(StringUtil.ConvertProductionOrderNumberToInternalFormat(ProductionOrderText));
                    try
                    {
                        var deliveryCommand = new CreateDelivery(new CreateDeliveryOperation(session, dialog, manager, languages, sessionService), productionOrder, currentHeaderText);
                        CreateWorkflowController(deliveryCommand).Process();
                        Navigate("deliveryMainView");
                    }
                    catch (Exception ex)
                    {
                        // Failures are logged and swallowed. The user stays on this screen, and
                        // the finally block still clears the order field.
                        log.Error(this, "DeliveryCreateDeliveryOnCostcenterAction - OkClicked", ex);
                        await Task.CompletedTask;
                    }
                });
            }
            finally
            {
                ProductionOrderText = string.Empty;
                Interlocked.Exchange(ref isOkRunning, 0);
            }
        }

        #endregion

        #region Text properties

        public string OkButtonText
        {
            get { return okButtonText; }
            set
            {
                okButtonText = value;
                OnPropertyChanged("OkButtonText");
            }
        }

        public string ScanButtonText
        {
            get { return scanButtonText; }
            set
            {
                scanButtonText = value;
                OnPropertyChanged("ScanButtonText");
            }
        }

        public string ProductionOrderLabelText
        {
            get { return productionOrderLabelText; }
            set
            {
                productionOrderLabelText = value;
                OnPropertyChanged("ProductionOrderLabelText");
            }
        }

        public string HeaderTextLabelText
        {
            get { return headerTextLabelText; }
            set
            {
                headerTextLabelText = value;
                OnPropertyChanged("HeaderTextLabelText");
            }
        }

        #endregion

        #region UI Properties

        public string ProductionOrderText
        {
            get { return productionOrderText; }
            set
            {
                SetProperty(ref productionOrderText, value);
            }
        }

        public string HeaderText
        {
            get { return headerText; }
            set
            {
                headerText = value;
                OnPropertyChanged("HeaderText");
            }
        }

        #endregion
    }
}
