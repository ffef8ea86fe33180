/*
 * Runs a scanning screen that gathers containers into session.ContainerListProcess and then
 * assigns one test date to all of them. Perform sets the labels and switches the session to the
 * ContainerServices transaction. A scan or OK press goes through OkClicked, which resolves the
 * barcode to session.ScannedContainer, validates it for testing and may ask about containers of
 * picking type "019"; it then adds the container to the list and rebuilds GroupedData through
 * InitData. CompleteClicked sends session.AssignedTestDate for every listed container, and both it
 * and a cancel end in LeaveProcess, which resets the list and steps back.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Util;
using Vallalor.Babel.Process;
using PellaLix.Action.Abstract;
using PellaLix.Workflow;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.Interface;

namespace PellaLix.Action
{
    public class TestScanContainerAction : AContainerAction
    {
        protected override bool EnableScanning => true;
        /// <summary>
        /// Re-entry flag for OkClicked: 0 when idle, 1 while a scan is being processed. It is only
        /// changed through Interlocked.Exchange, so a second scan that arrives mid-run is dropped
        /// rather than queued.
        /// </summary>
        private int isOkRunning; // Method internal only check on Okclick
        /// <summary>
        /// Rows shown on screen, one per listed container; InitData replaces the whole collection
        /// rather than editing it.
        /// </summary>
        private ObservableCollection<KeyValuePair<string, string>> groupedData = new ObservableCollection<KeyValuePair<string, string>>();

        [Inject]
        public TestScanContainerAction(ActionConfig actionConfig, IHardwareType hardwareType) : base(hardwareType, actionConfig)
        {

        }

        /// <summary>
        /// Only sets texts and session state; the list itself is filled later, by InitData after
        /// each added container.
        /// </summary>
        public override void Perform()
        {
            NavigationActionText = manager.GetString("SCAN_FIRST_LABEL");
            NavigationFormTitle = manager.GetString("TESTING");
            // LeaveProcess switches this back to Testing, so the ContainerServices transaction
            // lasts only while this screen is active.
            session.Transaction.Transaction = Transactions.ContainerServices;
            session.SelectedContainerType = ContainerType.None;

            OkButtonText = manager.GetString("OK");
            CompleteButtonText = manager.GetString("COMPLETE");
            BarcodeLabelText = manager.GetString("BARCODE");
            ContinuousScanLabel = manager.GetString("CAMERA_SCANNER_CONTINUOUS");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
        }

        /// <summary>
        /// Rebuilds the shown rows from session.ContainerListProcess.ItemList, keying each row with
        /// BarcodeLabelText, so Perform must have set that label first. With three listed
        /// containers, GroupedData gets three rows. When no list process exists, the rows and
        /// CompleteEnabled stay as they were.
        /// </summary>
        private void InitData()
        {
            if (session.ContainerListProcess == null)
            {
                return;
            }

            List<KeyValuePair<string, string>> data = new List<KeyValuePair<string, string>>();
            foreach (var container in session.ContainerListProcess.ItemList)
            {
                data.AddRange(new[]
                {
                    new KeyValuePair<string, string>(BarcodeLabelText, container.DisplayedBarcode)
                });
            }

            // A new collection raises GroupedData's change notice, so the view picks up the
            // rebuilt rows at once.
            GroupedData = new ObservableCollection<KeyValuePair<string, string>>(data);

            // Complete becomes available only once the list process reports that it has started.
            CompleteEnabled = session.ContainerListProcess.IsStarted;
        }

        /// <summary>
        /// The base class handles the scan first; empty input stops here, and OkClicked repeats
        /// that check for direct calls.
        /// </summary>
        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);
            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }
            OkClicked(barcodeAsString);
        }

        /// <summary>
        /// Handles one barcode end to end inside the spinner: look up, validate, optional
        /// confirmation, add to list, refresh. Exceptions from these steps are caught inside the
        /// spinner task, so the flag reset after it still runs on those paths.
        /// </summary>
        public async void OkClicked(string barcodeAsString)
        {
            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }

            // Exchange returns the old value: 1 means another run holds the flag, so this call
            // leaves without touching it.
            if (Interlocked.Exchange(ref isOkRunning, 1) == 1)
            {
                return; // already processing → ignore
            }

            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                try
                {
                    // After Process, the looked-up container is read from
                    // session.ScannedContainer, which the next lines rely on.
                    ICommand cmd = new ContainerScanned(new ContainerScannedOperation(manager, dialog, session, sessionService), barcodeAsString, ContainerType.None, "X", false);
                    IWorkflowController wc = new WorkflowController(cmd);
                    wc.Process();
                    IContainer container = session.ScannedContainer;
                    // Cleared only after the lookup succeeded; a NoContainerFoundException thrown
                    // by Process leaves ScannedBarcode unchanged for HandleNoContainerFound below.
                    ScannedBarcode = string.Empty;

                    IValidator validator = ValidatorFactory.instance.GetValidator(container);
                    // Validation runs against the Testing transaction, while ErrorsHandled gets
                    // ContainerServices; when ErrorsHandled returns false, the container is not
                    // added.
                    validator.Validate(Transactions.Testing);
                    if (validator.HasErrors)
                    {
                        if (!await ErrorsHandled(this, validator.Errors, Transactions.ContainerServices, container))
                        {
                            return;
                        }
                    }

                    // For picking type "019", a container not yet in the list triggers a yes/no
                    // question that shows its PickingNumber as a scheduled test date. Yes runs
                    // SetScheduledTestingDate with an empty date for this container alone and
                    // skips adding it; no continues to the add step.
                    if (container.CheckResult.PickingType.Equals("019"))
                    {
                        ContainerListPosition cp = new ContainerListPosition(container);


                        if (!session.ContainerListProcess.ContainsItem(cp))
                        {
                            string question = string.Format(manager.GetString("DIALOG_TEST_DATE_ALREADY_ASSIGNED"), StringUtil.ConvertScheduledTestDateToExternalFormat(container.CheckResult.PickingNumber));
                            bool isReturn = false;
                            // The dialog task is waited on synchronously, and isReturn is read
                            // only after that wait; only the first (yes) callback sets it.
                            dialog.QueueDialog(IDialogService.DialogType.confirmation, IDialogService.DialogButtons.yesno, container.Barcode,
                            question, new Func<Task>[]
                            {
                                async () =>
                                {
                                    var containerList = new List<IContainer> { container };
                                    try
                                    {
                                        ICommand cmdScheduled = new SetScheduledTestingDate(new SetScheduledTestingDateOperation(sessionService), containerList, string.Empty);
                                        wc = new WorkflowController(cmdScheduled);
                                        wc.Process();
                                    }
                                    catch (Exception e)
                                    {
                                        // Even when this command fails, isReturn is still set, so
                                        // the container is not added.
                                        log.Error(this, "TestScanContainerAction - unpick container: ", e);
                                    }
                                    isReturn = true;
                                    await Task.CompletedTask;
                                },
                                async () =>
                                {
                                    await Task.CompletedTask;
                                }
                            }, false).GetAwaiter().GetResult();
                            if (isReturn)
                            {
                                return;
                            }
                        }

                    }

                    // Adds session.ScannedContainer, the container found above, through the
                    // add-container workflow.
                    cmd = new ContainerListAddContainer(new ContainerListAddContainerOperation(manager, session, sessionService, dialog), session.ScannedContainer, string.Empty);
                    wc = new WorkflowController(cmd);
                    wc.Process();

                    InitData();
                }
                catch (GotoMdmException)
                {
                    // Ends quietly without refreshing the list; EmptyBarcodeException and
                    // LegacyMappingException below are swallowed the same way.
                    return;
                }
                catch (EmptyBarcodeException)
                {
                }
                catch (NoContainerFoundException)
                {
                    // Whatever HandleNoContainerFound returns, nothing else runs in this task
                    // after the catch.
                    if (HandleNoContainerFound(ScannedBarcode))
                    {
                        return;
                    }
                }
                catch (LegacyMappingException)
                {
                }
                catch (WrongContainerTypeException)
                {
                    log.Debug(this, "TestScanContainerAction - OkClicked WrongContainerTypeException");
                    // The only caught case that tells the user: it shows the
                    // PALLET_NOT_PROCESSABLE text and waits for the dialog task.
                    dialog.QueueDialog(IDialogService.DialogType.error, null, manager.GetString("PALLET_NOT_PROCESSABLE")).GetAwaiter().GetResult();
                }
                catch (WasConnectionErrorException)
                {
                    // Nothing to do here.
                    log.Debug(this, "TestScanContainerAction - OkClicked WasConnectionErrorException");
                }
                catch (Exception e)
                {
                    log.Error(this, "TestScanContainerAction - OkClicked", e);
                }
                await Task.CompletedTask;
            });
            // Releases the flag once the spinner task has finished, so the next scan is accepted.
            Interlocked.Exchange(ref isOkRunning, 0);
        }

        /// <summary>
        /// The label and text properties below raise change notices by name so bound views refresh.
        /// </summary>
        private string continuousScanLabel;
        public string ContinuousScanLabel
        {
            get { return continuousScanLabel; }
            set
            {
                continuousScanLabel = value;
                OnPropertyChanged(nameof(ContinuousScanLabel));
            }
        }

        private string scanButtonText;
        public string ScanButtonText
        {
            get
            {
                return scanButtonText;
            }

            set
            {
                scanButtonText = value;
                OnPropertyChanged(nameof(ScanButtonText));
            }
        }

        /// <summary>
        /// Cleared by OkClicked after a successful lookup, and passed to HandleNoContainerFound
        /// when none is found.
        /// </summary>
        private string scannedBarcode;
        public string ScannedBarcode
        {
            get { return scannedBarcode; }
            set
            {
                SetProperty(ref scannedBarcode, value);
            }
        }

        private bool completeEnabled;
        public bool CompleteEnabled
        {
            get { return completeEnabled; }
            set
            {
                completeEnabled = value;
                OnPropertyChanged(nameof(CompleteEnabled));
            }
        }

        private string barcodeLabelText;
        public string BarcodeLabelText
        {
            get
            {
                return barcodeLabelText;
            }

            set
            {
                barcodeLabelText = value;
                OnPropertyChanged(nameof(BarcodeLabelText));
            }
        }

        private string completeButtonText;
        public string CompleteButtonText
        {
            get
            {
                return completeButtonText;
            }

            set
            {
                completeButtonText = value;
                OnPropertyChanged(nameof(CompleteButtonText));
            }
        }

        private string okButtonText;
        public string OkButtonText
        {
            get
            {
                return okButtonText;
            }

            set
            {
                okButtonText = value;
                OnPropertyChanged(nameof(OkButtonText));
            }
        }

        public ObservableCollection<KeyValuePair<string, string>> GroupedData
        {
            get { return groupedData; }
            set
            {
                groupedData = value;
                OnPropertyChanged(nameof(GroupedData));
            }
        }

        /// <summary>
        /// Needs both a list process and an assigned test date; otherwise it does nothing. It sends
        /// one SetScheduledTestingDate for all listed containers with session.AssignedTestDate, and
        /// with an empty list it skips the command and leaves at once.
        /// </summary>
        public async void CompleteClicked()
        {
            if (session.ContainerListProcess == null || session.AssignedTestDate == null)
            {
                return;
            }

            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                List<IContainer> containerList = new List<IContainer>();
                foreach (ContainerListPosition cp in session.ContainerListProcess.ItemList)
                {
                    containerList.Add(cp.Container);
                }

                if (containerList.Count > 0)
                {
                    try
                    {
                        ICommand cmdScheduled = new SetScheduledTestingDate(new SetScheduledTestingDateOperation(sessionService), containerList, session.AssignedTestDate);
                        IWorkflowController wc = new WorkflowController(cmdScheduled);
                        wc.Process();
                    }
                    catch (ActionAbortedException)
                    {
                        // An aborted command keeps the user on the screen; any other failure is
                        // logged, shown and keeps the user there too.
                        return;
                    }
                    catch (Exception e)
                    {
                        log.Error(this, "TestScanContainerAction - CompleteClicked", e);
                        // Shows the exception's own message to the user.
                        dialog.QueueDialog(IDialogService.DialogType.error, null, e.Message).GetAwaiter().GetResult();
                        return;
                    }
                }

                // Reached only when the command succeeded or there was nothing to send.
                LeaveProcess();
                await Task.CompletedTask;
            });



        }

        /// <summary>
        /// Resolves to false when the screen is left and true when the user chooses to stay. A
        /// started list asks first (yes leaves, no stays); a list not yet started is left without
        /// asking.
        /// </summary>
        public override async Task<bool> CancelClicked()
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            await dialog.ShowSpinnerAndRunTaskAsync(async delegate
            {
                if (session.ContainerListProcess.IsStarted)
                {
                    await dialog.QueueDialog(IDialogService.DialogType.confirmation, IDialogService.DialogButtons.yesno, null, manager.GetString("DIALOG_CANCEL_TRANSACTION"), new Func<Task>[]
                    {
                        async delegate()
                        {
                            LeaveProcess();
                            tcs.TrySetResult(false);
                            await Task.CompletedTask;
                        },
                        async delegate()
                        {
                            tcs.TrySetResult(true);
                            await Task.CompletedTask;
                        }
                    }, false);
                }
                else
                {
                    LeaveProcess();
                    tcs.TrySetResult(false);
                }
            });
            // Waits for whichever path set the result; ConfigureAwait(true) resumes on the
            // captured context.
            return await tcs.Task.ConfigureAwait(true);
        }

        /// <summary>
        /// Shared exit for Complete and Cancel. A fresh ContainerListProcess replaces the old one,
        /// the transaction returns to Testing, the session service unlocks everything and
        /// navigation goes one step back.
        /// </summary>
        private void LeaveProcess()
        {
            session.ContainerListProcess = new ContainerListProcess();
            session.Transaction.Transaction = Transactions.Testing;
            sessionService.UnlockAll();
            navigator.HistoryStepBack();
        }



    }
}
