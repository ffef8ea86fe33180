/*
 * Prints container tags for a delivery number that is typed in or scanned, and reports the outcome
 * in a dialog. A scan fills DeliveryNumber and calls OkClicked directly. OkClicked lets only one
 * request run at a time, runs the PrintContainerTag workflow through HandlePrintTagRequest under a
 * spinner, turns any exception into the result data, shows the dialog and clears the entered
 * number. ShowResultDialog chooses the message from the result in a fixed order: exception, then
 * message, then the printed barcodes.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using BabelGlobalInterface.Interface;
using System;
using System.Threading;
using System.Threading.Tasks;
using IWorkflowController = Vallalor.Babel.Workflow.IWorkflowController;

namespace PellaLix.Action
{

    public class PrintContainerTagAction : AContainerAction
    {
        #region constructor

        /// <summary>
        /// 0 while idle, 1 while an OkClicked run is active; changed only through Interlocked so a
        /// tap and a scan cannot both claim it.
        /// </summary>
        int isOkRunning = 0;

        /// <summary>
        /// Turned on so that barcode scans reach OnBarcodeScanned.
        /// </summary>
        protected override bool EnableScanning
        {
            get
            {
                return true;
            }
        }

        [Inject]
        public PrintContainerTagAction(ActionConfig actionConfig, IHardwareType hardwareType) : base(hardwareType, actionConfig)
        {

        }
        #endregion

        #region initialization

        public override void Perform()
        {
            NavigationFormTitle = manager.GetString("PRINT_CONTAINER_TAG");
            NavigationActionText = manager.GetString("PRINT_CONTAINER_TAG");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
            DeliveryNoLabelText = manager.GetString("DELIVERYNUMBER");
            OkButtonText = manager.GetString("OK");
        }
        #endregion

        #region properties

        private string deliveryNoLabelText;
        public string DeliveryNoLabelText
        {
            get => deliveryNoLabelText;
            set
            {
                deliveryNoLabelText = value;
                OnPropertyChanged(nameof(DeliveryNoLabelText));
            }
        }

        private string deliveryNumber;
        public string DeliveryNumber
        {
            get => deliveryNumber;
            set
            {
                SetProperty(ref deliveryNumber, value);
            }
        }

        private string scanButtonText;
        public string ScanButtonText
        {
            get => scanButtonText;
            set
            {
                scanButtonText = value;
                OnPropertyChanged(nameof(ScanButtonText));
            }

        }

        private string okButtonText;
        public string OkButtonText
        {
            get => okButtonText;
            set
            {
                okButtonText = value;
                OnPropertyChanged(nameof(OkButtonText));
            }

        }
        #endregion

        #region action methods

        public async void OkClicked(string barcodeAsString)
        {
            // Exchange stores 1 and returns the previous value; a tap or scan arriving while a
            // request runs sees 1 and returns without printing.
            if(Interlocked.Exchange(ref isOkRunning, 1) == 1)
                return;
            
            if (string.IsNullOrEmpty(barcodeAsString))
            {
                log.Debug(this, "Delivery Number is empty or null in in PrintContainerTagAction.OkClicked");
                // This early return must release the flag, or every later call would be ignored.
                Interlocked.Exchange(ref isOkRunning, 0);
                return;
            }

            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                string deliveryNo = barcodeAsString;
              

                // Created up front so the catch block has an object to attach the exception to
                // when the request throws.
                PrintContainerTagData printContainerTagData = new PrintContainerTagData();
                try
                {
                    printContainerTagData = HandlePrintTagRequest(deliveryNo);
                }
                catch (Exception ex)
                {
                    log.Debug(this, $"Error processing - delivery number: {deliveryNo}: {ex}");
                    printContainerTagData.Exception = ex;
                }
                finally
                {
                    // Runs whether or not the request threw, so the user always gets a dialog for
                    // an error or a reported result.
                    ShowResultDialog(printContainerTagData);
                    // Reset delivery number so that the user can enter a new one
                    DeliveryNumber = string.Empty;
                }
                await Task.CompletedTask;
            },
            timeoutMilliseconds: 360000);
            // Released only after the spinner task, including the result dialog, has been awaited,
            // so the next print starts after the previous one is reported.
            Interlocked.Exchange(ref isOkRunning, 0);
        }

        private void ShowResultDialog(PrintContainerTagData printContainerTagData)
        {
            // The checks run in a fixed order and the first match returns, so an exception hides
            // any message or barcodes in the same result.
            if (printContainerTagData?.Exception != null)
            {
                dialog.QueueDialog(IDialogService.DialogType.Error, null, printContainerTagData.Exception.Message).GetAwaiter().GetResult();
                return;
            }
            if (printContainerTagData?.Message != null)
            {
                dialog.QueueDialog(IDialogService.DialogType.Error, null, printContainerTagData.Message).GetAwaiter().GetResult();
                return;
            }
            // Lists each printed barcode on its own line after the success text; barcodes A and B
            // give the success text, then " \nA \nB".
            if (printContainerTagData?.Barcodes?.Count > 0)
            {
                string msg = manager.GetString("PRINT_TAG_SUCCESSFUL");
                string[] arr = printContainerTagData.Barcodes.ToArray();
                string msg2 = string.Join(" \n", arr);
                dialog.QueueDialog(IDialogService.DialogType.Error, null, msg + " \n" + msg2).GetAwaiter().GetResult();
                return;
            }
            // An empty barcode list with no message or exception still reports success; a null
            // Barcodes list with neither shows no dialog.
            if (printContainerTagData?.Barcodes?.Count == 0) 
            {
                if (printContainerTagData?.Message == null && printContainerTagData?.Exception == null)
                {
                    string msg = manager.GetString("PRINT_TAG_SUCCESSFUL");
                    dialog.QueueDialog(IDialogService.DialogType.Error, null, msg).GetAwaiter().GetResult(); ;
                    return;
                }
            }
        }

        /// <summary>
        /// Virtual so the request can be replaced; returns the data the operation filled while
        /// Process ran. The local named manager hides the inherited manager field inside this
        /// method.
        /// </summary>
        protected virtual PrintContainerTagData HandlePrintTagRequest(string deliveryNo)
        {
            PrintContainerTagOperation operation = new PrintContainerTagOperation(this.session, sessionService);
            PrintContainerTag command = new PrintContainerTag(operation, deliveryNo);
            IWorkflowController manager = new WorkflowController(command);
            manager.Process();

            return operation.PrintContainerTagData;
        }

        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            // The base handler runs first; an empty scan then stops before anything is printed.
            base.OnBarcodeScanned(barcodeAsString);
            if (string.IsNullOrEmpty(barcodeAsString))
                return;

            // Shows the scanned number and prints right away; OkClicked clears DeliveryNumber
            // again once the result dialog is shown.
            this.DeliveryNumber = barcodeAsString;
            this.OkClicked(barcodeAsString);
        }
        #endregion
    }
}
