/*
 * Backs a screen that builds a container list by scanning container barcodes. Perform sets the
 * title and localized labels. TasksOnInitialization then syncs ContainerList on the main thread
 * with the barcodes held in session.ContainerListProcess. Each scan or OK press runs a scan
 * workflow. It validates a container that has no ID for master-data maintenance, adds the
 * container through a second workflow and refreshes the list. CompleteClicked closes the list
 * through the session service, and CancelClicked asks for confirmation only once the process has
 * started. The isOkRunning flag stops two scans from being processed at the same time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Process;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;

// ReSharper disable once CheckNamespace
namespace PellaLix.Action
{
    public class ContainerListScanContainerAction : AContainerAction
    {
        /// <summary>
        /// Holds 0 when idle and 1 while OkClicked is working. It is swapped atomically, so a
        /// barcode that arrives during processing is dropped, not queued.
        /// </summary>
        private int isOkRunning;
        private readonly IUIDispatcherService uIDispatcher;

        /// <summary>
        /// Each entry has an empty Key and the barcode as Value. InitData compares entries by Value
        /// only.
        /// </summary>
        private ObservableCollection<KeyValuePair<string, string>> containerList = new ObservableCollection<KeyValuePair<string, string>>();

        private string continuousScanLabel;
        private string scanButtonText;
        private string scannedBarcode;
        private string okButtonText;
        private string completeButtonText;
        private string barcodeLabelText;
        private string alreadyScannedText;
        private string qtyLabelText;
        private bool isCompleteEnabled;

        protected override bool EnableScanning => true;

        [Inject]
        public ContainerListScanContainerAction(ActionConfig actionConfig, IHardwareType hardwareType, IUIDispatcherService uIDispatcher)
            : base(hardwareType, actionConfig)
        {
            requiresTasksOnInitialization = true;
            this.uIDispatcher = uIDispatcher;
        }

        public override void Perform()
        {
            NavigationFormTitle = manager.GetString("CONTAINER_LIST");
            // Clears the selected type so it agrees with the ContainerType.None passed to the scan
            // command in OkClicked.
            session.SelectedContainerType = ContainerType.None;

            OkButtonText = manager.GetString("OK");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
            ContinuousScanLabel = manager.GetString("CAMERA_SCANNER_CONTINUOUS");
            CompleteButtonText = manager.GetString("COMPLETE");
            BarcodeLabelText = manager.GetString("BARCODE");
            AlreadyScannedText = manager.GetString("SCANNEDCONTAINERS");
        }

        /// <summary>
        /// The refresh is marshalled onto the main thread because it changes the bound
        /// ObservableCollection. Base initialization is awaited only after the refresh has
        /// finished.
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

        /// <summary>
        /// Refresh ContainerList
        /// </summary>
        private void InitData()
        {
            // If there is no process or no item list, the sequence is empty, so the loop below
            // removes every entry.
            var dataLoadedFromProcess = 
                session.ContainerListProcess?.ItemList?.Select(i => i.Barcode) 
                ?? Enumerable.Empty<string>();

            // The ordinal set merges duplicate barcodes from the process into a single entry.
            // Comparison is case-sensitive, so "ab" and "AB" stay as two entries.
            var requiredSet = 
                new HashSet<string>(dataLoadedFromProcess, StringComparer.Ordinal);

            // remove outdated items
            for (int i = ContainerList.Count - 1; i >= 0; i--)
            {
                // Walking from the end means RemoveAt never shifts entries that have not been
                // checked yet. Example: list [A,B,C] with required {B} removes C, then A, and
                // leaves [B].
                if (!requiredSet.Contains(ContainerList[i].Value))
                {
                    ContainerList.RemoveAt(i);
                }
            }

            // add missing items
            foreach (string barcode in requiredSet)
            {
                // Entries that survive keep their position and new barcodes are appended. Example:
                // list [A,B] with process {B,C} becomes [B,C].
                if (!ContainerList.Any(kvp => string.Equals(kvp.Value, barcode, StringComparison.Ordinal)))
                {
                    ContainerList.Add(new KeyValuePair<string, string>(string.Empty, barcode));
                }
            }

            // The quantity comes from the process's ItemCount, not from ContainerList.Count.
            // Complete is enabled only once the process reports that it has started.
            QtyLabelText = session.ContainerListProcess.ItemCount.ToString();
            IsCompleteEnabled = session.ContainerListProcess.IsStarted;
        }
        
        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);
            
            // Base scan handling always runs first. Whitespace-only input still reaches OkClicked,
            // which rejects it.
            if (string.IsNullOrEmpty(barcodeAsString)) return;
            
            OkClicked(barcodeAsString);
        }
        
        /// <summary>
        /// Runs from both the scanner and the OK button. The scan workflow resolves the barcode
        /// into session.ScannedContainer, an optional validation may stop the flow, the add
        /// workflow appends the container, and the list is refreshed.
        /// </summary>
        public async void OkClicked(string barcodeAsString)
        {
            if (string.IsNullOrWhiteSpace(barcodeAsString))
            {
                return;
            }

            // Only the caller that changes the flag from 0 to 1 goes on. The finally block resets
            // it, including after early returns.
            if (Interlocked.Exchange(ref isOkRunning, 1) == 1)
            {
                return;
            }

            try
            {
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    try
                    {
                        // Process(false) is expected to leave its result in
                        // session.ScannedContainer, which the next step reads.
                        ContainerScanned containerScanned = new ContainerScanned(
                            new ContainerScannedOperation(manager, dialog, session, sessionService),
                            barcodeAsString, ContainerType.None, "X", true);
                        CreateWorkflowController(containerScanned).Process(false);

                        IContainer containerSearched = session.ScannedContainer;
                        // Only containers without a ContainerId are validated. If ErrorsHandled
                        // returns false, the list is refreshed and nothing is added. A
                        // GotoMdmException ends the flow without a refresh.
                        if (string.IsNullOrWhiteSpace(containerSearched.ContainerId))
                        {
                            IValidator validator = ValidatorFactory.instance.GetValidator(containerSearched);
                            try
                            {
                                validator.Validate(Transactions.MasterdataMaintenance);
                                if (validator.HasErrors)
                                {
                                    if (!await ErrorsHandled(this, validator.Errors, Transactions.MasterdataMaintenance, containerSearched))
                                    {
                                        InitData();
                                        return;
                                    }
                                }
                            }
                            catch (GotoMdmException)
                            {
                                return;
                            }
                        }

                        // Passes session.ScannedContainer again, not the local copy, so any change
                        // that validation made to the session is picked up.
                        ContainerListAddContainer containerListAddContainer = new ContainerListAddContainer(
                            new ContainerListAddContainerOperation(manager, session, sessionService, dialog), session.ScannedContainer, string.Empty);
                        CreateWorkflowController(containerListAddContainer).Process(false);
                        
                        InitData();
                    }
                    catch (EmptyBarcodeException)
                    {
                    }
                    catch (NoContainerFoundException)
                    {
                        // An unknown barcode is handed to HandleNoContainerFound.
                        if (HandleNoContainerFound(barcodeAsString))
                        {
                            return;
                        }
                    }
                    catch (LegacyMappingException)
                    {
                    }
                    catch (WasConnectionErrorException)
                    {
                        // in case the system is offline, do nothing
                    }
                    catch (Exception exception)
                    {
                        // Other failures are logged and not rethrown, so they never leave the
                        // spinner task.
                        this.log.Error(this, "ContainerListScanContainerAction - OkClicked", exception, nameof(OkClicked), 176);
                    }

                    await Task.CompletedTask;
                });
            }
            finally
            {
                // Clears the input field and releases the gate whether the flow succeeded,
                // returned early or failed.
                ScannedBarcode = string.Empty;
                Interlocked.Exchange(ref isOkRunning, 0);
            }
        }

        /// <summary>
        /// A non-empty string returned by CompleteContainerList is inserted into the created-list
        /// message. The action then starts a new process and goes to the application selection
        /// view. An empty result leaves the screen unchanged.
        /// </summary>
        public async void CompleteClicked()
        {
            await ExecuteProtected("CompleteContainerList", async () =>
            {
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    string result = sessionService.CompleteContainerList();
                    if (!result.Equals(string.Empty))
                    {
                        // Blocks on the dialog task before the process is replaced and navigation
                        // happens.
                        dialog.QueueDialog(IDialogService.DialogType.OK, null, string.Format(manager.GetString("DIALOG_CONTAINER_LIST_CREATED"), result)).GetAwaiter().GetResult();
                        LeaveProcess();
                        Navigate("glSelectApplicationView");
                    }

                    await Task.CompletedTask;
                });
            });
        }

        /// <summary>
        /// The TaskCompletionSource turns the callback-based dialog into the returned result. The
        /// first callback discards the process and yields false, and the second yields true with no
        /// change. A process that has not started yields false at once.
        /// </summary>
        public override async Task<bool> CancelClicked()
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            if (session.ContainerListProcess.IsStarted)
            {
                await dialog.QueueDialog(IDialogService.DialogType.Confirm, IDialogService.DialogButtons.OKCancel,
                    null, manager.GetString("DIALOG_CANCEL_TRANSACTION"), new Func<Task>[]
                    {
                        new Func<Task>(async () =>
                        {
                            LeaveProcess();
                            tcs.TrySetResult(false);
                            await Task.CompletedTask;
                        }), new Func<Task>(async () =>
                        {
                            tcs.TrySetResult(true);
                            await Task.CompletedTask;
                        })
                    }, false);
            }
            else
            {
                tcs.TrySetResult(false);
            }

            return await tcs.Task;
        }

        /// <summary>
        /// After this, the next InitData empties ContainerList, because the new process holds no
        /// items.
        /// </summary>
        private void LeaveProcess()
        {
            // leave actual process and start new one
            session.ContainerListProcess = new ContainerListProcess();
        }

        public string ContinuousScanLabel
        {
            get => continuousScanLabel;
            set
            {
                continuousScanLabel = value;
                OnPropertyChanged("ContinuousScanLabel");
            }
        }

        public string ScanButtonText
        {
            get => scanButtonText;
            set
            {
                scanButtonText = value;
                OnPropertyChanged("ScanButtonText");
            }
        }

        // Property-Setter muss OnPropertyChanged aufrufen, sonst passiert nix in der View.
        public string ScannedBarcode
        {
            get => scannedBarcode;
            set => SetProperty(ref scannedBarcode, value);
        }

        public string OkButtonText
        {
            get => okButtonText;
            set
            {
                okButtonText = value;
                OnPropertyChanged("OkButtonText");
            }
        }

        public string CompleteButtonText
        {
            get => completeButtonText;
            set
            {
                completeButtonText = value;
                OnPropertyChanged("CompleteButtonText");
            }
        }

        public string BarcodeLabelText
        {
            get => barcodeLabelText;
            set
            {
                barcodeLabelText = value;
                OnPropertyChanged("BarcodeLabelText");
            }
        }

        public string AlreadyScannedText
        {
            get => alreadyScannedText;
            set
            {
                alreadyScannedText = value;
                OnPropertyChanged("AlreadyScannedText");
            }
        }

        public string QtyLabelText
        {
            get => qtyLabelText;
            set
            {
                qtyLabelText = value;
                OnPropertyChanged("QtyLabelText");
            }
        }

        public bool IsCompleteEnabled
        {
            get => isCompleteEnabled;
            set
            {
                isCompleteEnabled = value;
                OnPropertyChanged("IsCompleteEnabled");
            }
        }

        /// <summary>
        /// InitData changes this collection in place. Assigning a new one raises a ContainerList
        /// change so the view rebinds.
        /// </summary>
        public ObservableCollection<KeyValuePair<string, string>> ContainerList
        {
            get => containerList;
            set
            {
                containerList = value;
                OnPropertyChanged("ContainerList");
            }
        }
    }
}
