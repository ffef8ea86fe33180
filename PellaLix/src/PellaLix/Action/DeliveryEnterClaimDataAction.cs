/*
 * Drives the claim data screen: the user picks an order reason and, depending on session state,
 * types or scans a document number. The entry is either applied to the selected delivery when
 * online or turned into a new claim offline. Perform sets visibility from session.BabelIsOnline
 * and the selected delivery's IsBlankVoucher flag, and loads reasons through InitData when the
 * picker is shown. A scan fills DocumentNumber and, only with the picker hidden, submits at once
 * through EnterClicked, which lets one submission run at a time before calling OkClicked.
 * OkClicked normalizes the number, checks the reason, then updates the session delivery or runs
 * the CreateClaim workflow and maps its exceptions to dialogs.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PellaLix.Action.Abstract;
using Vallalor.Babel.Interface;

namespace PellaLix.Action
{
    public class DeliveryEnterClaimDataAction : AContainerAction
    {
        /// <summary>
        /// 0 when idle, 1 while EnterClicked runs; swapped with Interlocked so a scan arriving
        /// mid-run is dropped rather than queued.
        /// </summary>
        private int isEnterClickedRunning = 0;
        private string descriptionLabelText;
        private string documentNumber;
        private string documentNumberLabelText;
        private bool documentNumberLabelVisible;
        private bool documentNumberVisible;
        private string scanButtonText;
        private string okButtonText;
        private bool orderReasonsVisible;
        private OrderReason selectedOrderReason;
        protected override bool EnableScanning => true;
        /// <summary>
        /// Holds only the reasons for the current UI language, as filled by InitData.
        /// </summary>
        public ObservableCollection<OrderReason> OrderReasons { get; set; } = [];


        [Inject]
        public DeliveryEnterClaimDataAction(ActionConfig actionConfig, IHardwareType hardwareType) : base(hardwareType, actionConfig)
        {
        }

        public override void Perform()
        {
            NavigationFormTitle = manager.GetString("ONLINEDELIVERY");
            NavigationActionText = manager.GetString("DELIVERY_INFO");
            DocumentNumberLabelText = manager.GetString("BLANK_DELIVERY");
            DescriptionLabelText = manager.GetString("ORDER_REASON");
            OkButtonText = manager.GetString("OK");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");

            // Online and not a blank voucher hides the document number entry; offline, or a blank
            // voucher, shows it. The reason picker below is hidden only for an online blank
            // voucher, and only in that case is the reason list not reloaded.
            if (session.BabelIsOnline && !session.SelectedDelivery.IsBlankVoucher)
            {
                DocumentNumberLabelVisible = false;
                DocumentNumberVisible = false;
            }
            else
            {
                DocumentNumberLabelVisible = true;
                DocumentNumberVisible = true;
            }

            if (session.BabelIsOnline && session.SelectedDelivery.IsBlankVoucher)
            {
                OrderReasonsVisible = false;
            }
            else
            {
                OrderReasonsVisible = true;
                InitData();
            }
        }

        private void InitData()
        {
            // Cleared first so running Perform again does not add the same reasons twice.
            if (OrderReasons.Count > 0)
            {
                OrderReasons.Clear();
            }

            foreach (OrderReason orderReason in this.session.OrderReasons)
            {
                // A reason is kept only when its Spras equals, ignoring case, the code
                // languages.GetSapConnector returns for the current culture's two-letter language
                // name.
                if (orderReason.Spras.Equals(languages.GetSapConnector(this.cultureInfo.TwoLetterISOLanguageName), StringComparison.OrdinalIgnoreCase))
                {
                    OrderReasons.Add(orderReason);
                }
            }
            // Preselects the first match; with no match this becomes null, which OkClicked rejects
            // while the picker is visible.
            SelectedOrderReason = OrderReasons.FirstOrDefault();
        }

        private async void EnterClicked(string barcodeAsString)
        {
            // Exchange returns the previous value: 1 means another run is still awaiting
            // OkClicked, so this call returns without touching the flag.
            if (Interlocked.Exchange(ref isEnterClickedRunning, 1) == 1)
                return;

            string order_reason = string.Empty;
            if (SelectedOrderReason != null)
            {
                order_reason = this.SelectedOrderReason.Augru;
            }

            // Submits only when a barcode is present and, if the reason picker is shown, a reason
            // code too. Otherwise the scan is discarded.
            if ((order_reason != string.Empty || !OrderReasonsVisible) && !String.IsNullOrEmpty(barcodeAsString))
            {
                await this.OkClicked(barcodeAsString);
            }
            // Cleared whether or not anything was submitted, so a rejected scan does not stay in
            // the field.
            DocumentNumber = string.Empty;
            Interlocked.Exchange(ref isEnterClickedRunning, 0);
        }

        public async Task OkClicked(string barcodeAsString)
        {
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                // A non-empty barcode takes precedence over the typed DocumentNumber, and a null
                // value becomes empty.
                string documentNumberInput = string.IsNullOrEmpty(barcodeAsString) ? (DocumentNumber ?? string.Empty) : (barcodeAsString ?? string.Empty);
                string deliveryNumberInternal = documentNumberInput;
                // Upper-cased before conversion; an empty input skips conversion and stays empty.
                if (!string.IsNullOrEmpty(deliveryNumberInternal))
                    deliveryNumberInternal = StringUtil.ConvertDeliveryNumberToInternalFormat(deliveryNumberInternal.ToUpper());


                if (session.BabelIsOnline)
                {
                    if (OrderReasonsVisible)
                    {
                        // With the picker shown, a missing selection or empty reason code stops
                        // here with a dialog in both the online and offline branches.
                        if (SelectedOrderReason == null || string.IsNullOrEmpty(SelectedOrderReason.Augru))
                        {
                            await dialog.QueueDialog(IDialogService.DialogType.Information, null, manager.GetString("EMPTY_DELIVERY_REASON"));
                            return;
                        }
                    }

                    // A claim delivery receives only the reason code; any other delivery receives
                    // only the converted number, which is empty if nothing was entered or scanned.
                    if (session.SelectedDelivery.IsClaim)
                    {
                        session.SelectedDelivery.OrderReason = SelectedOrderReason?.Augru ?? string.Empty;
                    }
                    else
                    {
                        session.SelectedDelivery.Number = deliveryNumberInternal;
                    }

                    Navigate("deliveryMainView");
                }
                else
                {
                    if (OrderReasonsVisible)
                    {
                        if (SelectedOrderReason == null || string.IsNullOrEmpty(SelectedOrderReason.Augru))
                        {
                            await dialog.QueueDialog(IDialogService.DialogType.Information, null, manager.GetString("EMPTY_DELIVERY_REASON"));
                            return;
                        }
                    }

                    // 0 means success or an unexpected error that was already logged and shows no
                    // dialog. Codes 1 to 3 select the dialog shown after the try, once the
                    // exception handling has finished.
                    int errorcode = 0;
                    try
                    {
                        string orderReason = SelectedOrderReason?.Augru ?? string.Empty;
                        var createClaimOperation = new CreateClaimOperation(session, sessionService);

                        CreateClaim createClaim = new CreateClaim(createClaimOperation, deliveryNumberInternal, orderReason, "02");

                        // The view changes only if Process returns normally; any exception leaves
                        // the user here.
                        CreateWorkflowController(createClaim).Process();
                        Navigate("deliveryClaimedContainersView");
                    }
                    catch (EmptyDeliveryNumberException) { errorcode = 1; }
                    catch (EmptyDeliveryReasonException) { errorcode = 2; }
                    catch (DeliveryNumberAlreadyExistsException) { errorcode = 3; }
                    catch (Exception e)
                    {
                        log.Error(this, "DeliveryEnterClaimDataAction - OkClicked", e);
                    }

                    switch (errorcode)
                    {
                        case 1: await dialog.QueueDialog(IDialogService.DialogType.Information, null, manager.GetString("EMPTY_DELIVERY_NUMBER")); break;
                        case 2: await dialog.QueueDialog(IDialogService.DialogType.Information, null, manager.GetString("EMPTY_DELIVERY_REASON")); break;
                        case 3: await dialog.QueueDialog(IDialogService.DialogType.Information, null, manager.GetString("DELIVERY_ALREADY_EXISTS")); break;
                    }
                }
            });
        }

        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            // Base handling runs for every scan, including empty ones, which this method then
            // ignores.
            base.OnBarcodeScanned(barcodeAsString);
            if (String.IsNullOrEmpty(barcodeAsString))
                return;

            DocumentNumber = barcodeAsString;
            // With the picker shown, the scan only fills DocumentNumber and nothing is submitted
            // from here.
            if (!OrderReasonsVisible)
                EnterClicked(barcodeAsString);
        }

        public string DescriptionLabelText
        {
            get { return descriptionLabelText; }
            set { descriptionLabelText = value; OnPropertyChanged("DescriptionLabelText"); }
        }

        public string DocumentNumber
        {
            get { return documentNumber; }
            // Unlike the other properties here, which notify on every set, this one goes through
            // SetProperty.
            set { SetProperty(ref documentNumber, value); }
        }

        public string DocumentNumberLabelText
        {
            get { return documentNumberLabelText; }
            set { documentNumberLabelText = value; OnPropertyChanged("DocumentNumberLabelText"); }
        }

        public bool DocumentNumberLabelVisible
        {
            get { return documentNumberLabelVisible; }
            set { documentNumberLabelVisible = value; OnPropertyChanged("DocumentNumberLabelVisible"); }
        }

        public bool DocumentNumberVisible
        {
            get { return documentNumberVisible; }
            set { documentNumberVisible = value; OnPropertyChanged("DocumentNumberVisible"); }
        }

        public string ScanButtonText
        {
            get { return scanButtonText; }
            set { scanButtonText = value; OnPropertyChanged("ScanButtonText"); }
        }

        public string OkButtonText
        {
            get { return okButtonText; }
            set { okButtonText = value; OnPropertyChanged("OkButtonText"); }
        }

        public bool OrderReasonsVisible
        {
            get { return orderReasonsVisible; }
            set
            {
                orderReasonsVisible = value;
                OnPropertyChanged("OrderReasonsVisible");
            }
        }

        public OrderReason SelectedOrderReason
        {
            get
            {
                return selectedOrderReason;
            }
            set
            {
                selectedOrderReason = value;
                OnPropertyChanged("SelectedOrderReason");
            }
        }
    }
}
