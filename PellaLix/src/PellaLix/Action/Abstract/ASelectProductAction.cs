using PellaLix.Data.Objects;
using BabelGlobalInterface;
using BabelGlobalInterface.Interface;
using Vallalor.Babel;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using Newtonsoft.Json;
using MvvmHelpers;
using static Vallalor.Babel.Transaction.Transactions;
using System.Collections.Specialized;

namespace PellaLix.Action.Abstract {
    /// <summary>
    /// Shows QuantityCacheItem entries one page at a time: the first page on initialization, and
    /// later pages through LoadNextBatch. Changes to the filter text are debounced and restart
    /// paging from page 0.
    /// </summary>
    public abstract class ASelectProductAction : AContainerAction {
        private const int PAGE_SIZE_MOBILE = 10; // # of items per batch
        private const int PAGE_SIZE_WINDOWS = 50; // # of items per batch
        private CancellationTokenSource? filterCts;
        private const int FILTER_DELAY_MS = 300;
        /// <summary>
        /// Index of the next page to load. It is 1 once the first page is on screen.
        /// </summary>
        private int currentPage = 0;
        /// <summary>
        /// Makes a LoadNextBatch call return at once while a previous call is still appending.
        /// </summary>
        private bool isLoading = false;
        private readonly IUIDispatcherService uIDispatcher;
        /// <summary>
        /// Holds the list from DataSourceAction itself; nothing here copies it.
        /// </summary>
        private List<QuantityCacheItem> fullDataList; // holds the original, unfiltered data.
        /// <summary>
        /// This is the same instance as fullDataList while the filter is empty.
        /// </summary>
        private List<QuantityCacheItem> filteredDataList; // holds data after applying the current filter.
        private string filterText;

        /// <summary>
        /// One of multiple entries in data sources are selected by user. The selected one should be documented in container's object.
        /// </summary>
        private string selectedMatNr;
        private int productCount;
        private string productNoColumnTitle;
        private string cancelButtonText;
        private string okButtonText;

        private string valueMember;
        private string displayMember;
        private string loadMoreText;
        private bool loadMoreEnabled;

        /// <summary>
        /// ListView's direct DataSource properties, contains list view content, re-fills and has notification logic internal.
        /// </summary>
        public ObservableRangeCollection<ProductList> DataSource { get; set; } = new ObservableRangeCollection<ProductList>();

        protected abstract object DataSourceAction { get; }
        protected abstract string DisplayMemberAction { get; }
        protected abstract string ValueMemberAction { get; }

        /// <summary>
        /// Number of items per batch
        /// </summary>
        private int PageSize => hardwareType.IsAndroid ? PAGE_SIZE_MOBILE : PAGE_SIZE_WINDOWS;

        protected ASelectProductAction(IHardwareType hardwareType, IUIDispatcherService uIDispatcher, ActionConfig actionConfig) : base(hardwareType, actionConfig) {
            this.uIDispatcher = uIDispatcher;
        }

        /// <summary>
        /// Is always called before OnNavigatedTo.
        /// </summary>
        public override void Perform() {
            // This flag makes TasksOnInitialization run after Perform.
            requiresTasksOnInitialization = true;
            NavigationActionText = manager.GetString("CHANGE_PRODUCT");
            OkButtonText = manager.GetString("OK");
            CancelButtonText = manager.GetString("CANCEL");
            DisplayMember = DisplayMemberAction;
            ValueMember = ValueMemberAction;
            ProductNoColumnTitle = manager.GetString("PRODUCTNR");
        }

        /// <summary>
        /// Is always called after Perform and before ContinueOnInitialization is executed.
        /// </summary>
        /// <returns></returns>
        protected async override Task TasksOnInitialization() {
            await InitDataSource();

            // Also reached when DataSourceAction is not a List<QuantityCacheItem>, because
            // InitDataSource then returns before setting ProductCount.
            if (ProductCount == 0) {
                await dialog.QueueDialog(BabelGlobalInterface.Interface.IDialogService.DialogType.Alert, null,
                    manager.GetString("ERROR_SELECT_PRODUCT"), null, null, false);
                navigator.HistoryStepBack();
            }
        }

        /// <summary>
        /// Populates the DataSource collection with the first batch of items.
        /// Subsequent batches are loaded on demand when the user reaches the end of the list.
        /// full and filtered lists derived matching to dataSource collection.
        /// </summary>
        private async Task InitDataSource() {

            // Any other type, or null, leaves both lists null and the screen empty.
            var itemsSource = DataSourceAction as List<QuantityCacheItem>;
            if (itemsSource == null) {
                return;
            }

            fullDataList = itemsSource;
            filteredDataList = fullDataList;
            
            ProductCount = filteredDataList.Count;
            
            // Reset paging and load first batch
            currentPage = 0;
            // The batch is built on the calling thread. Only the collection replacement runs on
            // the UI thread.
            var allBatchItems = BuildBatch(currentPage);
            
            await uIDispatcher.BeginInvokeOnMainThreadAsync(async() => {
                DataSource.ReplaceRange(allBatchItems);
                await Task.CompletedTask;
            });

            currentPage = 1;
            UpdateLoadMoreText();
        }

        /// <summary>
        /// Provides the database result list (filtered or unfiltered).
        /// </summary>
        /// <returns></returns>
        private List<QuantityCacheItem> GetPageSource() {
            // Prefers the filtered list, then the full list. It returns an empty list before
            // initialization, so paging code never sees null.
            return filteredDataList ?? fullDataList ?? new List<QuantityCacheItem>();
        }

        /// <summary>
        /// Accesses the splitting of the database result list, does not alter the database result list.
        /// Builds the ProductList of only one batch with data set of PageSize items - matching to DataSource property.
        /// GetPageSource is used to access all eligible data across batches.
        /// </summary>
        /// <param name="page">retrieves the segment of the full or filtered data based on batch page sequence.</param>
        /// <returns></returns>
        private List<ProductList> BuildBatch(int page) {

            // With a page size of 10, page 2 covers items 20 to 29. A page past the end yields an
            // empty list.
            var itemList = GetPageSource()
                .Skip(page * PageSize)
                .Take(PageSize)
                .ToList();

            var productList = new List<ProductList>(itemList.Count);

            // Items without a description produce no row, so a batch can hold fewer than PageSize
            // rows even in the middle of the list.
            AppendColumnsData(itemList, productList);

            return productList;
        }

        /// <summary>
        /// Loads the next batch of items by appending them to what is already on screen.
        /// </summary>
        public async void LoadNextBatch() {
            if (isLoading) {
                return;
            }
            isLoading = true;
            try {
                var nextBatch = BuildBatch(currentPage);
                // An empty batch means the end of the list, and currentPage stays where it is.
                if (nextBatch.Count == 0) {
                    return;
                }

                // Append to the ObservableRangeCollection on the UI thread
                await uIDispatcher.BeginInvokeOnMainThreadAsync(async () => {
                    DataSource.AddRange(nextBatch, NotifyCollectionChangedAction.Add);
                    await Task.CompletedTask;
                });

                // The page index advances only after the batch has been appended.
                currentPage++;
                UpdateLoadMoreText();
            } finally {
                isLoading = false;
            }
        }

        /// <summary>
        /// For load more indication label to track remaining items.
        /// </summary>
        private void UpdateLoadMoreText() {
            // For example, 25 source items with 10 rows shown gives "15" and an enabled control.
            int remaining = Math.Max(0, GetPageSource().Count - DataSource.Count);
            LoadMoreText = remaining.ToString();
            LoadMoreEnabled = remaining > 0;
        }

        /// <summary>
        /// Restarts the delayed filtering whenever the filter text changes.
        /// </summary>
        private void DebounceFilterAsync() {
            // Every keystroke restarts the 300 ms wait. Typing "abc" quickly therefore filters
            // once, after the last key.
            filterCts?.Cancel();
            filterCts?.Dispose();
            filterCts = new CancellationTokenSource();
            var token = filterCts.Token;

            _ = Task.Run(async () => {
                try {
                    await Task.Delay(FILTER_DELAY_MS, token);
                    // Runs on a thread-pool thread, which is why DataSource changes inside are
                    // posted through the dispatcher.
                    await ApplyFilterAndResetPaging();
                } catch (TaskCanceledException) {
                    // Previous delay was cancelled — this was correct and expected.
                }
            }, token);
        }

        /// <summary>
        /// The filter text is trimmed and matched as a case-insensitive substring of the
        /// description or the material number. Empty or whitespace text restores the full list.
        /// </summary>
        protected async Task ApplyFilterAndResetPaging() {
            // slim duty -> if there is no data to filter, do nothing
            if (fullDataList == null) {
                return;
            }

            // filters the full list by description or material number
            var filterValue = FilterText?.Trim();
            if (string.IsNullOrEmpty(filterValue)) {
                filteredDataList = fullDataList;
            }
            else {
                filteredDataList = fullDataList
                    .Where(i =>
                        (!string.IsNullOrEmpty(i.DisplayedDescription) &&
                         i.DisplayedDescription.Contains(filterValue, StringComparison.OrdinalIgnoreCase)) ||
                        (!string.IsNullOrEmpty(i.DisplayedMaterialNumber) &&
                         i.DisplayedMaterialNumber.Contains(filterValue, StringComparison.OrdinalIgnoreCase)))
                    .ToList();
            }

            // ProductCount always reflects the filtered count, not the full count.
            ProductCount = filteredDataList.Count;
            currentPage = 0;
            var firstBatch = BuildBatch(currentPage);

            await uIDispatcher.BeginInvokeOnMainThreadAsync(async () => {
                DataSource.ReplaceRange(firstBatch);
                await Task.CompletedTask;
            });

            currentPage = 1;
            UpdateLoadMoreText();
        }

        /// <summary>
        /// Builds the list entries with translated column titles.
        /// </summary>
        /// <param name="items">Current page content from the full or filtered data list.</param>
        /// <param name="target">Query result list.</param>
        protected virtual void AppendColumnsData(List<QuantityCacheItem> items, IList<ProductList> target) {
            foreach (var quantityCacheItem in items) {
                var productList = new ProductList();
                // A null or whitespace description yields no group, and the item is left out of
                // the list entirely.
                var group = AddToGroupedHeaders(new ProductListColumn<object>(ProductListColumnType.Description, 1, quantityCacheItem.DisplayedDescription, ""));
                if (group.HasValue) {
                    productList.Headline = group.Value;

                    // Only the material number starts visible, with width 66. All other details
                    // start hidden.
                    AddDetail(productList, quantityCacheItem.DisplayedMaterialNumber, manager.GetString("PRODUCTNR"), ProductListColumnType.MaterialNumber, 66, true);
                    AddDetail(productList, quantityCacheItem.DisplayedQuantityActual.ToString(), manager.GetString("DELIVERYDETAILS_LABEL_DELIVERED"), ProductListColumnType.ActualQuantity);
                    AddDetail(productList, quantityCacheItem.DisplayedQuantityOrdered.ToString(), manager.GetString("DELIVERYDETAILS_LABEL_ORDERED"), ProductListColumnType.OrderedQuantity);
                    AddDetail(productList, quantityCacheItem.DisplayedSalesUnit, manager.GetString("UNIT"), ProductListColumnType.SalesUnit);
                    AddDetail(productList, quantityCacheItem.DisplayedStatus, manager.GetString("STATUS"), ProductListColumnType.Status);
                    AddDetail(productList, quantityCacheItem.DisplayedVolume, manager.GetString("DELIVERYDETAILS_LABEL_SIZE"), ProductListColumnType.Volume);
                    AddDetail(productList, quantityCacheItem.DisplayedVolumeUnit, manager.GetString("LABEL_UNIT"), ProductListColumnType.VolumeUnit);
                    AddDetail(productList, quantityCacheItem.DisplayedItemType, manager.GetString("ITEM_TYPE"), ProductListColumnType.ItemType);
                    AddDetail(productList, quantityCacheItem.DisplayedStorageLocation, manager.GetString("STORAGE_LOCATION"), ProductListColumnType.StorageLocation);
                    AddDetail(productList, quantityCacheItem.DisplayedStockType, manager.GetString("STOCK_TYPE"), ProductListColumnType.StockType);

                    target.Add(productList);
                }
            }
        }

        /// <summary>
        /// Details whose value is blank are not added.
        /// </summary>
        private void AddDetail(ProductList g, string value, string title, ProductListColumnType type, int width = 0, bool visible = false) {
            var used = AddToGroupedHeaders(new ProductListColumn<object>(type, width, value, title));
            if (!used.HasValue) {
                return;
            }
            g.Details.Add(new ToggleHeader { Key = used.Value.Key, Value = used.Value.Value, InitialVisibility = visible, IsVisible = visible });
        }


        /// <summary>
        /// Returns null when the value is blank or the translation is null. Otherwise the key is
        /// the translation and the value is the column value.
        /// </summary>
        protected KeyValuePair<string, string>? AddToGroupedHeaders(ProductListColumn<object> column) {
            if (!string.IsNullOrWhiteSpace(column.Value) && column.Translation != null) {
                return new KeyValuePair<string, string>(column.Translation, column.Value);
            }
            return null;
        }

        public string FilterText {
            get => filterText;
            set {
                // Setting the same text again does not restart filtering.
                if (filterText == value) {
                    return;
                }
                filterText = value;
                OnPropertyChanged(nameof(FilterText));
                DebounceFilterAsync();
            }
        }

        public string SelectedMatNr {
            get => selectedMatNr;
            set {
                selectedMatNr = value;
                OnPropertyChanged("SelectedMatNr");
            }
        }

        public int ProductCount {
            get => productCount;
            set {
                productCount = value;
                OnPropertyChanged("ProductCount");
            }
        }

        public string ProductNoColumnTitle {
            get => productNoColumnTitle;
            set {
                productNoColumnTitle = value;
                OnPropertyChanged("ProductNoColumnTitle");
            }
        }

        public string CancelButtonText {
            get => cancelButtonText;
            set {
                cancelButtonText = value;
                OnPropertyChanged("CancelButtonText");
            }
        }

        public string OkButtonText {
            get => okButtonText;
            set {
                okButtonText = value;
                OnPropertyChanged("OkButtonText");
            }
        }

        public string ValueMember {
            get => valueMember;
            set {
                valueMember = value;
                OnPropertyChanged("ValueMember");
            }
        }

        public string DisplayMember {
            get => displayMember;
            set {
                displayMember = value;
                OnPropertyChanged("DisplayMember");
            }
        }

        /// <summary>
        /// Number of items not loaded yet.
        /// </summary>
        public string LoadMoreText {
            get => loadMoreText;
            set {
                loadMoreText = value;
                OnPropertyChanged("LoadMoreText");
            }
        }

        /// <summary>
        /// True while more items can be loaded.
        /// </summary>
        public bool LoadMoreEnabled {
            get => loadMoreEnabled;
            set {
                loadMoreEnabled = value;
                OnPropertyChanged("LoadMoreEnabled");
            }
        }

        /// <summary>
        /// When a product separate change is done, this function updates all containers of this product.
        /// </summary>
        /// <param name="container">Container for updating</param>
        /// <returns>Returns true on success</returns>
        protected virtual async Task<bool> UpdateContainers(IContainer container, string matnr) {

            // Returns false without touching the container if any input is missing. matnr is only
            // checked for presence; the mapping uses SelectedMatNr.
            if (container == null || string.IsNullOrEmpty(SelectedMatNr) || string.IsNullOrEmpty(matnr)) {
                return false;
            }

            var res = false;
            await dialog.ShowSpinnerAndRunTaskAsync(async () => { 
                // Captured before the mapping, so it can be put back when the result is a
                // configurable product with no MatNrEmpty.
                var defaultEmptyProduct = container.EmptyProduct;

                ProductUtil.Instance.FindProductMapping(SelectedMatNr, container);
                if (container.FullProduct is { IsConfigurable: true } && string.IsNullOrEmpty(container.MatNrEmpty)) {
                    container.EmptyProduct = defaultEmptyProduct;
                }

                res = sessionService.SaveContainer(container);
                await Task.CompletedTask;
            });
            
            return res;
        }
    }
}
