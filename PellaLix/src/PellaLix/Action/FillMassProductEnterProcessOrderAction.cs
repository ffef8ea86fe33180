/*
 * Collects a process order number and a filling station number for mass product filling, typed or
 * scanned, and on confirmation starts a new fill batch in the session. Perform loads the captions
 * and clears both inputs. OnBarcodeScanned puts each scan into the focused field and calls
 * OkClicked, as the OK button does. OkClicked runs the station read and order lookup as workflow
 * commands under a spinner, rejects an over-delivered order, picks the matching plant storage
 * location and opens the details view.
 */
using System;
using System.Threading.Tasks;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace PellaLix.Action
{
    public class FillMassProductEnterProcessOrderAction : AAction
    {
        /// <summary>
        /// Re-entry guard for OkClicked: 0 when idle, 1 while a run is in progress.
        /// Interlocked.Exchange sets it and returns the old value in one step, so a call arriving
        /// during a run sees 1 and leaves at once.
        /// </summary>
        private int isOkRunning;

        protected override bool EnableScanning
        {
            get
            {
                return true;
            }
        }

        [Inject]
        public FillMassProductEnterProcessOrderAction(ActionConfig actionConfig)
          : base(actionConfig)
        {
        }


        /// <summary>
        /// Captions come from the resource manager and both inputs start empty, so OkClicked does
        /// nothing until both fields are filled again.
        /// </summary>
        public override void Perform()
        {
            this.NavigationFormTitle = manager.GetString("MASS_PRODUCT_FILLING");
            this.NavigationActionText = manager.GetString("MODHEAD_ENTER_PROCESSORDER");
            this.ProcessOrderLabelText = manager.GetString("LABEL_PROCESSORDER");
            this.FillingStationLabelText = manager.GetString("STATIONNR");
            this.OkButtonText = manager.GetString("OK");
            this.ScanButtonText = manager.GetString("SCAN_CONTAINER");
            this.ProcessOrder = string.Empty;
            this.FillingStation = string.Empty;
        }

        /// <summary>
        /// The barcode argument is not read; the values come from the bound ProcessOrder and
        /// FillingStation properties. Being async void, it cannot be awaited by callers, so only
        /// the flag prevents overlapping runs.
        /// </summary>
        public async void OkClicked(string barcodeAsString)
        {
            if (System.Threading.Interlocked.Exchange(ref this.isOkRunning, 1) == 1)
            {
                return;
            }

            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                // Both fields are required; with either still empty the spinner closes with no
                // effect, the usual outcome when the first of the two values is scanned.
                if (this.ProcessOrder.Equals(string.Empty) || this.FillingStation.Equals(string.Empty))
                {
                    return;
                }

                try
                {
                    Vallalor.Babel.BO.ProcessOrder processOrder = null;

                    // A fresh FillBatch replaces any earlier one in the session before the
                    // commands run.
                    this.session.FillBatch = new Vallalor.Babel.Process.FillBatch(this.session, this.sessionService);
                    ReadFillingStation readFillingStationCommand = new ReadFillingStation(new ReadFillingStationOperation(this.manager, this.dialog, this.session, this.sessionService), FillingStation, this.session.User);

                    try
                    {
                        // An aborted station read ends the attempt quietly, leaving the user on
                        // this view with the inputs kept.
                        CreateWorkflowController(readFillingStationCommand).Process(false);
                    }
                    catch (ActionAbortedException)
                    {
                        return;
                    }

                    this.session.FillBatch.BookingDate = StringUtil.ConvertDate(DateTime.Now);

                    Vallalor.Babel.Workflow.Command.FindProcessOrder findProcessOrder = new Vallalor.Babel.Workflow.Command.FindProcessOrder(new FindProcessOrderOperation(this.manager, this.session, this.dialog, this.sessionService), ProcessOrder);
                    // An ActionAbortedException from this lookup is not caught separately; it
                    // reaches the outer catch and is only logged.
                    this.CreateWorkflowController(findProcessOrder).Process(false);

                    // The null-conditional yields null when the batch has no filling; then nothing
                    // below runs and the view stays open.
                    processOrder = this.session.FillBatch.GetFilling()?.ProcessOrder;

                    if (processOrder != null)
                    {
                        // When CheckOverDelivery returns false for the order's own OrderQuantity,
                        // the error names the order number and the allowed booking quantity with
                        // zero decimals cut, and the user stays here.
                        if (!processOrder.CheckOverDelivery(processOrder.OrderQuantity))
                        {
                            string message = string.Format(base.manager.GetString("DIALOG_PROCESS_ORDER_OVERDELIVERY"), (object)processOrder.ProcessOrderNumber, (object)Vallalor.Babel.Util.StringUtil.QuantityCutZeroDecimals(processOrder.AllowedBookingQuantity));
                            base.dialog.QueueDialog(IDialogService.DialogType.Error, (string)null, message, (string[])null, (Func<Task>[])null, false).GetAwaiter().GetResult();
                            return;
                        }

                        // Takes the first plant storage location whose Number equals the order's;
                        // with no match the batch keeps the StorageLocation it was created with.
                        foreach (Vallalor.Babel.BO.StorageLocation storageLocation in this.session.Plant.StorageLocations)
                        {
                            if (storageLocation.Number.Equals(processOrder.StorageLocation))
                            {
                                this.session.FillBatch.StorageLocation = storageLocation;
                                break;
                            }
                        }

                        this.Navigate("fillMassProductDetailsView");
                        return;
                    }
                }
                catch (Exception ex)
                {
                    log.Error((object)this, "FillMassProductEnterProcessOrderView - OkClicked", ex, nameof(OkClicked), 104);
                }

                await Task.CompletedTask;
            }, (string)null, 360000, true);

            // Cleared only after the spinner task finishes, so scans during the whole run are
            // ignored.
            System.Threading.Interlocked.Exchange(ref this.isOkRunning, 0);
        }

        /// <summary>
        /// A scan goes to FillingStation only when that field had focus; anything else, including
        /// no recorded focus, fills ProcessOrder. Each scan then tries OK, so scanning the second
        /// value completes the step without the button.
        /// </summary>
        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);

            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }

            switch (LastFocusedId)
            {
                case "FillingStation":
                    FillingStation = barcodeAsString;
                    break;
                case "ProcessOrder":
                    ProcessOrder = barcodeAsString;
                    break;
                default:
                    ProcessOrder = barcodeAsString;
                    break;
            }

            this.OkClicked(barcodeAsString);
        }

        private string fillingStation;
        public string FillingStation
        {
            get => fillingStation;
            set => SetProperty(ref fillingStation, value);
        }

        private string processOrder;
        /// <summary>
        /// Unlike FillingStation, which uses SetProperty, this setter raises PropertyChanged on
        /// every assignment, even of an unchanged value.
        /// </summary>
        public string ProcessOrder
        {
            get => processOrder;
            set
            {
                processOrder = value;
                OnPropertyChanged();
            }
        }

        private string processOrderLabelText;
        public string ProcessOrderLabelText
        {
            get => processOrderLabelText;
            set
            {
                processOrderLabelText = value;
                OnPropertyChanged();
            }
        }

        private string fillingStationLabelText;
        public string FillingStationLabelText
        {
            get => fillingStationLabelText;
            set
            {
                fillingStationLabelText = value;
                OnPropertyChanged();
            }
        }

        private string okButtonText;
        public string OkButtonText
        {
            get => okButtonText;
            set
            {
                okButtonText = value;
                OnPropertyChanged();
            }
        }

        private string scanButtonText;
        public string ScanButtonText
        {
            get => scanButtonText;
            set
            {
                scanButtonText = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each focus setter acts only on a real change: it copies the old value into the matching
        /// Was field, stores the new one and notifies both. For example, going from true to false
        /// leaves WasProcessOrderFocuses true.
        /// </summary>
        private bool isProcessOrderFocuses;
        public bool IsProcessOrderFocuses
        {
            get
            {
                return isProcessOrderFocuses;
            }
            set
            {
                if (isProcessOrderFocuses != value)
                {
                    wasProcessOrderFocuses = isProcessOrderFocuses;
                    isProcessOrderFocuses = value;
                    OnPropertyChanged();
                    OnPropertyChanged("WasProcessOrderFocuses");
                }
            }
        }

        private bool wasProcessOrderFocuses;
        public bool WasProcessOrderFocuses
        {
            get
            {
                return wasProcessOrderFocuses;
            }
        }

        private bool isFillingStationFocuses;
        public bool IsFillingStationFocuses
        {
            get
            {
                return isFillingStationFocuses;
            }
            set
            {
                if (isFillingStationFocuses != value)
                {
                    wasFillingStationFocuses = isFillingStationFocuses;
                    isFillingStationFocuses = value;
                    OnPropertyChanged();
                    OnPropertyChanged("WasFillingStationFocuses");
                }
            }
        }

        private bool wasFillingStationFocuses;
        public bool WasFillingStationFocuses
        {
            get
            {
                return wasFillingStationFocuses;
            }
        }

        /// <summary>
        /// Not assigned in this class; OnBarcodeScanned compares it with the ids FillingStation and
        /// ProcessOrder.
        /// </summary>
        public string LastFocusedId { get; set; }

        private bool isProductFocused;
        public bool IsProductFocused
        {
            get
            {
                return isProductFocused;
            }
            set
            {
                if (isProductFocused != value)
                {
                    wasProductFocused = isProductFocused;
                    isProductFocused = value;
                    OnPropertyChanged();
                    OnPropertyChanged("WasProductFocused");
                }
            }
        }

        private bool wasProductFocused;
        public bool WasProductFocused
        {
            get
            {
                return wasProductFocused;
            }
        }
    }
}
