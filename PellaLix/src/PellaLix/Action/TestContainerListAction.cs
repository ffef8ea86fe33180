/*
 * Builds the paged, filterable container list for the testing screen. TasksOnInitialization loads
 * the session's containers and converts them to ExtendedTestingListViewItem. It marks the tested
 * ones, sorts processed items first and keeps them in allItems. LoadNextBatch then feeds
 * GroupedData with view models in slices of BATCH_LOADING_SIZE, using currentIndex as the paging
 * cursor. Changing the filter text or the search criterion starts a 900 ms debounce that puts
 * matching items ahead of the next slice, while a scan applies the filter at once. Picking a
 * container validates it, registers UpdateItemColors as a callback and navigates to a
 * type-specific data view; rows are added to GroupedData through the UI dispatcher.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PellaLix.Action
{
    /// <summary>
    /// Keeps every container in allItems and exposes only the part loaded so far through
    /// GroupedData; currentIndex marks how far paging into allItems has got.
    /// </summary>
    public class TestContainerListAction : AAction
    {
        public ObservableCollection<TestingListViewItem> TestingItems { get; set; } = new();
        /// <summary>
        /// Full sorted source list. Every reorder clears and refills this same instance, because
        /// the field is readonly and cannot be replaced.
        /// </summary>
        private readonly List<ExtendedTestingListViewItem> allItems = new();
        /// <summary>
        /// Number of items taken from allItems per LoadNextBatch call. Filter matches are added on
        /// top of this, so one batch can hold more than ten rows.
        /// </summary>
        private const int BATCH_LOADING_SIZE = 10;
        private readonly IUIDispatcherService uIDispatcherService;

        // Test indizes in SubItems
        private const int IDX_OWNER_CYLNUM = 0;
        /// <summary>
        /// Positions within each item's SubItems array. The same positions index headerKeys and
        /// HeaderLabels, so the order of those arrays must match these constants.
        /// </summary>
        private const int IDX_MANUF_CYLNUM = 1;
        private const int IDX_CUSTOMER_NUM = 2;
        private const int IDX_BARCODE = 3;
        private const int IDX_MANUFACTURER = 4;

        // Language keys
        private readonly string[] headerKeys = new[]
        {
            "TESTING_OWNER_CYLNUM",
            "TESTING_MANUF_CYLNUM",
            "CUSTOMERNUMBER",
            "BARCODE",
            "TESTING_MANUFACTURER"
        };

        /// <summary>
        /// Header labels are resolved through manager on first access and reused for all later
        /// rows.
        /// </summary>
        private string[]? headerLabelsCache;
        private string[] HeaderLabels =>
            headerLabelsCache ??= headerKeys.Select(k => manager.GetString(k)!).ToArray();

        /// <summary>
        /// Backing field for SearchCriteriaOptions, filled by SetSelectionPicker.
        /// </summary>
        private ObservableCollection<string?> searchCriteriaOptions = new();

        private readonly ICallbackRegistry callbackRegistry;
        /// <summary>
        /// Cancels the pending debounce wait. It is replaced on every debounce call and set to null
        /// when a scan applies the filter directly.
        /// </summary>
        private CancellationTokenSource? filterDelayCts;
        /// <summary>
        /// Position in allItems where the next main slice starts. Every full reload resets it to 0,
        /// and only UpdatePaging moves it forward.
        /// </summary>
        private int currentIndex = 0;
        private string? cylLabelCache;
        /// <summary>
        /// Prefix for every group title, cached the same way as HeaderLabels.
        /// </summary>
        private string CylLabel => cylLabelCache ??= manager.GetString("TESTING_MANUF_CYLNUM")!;
        private string okButtonText;
        private string cancelButtonText;
        private string qtyProcessedItemText;
        private int itemCount;
        private bool isSelected;
        private string filterText;
        private string sortingFieldLabel;
        private string qtyValue;
        private string selected;
        /// <summary>
        /// Count of allItems not yet paged in, which drives IsLoadMoreVisible.
        /// </summary>
        private int remainingItems = 0;
        private string scanButtonText;
        /// <summary>
        /// Criterion and filter text saved in OKClickedByContainerId and reapplied by
        /// TasksOnInitialization, so the list comes back filtered the same way.
        /// </summary>
        private string? lastSelectedSearchCriteriaOption;
        private string? lastFilterText;

        protected override bool EnableScanning => true;

        /// <summary>
        /// The dispatcher moves collection changes onto the UI thread, and the callback registry
        /// hands out UpdateItemColors by id in OKClickedByContainerId.
        /// </summary>
        [Inject]
        public TestContainerListAction(ActionConfig actionConfig, IUIDispatcherService uIDispatcherService, ICallbackRegistry callbackRegistry) : base(actionConfig)
        {
            this.uIDispatcherService = uIDispatcherService;
            this.callbackRegistry = callbackRegistry;
        }

        /// <summary>
        /// Sets only localized texts and the initialization flag; the list data itself is loaded in
        /// TasksOnInitialization.
        /// </summary>
        public override void Perform()
        {
            requiresTasksOnInitialization = true;
            NavigationFormTitle = manager.GetString("TESTING")!;
            NavigationActionText = manager.GetString("TESTING_SELECT_CONTAINER")!;
            OkButtonText = manager.GetString("OK")!;
            CancelButtonText = manager.GetString("COMPLETE")!;
            QtyProcessedItemText = manager.GetString("QTY_CYL_TEST")!;
            ScanButtonText = manager.GetString("SCAN_CONTAINER")!;
        }

        /// <summary>
        /// Nächten Batch laden. Alle gefilterten Items plus noch nicht geladenen Items
        /// Anzahl reduziert sich nicht mit dem YIELD weil die gefilterten Items aus anderem Index stammen können.
        /// Wenn 2 Items mit gleichem Index durch Filter und Index geladen werden würden.
        /// </summary>
        private async Task LoadNextBatch(List<ExtendedTestingListViewItem>? filteredItems)
        {
            // Returns without touching RemainingItems when paging is exhausted and no non-empty
            // match list was passed.
            if (!HasAnyWork(filteredItems))
            {
                return;
            }

            // Example: with 25 items and currentIndex 20, mainTake is 5 and the slice covers items
            // 20 to 24.
            var mainTake = ComputeMainTake();
            // The slice is a lazy query that MergeAndDedupe enumerates, so allItems must not be
            // reordered between these two calls.
            var mainSlice = GetMainSlice(mainTake);

            // Filter matches come first. A slice item whose ContainerId already appears among the
            // matches is dropped, so no container is shown twice.
            var items = MergeAndDedupe(filteredItems, mainSlice);

            if (items.Count == 0)
            {
                UpdatePaging(mainTake);
                RemainingItems = Math.Max(0, allItems.Count - currentIndex);
                await Task.Yield();
                return;
            }

            // The view models are built on the calling thread, and only adding them to GroupedData
            // goes through the dispatcher.
            var batch = BuildViewModels(items);

            // currentIndex advances by the main slice only, never by the matches. Example: with 3
            // matches and mainTake 10, up to 13 rows are added and currentIndex grows by 10.
            UpdatePaging(mainTake);
            RemainingItems = Math.Max(0, allItems.Count - currentIndex);

            PostToUi(batch);
            await Task.Yield();
        }


        /// <summary>
        /// True when unpaged items remain or a non-empty match list was given.
        /// </summary>
        private bool HasAnyWork(List<ExtendedTestingListViewItem>? filteredItems)
        {
            var hasMore = currentIndex < allItems.Count;
            var hasFiltered = filteredItems != null && filteredItems.Count > 0;
            return hasMore || hasFiltered;
        }

        /// <summary>
        /// Returns 0 once paging has reached the end; otherwise the smaller of the batch size and
        /// the items left.
        /// </summary>
        private int ComputeMainTake()
        {
            if (currentIndex >= allItems.Count)
            {
                return 0;
            }

            var remainingInMain = allItems.Count - currentIndex;
            return Math.Min(BATCH_LOADING_SIZE, remainingInMain);
        }

        private IEnumerable<ExtendedTestingListViewItem> GetMainSlice(int mainTake)
        {
            if (mainTake <= 0)
            {
                return Enumerable.Empty<ExtendedTestingListViewItem>();
            }

            return allItems.Skip(currentIndex).Take(mainTake);
        }

        private void UpdatePaging(int mainTake)
        {
            currentIndex += mainTake;
        }

        /// <summary>
        /// Deduplicates by ordinal ContainerId, keeping the first occurrence and the input order.
        /// Repeats inside the match list are removed as well, and because HashSet accepts one null,
        /// only the first item with a null ContainerId is kept.
        /// </summary>
        private static List<ExtendedTestingListViewItem> MergeAndDedupe(
            List<ExtendedTestingListViewItem>? filteredItems,
            IEnumerable<ExtendedTestingListViewItem> mainSlice)
        {
            var result = new List<ExtendedTestingListViewItem>();
            var seen = new HashSet<string>(StringComparer.Ordinal);

            if (filteredItems != null)
            {
                foreach (var item in filteredItems)
                {
                    if (seen.Add(item.ContainerId))
                    {
                        result.Add(item);
                    }
                }
            }

            foreach (var item in mainSlice)
            {
                if (seen.Add(item.ContainerId))
                {
                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// Builds one HeaderGroupViewModel per item. A null ContainerId becomes an empty string, so
        /// the id lookups in UpdateAllItemColors get a non-null value.
        /// </summary>
        private List<HeaderGroupViewModel> BuildViewModels(List<ExtendedTestingListViewItem> items)
        {
            var batch = new List<HeaderGroupViewModel>(items.Count);

            foreach (var item in items)
            {
                var vm = new HeaderGroupViewModel
                {
                    GroupTitle = BuildGroupTitle(item),
                    ItemColor = DetermineItemColor(item),
                    ContainerId = item.ContainerId ?? string.Empty,
                };

                AddHeaders(vm, item);
                batch.Add(vm);
            }

            return batch;
        }

        private string BuildGroupTitle(ExtendedTestingListViewItem item)
        {
            // Index IDX_MANUF_CYLNUM is taken for the title text. The label in front of it comes from CylLabel.
            var ownerCylNum = TryGetSubItem(item, IDX_MANUF_CYLNUM, out var manufCylNum) ? manufCylNum : string.Empty;
            // Joins CylLabel, a space and the value; when the sub item is missing, the title ends
            // with the space.
            return CylLabel + " " + ownerCylNum;
        }

        /// <summary>
        /// Passes through only the two highlight colors used in this class, compared
        /// case-insensitively; any other value is shown as White.
        /// </summary>
        private string DetermineItemColor(ExtendedTestingListViewItem item)
        {
            if (string.Equals(item.ItemColor, "#daf7e1", StringComparison.OrdinalIgnoreCase))
            {
                return item.ItemColor!;
            }

            if (string.Equals(item.ItemColor, "#fac5c5", StringComparison.OrdinalIgnoreCase))
            {
                return item.ItemColor!;
            }

            return "White";
        }

        /// <summary>
        /// Adds nothing when SubItems is null.
        /// </summary>
        private void AddHeaders(HeaderGroupViewModel vm, ExtendedTestingListViewItem item)
        {
            if (item.SubItems == null)
            {
                return;
            }

            // Only as many columns as both arrays have are shown, and the manufacturer cylinder
            // number is skipped because GroupTitle already shows it. Example: with seven sub
            // items, columns 0, 2, 3 and 4 become headers.
            var count = Math.Min(headerKeys.Length, item.SubItems.Length);
            for (int i = 0; i < count; i++)
            {
                if (i == IDX_MANUF_CYLNUM)
                {
                    continue;
                }

                vm.Headers.Add(new KeyValuePair<string, string>(this.HeaderLabels[i], item.SubItems[i]));
            }
        }

        /// <summary>
        /// An empty or whitespace filter falls back to the unfiltered first page through
        /// ResetFilterAsync.
        /// </summary>
        private async Task ApplyFilterAsync()
        {
            if (string.IsNullOrWhiteSpace(FilterText))
            {
                await ResetFilterAsync();
                return;
            }

            // With a resolved criterion only that column is searched; otherwise any sub item may
            // match. Matching is a case-insensitive substring test.
            var selectedIndex = TryGetSelectedCriteriaIndex();
            List<ExtendedTestingListViewItem> filteredItem;

            if (selectedIndex.HasValue)
            {
                int idx = selectedIndex.Value;
                filteredItem = allItems
                    .Where(item => TryGetSubItem(item, idx, out var v) && Contains(v, FilterText))
                    .ToList();
            }
            else
            {
                filteredItem = allItems
                    .Where(item => item.SubItems?.Any(sub => Contains(sub, FilterText)) == true)
                    .ToList();
            }

            // First every item gets its tested or untested color back, then each match that is not
            // tested, or has no id, is marked #fac5c5. Tested matches keep #daf7e1.
            ResetItemHighlight(allItems);

            var testedContainerIds = session.Testing.GetTestedContainerIds();
            foreach (var item in filteredItem)
            {
                if (string.IsNullOrWhiteSpace(item.ContainerId) ||
                    !testedContainerIds.Contains(item.ContainerId))
                {
                    item.ItemColor = "#fac5c5";
                }
            }

            // Old rows are removed before loading. currentIndex is not reset here, so the main
            // slice continues after the rows paged so far.
            GroupedData.Clear();

            if (filteredItem.Count > 0)
            {
                await LoadNextBatch(filteredItem);
            }
            else
            {
                // With no matches nothing is loaded and IsLoadMoreVisible turns false, even if
                // unpaged items remain.
                RemainingItems = 0;
            }
        }

        /// <summary>
        /// Restores the base colors, empties the rows and restarts paging at the first item.
        /// </summary>
        private async Task ResetFilterAsync()
        {
            ResetItemHighlight(allItems);
            GroupedData.Clear();
            currentIndex = 0;

            await LoadNextBatch(null);
        }

        /// <summary>
        /// Maps the selected option text back to a column by comparing it with each header key's
        /// localized text. An option that matches no label gives null, and filtering then searches
        /// all columns.
        /// </summary>
        private int? TryGetSelectedCriteriaIndex()
        {
            if (string.IsNullOrEmpty(SelectedSearchCriteriaOption))
            {
                return null;
            }

            for (int i = 0; i < headerKeys.Length; i++)
            {
                if (manager.GetString(headerKeys[i]) == SelectedSearchCriteriaOption)
                {
                    return i;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns false for a null array or an index out of range. An in-range null entry still
        /// counts as found, with an empty value.
        /// </summary>
        private static bool TryGetSubItem(TestingListViewItem item, int index, out string value)
        {
            value = string.Empty;
            var ss = item.SubItems;
            if (ss == null || index < 0 || index >= ss.Length)
            {
                return false;
            }

            value = ss[index] ?? string.Empty;
            return true;
        }

        /// <summary>
        /// A null haystack gives false, because the lifted comparison of null with 0 is false. An
        /// empty needle matches any non-null haystack, since IndexOf returns 0.
        /// </summary>
        private static bool Contains(string? haystack, string needle) =>
            haystack?.IndexOf(needle, StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>
        /// Sets IsProcessed and color from the session's tested ids alone, which also clears any
        /// #fac5c5 mark left by an earlier filter.
        /// </summary>
        private void ResetItemHighlight(IEnumerable<ExtendedTestingListViewItem> items)
        {
            var testedContainerIds = session.Testing.GetTestedContainerIds();
            foreach (var item in items)
            {
                if (!string.IsNullOrWhiteSpace(item.ContainerId) &&
                    testedContainerIds.Contains(item.ContainerId))
                {
                    item.ItemColor = "#daf7e1"; ;
                    item.IsProcessed = true;
                }
                else
                {
                    item.ItemColor = "White";
                    item.IsProcessed = false;
                }
            }
        }

        /// <summary>
        /// Rows are added on the UI thread, and ItemCount then follows the number of rows shown.
        /// </summary>
        private void PostToUi(List<HeaderGroupViewModel> batch)
        {
            uIDispatcherService.BeginInvokeOnMainThread(() =>
            {
                foreach (var item in batch)
                {
                    GroupedData.Add(item);
                }
                ItemCount = GroupedData.Count;
            });
        }

        /// <summary>
        /// This is async void, so callers cannot await it or see its exceptions; the catch logs any
        /// failure instead of letting it escape.
        /// </summary>
        public async void UpdateItemColors()
        {
            try
            {
                if (allItems.Count == 0)
                {
                    return;
                }

                // IsProcessed has to be refreshed before the resort, because the resort puts
                // processed items first.
                UpdateAllItemColors();
                await ResortAfterColorUpdateAsync();

                // The processed quantity is refreshed on the UI thread after the list has been
                // rebuilt.
                uIDispatcherService.BeginInvokeOnMainThread(() =>
                {
                    UpdateQtyValue();
                });
            }
            catch (Exception ex)
            {
                log.Error(this, "UpdateItemColors failed", ex);
            }
        }

        /// <summary>
        /// Uses the same ordering as SortData, then restarts paging and loads the first page.
        /// </summary>
        private async Task ResortAfterColorUpdateAsync()
        {
            var productListConfig = session?.User?.GetProductListConfig(ProductListTransaction.None);

            if (productListConfig != null)
            {
                var comparer = ProductItemComparerFactory.GetComparer(productListConfig.SortingTypeInt);

                if (comparer != null)
                {
                    // Casting to IProductItem lets the factory comparer, which compares
                    // IProductItem, act as the secondary key, while the processed flag stays the
                    // primary key.
                    var reordered = allItems.Cast<IProductItem>()
                        .OrderByDescending(item => (item as ExtendedTestingListViewItem)?.IsProcessed ?? false)
                        .ThenBy(item => item, comparer)
                        .Cast<ExtendedTestingListViewItem>()
                        .ToList();

                    allItems.Clear();
                    allItems.AddRange(reordered);
                }
                else
                {
                    var reordered = allItems
                        .OrderByDescending(i => i.IsProcessed)
                        .ToList();

                    allItems.Clear();
                    allItems.AddRange(reordered);
                }
            }
            else
            {
                var reordered = allItems
                    .OrderByDescending(i => i.IsProcessed)
                    .ToList();

                allItems.Clear();
                allItems.AddRange(reordered);
            }

            // Paging restarts because the order in allItems has changed.
            currentIndex = 0;

            // The clear is queued on the UI thread before the first page of the new order is
            // loaded.
            uIDispatcherService.BeginInvokeOnMainThread(() =>
            {
                GroupedData.Clear();
            });

            await LoadNextBatch(null);
        }

        /// <summary>
        /// Reads the processed quantity from the session and raises changes only when the value
        /// differs.
        /// </summary>
        private void UpdateQtyValue()
        {
            var count = session.Testing.GetQuantityProcessedItem();

            if (itemCount != count)
            {
                ItemCount = count;
            }

            var newQtyValue = count.ToString();
            if (qtyValue != newQtyValue)
            {
                QtyValue = newQtyValue;
            }
        }

        /// <summary>
        /// Prepares freshly converted items. Tested ones get #daf7e1 and IsProcessed true; the
        /// others only get IsProcessed false and keep their current color.
        /// </summary>
        private void UpdateSourceItemColors(List<ExtendedTestingListViewItem> items)
        {
            var testedContainerIds = session.Testing.GetTestedContainerIds();

            foreach (var item in items)
            {
                if (!string.IsNullOrWhiteSpace(item.ContainerId) &&
                    testedContainerIds.Contains(item.ContainerId))
                {
                    item.ItemColor = "#daf7e1";
                    item.IsProcessed = true;
                    continue;
                }
                item.IsProcessed = false;
            }
        }

        /// <summary>
        /// Source items keep a #fac5c5 filter mark unless they are now tested, while displayed rows
        /// are set only to #daf7e1 or White. The posted lambda captures processedIds from this
        /// call.
        /// </summary>
        private void UpdateAllItemColors()
        {
            var processedIds = session.Testing.GetTestedContainerIds();

            foreach (var item in allItems)
            {
                var isProcessed = !string.IsNullOrWhiteSpace(item.ContainerId) && processedIds.Contains(item.ContainerId);
                item.IsProcessed = isProcessed;
                item.ItemColor = DetermineItemColorForSourceData(item.ContainerId, item.ItemColor, processedIds);
            }

            uIDispatcherService.BeginInvokeOnMainThread(() =>
            {
                if (GroupedData == null || GroupedData.Count == 0) return;

                foreach (var item in GroupedData)
                {
                    var desiredColor = DetermineItemColorForDisplay(item.ContainerId!, processedIds);

                    if (item.ItemColor != desiredColor)
                    {
                        item.ItemColor = desiredColor;
                    }
                }
            });
        }

        /// <summary>
        /// A tested id wins; otherwise only the #fac5c5 mark survives and anything else becomes
        /// White.
        /// </summary>
        private string DetermineItemColorForSourceData(string? containerId, string? currentColor, List<string> processedIds)
        {
            if (!string.IsNullOrWhiteSpace(containerId) && processedIds.Contains(containerId))
            {
                return "#daf7e1";
            }

            if (string.Equals(currentColor, "#fac5c5", StringComparison.OrdinalIgnoreCase))
            {
                return currentColor;
            }

            return "White";
        }

        /// <summary>
        /// Display rows use only the tested state, so a filter mark is not shown after this update.
        /// </summary>
        private string DetermineItemColorForDisplay(string containerId, List<string> processedIds)
        {
            if (!string.IsNullOrWhiteSpace(containerId) && processedIds.Contains(containerId))
            {
                return "#daf7e1";
            }

            return "White";
        }

        /// <summary>
        /// Runs under the spinner. SetSelectionPicker already selects the first option, and through
        /// the setter that triggers a reset or a debounce. Restoring the remembered criterion and
        /// filter afterwards triggers them again with those values.
        /// </summary>
        protected async override Task TasksOnInitialization()
        {
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                UpdateQtyValue();
                SetSelectionPicker(session.TestingListViewConfig.Items);

                var listItems = session.Testing.GetContainer()
                    .Select(ConvertToExtended)
                    .ToList();

                // IsProcessed must be set before InitDataInBatchesAsync sorts by it. The value
                // copied in ConvertToExtended is overwritten here from the session's tested ids.
                UpdateSourceItemColors(listItems);
                await InitDataInBatchesAsync(listItems);

                if (!string.IsNullOrEmpty(lastSelectedSearchCriteriaOption))
                {
                    SelectedSearchCriteriaOption = lastSelectedSearchCriteriaOption;
                }

                if (!string.IsNullOrEmpty(lastFilterText))
                {
                    FilterText = lastFilterText;
                }

                Task.Delay(100).Wait();
                // Not awaited; it recolors, resorts and reloads the first page once more.
                UpdateItemColors();
            });
        }

        /// <summary>
        /// Reuses the existing GroupedData instance when there is one; otherwise it creates a new
        /// collection.
        /// </summary>
        private async Task InitDataInBatchesAsync(IEnumerable<ExtendedTestingListViewItem> listItems)
        {
            if (GroupedData != null)
            {
                GroupedData.Clear();
            }
            else
            {
                GroupedData = new();
            }

            // allItems is replaced by the sorted list, and paging starts over before the first
            // page is loaded.
            var sorted = SortData(listItems.ToList());
            allItems.Clear();
            allItems.AddRange(sorted);
            currentIndex = 0;

            await LoadNextBatch(null);
        }

        /// <summary>
        /// Without a product-list config, or without a comparer for its sorting type, only the
        /// processed flag orders the items. OrderBy is stable, so the original order is kept within
        /// each group.
        /// </summary>
        private List<ExtendedTestingListViewItem> SortData(List<ExtendedTestingListViewItem> items)
        {
            var productListConfig = session?.User?.GetProductListConfig(ProductListTransaction.None);

            if (productListConfig == null)
            {
                return SortWithProcessedFirst(items);
            }

            var comparer = ProductItemComparerFactory.GetComparer(productListConfig.SortingTypeInt);
            if (comparer == null)
            {
                return SortWithProcessedFirst(items);
            }

            var sortedList = items.Cast<IProductItem>()
                .OrderByDescending(item => (item as ExtendedTestingListViewItem)?.IsProcessed ?? false)
                .ThenBy(item => item, comparer)
                .Cast<ExtendedTestingListViewItem>()
                .ToList();

            return sortedList;
        }

        private List<ExtendedTestingListViewItem> SortWithProcessedFirst(List<ExtendedTestingListViewItem> items)
        {
            var sortedList = items
                .OrderByDescending(i => i.IsProcessed)
                .ToList();

            return sortedList;
        }

        /// <summary>
        /// Returns false when no cylinder was collected or the move succeeded, and true after the
        /// second dialog callback or a failed move. The TaskCompletionSource carries the result
        /// from the dialog callbacks back to this method.
        /// </summary>
        public async override Task<bool> CancelClicked()
        {
            var tcs = new TaskCompletionSource<bool>();
            if (session.Testing.CollectedCylinder)
            {
                // When RETEST_QA_STLOC has a value, the message names that location; otherwise the
                // generic warehouse text is used.
                var targetStloc = session.User.GetParameterValue("RETEST_QA_STLOC");
                var message = manager.GetString("TESTING_MOVE2WAREHOUSE");
                if (!string.IsNullOrEmpty(targetStloc))
                {
                    message = string.Format(manager.GetString("TESTING_MOVE2STLOC"), targetStloc);
                }

                await dialog.QueueDialog(IDialogService.DialogType.YesNo, IDialogService.DialogButtons.YesNo, null, message, new Func<Task>[]
                {
                    async () =>
                    {
                        try
                        { 
                            if (string.IsNullOrEmpty(targetStloc))
                            {
                                targetStloc = "0001";
                            }

                            // The move uses the same location value that the message showed, or
                            // "0001" when the parameter was empty.
                            session.Testing.MoveTested2TargetStorageLocation(targetStloc);

                            tcs.TrySetResult(false);
                        }
                        catch (Exception ex)
                        {
                            log.Error(this, "CancelClicked() - MoveTested2TargetStorageLocation Failed", ex);
                            // After logging, the exception message is shown to the user before the
                            // result is set to true.
                            await dialog.QueueDialog(IDialogService.DialogType.Message, null, ex.Message);
                            tcs.TrySetResult(true);
                        }
                    },
                    async () =>
                    {
                        tcs.TrySetResult(true);
                        await Task.CompletedTask;
                    }
                });
            }
            else
            {
                tcs.TrySetResult(false);
            }
            // Awaits whichever callback sets the result first; TrySetResult ignores any later
            // attempt.
            return await tcs.Task;
        }

        /// <summary>
        /// Looks up the item by exact ordinal ContainerId. An empty or unknown id does nothing.
        /// </summary>
        public async void OKClickedByContainerId(string containerId)
        {
            if (string.IsNullOrEmpty(containerId))
            {
                return;
            }

            var selectedItem = allItems.FirstOrDefault(i => string.Equals(i.ContainerId, containerId, StringComparison.Ordinal));
            if (selectedItem == null)
            {
                return;
            }

            // Saves the criterion and filter and sets the initialization flag before navigating,
            // so that TasksOnInitialization can restore that state.
            lastSelectedSearchCriteriaOption = SelectedSearchCriteriaOption;
            lastFilterText = FilterText;
            requiresTasksOnInitialization = true;

            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                try
                {
                    // Fetches current container data by id instead of using the list row; when
                    // nothing comes back, nothing happens.
                    var containers = sessionService.GetContainer(string.Empty, selectedItem.ContainerId!, string.Empty, false);

                    if (containers.Count > 0)
                    {
                        session.Barcode = containers[0].Barcode;
                        session.ScannedContainer = containers[0];

                        // A non-empty DeletionFlag is rejected unless ALLOW_SCRAPPED_CONTAINER is
                        // active, and a full container is rejected as well. Neither case
                        // navigates.
                        if (!session.ScannedContainer.DeletionFlag.Equals(string.Empty) && !session.User.ParameterActive("ALLOW_SCRAPPED_CONTAINER"))
                        {
                            await dialog.QueueDialog(IDialogService.DialogType.Message, session.ScannedContainer.Barcode, string.Format(manager.GetString("ERROR_CONTAINER_SCRAPPED"), session.ScannedContainer.Barcode));
                            return;
                        }

                        if (session.ScannedContainer.IsFull)
                        {
                            await dialog.QueueDialog(IDialogService.DialogType.Message, session.ScannedContainer.Barcode, string.Format(manager.GetString("ERROR_WRONG_CONTAINER_STATE"), manager.GetString("FULL"), manager.GetString("EMPTY")));
                            return;
                        }

                        // The callback is registered only after both checks pass, and its id is
                        // passed to the target view in param.
                        var callbackId = callbackRegistry.Register(UpdateItemColors);
                        var param = new Dictionary<string, object>
                        {
                            { "callbackId", callbackId}
                        };

                        // Only Cylinder, Bundle and IceBin have a target view; any other container
                        // type ends here without navigating.
                        if (session.ScannedContainer is Cylinder cylinder)
                        {
                            session.ScannedCylinder = (Cylinder)containers[0];
                            session.Testing.Container = session.ScannedCylinder;
                            session.SelectedContainerType = ContainerType.Cylinder;
                            await navigator.Call("mdmShowCylinderDataView", param);
                        }
                        else if (session.ScannedContainer is Bundle bundle)
                        {
                            session.ScannedBundle = (Bundle)containers[0];
                            session.Testing.Container = session.ScannedBundle;
                            session.SelectedContainerType = ContainerType.Bundle;
                            await navigator.Call("mdmInputBundleDataView", param);
                        }
                        else if (session.ScannedContainer is IceBin icebin)
                        {
                            session.ScannedIceBin = (IceBin)containers[0];
                            session.Testing.Container = session.ScannedIceBin;
                            session.SelectedContainerType = ContainerType.IceBin;
                            await navigator.Call("mdmInputIcebinDataView", param);
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error(this, "OKClickedByContainerId", ex);
                }
                await Task.CompletedTask;
            });
        }

        /// <summary>
        /// Does nothing when the selected option maps to no column. Otherwise processed items stay
        /// first, then come the values of the chosen column compared case-insensitively.
        /// </summary>
        public async Task SortByPickerSelectionAsync()
        {
            var idx = TryGetSelectedCriteriaIndex();
            if (!idx.HasValue)
            {
                return;
            }

            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                var sorted = allItems
                    .OrderByDescending(i => i.IsProcessed)
                    .ThenBy(i => GetSubItemOrEmpty(i, idx.Value), StringComparer.OrdinalIgnoreCase)
                    .ToList();

                allItems.Clear();
                allItems.AddRange(sorted);
                // Paging restarts at the first item because the order has changed.
                currentIndex = 0;

                uIDispatcherService.BeginInvokeOnMainThread(() => GroupedData.Clear());
                await LoadNextBatch(null);

                // An active filter is applied again on top of the new order.
                if (!string.IsNullOrWhiteSpace(FilterText))
                {
                    await ApplyFilterAsync();
                }
            });
        }

        private static string GetSubItemOrEmpty(TestingListViewItem item, int index)
        {
            // Missing values sort as empty strings, which places them first within each processed
            // group.
            return TryGetSubItem(item, index, out var v) ? v : string.Empty;
        }

        /// <summary>
        /// The options are the configured PropertyText values, in configuration order. Setting the
        /// first one through the property runs the same reset or debounce as a user's choice.
        /// </summary>
        private void SetSelectionPicker(List<TestingListViewConfigItem> items)
        {
            var selectionPicker = new ObservableCollection<string?>(items
                .Select(item => item.PropertyText.ToString())
                .ToList());

            SearchCriteriaOptions = selectionPicker;
            SelectedSearchCriteriaOption = SearchCriteriaOptions.FirstOrDefault();
        }

        /// <summary>
        /// A scan applies the filter at once instead of waiting. Any pending debounce is cancelled,
        /// and the backing field is set directly so that the FilterText setter does not start a new
        /// one.
        /// </summary>
        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);

            if (!string.IsNullOrEmpty(barcodeAsString))
            {
                filterDelayCts?.Cancel();
                filterDelayCts?.Dispose();
                filterDelayCts = null;

                uIDispatcherService.BeginInvokeOnMainThread(async () =>
                {
                    // When at least four options exist, the fourth is selected first; that setter
                    // may itself start a debounce or a reset.
                    if (SearchCriteriaOptions != null && SearchCriteriaOptions.Count > 3)
                    {
                        SelectedSearchCriteriaOption = SearchCriteriaOptions[3];
                    }
                    filterText = barcodeAsString;
                    OnPropertyChanged(nameof(FilterText));

                    await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                    {
                        await ApplyFilterAsync();
                    });
                });
            }
        }

        /// <summary>
        /// No match list is passed, so only the next slice of allItems is appended.
        /// </summary>
        public async Task OnLoadClicked()
        {
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                await LoadNextBatch(null);
            });
        }

        /// <summary>
        /// Each call cancels the previous wait, so the filter runs only 900 ms after the last
        /// change. Example: with changes at 0 ms and 500 ms, only the second one runs, at about
        /// 1400 ms.
        /// </summary>
        private async void DebounceFilterAsync()
        {
            if (filterDelayCts != null)
            {
                filterDelayCts.Cancel();
                filterDelayCts.Dispose();
            }

            filterDelayCts = new CancellationTokenSource();
            var token = filterDelayCts.Token;

            try
            {
                await Task.Delay(900, token);
                // Covers a cancellation that arrives after the delay has finished but before the
                // filter starts.
                if (token.IsCancellationRequested)
                {
                    return;
                }

                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    await ApplyFilterAsync();
                });
            }
            catch (TaskCanceledException)
            {
                return;
            }
        }

        /// <summary>
        /// Builds an extended item from SubItems, ContainerId and IsProcessed; ItemColor starts as
        /// White.
        /// </summary>
        private static ExtendedTestingListViewItem ConvertToExtended(TestingListViewItem baseItem)
        {
            return new ExtendedTestingListViewItem(baseItem.SubItems!, baseItem.ContainerId!)
            {
                IsProcessed = baseItem.IsProcessed,
            };
        }

        /// <summary>
        /// List item with a color kept as a string, either a hex value or White.
        /// </summary>
        public class ExtendedTestingListViewItem : TestingListViewItem
        {
            public string? ItemColor { get; set; } = "White";

            public ExtendedTestingListViewItem(string[] subItems, string containerId)
                : base(subItems, containerId)
            {
            }
        }

        /// <summary>
        /// Row model bound to the list. Only ItemColor and the Headers collection notify changes,
        /// so GroupTitle and ContainerId must be set before the row is added.
        /// </summary>
        public class HeaderGroupViewModel : INotifyPropertyChanged
        {
            public ObservableCollection<KeyValuePair<string, string>> Headers { get; set; } = new();
            public string GroupTitle { get; set; } = string.Empty;
            public string ContainerId { get; set; } = string.Empty;

            private string itemColor = "White";
            public string ItemColor
            {
                get => itemColor;
                set
                {
                    if (itemColor != value)
                    {
                        itemColor = value;
                        OnPropertyChanged(nameof(ItemColor));
                    }
                }
            }

            public event PropertyChangedEventHandler? PropertyChanged;
            protected void OnPropertyChanged(string propertyName) =>
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public ObservableCollection<string?> SearchCriteriaOptions
        {
            get => searchCriteriaOptions;
            set
            {
                if (searchCriteriaOptions != value)
                {
                    searchCriteriaOptions = value;
                    OnPropertyChanged(nameof(SearchCriteriaOptions));
                }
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

        public string CancelButtonText
        {
            get => cancelButtonText;
            set
            {
                cancelButtonText = value;
                OnPropertyChanged(nameof(CancelButtonText));
            }
        }

        public string QtyProcessedItemText
        {
            get => qtyProcessedItemText;
            set
            {
                qtyProcessedItemText = value;
                OnPropertyChanged(nameof(QtyProcessedItemText));
            }
        }

        /// <summary>
        /// Each change mirrors the value into SortingFieldLabel. When filter text is present it
        /// schedules a debounced filter; otherwise it starts ResetFilterAsync without awaiting it.
        /// </summary>
        public string? SelectedSearchCriteriaOption
        {
            get => selected;
            set
            {
                if (selected == value)
                {
                    return;
                }

                selected = value;
                SortingFieldLabel = value;
                OnPropertyChanged(nameof(SelectedSearchCriteriaOption));

                if (!string.IsNullOrWhiteSpace(FilterText))
                {
                    DebounceFilterAsync();
                }
                else
                {
                    _ = ResetFilterAsync();
                }
            }
        }

        public int ItemCount
        {
            get => itemCount;
            set
            {
                itemCount = value;
                OnPropertyChanged(nameof(ItemCount));
            }
        }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Each real change restarts the 900 ms debounce.
        /// </summary>
        public string FilterText
        {
            get => filterText;
            set
            {
                if (filterText != value)
                {
                    filterText = value;
                    SetProperty(ref filterText, value);
                    DebounceFilterAsync();
                }
            }
        }

        public string SortingFieldLabel
        {
            get => sortingFieldLabel;
            set
            {
                if (sortingFieldLabel != value)
                {
                    sortingFieldLabel = value;
                    OnPropertyChanged(nameof(SortingFieldLabel));
                }
            }
        }

        public string QtyValue
        {
            get => qtyValue;
            set
            {
                if (qtyValue != value)
                {
                    qtyValue = value;
                    OnPropertyChanged(nameof(QtyValue));
                }
            }
        }

        /// <summary>
        /// Derived from RemainingItems, whose setter also raises this property's change.
        /// </summary>
        public bool IsLoadMoreVisible => RemainingItems > 0;

        /// <summary>
        /// Raises its own change and IsLoadMoreVisible's change only when the value differs.
        /// </summary>
        public int RemainingItems
        {
            get => remainingItems;
            set
            {
                if (remainingItems != value)
                {
                    remainingItems = value;
                    OnPropertyChanged(nameof(RemainingItems));
                    OnPropertyChanged(nameof(IsLoadMoreVisible));
                }
            }
        }

        /// <summary>
        /// Rows currently shown. The setter raises a change, but InitDataInBatchesAsync normally
        /// clears the existing collection instead of assigning a new one.
        /// </summary>
        public ObservableCollection<HeaderGroupViewModel> GroupedData
        {
            get => groupedData;
            set
            {
                groupedData = value;
                OnPropertyChanged(nameof(GroupedData));
            }
        }
        private ObservableCollection<HeaderGroupViewModel> groupedData = new();

        public string ScanButtonText
        {
            get => scanButtonText;
            set
            {
                scanButtonText = value;
                OnPropertyChanged(nameof(ScanButtonText));
            }
        }
    }
}
