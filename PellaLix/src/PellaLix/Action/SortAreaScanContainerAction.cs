/*
 * Drives a sorting-area scan screen. Each scanned barcode is resolved and validated through
 * workflow controllers, optionally paired with a claim label, and added to session.SortingArea.
 * The result is mirrored in two buckets, fulls and empties, that the view binds to. Each bucket is
 * a collection of small display groups plus a barcode-to-group dictionary kept in step with it,
 * and CurrentItems points at whichever bucket the selected state chooses. Initialization loads
 * both states from the backend, sets the texts and then builds the state selector, which selects
 * Empties. Collection changes are queued onto the main thread through the dispatcher, while
 * backend calls run on the calling thread. CompleteClicked creates the deliveries, completes the
 * area and leaves the screen.
 */
using Autofac;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Process;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Validating.Validators;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using IContainer = Vallalor.Babel.BO.IContainer;

namespace PellaLix.Action
{
    /// <summary>
    /// Derives from AContainerAction; the session, manager, dialog, log and navigation members used
    /// throughout are not declared here, so they come from the base chain.
    /// </summary>
    public class SortAreaScanContainerAction : Abstract.AContainerAction
    {
        /// <summary>
        /// Set by Perform from the user's ClaimLabel transaction right and the CLAIMLABEL_USED
        /// parameter; RequiresClaimLabel returns false whenever it is off.
        /// </summary>
        private bool setClaimLabel = false;
        /// <summary>
        /// Created anew for each barcode scanned in barcode mode; the following claim-label scan
        /// fills ClaimLabel, and AddContainer does nothing while it is null.
        /// </summary>
        private ClaimData claimData;

        /// <summary>
        /// 0 when idle, 1 while OkClicked runs; swapped with Interlocked so an overlapping scan is
        /// dropped rather than queued.
        /// </summary>
        private int isOkRunning;

        // UI items
        private readonly IUIDispatcherService uIDispatcher;

        /// <summary>
        /// Barcode to display group, one dictionary per bucket; each group is the same object held
        /// in the matching groupedData collection, so removing a barcode must touch both.
        /// </summary>
        private readonly Dictionary<string, ObservableCollection<KeyValuePair<string, string>>> mapFulls = new Dictionary<string, ObservableCollection<KeyValuePair<string, string>>>();
        private readonly Dictionary<string, ObservableCollection<KeyValuePair<string, string>>> mapEmpties = new Dictionary<string, ObservableCollection<KeyValuePair<string, string>>>();
        /// <summary>
        /// Re-entry guard for ApplySelectionType.
        /// </summary>
        private bool suppressSelection = false;
        /// <summary>
        /// Always one of the two groupedData collections, assigned by reference and never copied,
        /// so the view sees later changes to that bucket directly.
        /// </summary>
        private ObservableCollection<ObservableCollection<KeyValuePair<string, string>>> currentItems;
        /// <summary>
        /// Display buckets: each entry is a group whose first pair holds the barcode and whose
        /// second pair holds the scanned-type label and value, as built by BuildGroup.
        /// </summary>
        private readonly ObservableCollection<ObservableCollection<KeyValuePair<string, string>>> groupedDataFulls = new ObservableCollection<ObservableCollection<KeyValuePair<string, string>>>();
        private readonly ObservableCollection<ObservableCollection<KeyValuePair<string, string>>> groupedDataEmpties = new ObservableCollection<ObservableCollection<KeyValuePair<string, string>>>();
        public ObservableCollection<ObservableCollection<KeyValuePair<string, string>>> CurrentItems
        {
            get => currentItems;
            private set
            {
                if (currentItems != value)
                {
                    currentItems = value;
                    OnPropertyChanged(nameof(CurrentItems));
                }
            }
        }

        /// <summary>
        /// Setting it to true forces the selector to the Fulls entry, which applies Fulls to the
        /// sorting area; setting it back to false leaves the current selection in place.
        /// </summary>
        public bool IsTypeFixedToFulls
        {
            get => isTypeFixedToFulls;
            set
            {
                if (isTypeFixedToFulls == value) return;
                isTypeFixedToFulls = value;
                OnPropertyChanged(nameof(IsTypeFixedToFulls));
                OnPropertyChanged(nameof(IsTypeSelectorEnabled));

                if (isTypeFixedToFulls)
                {
                    // The Fulls entry comes from ContainerStatesList, so this assumes InitSpinner
                    // has already filled the list.
                    var fullsItem = ContainerStatesList.FirstOrDefault(x => x.Key == SelectionItemType.Fulls);
                    if (!Equals(SelectedItemState, fullsItem))
                    {
                        SelectedItemState = fullsItem;
                    }
                }

                UpdateNavigationActionText();
            }
        }
        public bool IsTypeSelectorEnabled => !IsTypeFixedToFulls;
 
        protected override bool EnableScanning => true;

        private bool isTypeFixedToFulls = false;

        private string scannedBarcode = string.Empty;
        public string ScannedBarcode
        {
            get => scannedBarcode;
            set => SetProperty(ref scannedBarcode, value, nameof(ScannedBarcode));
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
        private bool barcodeMode;
        public bool BarcodeMode
        {
            get => barcodeMode;
            set
            {
                barcodeMode = value;
                OnPropertyChanged(nameof(BarcodeMode));
            }
        }
        private string barcodeLabelText;
        public string BarcodeLabelText
        {
            get => barcodeLabelText;
            set
            {
                barcodeLabelText = value;
                OnPropertyChanged(nameof(BarcodeLabelText));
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

        private string cancelButtonText;
        public string CancelButtonText
        {
            get => cancelButtonText;
            set
            {
                cancelButtonText = value;
                OnPropertyChanged(nameof(CancelButtonText));
            }
        }

        private string completeButtonText;
        public string CompleteButtonText
        {
            get => completeButtonText;
            set
            {
                completeButtonText = value;
                OnPropertyChanged(nameof(CompleteButtonText));
            }
        }

        private bool completeEnabled;
        public bool CompleteEnabled
        {
            get => completeEnabled;
            set
            {
                completeEnabled = value;
                OnPropertyChanged(nameof(CompleteEnabled));
            }
        }

        private string messageLabelText;
        public string MessageLabelText
        {
            get => messageLabelText;
            set
            {
                messageLabelText = value;
                OnPropertyChanged(nameof(MessageLabelText));
            }
        }

        private string fullsLabelText;
        public string FullsLabelText
        {
            get => fullsLabelText;
            set
            {
                fullsLabelText = value;
                OnPropertyChanged(nameof(FullsLabelText));
            }
        }

        private string emptiesLabelText;
        public string EmptiesLabelText
        {
            get => emptiesLabelText;
            set
            {
                emptiesLabelText = value;
                OnPropertyChanged(nameof(EmptiesLabelText));
            }
        }

        private string scannedContainersText;
        public string ScannedContainersText
        {
            get => scannedContainersText;
            set
            {
                scannedContainersText = value;
                OnPropertyChanged(nameof(ScannedContainersText));
            }
        }

        private string scannedContainers;
        public string ScannedContainers
        {
            get => scannedContainers;
            set
            {
                scannedContainers = value;
                OnPropertyChanged(nameof(ScannedContainers));
            }
        }

        private int itemCount;
        public int ItemCount
        {
            get => itemCount;
            set
            {
                itemCount = value;
                OnPropertyChanged(nameof(ItemCount));
            }
        }

        private string continuousScanLabel;
        public string ContinuousScanLabel
        {
            get => continuousScanLabel;
            set
            {
                continuousScanLabel = value;
                OnPropertyChanged(nameof(ContinuousScanLabel));
            }
        }

        private ObservableCollection<KeyValuePair<SelectionItemType, string>> containerStatesList = new ObservableCollection<KeyValuePair<SelectionItemType, string>>();
        public ObservableCollection<KeyValuePair<SelectionItemType, string>> ContainerStatesList
        {
            get => containerStatesList;
            set
            {
                containerStatesList = value;
                OnPropertyChanged(nameof(ContainerStatesList));
            }
        }

        /// <summary>
        /// Nullable so the view can clear it; a null value is stored but applies nothing.
        /// </summary>
        public KeyValuePair<SelectionItemType, string>? SelectedItemState
        {
            get
            {
                return selectedItemState;
            }
            set
            {
                var old = selectedItemState;
                if (!Equals(old, value))
                {
                    selectedItemState = value;
                    OnPropertyChanged(nameof(SelectedItemState));
                }

                if (value == null)
                {
                    return;
                }

                var selectedKey = value.Value.Key;
                // ApplySelectionType runs even when the value did not change, so reselecting the
                // same state still refreshes the shown bucket and the counts.
                ApplySelectionType(selectedKey);
            }
        }

        /// <summary>
        /// Writes the state into session.SortingArea.Status, which OkClicked and RequiresClaimLabel
        /// read later. It then swaps CurrentItems to the matching bucket and refreshes the counts
        /// and the header text.
        /// </summary>
        private void ApplySelectionType(SelectionItemType type)
        {
            // A nested call made while a selection is being applied returns at once. The flag is
            // cleared in finally, so it covers only the synchronous part and not the queued UI
            // update.
            if (suppressSelection) return;
            suppressSelection = true;
            try
            {
                // Update domain state
                session.SortingArea.Status = type;

                // Update UI collection and current items
                var target = type == SelectionItemType.Fulls ? groupedDataFulls : groupedDataEmpties;
                // Queued to the main thread because CurrentItems and the counts are bound to the
                // view.
                uIDispatcher.BeginInvokeOnMainThread(() =>
                {
                    if (!ReferenceEquals(CurrentItems, target))
                    {
                        CurrentItems = target;
                    }
                    UpdateCounts();
                });

                UpdateNavigationActionText();
            }
            finally
            {
                suppressSelection = false;
            }
        }

        private KeyValuePair<SelectionItemType, string>? selectedItemState;

        [Inject]
        public SortAreaScanContainerAction(ActionConfig actionConfig, IHardwareType hardwareType, IUIDispatcherService uIDispatcher)
            : base(hardwareType, actionConfig)
        {
            requiresTasksOnInitialization = true;
            this.uIDispatcher = uIDispatcher;
            // Starts by showing the empties bucket, which matches the Empties default that
            // InitSpinner selects.
            this.currentItems = this.groupedDataEmpties;
        }

        /// <summary>
        /// Returns without changes when no user is logged on. Otherwise it resets the selected
        /// container type, decides whether claim labels are used, and starts in barcode mode, where
        /// the next scan is treated as a container.
        /// </summary>
        public override void Perform()
        {
            if (session.User == null)
            {
                return;
            }

            session.SelectedContainerType = ContainerType.None;
            setClaimLabel = session.User.Credentials.IsValidTransaction(Transactions.ClaimLabel) && session.User.ParameterActive("CLAIMLABEL_USED");

            BarcodeMode = true;
        }

        /// <summary>
        /// Order matters: InitData fills the buckets, and SetText reads the sorting-area status for
        /// the header. InitSpinner then selects Empties, which writes that state back to the
        /// sorting area through ApplySelectionType whenever the selection changes.
        /// </summary>
        protected override Task TasksOnInitialization()
        {
            InitData();
            SetText();
            InitSpinner();
            return base.TasksOnInitialization();
        }

        /// <summary>
        /// Runs on the main thread. Empties is listed first and becomes the default selection.
        /// CurrentItems is also pointed at empties directly, because the setter is skipped when
        /// that state is already selected.
        /// </summary>
        protected void InitSpinner()
        {
            uIDispatcher.BeginInvokeOnMainThread(() =>
            {
                // Build state selection (Empties + Fulls)
                ContainerStatesList.Clear();
                ContainerStatesList.Add(new KeyValuePair<SelectionItemType, string>(SelectionItemType.Empties, manager.GetString("EMPTY")));
                ContainerStatesList.Add(new KeyValuePair<SelectionItemType, string>(SelectionItemType.Fulls, manager.GetString("FULL")));
                OnPropertyChanged(nameof(ContainerStatesList));

                var defaultState = ContainerStatesList.First(kv => kv.Key == SelectionItemType.Empties);
                if (!Equals(SelectedItemState, defaultState))
                {
                    SelectedItemState = defaultState;
                }

                if (!ReferenceEquals(CurrentItems, groupedDataEmpties))
                {
                    CurrentItems = groupedDataEmpties;
                }
                UpdateCounts();
                OnPropertyChanged(nameof(IsTypeSelectorEnabled));
            });
        }

        /// <summary>
        /// Loads every label through the localisation manager and clears the barcode entry field.
        /// </summary>
        protected void SetText()
        {
            NavigationFormTitle = manager.GetString("SORTING_AREA");
            OkButtonText = manager.GetString("OK");
            CompleteButtonText = manager.GetString("COMPLETE");
            CancelButtonText = manager.GetString("END");
            FullsLabelText = manager.GetString("FULL");
            EmptiesLabelText = manager.GetString("EMPTY");
            BarcodeLabelText = manager.GetString("BARCODE");
            ScannedContainersText = manager.GetString("SCANNEDCONTAINERS");
            ContinuousScanLabel = manager.GetString("CAMERA_SCANNER_CONTINUOUS");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
            UpdateNavigationActionText();
            ScannedBarcode = string.Empty;
        }
        /// <summary>
        /// Any status other than Fulls or Empties shows the unknown-selection text.
        /// </summary>
        private void UpdateNavigationActionText()
        {
            switch (session.SortingArea.Status)
            {
                case SelectionItemType.Fulls:
                    NavigationActionText = manager.GetString("SORT_AREA_SELECTION_FULL");
                    break;
                case SelectionItemType.Empties:
                    NavigationActionText = manager.GetString("SORT_AREA_SELECTION_EMPTIES");
                    break;
                default:
                    NavigationActionText = manager.GetString("SORT_AREA_SELECTION_UNKNOWN");
                    break;
            }
            OnPropertyChanged(nameof(NavigationActionText));
        }

        /// <summary>
        /// Every non-empty scan goes to OkClicked, which decides from BarcodeMode whether it is a
        /// container barcode or a claim label.
        /// </summary>
        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);

            if (!string.IsNullOrEmpty(barcodeAsString))
            {
                OkClicked(barcodeAsString);
            }
        }

        // Select the target bucket for a given state
        private (ObservableCollection<ObservableCollection<KeyValuePair<string, string>>> target, Dictionary<string, ObservableCollection<KeyValuePair<string, string>>> targetMap) GetBucket(SelectionItemType t)
        {
            // Any state other than Fulls maps to the empties bucket.
            return t == SelectionItemType.Fulls ? (groupedDataFulls, mapFulls) : (groupedDataEmpties, mapEmpties);
        }

        // Create a UI group for a single container position
        private ObservableCollection<KeyValuePair<string, string>> BuildGroup(ContainerListPosition item)
        {
            // The barcode pair has an empty value; the second pair is the one UpdateGroup
            // replaces.
            return new ObservableCollection<KeyValuePair<string, string>> {
                new KeyValuePair<string, string>(item.Barcode, string.Empty),
                new KeyValuePair<string, string>(manager.GetString("SCANNED_TYPE"), item.DisplayedScannedType)
            };
        }

        // Update scanned type display in an existing group
        private void UpdateGroup(ObservableCollection<KeyValuePair<string, string>> group, ContainerListPosition item)
        {
            // Index 1 is replaced with a new pair, because KeyValuePair is immutable; assigning by
            // index raises a replace change for the bound view.
            if (group.Count >= 2)
                group[1] = new KeyValuePair<string, string>(manager.GetString("SCANNED_TYPE"), item.DisplayedScannedType);
        }

        // Resolve barcode across buckets
        private (SelectionItemType? type, ObservableCollection<KeyValuePair<string, string>> group) FindBucketForBarcode(string barcode)
        {
            // Fulls is checked first, so a barcode present in both maps reports Fulls.
            if (mapFulls.TryGetValue(barcode, out var g1)) return (SelectionItemType.Fulls, g1);
            if (mapEmpties.TryGetValue(barcode, out var g2)) return (SelectionItemType.Empties, g2);
            return (null, null);
        }

        // Remove a barcode from a specific bucket
        private void RemoveFromBucket(SelectionItemType type, string barcode)
        {
            // Does nothing if the barcode is not in that bucket.
            var (bucket, map) = GetBucket(type);
            if (map.TryGetValue(barcode, out var group))
            {
                bucket.Remove(group);
                map.Remove(barcode);
            }
        }

        // Update counts based on groups and selected item
        private void UpdateCounts()
        {
            // ItemCount counts only the shown bucket, while ScannedContainers counts both.
            // Example: 3 fulls and 2 empties with empties shown give ItemCount 2 and
            // ScannedContainers "5".
            var total = groupedDataFulls.Count + groupedDataEmpties.Count;
            var filtered = CurrentItems?.Count ?? 0;
            ItemCount = filtered;
            ScannedContainers = total.ToString();
        }

        // Add or update a position depending on its status
        private void AddOrUpdate(ContainerListPosition item)
        {
            // Keyed by barcode and placed by the position's Status. Example: barcode A shown under
            // empties and now reported with status Fulls is removed from empties and gets a new
            // group in fulls. A second call for A with Fulls only refreshes its scanned type.
            var status = item.Status;
            var (targetBucket, targetMap) = GetBucket(status);

            var known = FindBucketForBarcode(item.Barcode);
            // Moves the barcode out of the bucket it was found in when its state has changed.
            if (known.type is { } prevType && prevType != status)
            {
                RemoveFromBucket(prevType, item.Barcode);
            }

            if (targetMap.TryGetValue(item.Barcode, out var existingGroup))
            {
                UpdateGroup(existingGroup, item);
            }
            else
            {
                var group = BuildGroup(item);
                targetBucket.Add(group);
                targetMap[item.Barcode] = group;
            }
            UpdateCounts();
        }

        /// <summary>
        /// Called only on the first load, when both buckets are empty; every position is added on
        /// the main thread.
        /// </summary>
        private void InitPickables(List<ContainerListPosition> containersList)
        {
            uIDispatcher.BeginInvokeOnMainThread(() =>
            {
                foreach (var pos in containersList)
                {
                    AddOrUpdate(pos);
                }
            });
        }

        /// <summary>
        /// Brings the buckets in line with the backend in three steps. Barcodes listed as removed
        /// go first, then barcodes no longer returned for either state. Finally, the added and
        /// current positions are inserted or updated through AddOrUpdate.
        /// </summary>
        private void ApplyDeltaFromSortingArea()
        {
            // Gather current backend deltas
            var removedBarcodes = new HashSet<string>((session.SortingArea.RemovedContainer ?? new List<ContainerListPosition>()).Select(x => x.Barcode), StringComparer.Ordinal);
            // An added barcode that is also listed as removed is left out, so removal wins. Both
            // lists are copied into new collections here, so clearing the session lists at the end
            // does not empty what the queued UI work applies.
            var added = (session.SortingArea.AddedContainer ?? new List<ContainerListPosition>()).Where(x => !removedBarcodes.Contains(x.Barcode)).ToList();

            // Fetched on the calling thread before dispatching, so the queued work uses this
            // snapshot.
            var fulls = GetContainersFor(SelectionItemType.Fulls);
            var empties = GetContainersFor(SelectionItemType.Empties);
            var currentBarcodes = new HashSet<string>(fulls.Select(f => f.Barcode).Concat(empties.Select(e => e.Barcode)), StringComparer.Ordinal);

            // Apply to UI
            uIDispatcher.BeginInvokeOnMainThread(() =>
            {
                // Remove first
                foreach (var barcode in removedBarcodes)
                {
                    if (mapFulls.ContainsKey(barcode)) RemoveFromBucket(SelectionItemType.Fulls, barcode);
                    if (mapEmpties.ContainsKey(barcode)) RemoveFromBucket(SelectionItemType.Empties, barcode);
                }

                // Reconcile barcodes present in UI but no longer present in backend (unscanned externally)
                var stale = mapFulls.Keys.Where(k => !currentBarcodes.Contains(k)).ToList();
                // The keys were copied with ToList before removing, because a dictionary cannot be
                // changed while it is enumerated.
                foreach (var barcode in stale)
                {
                    RemoveFromBucket(SelectionItemType.Fulls, barcode);
                }
                stale = mapEmpties.Keys.Where(k => !currentBarcodes.Contains(k)).ToList();
                foreach (var barcode in stale)
                {
                    RemoveFromBucket(SelectionItemType.Empties, barcode);
                }

                // Then add/update
                foreach (var pos in added)
                {
                    AddOrUpdate(pos);
                }
                // Current backend positions are reapplied so that a container whose state changed
                // moves between buckets.
                foreach (var pos in fulls)
                {
                    AddOrUpdate(pos);
                }
                foreach (var pos in empties)
                {
                    AddOrUpdate(pos);
                }

                UpdateCounts();
            });

            // Clearing marks the deltas as consumed, so the next refresh does not apply them
            // again.
            session.SortingArea.AddedContainer?.Clear();
            session.SortingArea.RemovedContainer?.Clear();
        }

        // Helper to retrieve containers for a given state without breaking current selection
        private List<ContainerListPosition> GetContainersFor(SelectionItemType type)
        {
            // GetContainer is called while Status holds the requested state. The finally restores
            // the caller's state even if the call throws, and a null result becomes an empty list.
            var original = session.SortingArea.Status;
            try
            {
                session.SortingArea.Status = type;
                var list = session.SortingArea.GetContainer();
                return list != null ? list.ToList() : new List<ContainerListPosition>();
            }
            finally
            {
                session.SortingArea.Status = original;
            }
        }

        private void InitData()
        {
            // Complete is enabled from the sorting area's Ready2Process flag on every refresh.
            CompleteEnabled = session.SortingArea.Ready2Process;
            var containersList = GetContainersFor(SelectionItemType.Fulls).Concat(GetContainersFor(SelectionItemType.Empties)).ToList();

            // Both buckets empty and data available means a first load. Every other case,
            // including empty backend data, takes the delta path.
            if (groupedDataFulls.Count == 0 && groupedDataEmpties.Count == 0 && containersList.Count > 0)
            {
                InitPickables(containersList);
            }
            else
            {
                // Apply incremental changes from backend to avoid duplicates between state lists
                ApplyDeltaFromSortingArea();
            }

            // Runs on the calling thread, so it may count before the queued UI work has been
            // applied; that queued work updates the counts again itself.
            UpdateCounts();
        }

        /// <summary>
        /// Handles one scan in two modes. In barcode mode the barcode is resolved through the
        /// ContainerScanned workflow and validated for the sorting area. The container is then
        /// added, or, if RequiresClaimLabel holds, the screen switches to claim-label mode. In
        /// claim-label mode the scan is stored as the claim label and the previously scanned
        /// container is added. Because it is async void, callers cannot await it.
        /// </summary>
        public async void OkClicked(string barcodeAsString)
        {
            // Exchange returns the previous value: 1 means another scan is in progress, and this
            // one is dropped.
            if (Interlocked.Exchange(ref isOkRunning, 1) == 1)
            {
                return;
            }

            try
            {
                // The empty check sits inside try, so finally still releases the flag and clears
                // the entry field.
                if (string.IsNullOrEmpty(barcodeAsString))
                {
                    return;
                }

                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    if (BarcodeMode)
                    {
                        try
                        {
                            claimData = new ClaimData
                            {
                                Barcode = barcodeAsString
                            };

                            IWorkflowController controller = new WorkflowController(new ContainerScanned(new ContainerScannedOperation(manager, dialog, session, sessionService), barcodeAsString, ContainerType.None, "X", true));
                            controller.Process();

                            // The validator works on the container that the scan workflow stored
                            // in session.ScannedContainer.
                            var validator = ValidatorFactory.instance.GetValidator(session.ScannedContainer);
                            validator.Validate(Transactions.SortingArea);

                            if (validator.HasErrors)
                            {
                                // Errors go to ErrorsHandled with the fulls or empties scan
                                // transaction, chosen by the current sorting-area state. If they
                                // are not handled, the thrown exception is caught and logged
                                // below, so the container is not added.
                                if (!await ErrorsHandled(session.SortingArea, validator.Errors, session.SortingArea.Status.Equals(SelectionItemType.Fulls) ? Transactions.ScanFullsForSortArea : Transactions.ScanEmptiesForSortArea, session.ScannedContainer))
                                {
                                    throw new Exception("SortAreaScanContainerAction - OkClicked - !ErrorsHandled");
                                }
                            }

                            // Example: claim labels are on, the state is Fulls, and the container
                            // is full, batchable, and locked with type 01 and a lock number.
                            // BarcodeMode then becomes false, and the next scan is read as a claim
                            // label.
                            BarcodeMode = !RequiresClaimLabel(session.ScannedContainer);

                            if (BarcodeMode)
                            {
                                AddContainer(session.ScannedContainer);
                            }
                            else
                            {
                                BarcodeLabelText = manager.GetString("RETURNCLAIMS_CLAIMSCAN_LABEL");
                            }
                        }
                        catch (GotoMdmException)
                        {
                            // Returns without adding the container.
                            return;
                        }
                        catch (EmptyBarcodeException)
                        {
                            // noop
                        }
                        catch (NoContainerFoundException)
                        {
                            // HandleNoContainerFound decides whether to stop here; otherwise
                            // processing falls through to the end of the task.
                            if (HandleNoContainerFound(barcodeAsString))
                            {
                                return;
                            }
                        }
                        catch (LegacyMappingException)
                        {
                            //noop
                        }
                        catch (WasConnectionErrorException)
                        {
                            //noop
                        }
                        catch (PalletisedContainerScannedException ex)
                        {
                            switch (ex.Result)
                            {
                                case PalletDialogResult.GoPalletise:
                                    navigator.SetMark();
                                    // Uses the scanned pallet itself, or the pallet of a scanned
                                    // cylinder.
                                    session.Palletisation = new Palletisation(session.ScannedContainer is Pallet ? session.ScannedContainer as Pallet : (session.ScannedContainer as Cylinder).Pallet);
                                    Navigate("palletScanCylindersView");
                                    break;
                                case PalletDialogResult.Cancel:
                                    break;
                            }
                        }
                        catch (Exception e)
                        {
                            log.Error(this, "SortAreaScanContainerAction - OkClicked", e, nameof(OkClicked), 569);
                        }
                    }
                    else
                    {
                        // Claim-label mode restores barcode mode first, so the next scan is a
                        // container barcode again.
                        BarcodeLabelText = manager.GetString("BARCODE");
                        BarcodeMode = true;
                        claimData.ClaimLabel = barcodeAsString;
                        // claimData is the one created by the preceding barcode scan, and
                        // AddContainer copies the label onto the container.
                        AddContainer(session.ScannedContainer);
                    }

                    await Task.CompletedTask;
                }, null, 360000);
            }
            finally
            {
                ScannedBarcode = string.Empty;
                Interlocked.Exchange(ref isOkRunning, 0);
            }
        }

        /// <summary>
        /// Runs the SortAreaAddContainer workflow for the scanned container, then reloads the
        /// buckets and applies the claim label. The workflow gets removeAction; if it calls it for
        /// a barcode, that barcode leaves both buckets and the reload and claim label are skipped.
        /// Any exception is logged and swallowed.
        /// </summary>
        private void AddContainer(IContainer container)
        {
            // Also returns when no barcode scan has created claimData yet.
            if (container == null || claimData == null)
            {
                return;
            }

            try
            {
                bool wasRemoved = false;
                // wasRemoved is captured by the lambda, so a call made before controller.Process
                // returns is visible in the check below.
                System.Action<string> removeAction = barcode =>
                {
                    RemoveContainerFromUi(barcode);
                    wasRemoved = true;
                };
                IWorkflowController controller = new WorkflowController(new SortAreaAddContainer(new SortAreaAddContainerOperation(manager, dialog, sessionManager, sessionService, removeAction), session.ScannedContainer, session.SortingArea, this));
                controller.Process();

                if (wasRemoved)
                {
                    return;
                }

                // InitData takes the delta path unless both buckets are still empty.
                InitData();

                if (container is IBatchable batchable)
                {
                    // The label is set on the container after the add workflow and the reload have
                    // run.
                    batchable.ClaimLabel = claimData.ClaimLabel;
                }
            }
            catch (Exception e)
            {
                log.Error(this, "SortAreaScanContainerAction - OkClicked", e, nameof(AddContainer), 628);
            }
        }

        /// <summary>
        /// Removes the barcode from whichever bucket holds it, on the main thread, and refreshes
        /// the counts.
        /// </summary>
        private void RemoveContainerFromUi(string barcode)
        {
            uIDispatcher.BeginInvokeOnMainThread(() =>
            {
                if (mapFulls.TryGetValue(barcode, out var group))
                {
                    groupedDataFulls.Remove(group);
                    mapFulls.Remove(barcode);
                }

                if (mapEmpties.TryGetValue(barcode, out var groupEmpty))
                {
                    groupedDataEmpties.Remove(groupEmpty);
                    mapEmpties.Remove(barcode);
                }
                UpdateCounts();
            });
        }

        /// <summary>
        /// Creates each delivery of the sorting area, then completes the sorting area and navigates
        /// to the application selection view. Any failure while creating deliveries stops the loop
        /// and skips completion. A failed completion is logged and the screen stays open.
        /// </summary>
        public async void CompleteClicked()
        {
            await ExecuteProtected("CompleteSortingArea", async () =>
            {
                // Does nothing when no user is logged on.
                if (session.User == null)
                {
                    return;
                }
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    try
                    {
                        foreach (var delivery in session.SortingArea.GetDeliveries())
                        {
                            var createDeliveryController = new WorkflowController(new CreateDelivery(new CreateDeliveryOperation(session, dialog, manager, languages, sessionService), false, delivery.ShipToParty, session.User.Werks, delivery.VkOrg, session.User.VtWeg, delivery.Spart, delivery.DeliveryType, session.User.VkBur, string.Empty, string.Empty, false, string.Empty, string.Empty, string.Empty));
                            createDeliveryController.Process();
                            // Customer and party data are copied from session.SelectedDelivery
                            // after each creation, and then the delivery is marked closed.
                            delivery.ShipToCustomer = session.SelectedDelivery.ShipToCustomer;
                            delivery.SoldToCustomer = session.SelectedDelivery.SoldToCustomer;
                            delivery.SoldToParty = session.SelectedDelivery.SoldToParty;
                            delivery.IsOpen = false;
                        }
                    }
                    catch (InvalidCustomerNumberException e)
                    {
                        // An invalid customer number is shown to the user as well as logged; other
                        // errors are only logged.
                        dialog.QueueDialog(IDialogService.DialogType.Error, null, e.Message).GetAwaiter().GetResult();
                        log.Error(this, nameof(CompleteClicked), e, nameof(CompleteClicked), 686);
                        return;
                    }
                    catch (Exception e)
                    {
                        log.Error(this, "SortAreaInitDeliveriesAction - OkClicked", e, nameof(CompleteClicked), 691);
                        return;
                    }

                    try
                    {
                        IWorkflowController controller = new WorkflowController(new SortAreaComplete(new SortAreaCompleteOperation(log, sessionService), session.SortingArea));
                        controller.Process();
                        // Navigation happens only when completion does not throw.
                        Navigate("glSelectApplicationView");
                    }
                    catch (Exception e)
                    {
                        log.Error(this, "SortAreaInitDeliveriesAction - CompleteClicked", e, nameof(CompleteClicked), 705);
                    }

                    await Task.CompletedTask;
                }, null, 360000);
            });
        }

        /// <summary>
        /// Asks for confirmation and returns the result of the chosen button: the first callback
        /// yields false, the second true.
        /// </summary>
        public async override Task<bool> CancelClicked()
        {
            // Bridges the dialog callbacks to the returned task; TrySetResult keeps only the first
            // result.
            var tcs = new TaskCompletionSource<bool>();

            await dialog.QueueDialog(IDialogService.DialogType.Information, IDialogService.DialogButtons.YesNo, null, manager.GetString("DIALOG_CANCEL_TRANSACTION"), new Func<Task>[] 
            {
                async () =>
                {
                    tcs.TrySetResult(false);

                    await Task.CompletedTask;
                },
                async () =>
                {
                    tcs.TrySetResult(true);

                    await Task.CompletedTask;
                }
            });

            return await tcs.Task;
        }

        /// <summary>
        /// A claim label is required only when every check passes: claim labels are on, and a
        /// container is present. The state must be Fulls, the container batchable and full,
        /// LockType exactly 01 (ordinal), and LockNumber non-blank. Example: the same container
        /// scanned while Empties is selected returns false.
        /// </summary>
        protected bool RequiresClaimLabel(IContainer container)
        {
            if (!setClaimLabel)
            {
                return false;
            }

            if (container == null)
            {
                return false;
            }

            // Null-conditional access, so a missing session or sorting area counts as not Fulls.
            if (session?.SortingArea?.Status != SelectionItemType.Fulls)
            {
                return false;
            }

            if (!(container is IBatchable))
            {
                return false;
            }

            if (!container.IsFull)
            {
                return false;
            }

            if (!string.Equals(container.LockType, "01", StringComparison.Ordinal))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(container.LockNumber))
            {
                return false;
            }

            return true;
        }   
    }
}
