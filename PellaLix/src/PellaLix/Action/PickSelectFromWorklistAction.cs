/*
 * Loads the picking worklist when the action initializes, sorts it by the field the user chose,
 * and shows it ten entries at a time as groups of label/value pairs. Perform sets the label texts
 * and asks the base class to run TasksOnInitialization. That method builds the sort choices from
 * those labels, restores the saved sort order and shipment-level flag from the session, fetches
 * the worklist through a workflow command and loads the first batch. Changing PickListSortOrder
 * re-sorts and restarts the batches, and OnLoadNextBatchClicked appends the next batch. OkClicked
 * resolves the chosen delivery, locks it for picking and navigates to a container list.
 */
using System.Collections.ObjectModel;
using Vallalor.Babel.Util;
using PellaLix.Data.Objects;
using Vallalor.Babel.BO;
using PellaLix.Action.Abstract;
using MvvmHelpers;
using System;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Workflow.Operation;
using System.Collections.Generic;
using IWorkflowController = Vallalor.Babel.Workflow.IWorkflowController;
using PellaLix.Workflow;
using System.Linq;
using Vallalor.Babel.Workflow.Command;
using System.Threading.Tasks;

namespace PellaLix.Action
{

    public class PickSelectFromWorklistAction : AAction
    {
        #region definitions

        /// <summary>
        /// Number of worklist entries turned into display groups per call to LoadNextBatch.
        /// </summary>
        private const int BATCH_SIZE = 10;
        /// <summary>
        /// Zero-based index of the next batch to load; its first entry is currentBatch *
        /// BATCH_SIZE, so batch 2 starts at entry 20.
        /// </summary>
        private int currentBatch = 0;
        /// <summary>
        /// Full sorted worklist; GroupedData only holds the groups built so far from the front of
        /// this list.
        /// </summary>
        private List<PickWorklistItem> allWorklistItems;

        /// <summary>
        /// One inner collection per worklist entry, filled batch by batch and emptied whenever the
        /// list is reloaded or re-sorted.
        /// </summary>
        private readonly ObservableRangeCollection<ObservableCollection<System.Collections.Generic.KeyValuePair<string, string>>> groupedData = new();

        private IUIDispatcherService uIDispatcherService;

        #endregion

        #region constructor

        [Inject]
        public PickSelectFromWorklistAction(ActionConfig actionConfig, IUIDispatcherService uIDispatcherService) : base(actionConfig)
        {
            this.uIDispatcherService = uIDispatcherService;
        }

        #endregion

        #region initialization

        public override void Perform()
        {
            // Makes the base class run TasksOnInitialization. The labels set below must already
            // hold their texts then, because the sort choices and the group keys are built from
            // them.
            requiresTasksOnInitialization = true;
            NavigationFormTitle = manager.GetString("PICKING");
            NavigationActionText = manager.GetString("SELECT_DELIVERYNUMBER");
            DeliveryNumberLabelText = manager.GetString(KEY_DELIVERY);
            DeliveryDateLabelText = manager.GetString(KEY_DELIVERYDATE);
            CustomerName1LabelText = manager.GetString(KEY_CUSTOMERNAME);
            DriverNameLabelText = manager.GetString("DRIVER_NAME");
            ShipmentNumberLabelText = manager.GetString(KEY_TOUR);
            ShipToPartyLabelText = manager.GetString(KEY_SHIPTOPARTY);
            SortByLabelText = manager.GetString("SORT_BY");
            PickOnShipmentLevelLabelText = manager.GetString("PICK_ON_SHIPMENT_LEVEL");
        }

        protected override async Task TasksOnInitialization()
        {
            // Must run before SetSortOrderPicker, whose fallback takes the first entry of
            // Sortings.
            InitializeLabelTexts();
            SetSortOrderPicker();
            PickOnShipmentLevel = session.ActualPickOnShipmentLevel;

            // The operation object carries the result: after Process returns, command.Worklist
            // holds the fetched items, and null is replaced by an empty list below.
            GetPickingWorklistOperation command = new(session, sessionService);
            ((IWorkflowController)new WorkflowController(new Vallalor.Babel.Workflow.Command.GetPickingWorklist(command))).Process();

            allWorklistItems = command.Worklist ?? new List<PickWorklistItem>();
            // Sorting happens before the first batch is built, so every batch shown follows the
            // chosen order.
            allWorklistItems = SortWorklistItems(allWorklistItems, PickListSortOrder);

            // InitPickables is async void and is not awaited, so the first batch may still be
            // loading when this method returns.
            InitPickables(allWorklistItems);

            await Task.CompletedTask;
        }

        private void SetSortOrderPicker()
        {
            // The field is set, not the property: the worklist is sorted and its first batch loaded
            // by TasksOnInitialization, and ApplyNewSortOrder would load that batch a second time.
            if (!string.IsNullOrEmpty(session.ActualPickListSortOrder))
            {
                pickListSortOrder = session.ActualPickListSortOrder;
            }
            else
            {
                // Sortings is built by InitializeLabelTexts with the delivery number label first,
                // so both fallbacks select the same key.
                pickListSortOrder = Sortings?.FirstOrDefault() ?? DeliveryNumberLabelText;
            }
            // Raised by hand because the backing field was set directly.
            OnPropertyChanged(nameof(PickListSortOrder));
        }

        private async void InitPickables(List<PickWorklistItem> worklist)
        {
            if (worklist is null)
                return;

            allWorklistItems = worklist;
            GroupedData?.Clear();
            currentBatch = 0;
            // Shows the full count before loading; each LoadNextBatch call then lowers it by
            // BATCH_SIZE.
            RemainingItems = allWorklistItems.Count.ToString();
            await LoadNextBatch();
        }

        public async Task LoadNextBatch()
        {
            if (allWorklistItems is null)
                return;

            var start = currentBatch * BATCH_SIZE;
            // Once every entry has been shown, further calls return without changing anything.
            if (start >= allWorklistItems.Count)
                return;

            // Groups are built on a thread-pool thread. With ConfigureAwait(false) the rest of the
            // method may continue off the UI thread, which is why GroupedData is changed through
            // the dispatcher.
            var newGroups = await Task.Run(() =>
            {
                // The last batch may be short: with 23 entries, batch 2 starts at 20 and takes
                // Math.Min(10, 3) = 3 entries.
                var count = Math.Min(BATCH_SIZE, allWorklistItems.Count - start);
                var result = new List<ObservableCollection<KeyValuePair<string, string>>>(count);

                for (var i = start; i < start + count; i++)
                {
                    var item = allWorklistItems[i];
                    // The first pair holds the delivery number as its key with an empty value; the
                    // others map a label text to the entry's value, with "--" for an empty
                    // shipment number or driver name.
                    var group = new ObservableCollection<KeyValuePair<string, string>>
                    {
                        new(item.DeliveryNumber, ""),
                        new(DeliveryDateLabelText, item.DeliveryDate),
                        new(ShipToPartyLabelText, item.ShipToParty),
                        new(CustomerName1LabelText, item.CustomerName1),
                        new(ShipmentNumberLabelText, string.IsNullOrEmpty(item.ShipmentNumber) ? "--" : item.ShipmentNumber),
                        new(DriverNameLabelText, string.IsNullOrEmpty(item.DriverName) ? "--" : item.DriverName)
                    };
                    result.Add(group);
                }
                return result;
            }).ConfigureAwait(false);

            await uIDispatcherService.BeginInvokeOnMainThreadAsync(() =>
            {
                GroupedData.AddRange(newGroups, System.Collections.Specialized.NotifyCollectionChangedAction.Add);
                return Task.CompletedTask;
            });

            currentBatch++;
            // Counted by whole batches, not by entries added: 23 entries give 13, then 3, then -7
            // after the third batch. IsLoadMoreVisible is false for any value not above zero.
            RemainingItems = (allWorklistItems.Count - currentBatch * BATCH_SIZE).ToString();
        }
        #endregion

        #region properties

        public ObservableRangeCollection<ObservableCollection<System.Collections.Generic.KeyValuePair<string, string>>> GroupedData => groupedData;

        #region Label Texts
        private const string KEY_DELIVERY = "CUSTOMERDETAILS_LABEL_DELIVERY";
        private const string KEY_DELIVERYDATE = "CUSTOMERDETAILS_LABEL_DELIVERYDATE";
        private const string KEY_CUSTOMERNAME = "CUSTOMERDETAILS_LABEL_NAME";
        private const string KEY_TOUR = "TOUR";
        private const string KEY_SHIPTOPARTY = "CUSTOMERDETAILS_LABEL_CUSTOMERNUMBE";
        private string deliveryNumberLabelText;
        private string deliveryDateLabelText;
        private string customerName1LabelText;
        private string shipmentNumberLabelText;
        private string pickOnShipmentLevelLabelText;
        private string driverNameLabelText;
        private string sortByLabelText;
        private string pickListSortOrder;
        private bool pickOnShipmentLevel;
        private string shipToPartyLabelText;


        public string DeliveryNumberLabelText
        {
            get => deliveryNumberLabelText;
            set
            {
                deliveryNumberLabelText = value;
                OnPropertyChanged(nameof(DeliveryNumberLabelText));
            }
        }

        public string DeliveryDateLabelText
        {
            get => deliveryDateLabelText;
            set
            {
                deliveryDateLabelText = value;
                OnPropertyChanged(nameof(DeliveryDateLabelText));
            }
        }

        public string CustomerName1LabelText
        {
            get => customerName1LabelText;
            set
            {
                customerName1LabelText = value;
                OnPropertyChanged(nameof(CustomerName1LabelText));
            }
        }

        public string ShipmentNumberLabelText
        {
            get => shipmentNumberLabelText;
            set
            {
                shipmentNumberLabelText = value;
                OnPropertyChanged(nameof(ShipmentNumberLabelText));
            }
        }

        public string PickOnShipmentLevelLabelText
        {
            get => pickOnShipmentLevelLabelText;
            set
            {
                pickOnShipmentLevelLabelText = value;
                OnPropertyChanged(nameof(PickOnShipmentLevelLabelText));
            }
        }

        public string DriverNameLabelText
        {
            get => driverNameLabelText;
            set
            {
                driverNameLabelText = value;
                OnPropertyChanged(nameof(DriverNameLabelText));
            }
        }

        public string SortByLabelText
        {
            get => sortByLabelText;
            set
            {
                sortByLabelText = value;
                OnPropertyChanged(nameof(SortByLabelText));
            }
        }

        /// <summary>
        /// Sort choices offered to the user; each is one of the label texts, which
        /// SortWorklistItems matches against.
        /// </summary>
        private List<string> sortings;



        public string PickListSortOrder
        {
            get => pickListSortOrder;
            set
            {
                // Setting the same value again does not trigger a re-sort.
                if (pickListSortOrder == value) return;

                pickListSortOrder = value;
                // Saved to the session so SetSortOrderPicker restores this choice the next time
                // the action initializes.
                session.ActualPickListSortOrder = pickListSortOrder;
                // Re-sorting and reloading the batches is queued on the main thread through the
                // dispatcher.
                uIDispatcherService.BeginInvokeOnMainThread(() =>
                {
                    ApplyNewSortOrder();
                });
                OnPropertyChanged(nameof(PickListSortOrder));
            }
        }

        public bool PickOnShipmentLevel
        {
            get => pickOnShipmentLevel;
            set
            {
                pickOnShipmentLevel = value;
                OnPropertyChanged(nameof(PickOnShipmentLevel));
            }
        }

        public string ShipToPartyLabelText
        {
            get => shipToPartyLabelText;
            set
            {
                shipToPartyLabelText = value;
                OnPropertyChanged(nameof(ShipToPartyLabelText));
            }
        }

        #endregion
        public List<string> Sortings
        {
            get => sortings;
            set
            {
                sortings = value;
                OnPropertyChanged("Sortings");
            }
        }

        #endregion

        #region helper methods

        /// <summary>
        /// The sort key is a display text compared against the current label texts, so Sortings and
        /// these labels must stay the same strings. Order is always descending: latest date first,
        /// names from Z to A. Dates are parsed through StringUtil, other keys compare as strings. A
        /// key matching no label gives string.Empty for every entry, and because OrderByDescending
        /// is stable the incoming order is kept.
        /// </summary>
        private List<PickWorklistItem> SortWorklistItems(List<PickWorklistItem> items, string sortKey)
        {
            return items
                .OrderByDescending(item =>
                {
                    if (sortKey == DeliveryDateLabelText) return StringUtil.ConvertString2DateTime(item.DeliveryDate) as IComparable;
                    return sortKey == CustomerName1LabelText ? item.CustomerName1
                        : sortKey == DriverNameLabelText ? item.DriverName
                        : sortKey == ShipmentNumberLabelText ? item.ShipmentNumber
                        : sortKey == ShipToPartyLabelText ? item.ShipToParty
                        : sortKey == DeliveryNumberLabelText ? item.DeliveryNumber
                        : string.Empty;
                }).ToList();
        }

        private async void ApplyNewSortOrder()
        {
            // With no loaded entries nothing is re-sorted and GroupedData is left as it is.
            if (allWorklistItems?.Count > 0)
            {
                allWorklistItems = SortWorklistItems(allWorklistItems, PickListSortOrder);
                await uIDispatcherService.BeginInvokeOnMainThreadAsync(() =>
                {
                    // Replacing with an empty array clears every group in one range change before
                    // the list is rebuilt from batch 0.
                    GroupedData.ReplaceRange(System.Array.Empty<ObservableCollection<System.Collections.Generic.KeyValuePair<string, string>>>());
                    return Task.CompletedTask;
                });
                currentBatch = 0;
                await LoadNextBatch();
            }
        }


        #endregion

        #region action methods

        public async void OkClicked(string deliveryNumber)
        {
            // Selects the delivery chosen in the list; a missing number or an empty worklist ends
            // the run without doing anything.
            await ExecuteProtected("SelectDelivery", async () =>
            {
                if (string.IsNullOrEmpty(deliveryNumber) || allWorklistItems is null || allWorklistItems.Count == 0)
                    return;

                // The spinner allows 360000 ms, that is six minutes, for the whole selection.
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    try
                    {
                        // Takes the first entry with an equal DeliveryNumber; a number not in the
                        // worklist ends the run silently.
                        var item = allWorklistItems.FirstOrDefault(item => item?.DeliveryNumber == deliveryNumber);
                        if (item is null) return;

                        // In shipment-level mode the shipment number is entered instead of the
                        // delivery number. If the entry has no shipment number, the delivery
                        // number is used even in that mode.
                        var sapDocNumber = PickOnShipmentLevel && !string.IsNullOrEmpty(item.ShipmentNumber)
                            ? item.ShipmentNumber
                            : item.DeliveryNumber;

                        if (string.IsNullOrEmpty(sapDocNumber))
                            return;

                        ((IWorkflowController)new WorkflowController(new EnterSapDocNumber(
                            new EnterSapDocNumberOperation(session, dialog, manager, sessionService),
                            sapDocNumber))).Process();

                        // Locking and navigation happen only when the session holds a scanned
                        // deliverable after the number entry workflow.
                        if (session.ScannedDeliverable != null)
                        {
                            ((IWorkflowController)new WorkflowController(new Lock4Picking(new Lock4PickingOperation(sessionService),
                                                                    session.ScannedDeliverable))).Process();

                            // A Delivery flagged as component or returns PO opens the
                            // empty-container list. Every other deliverable, including one that is
                            // not a Delivery, opens the full-container list.
                            if (session.ScannedDeliverable is Delivery del && (del.IsComponent || del.IsReturnsPO))
                            {
                                Navigate("pickEmptyContainerListView");
                            }
                            else
                            {
                                Navigate("pickFullContainerListView");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors are only logged, not shown; the spinner ends and the user stays
                        // on this list.
                        log.Error(this, "OkClicked", ex, "OkClicked", 281);
                    }

                    await Task.CompletedTask;
                },
                timeoutMilliseconds: 360000);
            });
        }

        private void InitializeLabelTexts()
        {
            // The order here is the order of the sort choices, and its first entry is the default
            // sort key.
            Sortings = new List<string>
            {
                DeliveryNumberLabelText, DeliveryDateLabelText,
                CustomerName1LabelText, DriverNameLabelText,
                ShipmentNumberLabelText, ShipToPartyLabelText
            };
        }

        /// <summary>
        /// Appends the next batch under a spinner; once all entries are shown, LoadNextBatch
        /// returns at once.
        /// </summary>
        public async void OnLoadNextBatchClicked()
        {
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                await LoadNextBatch();
            },
            timeoutMilliseconds: 360000);
        }


        private string remainingItems;
        public string RemainingItems
        {
            get => remainingItems;
            set
            {
                // Notifies only on a real change and also raises IsLoadMoreVisible, which is
                // derived from this value.
                if (remainingItems != value)
                {
                    remainingItems = value;
                    OnPropertyChanged(nameof(RemainingItems));
                    OnPropertyChanged(nameof(IsLoadMoreVisible));
                }
            }
        }

        /// <summary>
        /// A null or non-numeric count also hides the load-more control.
        /// </summary>
        public bool IsLoadMoreVisible =>
            int.TryParse(RemainingItems, out int count) && count > 0;

        #endregion
    }
}
