/*
 * Drives the container-scanning step of container services. Each scan or OK press runs a scan
 * workflow for the barcode, validates session.ScannedContainer, and on success runs an
 * add-container workflow that updates session.ContainerServices. InitData then brings the visible
 * ContainerList in line with that session object: it rebuilds the list in full when it is empty,
 * or patches it from the AddedContainer and RemovedContainer deltas, which are cleared afterwards
 * so they apply only once. Completing runs the completion workflow, navigates away and resets the
 * session data, while cancelling asks for confirmation first. An Interlocked flag lets only one OK
 * run at a time.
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
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using MvvmHelpers;
using System.Collections.ObjectModel;
using Prism.Events;

namespace PellaLix.Action
{
    public class ContainerServicesScanContainerAction : AContainerAction
    {
        protected override bool EnableScanning => true;
        /// <summary>
        /// Guard for OkClicked: 0 when idle and 1 while a barcode is being processed. It is set and
        /// reset with Interlocked, so scans that arrive during processing are dropped rather than
        /// queued.
        /// </summary>
        private int isOkRunning = 0;

        public string OkButtonText { get => this.okButtonText; set {this.okButtonText = value; this.OnPropertyChanged(nameof(this.OkButtonText));}}
        public string CompleteButtonText { get => this.completeButtonText; set {this.completeButtonText = value; this.OnPropertyChanged(nameof(this.CompleteButtonText));}}
        public string BarcodeLabelText { get => this.barcodeLabelText; set {this.barcodeLabelText = value; this.OnPropertyChanged(nameof(this.BarcodeLabelText));}}
        public string BarcodesCounterLabelText { get => this.barcodesCounterLabelText; set {this.barcodesCounterLabelText = value; this.OnPropertyChanged(nameof(this.BarcodesCounterLabelText));}}
        public bool CompleteEnabled { get => this.completeEnabled; set {this.completeEnabled = value; this.OnPropertyChanged(nameof(this.CompleteEnabled));}}
        public int ItemCount { get => this.itemCount; set {this.itemCount = value; this.OnPropertyChanged(nameof(this.ItemCount));}}
        public string BarcodesCounterValue { get => this.barcodesCounterValue; set {this.barcodesCounterValue = value; this.OnPropertyChanged(nameof(this.BarcodesCounterValue));}}
        public string ScannedBarcode
        {
            get => this.scannedBarcode;
            set => this.SetProperty(ref this.scannedBarcode, value);
        }

        /// <summary>
        /// Each inner collection is one displayed row. Its first pair holds the displayed barcode
        /// as key with an empty value, and its second holds the localized MATERIAL label with the
        /// material number (see CreateContainerList). FindRowIndexByBarcode searches rows of this
        /// shape.
        /// </summary>
        private ObservableCollection<ObservableCollection<KeyValuePair<string, string>>> containerList = new ObservableCollection<ObservableCollection<KeyValuePair<string, string>>>();
        public ObservableCollection<ObservableCollection<KeyValuePair<string, string>>> ContainerList { get => this.containerList; set { this.containerList = value; this.OnPropertyChanged(nameof(this.ContainerList)); } }

        private string okButtonText;
        private string completeButtonText;
        private string barcodeLabelText;
        private string barcodesCounterLabelText;
        private bool completeEnabled = false;
        private int itemCount;
        private string barcodesCounterValue;

        private string scannedBarcode;
        private string continuousScanLabel;
        private string scanButtonText;
        public string ContinuousScanLabel { get => this.continuousScanLabel; set { this.continuousScanLabel = value; this.OnPropertyChanged(nameof(this.ContinuousScanLabel)); } }
        public string ScanButtonText { get => this.scanButtonText; set { this.scanButtonText = value; this.OnPropertyChanged(nameof(this.ScanButtonText)); } }

        [Inject]
        public ContainerServicesScanContainerAction(ActionConfig actionConfig, IHardwareType hardwareType) : base(hardwareType, actionConfig)
        {
            // Set at construction, so the flag is already true before Perform runs; the
            // select-service action sets the same flag in its Perform instead.
            this.requiresTasksOnInitialization = true;
        }
        public override void Perform()
        {
            this.NavigationFormTitle = this.manager.GetString("CONTAINER_SERVICES");
            // Clears any container type chosen earlier, so this step starts with none selected;
            // the scan command below is also issued with ContainerType.None.
            this.session.SelectedContainerType = ContainerType.None;

            // Localized texts
            this.ScanButtonText = this.manager.GetString("SCAN_CONTAINER");
            this.ContinuousScanLabel = this.manager.GetString("CAMERA_SCANNER_CONTINUOUS");
            this.OkButtonText = this.manager.GetString("OK");
            this.CompleteButtonText = this.manager.GetString("COMPLETE");
            this.BarcodeLabelText = this.manager.GetString("BARCODE");
            this.BarcodesCounterLabelText = this.manager.GetString("COUNTER_SCANNED_BARCODES");
        }

        protected override Task TasksOnInitialization()
        {
            // InitData runs before the base initialization tasks, so the list already reflects
            // session.ContainerServices when they start.
            InitData();
            return base.TasksOnInitialization();
        }

        private void InitData()
        {
            // Without container-services data there is nothing to show, and the list and counters
            // keep their current values.
            if (session.ContainerServices == null)
            {
                return;
            }
            CompleteEnabled = session.ContainerServices.Ready2Process;

            // A full rebuild happens only when nothing is displayed yet; once rows exist, changes
            // arrive as deltas. For example, on first entry with three session containers, three
            // rows are created and the pending deltas are then discarded.
            if (ContainerList.Count == 0 && session.ContainerServices.Container.Count > 0)
            {
                UpdateContainer(session.ContainerServices.Container);
            }
            else if ((session.ContainerServices.AddedContainer?.Count ?? 0) > 0 ||
                        (session.ContainerServices.RemovedContainer?.Count ?? 0) > 0)
            {
                // Null delta lists are treated as empty. ToList passes copies, so the Clear calls
                // below cannot empty the lists that are being applied.
                ApplyDeltaUpdate(session.ContainerServices.AddedContainer?.ToList() ?? new List<ContainerListPosition>(),
                                session.ContainerServices.RemovedContainer?.ToList() ?? new List<ContainerListPosition>());
            }

            // Consumes the deltas so the same additions and removals are not applied again on the
            // next InitData call.
            session.ContainerServices.AddedContainer.Clear();
            session.ContainerServices.RemovedContainer.Clear();
        }

        /// <summary>
        /// Patches ContainerList in place instead of rebuilding it. A container listed as both
        /// added and removed is dropped from the additions, and duplicate additions collapse by
        /// Barcode. For example, added [A, B, B] with removed [B] leaves only A to add, while B's
        /// rows are removed.
        /// </summary>
        private void ApplyDeltaUpdate(IList<ContainerListPosition> addedContainers, IList<ContainerListPosition> removedContainers)
        {
            if (ContainerList == null)
            {
                return;
            }

            var comparer = new ContainerListPositionComparer();
            var removedSet = new HashSet<ContainerListPosition>(removedContainers ?? Array.Empty<ContainerListPosition>(), comparer);
            var addedFiltered = (addedContainers ?? Array.Empty<ContainerListPosition>())
                .Where(c => !removedSet.Contains(c))
                .Distinct(comparer)
                .ToList();

            // Deletes every row that matches the removed container's displayed barcode, looping
            // until FindRowIndexByBarcode finds none, so duplicate rows go too.
            foreach (var removed in removedSet)
            {
                int rowIndex;
                while ((rowIndex = FindRowIndexByBarcode(removed.DisplayedBarcode, string.Empty)) >= 0)
                {
                    ContainerList.RemoveAt(rowIndex);
                }
            }

            // Skips containers that are already shown, so reapplying an addition does not create a
            // second row.
            var toAdd = addedFiltered
                .Where(c => FindRowIndexByBarcode(c.DisplayedBarcode, string.Empty) < 0)
                .ToList();

            if (toAdd.Count > 0)
            {
                CreateContainerList(toAdd);
            }

            // The counter follows the session's container count and falls back to the row count
            // only when the session list is unavailable.
            int containerCount = session.ContainerServices?.Container?.Count ?? ContainerList.Count;
            ItemCount = containerCount;
            BarcodesCounterValue = containerCount.ToString();
            CompleteEnabled = session.ContainerServices?.Ready2Process ?? false;
        }

        /// <summary>
        /// Returns the index of the first row that has any pair whose key or value equals
        /// displayedBarcode, or -1 for an empty barcode or no match. Because values count, a row
        /// also matches when the barcode equals its material number. The barcodeKey test applies
        /// only to a non-empty key, and both callers pass an empty string.
        /// </summary>
        private int FindRowIndexByBarcode(string displayedBarcode, string barcodeKey)
        {
            if (ContainerList == null || string.IsNullOrEmpty(displayedBarcode)) return -1;
            for (int i = 0; i < ContainerList.Count; i++)
            {
                var row = ContainerList[i];
                foreach (var kv in row)
                {
                    if (kv.Key == displayedBarcode) return i;
                    if (!string.IsNullOrEmpty(barcodeKey) && kv.Key == barcodeKey && kv.Value == displayedBarcode) return i;
                    if (kv.Value == displayedBarcode) return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Replaces all rows with one row per position. ItemCount comes from the passed list and
        /// the counter text from the session list; the only caller passes the session list, so the
        /// two agree.
        /// </summary>
        private void UpdateContainer(List<ContainerListPosition> containerLists){
            var counterScannedBarcodes = session.ContainerServices.Container.Count.ToString();
            ItemCount = containerLists.Count;
            BarcodesCounterValue = counterScannedBarcodes;
            ContainerList?.Clear();
            CreateContainerList(containerLists);
        }

        /// <summary>
        /// Appends rows without clearing the list or checking for duplicates, so callers either
        /// clear first or filter out barcodes already displayed.
        /// </summary>
        private void CreateContainerList(List<ContainerListPosition> containerLists)
        {
            foreach (var item in containerLists)
            {
                var row = new ObservableCollection<KeyValuePair<string, string>>()
                {
                    new(item.DisplayedBarcode, string.Empty),
                    new(manager.GetString("MATERIAL"), item.DisplayedMaterialNumber),
                };
                ContainerList?.Add(row);
            }
        }

        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            // The base handler runs first even for an empty scan; only non-empty barcodes go on to
            // OkClicked.
            base.OnBarcodeScanned(barcodeAsString);

            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }
            OkClicked(barcodeAsString);
        }

        /// <summary>
        /// Processes one barcode: the scan workflow, validation, then the add-container workflow
        /// and a list refresh. The method is async void, so callers cannot await it, and a call
        /// made while another is running returns at once.
        /// </summary>
        public async void OkClicked(string barcodeAsString)
        {
            // Exchange returns the previous value, so 1 means another call already holds the flag;
            // this call then leaves before the try, and the finally block does not run.
            if (Interlocked.Exchange(ref this.isOkRunning, 1) == 1)
            {
                return;
            }
            try 
            {
                // An empty barcode still passes through finally, which clears the field and
                // releases the flag.
                if (string.IsNullOrEmpty(barcodeAsString))
                {
                    return;
                }
                await this.dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    try
                    {   //validate container
                        ICommand cmdScan = new ContainerScanned(
                            new ContainerScannedOperation(
                                this.manager,
                                this.dialog,
                                this.session,
                                this.sessionService),
                            barcodeAsString,
                            ContainerType.None, "X", true);
                        IWorkflowController workflowScan = CreateWorkflowController(cmdScan);
                        workflowScan.Process();
                        // The validator is picked for session.ScannedContainer, read after the
                        // scan workflow has run, and checks it against the ContainerServices
                        // transaction rules.
                        IValidator validator = ValidatorFactory.instance
                          .GetValidator(this.session.ScannedContainer);
                        validator.Validate(Transactions.ContainerServices);

                        if (validator.HasErrors)
                        {
                            // When ErrorsHandled returns false the container is not added;
                            // otherwise processing continues despite the errors.
                            if (!await ErrorsHandled(this, validator.Errors, Transactions.ContainerServices, this.session.ScannedContainer))
                            {
                                return;
                            }
                        }
                        //add container to list
                        ICommand cmd;
                        cmd = new ContainerServicesAddContainer(
                            new ContainerServicesAddContainerOperation(this.log, this.manager, this.session, this.dialog, this.sessionService),
                            this.session.ScannedContainer,
                            this.session.ContainerServices);
                        // Unlike the scan command, this command runs in a WorkflowController
                        // created directly rather than through CreateWorkflowController.
                        IWorkflowController workflow = new WorkflowController(cmd);
                        workflow.Process();
                        // Pulls the add workflow's changes from session.ContainerServices into the
                        // visible list and counters.
                        InitData();

                    }
                    catch (GotoMdmException)
                    {
                        // This exception, like the EmptyBarcode, LegacyMapping and
                        // WasConnectionError exceptions below, ends the attempt without a message
                        // from this method.
                        return;
                    }
                    catch (EmptyBarcodeException)
                    {
                    }
                    catch (NoContainerFoundException)
                    {
                        // The scanned barcode is handed on for the not-found case, and the list
                        // stays unchanged.
                        HandleNoContainerFound(barcodeAsString);
                    }
                    catch (LegacyMappingException)
                    {

                    }

                    catch (WrongContainerTypeException)
                    {
                        // GetResult blocks this task until the queued error dialog's task
                        // completes.
                        this.dialog.QueueDialog(
                            IDialogService.DialogType.ERROR,
                            null,
                            this.manager.GetString("PALLET_NOT_PROCESSABLE")).GetAwaiter().GetResult();
                    }
                    catch (WasConnectionErrorException)
                    {
                    }
                    catch (Exception ex)
                    {
                        // Any other failure is only logged, and no dialog is shown.
                        this.log.Error(this, "TestScanContainerAction - OkClicked", ex, nameof(OkClicked));
                    }
                    await Task.CompletedTask;
                }, null, 360000, true);
            }
            finally
            {
                // Runs on every path past the guard, including early returns and caught errors, so
                // the barcode field is cleared and the next scan is accepted.
                this.ScannedBarcode = string.Empty;
                Interlocked.Exchange(ref this.isOkRunning, 0);
            }

        }


        /// <summary>
        /// Finishes the transaction: it runs the completion workflow, then navigates to the
        /// application selection view and resets the list and session data. If the workflow throws,
        /// the error is only logged, and the user stays on this view with the data intact.
        /// </summary>
        public async void CompleteClicked()
        {
            await this.ExecuteProtected("CompleteContainerServices", async () =>
            {
                if (this.session.ContainerServices == null)
                {
                    return;
                }

                await this.dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    ICommand cmd = new CompleteContainerServices(new CompleteContainerServicesOperation(this.sessionService), this.session.ContainerServices, false);
                    IWorkflowController workflow = CreateWorkflowController(cmd);
                    try
                    {
                        workflow.Process();
                        // Navigation comes before the reset, and both are skipped when Process
                        // throws because they share its try block.
                        this.Navigate("glSelectApplicationView");
                        BeforeLeaveTransaction();
                    }
                    catch (Exception exception)
                    {
                        this.log.Error(this, nameof(CompleteClicked), exception, nameof(CompleteClicked));
                    }
                    await Task.CompletedTask;
                }, null, 360000, true);
            });
        }

        /// <summary>
        /// Asks the user to confirm cancelling. The result is false after OK, once the list and
        /// session data have been reset and all locks released, and true after CANCEL, when nothing
        /// changes.
        /// </summary>
        public override async Task<bool> CancelClicked()
        {
            // Links the dialog's button callbacks to the returned value; the method completes only
            // after one of them sets the result, and TrySetResult keeps the first one.
            var tcs = new TaskCompletionSource<bool>();

            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                await this.dialog.QueueDialog(
                    IDialogService.DialogType.DATA_INPUT,
                    IDialogService.DialogButtons.OK_CANCEL,
                    null,
                    this.manager.GetString("DIALOG_CANCEL_TRANSACTION"),
                    new Func<Task>[]
                    {
                        async () /* OK */ =>
                        {
                            this.BeforeLeaveTransaction();
                            this.sessionService.UnlockAll();
                            tcs.TrySetResult(false);
                            await Task.CompletedTask;
                        },
                        async () /* CANCEL */ =>
                        {
                            tcs.TrySetResult(true);
                            await Task.CompletedTask;
                        }
                    });
            }, null, 360000, true);

            return await tcs.Task;
        }

        /// <summary>
        /// Clears the visible rows and resets session.ContainerServices; both completion and
        /// confirmed cancellation use it.
        /// </summary>
        protected void BeforeLeaveTransaction()
        {
            this.ContainerList?.Clear();
            this.session.ContainerServices.Reset();
        }

        /// <summary>
        /// Compares containers by Barcode and is used for the removal set and to deduplicate
        /// additions. Row lookup in ApplyDeltaUpdate uses DisplayedBarcode instead.
        /// </summary>
        public class ContainerListPositionComparer : IEqualityComparer<ContainerListPosition>
        {
            public bool Equals(ContainerListPosition x, ContainerListPosition y)
            {
                // A null on either side never counts as equal, even when both are null.
                if (x == null || y == null) return false;
                return x.Barcode == y.Barcode;
            }

            public int GetHashCode(ContainerListPosition obj)
            {
                return obj.Barcode.GetHashCode();
            }
        }
    }
}
