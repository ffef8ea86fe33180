/*
 * Lets the user add extra services to the container-services transaction by scanning or entering a
 * material number. OkClicked resolves the number from session.OnlineExtraServices first and
 * otherwise through sessionService.GetHardware, runs an add-service workflow on
 * session.ContainerServices, then refreshes ContainerList from its Services. Each refresh builds
 * one two-row group per service and swaps the groups in on the main thread through the injected
 * dispatcher. Interlocked flags keep OK handling and refreshing to one run at a time, and the
 * continue and individual buttons navigate to the next views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using MvvmHelpers;

using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;

namespace PellaLix.Action
{
    public class ContainerServicesSelectServiceAction : AContainerAction
    {
        protected override bool EnableScanning => true;
        /// <summary>
        /// OK guard that is 1 while a barcode is being processed, so overlapping scans are dropped.
        /// </summary>
        private int isOkRunning = 0;

        private readonly IUIDispatcherService uIDispatcher;

        /// <summary>
        /// Each ServiceGroup shows one service as two rows, material number and description;
        /// RefreshListAsync fills the collection on the main thread.
        /// </summary>
        public ObservableRangeCollection<ServiceGroup> ContainerList { get; } = new();
        /// <summary>
        /// Refresh guard that is 1 while RefreshListAsync runs, including the awaited main-thread
        /// update.
        /// </summary>
        private int isRefreshing = 0;

        public record PropertyRow(string Key, string Value);
        public class ServiceGroup
        {
            public List<PropertyRow> Rows { get; set; } = new();
        }

        public string ScannedBarcode { get => this.scannedBarcode; set => this.SetProperty(ref this.scannedBarcode, value); }
        public string OkButtonText { get => this.okButtonText; set { this.okButtonText = value; this.OnPropertyChanged(nameof(this.OkButtonText)); } }
        public string BarcodeLabelText { get => this.barcodeLabelText; set { this.barcodeLabelText = value; this.OnPropertyChanged(nameof(this.BarcodeLabelText)); } }
        public string ContinueButtonText { get => this.continueButtonText; set { this.continueButtonText = value; this.OnPropertyChanged(nameof(this.ContinueButtonText)); } }
        public string IndividualButtonText { get => this.individualButtonText; set { this.individualButtonText = value; this.OnPropertyChanged(nameof(this.IndividualButtonText)); } }
        public string ServiceLabelText { get => this.serviceLabelText; set { this.serviceLabelText = value; this.OnPropertyChanged(nameof(this.ServiceLabelText)); } }

        private string scannedBarcode;
        private string okButtonText;
        private string barcodeLabelText;
        private string continueButtonText;
        private string individualButtonText;
        private string serviceLabelText;
        private string scanButtonText;
        private string continuousScanLabel;
        public string ScanButtonText { get => this.scanButtonText; set { this.scanButtonText = value; this.OnPropertyChanged(nameof(this.ScanButtonText)); } }
        public string ContinuousScanLabel { get => this.continuousScanLabel; set { this.continuousScanLabel = value; this.OnPropertyChanged(nameof(this.ContinuousScanLabel)); } }


        [Inject]
        public ContainerServicesSelectServiceAction(ActionConfig actionConfig, IHardwareType hardwareType, IUIDispatcherService uIDispatcher) : base(hardwareType, actionConfig)
        {
            // The dispatcher is required because every list refresh goes through it.
            this.uIDispatcher = uIDispatcher ?? throw new ArgumentNullException(nameof(uIDispatcher));
        }

        public override void Perform()
        {
            // Set in Perform here, whereas the scan-container action sets it in its constructor.
            requiresTasksOnInitialization = true;

            this.NavigationFormTitle = this.manager.GetString("CONTAINER_SERVICES");
            this.NavigationActionText = this.manager.GetString("CONTAINER_SERVICES");
            this.OkButtonText = this.manager.GetString("OK");
            this.ScanButtonText = this.manager.GetString("SCAN_CONTAINER");
            this.ContinuousScanLabel = this.manager.GetString("CAMERA_SCANNER_CONTINUOUS");
            this.ContinueButtonText = this.manager.GetString("PROCEED");
            this.IndividualButtonText = this.manager.GetString("INDIVIDUAL_PROCESSING");
            // Two localized strings joined by a slash; the barcode label reuses the same text.
            this.ServiceLabelText = this.manager.GetString("SPECIALSERVICES_LABEL_SERVICES") + "/" + this.manager.GetString("MATERIAL");
            this.BarcodeLabelText = this.ServiceLabelText;
            this.ScannedBarcode = string.Empty;
        }

        protected override async Task TasksOnInitialization()
        {
            await RefreshListAsync();
        }

        /// <summary>
        /// Rebuilds ContainerList from session.ContainerServices.Services, and a call that arrives
        /// while another refresh is running returns at once without rebuilding. Groups are built on
        /// the calling thread, and only the clear-and-add runs on the main thread. The flag is
        /// released in finally, even when building or dispatching throws.
        /// </summary>
        private async Task RefreshListAsync()
        {
            // Debounce parallel Refresh-Aufrufe
            if (Interlocked.Exchange(ref isRefreshing, 1) == 1) return;
            try
            {
                // One group per service, in service order; for example, two services yield two
                // groups of two rows each.
                var groups = session.ContainerServices.Services.Select(s => new ServiceGroup
                {
                    Rows = new List<PropertyRow>
                    {
                        new(manager.GetString("MATERIAL"), s.DisplayedMaterialNumber),
                        new(manager.GetString("DESCRIPTION"), s.DisplayedMaterialDescr),
                    }
                }).ToList();

                await uIDispatcher.BeginInvokeOnMainThreadAsync(async () =>
                {
                    // Kein CollectionChanged-Rauschen: erst leeren, dann Range hinzufügen
                    ContainerList.Clear();
                    ContainerList.AddRange(groups, System.Collections.Specialized.NotifyCollectionChangedAction.Add);
                    await Task.CompletedTask;
                });
            }
            finally
            {
                Interlocked.Exchange(ref isRefreshing, 0);
            }
        }
        /// <summary>
        /// The async void wrapper lets OkClicked start a refresh without awaiting it, so the
        /// spinner can close before the list updates; if a refresh is already running, this one is
        /// dropped.
        /// </summary>
        private async void InitData()
        {
            await RefreshListAsync();
        }
        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            // The base handler always sees the scan; only non-empty barcodes reach OkClicked.
            base.OnBarcodeScanned(barcodeAsString);

            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }
            OkClicked(barcodeAsString);
        }

        /// <summary>
        /// Adds the service for the scanned material number. Whitespace-only input is ignored and
        /// the number is trimmed, so " 123 " is looked up as "123".
        /// </summary>
        public async void OkClicked(string barcodeAsString)
        {
            if (Interlocked.Exchange(ref this.isOkRunning, 1) == 1)
            {
                return;
            }
            try
            {
                if (string.IsNullOrWhiteSpace(barcodeAsString))
                {
                    return;
                }
                var materialNumber = barcodeAsString.Trim();

                IService service = null;
                await this.dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    // Online extra services take precedence, and GetHardware is asked only when
                    // the number is not among them.
                    if (session.OnlineExtraServices.TryGetValue(materialNumber, out AvailableExtraService onlineService))
                    {
                        service = new ExtraService(onlineService.Product);
                    }
                    if (service == null)
                    {
                        try
                        {
                            service = sessionService.GetHardware(materialNumber);
                        }
                        catch (WasConnectionErrorException)
                        {
                            // On a connection error the barcode field is cleared and nothing is
                            // added; no message is shown here.
                            this.ScannedBarcode = string.Empty;
                            return;
                        }
                    }
                    // If neither source yields a service, the scan ends silently.
                    if (service != null)
                    {
                        try
                        {
                            ICommand cmd = new ContainerServicesAddService(
                                            new ContainerServicesAddServiceOperation(this.manager, this.dialog),
                                            session.ContainerServices,
                                            service,
                                            true);
                            IWorkflowController workflow = new WorkflowController(cmd);
                            workflow.Process();
                            // Refreshes the list from the updated Services without waiting for it.
                            InitData();
                        }
                        catch (Exception e)
                        {
                            // Workflow failures are logged and shown as an error dialog with the
                            // exception message; GetResult blocks until the queued dialog's task
                            // completes.
                            log.Error(this, nameof(OkClicked), e, nameof(OkClicked));
                            dialog.QueueDialog(
                                IDialogService.DialogType.ERROR,
                                null,
                                e.Message).GetAwaiter().GetResult();
                        }
                    }
                    await Task.CompletedTask;
                }, null, 360000, true);
            }
            finally
            {
                // Runs on every path past the guard, clearing the field and accepting the next
                // scan.
                this.ScannedBarcode = string.Empty;
                Interlocked.Exchange(ref this.isOkRunning, 0);
            }
        }

        /// <summary>
        /// Moves on to the container scan view; a navigation failure is logged and shown rather
        /// than thrown.
        /// </summary>
        public void ContinueClicked()
        {
            try
            {
                Navigate("containerServicesScanContainerView");
            }
            catch (Exception e)
            {
                log.Error(this, "TestSelectServiceAction - ContinueClicked", e, nameof(ContinueClicked));
                dialog.QueueDialog(
                    IDialogService.DialogType.ERROR,
                    null,
                    e.Message).GetAwaiter().GetResult();
            }
        }

        public void IndividualClicked()
        {
            // Unlike in ContinueClicked, navigation errors here are not caught.
            Navigate("mdmScanContainerView");
        }

        /// <summary>
        /// Empties the displayed list on disposal, logging any error rather than rethrowing it,
        /// then always hands over to the base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.ContainerList?.Clear();
                }
                catch (Exception e)
                {
                    log?.Error(this, "Error disposing ContainerList", e, nameof(Dispose));
                }

            }
            base.Dispose(disposing);
        }
    }
}
