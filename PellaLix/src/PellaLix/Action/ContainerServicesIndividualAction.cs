/*
 * Backs a screen that edits the services attached to one scanned container, stored in
 * session.ContainerServices. Initialization rebuilds ContainerList on the main thread with one
 * ServiceGroup per service. Each group holds two ItemModel rows, material and description, that
 * point to the same service. A scan or OK press looks up the input first in
 * session.OnlineExtraServices and then through sessionService.GetHardware, and adds the match with
 * ContainerServicesAddService. Delete runs the same command for each selected group's service, and
 * Complete finalizes the services, resets them and steps back in navigation. Selecting a
 * ServiceGroup also selects its rows, and deletion reads the services back from those rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Process;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;

// ReSharper disable once CheckNamespace
namespace PellaLix.Action
{
    public class ContainerServicesIndividualAction : AContainerAction
    {
        /// <summary>
        /// Holds 0 when idle and 1 while OkClicked runs. It is swapped atomically so that
        /// overlapping scans are dropped.
        /// </summary>
        private int isOkRunning;
        private readonly IUIDispatcherService uIDispatcher;
        private string scannedBarcode;

        private string scanButtonText;
        private string checkAllButtonText;
        private string continuousScanLabel;
        private string barcodeLabelText;
        private string completeButtonText;
        private string serviceLabelText;
        private string okButtonText;
        private string deleteButtonText;
        private string barcodeValue;
        private string barcodeText;

        protected override bool EnableScanning => true;

        /// <summary>
        /// The setter raises no change notification. InitData refills this instance in place so the
        /// view keeps its binding.
        /// </summary>
        public ObservableCollection<ServiceGroup> ContainerList { get; set; } = new ObservableCollection<ServiceGroup>();

        [Inject]
        public ContainerServicesIndividualAction(ActionConfig actionConfig, IHardwareType hardwareType, IUIDispatcherService uIDispatcher) : base(hardwareType, actionConfig)
        {
            requiresTasksOnInitialization = true;
            this.uIDispatcher = uIDispatcher;
        }

        public override void Perform()
        {
            NavigationFormTitle = manager.GetString("CONTAINER_SERVICES");

            BarcodeText = manager.GetString("BARCODE");
            // session.ScannedContainer must be set before Perform runs, because its barcode is
            // read here.
            BarcodeValue = session.ScannedContainer.Barcode;
            DeleteButtonText = manager.GetString("DELETE");
            OkButtonText = manager.GetString("OK");
            // Joins two localized strings with a slash. The barcode label below reuses the result,
            // so the input field is labeled as service or material entry.
            ServiceLabelText = manager.GetString("SPECIALSERVICES_LABEL_SERVICES") + "/" + manager.GetString("MATERIAL");
            CompleteButtonText = manager.GetString("COMPLETE");
            CheckAllButtonText = manager.GetString("SELECT_ALL");
            ContinuousScanLabel = manager.GetString("CAMERA_SCANNER_CONTINUOUS");
            BarcodeLabelText = ServiceLabelText;
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
            ScannedBarcode = string.Empty;
        }

        /// <summary>
        /// The list is rebuilt on the main thread because it changes the bound
        /// ObservableCollection. Base initialization waits for the rebuild to finish.
        /// </summary>
        protected override async Task TasksOnInitialization()
        {
            // InitData is intentionally called asynchronously
            await uIDispatcher.BeginInvokeOnMainThreadAsync(() =>
            {
                InitData();
                return Task.CompletedTask;
            });
            await base.TasksOnInitialization();
        }

        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);

            // Base scan handling runs first. An empty scan is ignored, and any other value goes to
            // OkClicked as an explicit barcode.
            if (string.IsNullOrEmpty(barcodeAsString)) return;

            OkClicked(barcodeAsString);
        }

        private void InitData()
        {
            // Without container services the existing list is left as it is, not cleared.
            if (session.ContainerServices == null)
            {
                return;
            }

            // Each service becomes one group with two rows that both refer to that service.
            // Example: 3 services give 3 groups and 6 ItemModels.
            var serviceGroups = session.ContainerServices.Services.Select(service => new ServiceGroup
            {
                Items = new List<ItemModel>
                {
                    new ItemModel
                    {
                        Key = manager.GetString("MATERIAL"),
                        Value = service.DisplayedMaterialNumber,
                        ServiceReference = service
                    },
                    new ItemModel
                    {
                        Key = manager.GetString("DESCRIPTION"),
                        Value = service.DisplayedMaterialDescr,
                        ServiceReference = service
                    }
                }
            }).ToList();

            // Clearing and rebuilding means every group comes back unselected after each add or
            // delete.
            ContainerList?.Clear();
            foreach (var serviceGroup in serviceGroups)
            {
                ContainerList?.Add(serviceGroup);
            }
        }

        public async void OkClicked(string barcodeAsString)
        {
            // The gate is taken before the session checks. The early return below is inside the
            // try block, so finally still releases the gate.
            if (Interlocked.Exchange(ref isOkRunning, 1) == 1)
            {
                return;
            }

            try
            {
                AvailableExtraService availableExtraService = null;
                IService service = null;

                if (session.ContainerServices == null || session.OnlineExtraServices == null)
                {
                    return;
                }

                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    // An explicit barcode wins over the typed ScannedBarcode, and the result is
                    // trimmed. Example: a null barcode with "  4711 " in the field gives "4711".
                    // Null or blank on both sides logs and returns.
                    string input = (string.IsNullOrWhiteSpace(barcodeAsString) ? ScannedBarcode : barcodeAsString)?.Trim();
                    if (string.IsNullOrEmpty(input))
                    {
                        log.Debug(this, "OkClicked - no input => return", null, nameof(OkClicked), 131);
                        return;
                    }

                    // The online extra-service dictionary, keyed by the trimmed input, is checked
                    // first. GetHardware is called only when the dictionary has no match.
                    if (session.OnlineExtraServices.TryGetValue(input, out availableExtraService))
                    {
                        service = new ExtraService(availableExtraService.Product);
                    }

                    if (service == null)
                    {
                        try
                        {
                            service = sessionService.GetHardware(input);
                        }
                        catch (WasConnectionErrorException ex)
                        {
                            // A connection error during the hardware lookup is logged, the field
                            // is cleared and nothing is added.
                            log.Error(this, "OkClicked - WasConnectionErrorException", ex, nameof(OkClicked), 148);
                            ScannedBarcode = string.Empty;
                            return;
                        }
                    }

                    // If the lookup finds nothing, nothing is added and no message is shown.
                    if (service != null)
                    {
                        try
                        {
                            // The last argument is true here and false in DeleteClicked. Apart
                            // from where the service comes from, that flag is the only difference
                            // between adding and removing.
                            var containerServicesAddService = new ContainerServicesAddService(
                                new ContainerServicesAddServiceOperation(manager, dialog),
                                session.ContainerServices, service, true);
                            CreateWorkflowController(containerServicesAddService).Process(false);
                            InitData();
                        }
                        catch (Exception ex)
                        {
                            log.Error(this, "OkClicked", ex, nameof(OkClicked), 166);
                            // The error dialog is awaited synchronously inside the spinner task
                            // before the field is cleared.
                            dialog.QueueDialog(IDialogService.DialogType.Error, null, ex.Message).GetAwaiter()
                                .GetResult();
                        }
                    }

                    ScannedBarcode = string.Empty;
                    await Task.CompletedTask;
                });
            }
            finally
            {
                ScannedBarcode = string.Empty;
                Interlocked.Exchange(ref isOkRunning, 0);
            }
        }

        public async void DeleteClicked()
        {
            // The selection is captured before the spinner starts, and an empty selection does
            // nothing.
            List<IContainerItem> selectedItems = GetSelectedItems();
            if (selectedItems.Count == 0 || session.ContainerServices == null)
            {
                return;
            }

            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                foreach (var item in selectedItems)
                {
                    try
                    {
                        // Each item came from ItemModel.ServiceReference, which is typed IService,
                        // so the cast matches. Every removal has its own try, so one failure does
                        // not stop the others, and the list is rebuilt once at the end.
                        var addServive = new ContainerServicesAddService(
                            new ContainerServicesAddServiceOperation(manager, dialog), session.ContainerServices,
                            item as IService, false);
                        CreateWorkflowController(addServive).Process(false);
                    }
                    catch (Exception ex)
                    {
                        log.Error(this, "DeleteClicked", ex, nameof(DeleteClicked), 203);
                        dialog.QueueDialog(IDialogService.DialogType.Error, null, ex.Message).GetAwaiter()
                            .GetResult();
                    }
                }

                InitData();
                await Task.CompletedTask;
            });
        }

        private List<IContainerItem> GetSelectedItems()
        {
            // Both rows of a selected group refer to the same service instance, so Distinct
            // collapses them into one entry. Example: two selected groups give four rows and two
            // services.
            return ContainerList
                .Where(group => group.IsSelected)
                .SelectMany(group => group.Items)
                .Where(item => item.ServiceReference != null)
                .Select(item => item.ServiceReference)
                .Cast<IContainerItem>()
                .Distinct()
                .ToList();
        }

        public async void CompleteClicked()
        {
            if (session.ContainerServices == null)
            {
                return;
            }

            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                var completeContainerServices = new CompleteContainerServices(
                    new CompleteContainerServicesOperation(sessionService),
                    session.ContainerServices, true);
                var completeContainerServicesWorkflowController = CreateWorkflowController(completeContainerServices);
                try
                {
                    // The services are reset and navigation steps back only if the workflow
                    // succeeds. On failure the screen stays and shows the error message.
                    completeContainerServicesWorkflowController.Process(false);
                    BeforeLeaveTransaction();
                    navigator.HistoryStepBack();
                }
                catch (Exception ex)
                {
                    log.Error(this, "CompleteClicked", ex, nameof(CompleteClicked), 248);
                    dialog.QueueDialog(IDialogService.DialogType.Error, null, ex.Message).GetAwaiter().GetResult();
                }

                await Task.CompletedTask;
            });
        }

        /// <summary>
        /// Selection cascades from each group to its rows through the ServiceGroup setter. There is
        /// no matching deselect-all.
        /// </summary>
        public void CheckAllButtonClicked()
        {
            foreach (var container in ContainerList)
            {
                container.IsSelected = true;
            }
        }

        /// <summary>
        /// Clears the bound list and resets the session's services, so no rows from this
        /// transaction remain.
        /// </summary>
        private void BeforeLeaveTransaction()
        {
            ContainerList?.Clear();
            session.ContainerServices.Reset();
        }

        // Property-Setter muss OnPropertyChanged aufrufen, sonst passiert nix in der View.
        public string ScannedBarcode
        {
            get => scannedBarcode;
            set => SetProperty(ref scannedBarcode, value);
        }

        public string ScanButtonText
        {
            get => scanButtonText;
            set
            {
                scanButtonText = value;
                OnPropertyChanged(nameof(ScanButtonText));
            }
        }

        public string CheckAllButtonText
        {
            get => checkAllButtonText;
            set
            {
                checkAllButtonText = value;
                OnPropertyChanged(nameof(CheckAllButtonText));
            }
        }

        public string ContinuousScanLabel
        {
            get => continuousScanLabel;
            set
            {
                continuousScanLabel = value;
                OnPropertyChanged(nameof(ContinuousScanLabel));
            }
        }

        public string BarcodeLabelText
        {
            get => barcodeLabelText;
            set
            {
                barcodeLabelText = value;
                OnPropertyChanged(nameof(BarcodeLabelText));
            }
        }

        public string CompleteButtonText
        {
            get => completeButtonText;
            set
            {
                completeButtonText = value;
                OnPropertyChanged(nameof(CompleteButtonText));
            }
        }

        public string ServiceLabelText
        {
            get => serviceLabelText;
            set
            {
                serviceLabelText = value;
                OnPropertyChanged(nameof(ServiceLabelText));
            }
        }

        public string OkButtonText
        {
            get => okButtonText;
            set
            {
                okButtonText = value;
                OnPropertyChanged(nameof(OkButtonText));
            }
        }

        public string DeleteButtonText
        {
            get => deleteButtonText;
            set
            {
                deleteButtonText = value;
                OnPropertyChanged(nameof(DeleteButtonText));
            }
        }

        public string BarcodeValue
        {
            get => barcodeValue;
            set
            {
                barcodeValue = value;
                OnPropertyChanged(nameof(BarcodeValue));
            }
        }

        public string BarcodeText
        {
            get => barcodeText;
            set
            {
                barcodeText = value;
                OnPropertyChanged(nameof(BarcodeText));
            }
        }

        /// <summary>
        /// Clearing the list is guarded so that an error during disposal is logged and base
        /// disposal still runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ContainerList?.Clear();
                }
                catch (Exception ex)
                {
                    log?.Error(this, "Error disposing ContainerList", ex, nameof(Dispose), 399);
                }
            }

            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// One selectable row group per service. Changing IsSelected copies the new value to every
    /// item, but only when the value actually changes. Selecting an item never updates its group.
    /// </summary>
    public class ServiceGroup : INotifyPropertyChanged
    {
        private bool isSelected;
        public List<ItemModel> Items { get; set; } = new List<ItemModel>();

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                    foreach (var item in Items)
                    {
                        item.IsSelected = value;
                    }
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// One key/value row of a group. Unlike ServiceGroup, IsSelected raises a change notification
    /// even when the value does not change.
    /// </summary>
    public class ItemModel : INotifyPropertyChanged
    {
        private bool isSelected;
        public string Key { get; set; }
        public string Value { get; set; }
        public IService ServiceReference { get; set; }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
