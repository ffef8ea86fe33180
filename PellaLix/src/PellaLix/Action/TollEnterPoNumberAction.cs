/*
 * Lets the user scan or type a purchase order number with a booking date and a reference document
 * number, then loads that order. OkClicked converts the date, fetches the order through
 * sessionService, attaches RefDocNumber, stores the order as session.ScannedDeliverable and
 * navigates to the order details view. A scan sets Number and calls OkClicked directly. An
 * interlocked flag drops any OK that arrives while one is still running. Typed dates are
 * normalised through FinishInputAsync and UserInputDateToDate.
 */
using System.Threading.Tasks;
using PellaLix.Action.Abstract;
using PellaLix.Data;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Util;

namespace PellaLix.Action
{
    public class TollEnterPoNumberAction : AAction
    {
        private string poNumberLabelText;

        private string scanButtonText;

        private string dateLabelText;

        private string refDocLabelText;

        private string okButtonText;

        private string searchButtonText;

        protected override bool EnableScanning => true;

        [Inject]
        public TollEnterPoNumberAction(ActionConfig actionConfig) : base(actionConfig)
        {
        }

        public override void Perform()
        {
            this.NavigationFormTitle = manager.GetString("TOLL_MANUFACTURING");
            this.NavigationActionText = manager.GetString("SELECT_PURCHASE_ORDER");
            this.ScanButtonText = manager.GetString("SCAN_CONTAINER");
            this.PoNumberLabelText = manager.GetString("PURCHASE_ORDER");
            this.DateLabelText = manager.GetString("MODHEAD_BOOKINGDATE");
            this.RefDocLabelText = manager.GetString("LABEL_REF_DOC_NO");
            this.OkButtonText = manager.GetString("OK");
            this.SearchButtonText = manager.GetString("BUTTON_SEARCH_PRODUCT");
            // Defaults: today's date and an empty number.
            this.Date = StringUtil.ConvertDate(DateTime.Now);
            this.Number = string.Empty;
        }

        /// <summary>
        /// Empty scans are ignored after the base handling. A non-empty scan is shown in Number and
        /// submitted at once, without waiting for an OK press.
        /// </summary>
        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);
            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }
            Number = barcodeAsString;
            OkClicked(barcodeAsString);
        }

        private string date = string.Empty;
        private string number = string.Empty;
        private string refDocNumber = string.Empty;
        /// <summary>
        /// 0 means idle and 1 means an OK is running. It is an int so that Interlocked.Exchange can
        /// switch it atomically.
        /// </summary>
        private int isOkRunning = 0;

        /// <summary>
        /// async void, so OnBarcodeScanned does not wait for it. Number is cleared and the flag is
        /// reset only after the spinner task ends.
        /// </summary>
        public async void OkClicked(string barcodeAsString)
        {
            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }

            // Exchange returns the previous value, so only the caller that changes 0 to 1
            // continues. Example: two quick scans — the first sets 1, and the second sees 1 and is
            // dropped.
            if (Interlocked.Exchange(ref isOkRunning, 1) == 1)
            {
                return;
            }

            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                string bookingDate = string.Empty;
                try
                {
                    // The booking date comes from the date field. A bad format shows an error and
                    // ends only the inner task; the flag reset below still runs.
                    bookingDate = StringUtil.ConvertDate(date);
                }
                catch (WrongDateFormatException wdfe)
                {
                    // The dialog is waited on synchronously inside the spinner task.
                    dialog.QueueDialog(IDialogService.DialogType.Error, message: manager.GetString("INVAL_BOOKING_DATE") + ": " + wdfe.Date).GetAwaiter().GetResult();
                    return;
                }

                try
                {
                    var purchaseOrder = sessionService.GetPurchaseOrder(barcodeAsString, bookingDate);
                    if (purchaseOrder == null)
                    {
                        return;
                    }
                    purchaseOrder.RefDocNo = RefDocNumber;
                    session.ScannedDeliverable = purchaseOrder;
                    Navigate("tollDisplayPoDetailsView");
                }
                catch (Exception e)
                {
                    // Lookup failures are only logged; the user stays on this screen with the
                    // number cleared.
                    log.Error(this, "TollEnterPoNumberAction - OkClicked", e, nameof(OkClicked));
                }
                await Task.CompletedTask;
            });
            Number = string.Empty;
            Interlocked.Exchange(ref isOkRunning, 0);
        }

        /// <summary>
        /// Normalises the typed date. Any exception is swallowed, leaving the text as entered.
        /// </summary>
        Task UserInputDateToDate(string text)
        {
            try
            {
                var str = StringUtil.ConvertDate(text);
                Date = str;
            }
            catch (Exception)
            {
            }
            return Task.CompletedTask;
        }

        public string PoNumberLabelText
        {
            get
            {
                return poNumberLabelText;
            }
            set
            {
                poNumberLabelText = value;
                OnPropertyChanged("PoNumberLabelText");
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

        public string DateLabelText
        {
            get
            {
                return dateLabelText;
            }
            set
            {
                dateLabelText = value;
                OnPropertyChanged("DateLabelText");
            }
        }

        public string RefDocLabelText
        {
            get
            {
                return refDocLabelText;
            }
            set
            {
                refDocLabelText = value;
                OnPropertyChanged("RefDocLabelText");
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

        public string SearchButtonText
        {
            get
            {
                return searchButtonText;
            }
            set
            {
                searchButtonText = value;
                OnPropertyChanged("SearchButtonText");
            }
        }

        public string Date
        {
            get { return date; }
            set
            {
                // The equality check stops the cycle with UserInputDateToDate once the normalised
                // text equals the stored text.
                if (value == date)
                    return;
                date = value;
                OnPropertyChanged("Date");
                this.FinishInputAsync(value, this.UserInputDateToDate, 3);
            }
        }

        public string Number
        {
            get { return number; }
            set { this.SetProperty(ref this.number, value); }
        }

        public string RefDocNumber
        {
            get
            {
                return refDocNumber;
            }
            set
            {
                refDocNumber = value;
                OnPropertyChanged("RefDocNumber");
            }
        }
    }
}
