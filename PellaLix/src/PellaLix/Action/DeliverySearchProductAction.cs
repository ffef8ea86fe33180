using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using System.Collections;
using System.Collections.ObjectModel;

namespace PellaLix.Action
{
    /// <summary>
    /// Provides logic for searching and handling products within the delivery context.
    /// </summary>
    /// <remarks>This class extends <see cref="ASelectProductAction"/> and supplies custom implementation for
    /// retrieving and filtering products based on delivery-specific criteria. It also implements <see
    /// cref="INavigationAware"/> to handle navigation events and manage callback execution.</remarks>
    public class DeliverySearchProductAction : ASelectProductAction, INavigationAware
    {
        /// <summary>
        /// Connection to the persistence layer used to retrieve the products.
        /// </summary>
        private IPersistenceConnection persistenceConnection;

        private readonly ICallbackRegistry      callback;
        /// <summary>
        /// Filled only when DataSourceAction is read; SelectProductClicked searches this table, so
        /// it stays null until the list has been built once.
        /// </summary>
        private          Hashtable?             products;
        /// <summary>
        /// Set only in OnNavigatedTo from the callback registry; it may stay null, and then a
        /// selection triggers no page update.
        /// </summary>
        private          System.Action? updatePage;
        /// <summary>
        /// Initializes a new instance of the DeliverySearchProductAction class with the required dependencies.
        /// </summary>
        /// <param name="actionConfig">The configuration settings that define the behavior of the delivery search action.</param>
        /// <param name="hardwareType">The type of hardware interface used to retrieve hardware-related data.</param>
        /// <param name="persistenceConnection">The connection used for retrieving product data.</param>
        /// <param name="uIDispatcherService">The service responsible for dispatching UI operations.</param>
        /// <param name="callback">The callback registry used to look up the page update callback.</param>
        [Inject]
        public DeliverySearchProductAction(ActionConfig actionConfig,
            IHardwareType hardwareType,
            IPersistenceConnection persistenceConnection,
            IUIDispatcherService uIDispatcherService,
            ICallbackRegistry callback
            ) : base(hardwareType, uIDispatcherService, actionConfig)
        {
            this.persistenceConnection = persistenceConnection;
            this.callback=callback;
        }

        /// <summary>
        /// Gets the collection of quantity cache items representing available products that match the current search
        /// filter criteria.
        /// </summary>
        /// <remarks>The returned list includes products filtered by type, container, customer ownership,
        /// tracking status, and language. If no search parameters are set, an empty list is returned.</remarks>
        protected override object? DataSourceAction
        {
            get
            {
                // Rebuilt on every read; each get reloads all products from persistence.
                List<QuantityCacheItem> quantityCacheItems = new List<QuantityCacheItem>();
                ProductSearchParameter? searchParameter = session.ActualProductSearchParameter;
                // Without a search parameter the result is an empty list.
                if (searchParameter != null)
                {
                    products = persistenceConnection.GetProducts();
                    if (products != null)
                    {
                        foreach (var item in products.Values)
                        {
                            if (item is Product product)
                            {
                                // Full true keeps only "FERT" and Full false only "LEER" products;
                                // && binds tighter than ||, and a null Full matches neither,
                                // giving an empty list.
                                if (searchParameter.Full == true && product.ProductType.Equals("FERT") || searchParameter.Full == false && product.ProductType.Equals("LEER"))
                                {
                                    // A product with a non-empty CustomerOwned passes only when
                                    // the parameter's CustomerOwned is true, and an empty one only
                                    // when it is false; the container type must match exactly and
                                    // the product must be tracked.
                                    if (product.CustomerOwned.Equals(string.Empty) != searchParameter.CustomerOwned && product.ContainerType.Equals(searchParameter.ContainerType) && product.IsTracked == true)
                                    {
                                        foreach (ProductDescription item1 in product.ProductDescriptions)
                                        {
                                            // Only the first description in the user's language,
                                            // mapped through GetSapConnector, is used; products
                                            // without one are not listed.
                                            if (item1.Language.Equals(languages.GetSapConnector(cultureInfo.TwoLetterISOLanguageName)))
                                            {
                                                // Only the product number and description are
                                                // filled; every other field is empty, zero or false.
                                                quantityCacheItems.Add(new QuantityCacheItem(product.ProductNumber, string.Empty, decimal.Zero, item1.Description, "", "", "", false, "", "", "", false));
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return quantityCacheItems;
            }
        }

        /// <summary>
        /// Gets the name of the property that is used to display each item in the data source action.
        /// </summary>
        protected override string DisplayMemberAction
        {
            // Must name a property of the items returned by DataSourceAction.
            get { return "ProductDescription"; }
        }

        /// <summary>
        /// Gets the name of the property that uniquely identifies each item in the data source.
        /// </summary>
        protected override string ValueMemberAction
        {
            // Must name a property of the items returned by DataSourceAction; its value is read
            // back as SelectedMatNr.
            get { return "MatNr"; }
        }

        /// <summary>
        /// Handles the event triggered when the "Load More" button is clicked, loading the next batch of products
        /// while a spinner is shown.
        /// </summary>
        public async void LoadMoreClicked()
        {
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                LoadNextBatch();
                await Task.CompletedTask;
                return;
            });
        }

        /// <summary>
        /// Handles the execution of a search action by applying the filter and resetting pagination
        /// while a spinner is shown.
        /// </summary>
        /// <param name="obj">The filter string of the search.</param>
        public async void SearchExecuted(string obj)
        {
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                await ApplyFilterAndResetPaging();
                return;
            });
        }

        /// <summary>
        /// Handles the event triggered when the "OK" button is clicked, selecting the chosen product and
        /// navigating to the product class selection.
        /// </summary>
        public async void OkClicked()
        {
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                // Without a selected number the session's product keeps its old value, but
                // navigation still happens.
                if (!string.IsNullOrEmpty(SelectedMatNr))
                {
                    session.SelectedProduct = sessionService.GetProduct(SelectedMatNr);
                }
                Navigate("deliverySelectProductClassView");
                await Task.CompletedTask;
                return;
            });
        }

        /// <summary>
        /// Selects the product whose number is given by the first detail entry, invokes the page update
        /// callback and steps back in the navigation history.
        /// </summary>
        /// <param name="details">The details of the clicked product; the first entry holds the product number.</param>
        public void SelectProductClicked(ObservableCollection<ToggleHeader> details)
        {
            if (products == null) return;

            // The first detail entry must carry the product number; an empty or missing entry ends
            // the selection.
            var productNumber = details.FirstOrDefault()?.Value;
            if (string.IsNullOrEmpty(productNumber))
                return;

            // Matched against the table loaded by the last DataSourceAction read; the first equal
            // ProductNumber wins.
            var product = products.Values
                .OfType<Product>()
                .FirstOrDefault(p => p.ProductNumber == productNumber);

            if (product == null) return;

            // Set before the callback so the page being updated already sees the new product.
            this.session.SelectedProduct = product;

            this.updatePage?.Invoke();

            navigator.HistoryStepBack();
        }

        /// <summary>
        /// Picks up the page update callback whose id was passed as "callbackId"; a missing,
        /// non-string or unknown id leaves updatePage unchanged.
        /// </summary>
        public void OnNavigatedTo(IDictionary<string, object?> parameters)
        {
            if (parameters.TryGetValue("callbackId", out var raw) &&
               raw is string id &&
               callback.TryConsume(id, out var cb))
            {
                updatePage = cb;
            }
        }
    }
}
