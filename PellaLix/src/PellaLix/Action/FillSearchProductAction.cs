/*
 * Shows the products of the batch's filling station, lets the user narrow them by typing, and sets
 * the chosen product on the fill batch. InitData loads each material number through the session
 * service and sorts the list by the user's product list configuration. It keeps the result in
 * allItems as the unfiltered source. Every keystroke in ProductNumber goes through
 * FinishInputAsync to SearchProduct, which rebuilds GroupedData from allItems.
 */
using System.Threading.Tasks;
using Vallalor.Babel.BO;
using Vallalor.Babel.Util;
using PellaLix.Data.Objects;
using BabelGlobalUtil.Adapter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace PellaLix.Action
{
    public class FillSearchProductAction : Abstract.AAction
    {
        private string okButtonText;
        private string productNoColumnTitle;
        private string productNumber;
        private string materialNumberLabel;
        private readonly List<IProductItem> allItems = new List<IProductItem>();
        private ObservableCollection<IProductItem> groupedData = new ObservableCollection<IProductItem>();

        [Inject]
        public FillSearchProductAction(ActionConfig actionConfig) : base(actionConfig)
        {
            // Set in the constructor so the initialization tasks, which load the product list, run
            // for this view.
            requiresTasksOnInitialization = true;
        }

        public override void Perform()
        {
            NavigationFormTitle = manager.GetString("FILLING");
            NavigationActionText = manager.GetString("MODHEAD_CHOOSE_PRODUCT");
            ProductNoColumnTitle = manager.GetString("PRODUCTNR");
            OkButtonText = manager.GetString("OK");
            MaterialNumberLabel = manager.GetString("PRODUCTNR");
        }

        protected override async Task TasksOnInitialization()
        {
            InitData();
            await Task.CompletedTask;
        }

        /// <summary>
        /// Does nothing while there are no station material numbers or the column title is still
        /// empty, for example before Perform has set it.
        /// </summary>
        protected void InitData()
        {
            var materialNumbers = session.FillBatch?.FillingStation?.MatNumbers;
            if (materialNumbers == null || string.IsNullOrEmpty(ProductNoColumnTitle))
            {
                return;
            }

            var productItems = new List<IProductItem>(materialNumbers.Count);
            foreach (var matNumber in materialNumbers)
            {
                // A material number that fails to load is logged and left out, so the rest of the
                // list still builds. A missing product or description shows as "Unknown".
                try
                {
                    var product = sessionService.GetProduct(matNumber);
                    var productDescription = product?.GetProductDescription()?.Description ?? "Unknown";

                    var productAdapter = new ProductAdapter
                    {
                        DisplayedMaterialNumber = matNumber,
                        DisplayedDescription = productDescription
                    };

                    productItems.Add(productAdapter);
                }
                catch (Exception ex)
                {
                    log.Error(this, $"Error processing material number {matNumber} in InitData.", ex);
                }
            }

            // Sortierung anwenden
            allItems.Clear();
            // allItems keeps the full sorted list, so later searches filter from it and never from
            // an already filtered GroupedData.
            allItems.AddRange(SortProductItems(productItems));
            GroupedData = new ObservableCollection<IProductItem>(allItems);
        }

        /// <summary>
        /// Sorts the given list in place and returns it. Without a config for product search, or
        /// when no comparer is found, the order is unchanged. Requires session.User to be set.
        /// </summary>
        protected List<IProductItem> SortProductItems(List<IProductItem> products)
        {
            var productListConfig = session.User.GetProductListConfig(ProductListTransaction.ProductSearch);
            if (productListConfig != null)
            {
                ProductItemComparerFactory.GetComparer(productListConfig.SortingTypeInt)
                    .Let(comparer => products.Sort(comparer));
            }
            return products;
        }

        /// <summary>
        /// Uses the typed ProductNumber text as the material number, not an item chosen from the
        /// list. Nothing happens when it is empty or there is no batch.
        /// </summary>
        public void OkClicked()
        {
            var barcodeAsString = ProductNumber;
            if (!string.IsNullOrEmpty(barcodeAsString) && session.FillBatch != null)
            {
                var product = sessionService.GetProduct(barcodeAsString);
                session.FillBatch.SetProduct(product);
                Navigate("fillInputStationProductView");
            }
        }

        private Task SearchProduct(string searchTerm)
        {
            IEnumerable<IProductItem> filteredItems;

            // Blank or whitespace input shows everything. Otherwise the trimmed term is matched
            // case-insensitively as a substring of the number or the description. For example, "
            // 12 " matches material number "A123".
            if (string.IsNullOrWhiteSpace(searchTerm))
            {
                filteredItems = allItems;
            }
            else
            {
                var term = searchTerm.Trim();
                filteredItems = allItems.Where(item =>
                    (!string.IsNullOrEmpty(item.DisplayedMaterialNumber) && item.DisplayedMaterialNumber.Contains(term, StringComparison.OrdinalIgnoreCase)) ||
                    (!string.IsNullOrEmpty(item.DisplayedDescription) && item.DisplayedDescription.Contains(term, StringComparison.OrdinalIgnoreCase))
                );
            }

            GroupedData = new ObservableCollection<IProductItem>(filteredItems);
            return Task.CompletedTask;
        }

        public override async Task<bool> OnBackButtonPressed()
        {
            // Announces the return from this view before the base back handling runs.
            NavReturnBus.Raise(nameof(FillSearchProductAction));
            return await base.OnBackButtonPressed();
        }

        public string OkButtonText
        {
            get { return okButtonText; }
            set
            {
                okButtonText = value;
                OnPropertyChanged(nameof(OkButtonText));
            }
        }

        public string ProductNoColumnTitle
        {
            get { return productNoColumnTitle; }
            set
            {
                productNoColumnTitle = value;
                OnPropertyChanged(nameof(ProductNoColumnTitle));
            }
        }

        public string ProductNumber
        {
            get { return productNumber; }
            set
            {
                // Only a real change triggers notification and a new search.
                if (productNumber != value)
                {
                    productNumber = value;
                    OnPropertyChanged(nameof(ProductNumber));

                    this.FinishInputAsync<string>(productNumber, SearchProduct, 1);
                }
            }
        }

        public string MaterialNumberLabel
        {
            get { return materialNumberLabel; }
            set
            {
                materialNumberLabel = value;
                OnPropertyChanged(nameof(MaterialNumberLabel));
            }
        }

        public ObservableCollection<IProductItem> GroupedData 
        {
            get { return groupedData; }
            set
            {
                groupedData = value;
                OnPropertyChanged(nameof(GroupedData));
            }
        }
    }

    /// <summary>
    /// Let runs the action only when the value is non-null. SortProductItems uses it to skip
    /// sorting when no comparer is found.
    /// </summary>
    internal static class FunctionalExtensions
    {
        public static void Let<T>(this T obj, System.Action<T> action) where T : class
        {
            if (obj != null) action(obj);
        }
    }
}
