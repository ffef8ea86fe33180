/*
 * Lets the user enter a product number for rededication, shows its description while they type,
 * and on OK validates the product. An accepted product is handed to the sort-container scanning
 * view as a rededication movement. Every assignment to NewProduct goes through FinishInputAsync to
 * ProductNumberChanged, which only fills the description label. OkClicked repeats those product
 * checks inside a spinner, adds the batch and container-type rules, and stores the movement and
 * sorting title on the session before navigating. Each rejection shows an error dialog and clears
 * the input.
 */
using Vallalor.Babel;
using Vallalor.Babel.Util;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;

namespace PellaLix.Action
{
    public class RededicEnterProductAction : AAction
    {
        private string newProductLabelText;
        private string okButtonText;

        private string newProduct;
        private string productDescritpionLabel;

        [Inject]
        public RededicEnterProductAction(ActionConfig actionConfig) : base(actionConfig)
        {
        }

        /// <summary>
        /// Resets the input and sets the label to "--" whenever the action runs; clearing
        /// NewProduct also triggers ProductNumberChanged, which ignores empty input.
        /// </summary>
        public override void Perform()
        {
            this.NavigationActionText = this.manager.GetString("ENTER_PRODUCT");
            this.NavigationFormTitle = this.manager.GetString("PRODUCT_REDEDIC");
            this.NewProductLabelText = this.manager.GetString("NEW_PRODUCT");
            this.OkButtonText = this.manager.GetString("OK");
            this.NewProduct = string.Empty;
            this.ProductDescritpionLabel = "--";
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; the work runs inside ExecuteProtected
        /// under the name "RededicateProduct".
        /// </summary>
        public async void OkClicked()
        {
            await this.ExecuteProtected("RededicateProduct", async () =>
            {
                if (string.IsNullOrEmpty(this.NewProduct))
                {
                    // Leaves before the spinner and also skips the reset lines at the end.
                    return;
                }

                await this.dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    var newProductStr = this.NewProduct;
                    var product = this.sessionService.GetProduct(newProductStr);
                    // Refused when the product is missing, empty or not tracked, or when it is
                    // configurable and the user has CONFIGURABLE_NEEDS_ORDER_REF active.
                    if (product == null || product.IsEmpty || !product.IsTracked || (product.IsConfigurable && session.User.ParameterActive("CONFIGURABLE_NEEDS_ORDER_REF")))
                    {
                        if (!newProductStr.Equals(string.Empty))
                        {
                            await this.dialog.QueueDialog(IDialogService.DialogType.Error, null, string.Format(this.manager.GetString("ERROR_INVALID_NEW_MATERIAL"), newProductStr));
                            this.NewProduct = string.Empty;
                        }
                    }
                    else
                    {
                        // Products with batch or split valuation are refused even when they pass
                        // the checks above.
                        if (product.IsBatchOrSplitValuation)
                        {
                            await this.dialog.QueueDialog(IDialogService.DialogType.Error, null, string.Format(this.manager.GetString("ERROR_BATCHABLE_PRODUCT_NOT_ALLOWED"), product.ProductNumber));
                            this.NewProduct = string.Empty;
                        }
                        else
                        {
                            // The number stored in the movement can differ from the entered
                            // product when the container mapping applies.
                            var adapProductNrToReuse = string.Empty;

                            if (product.ContainerType.Equals("01") || product.ContainerType.Equals("02"))
                            {
                                // if container is REUSABLE or PALETTE, we need to get the EMPTY equivalent because there is no such thing as a full reuasble, they are sold by deposit!
                                adapProductNrToReuse = session.ProductMapper.GetEmpty(product.ProductNumber);
                            }
                            else
                            {
                                // for non-empty products, the non-empty variant is the one to rededic
                                adapProductNrToReuse = product.ProductNumber;
                            }

                            // An empty result from the mapper is reported with the same
                            // invalid-material error as an unknown product.
                            if (adapProductNrToReuse.Equals(string.Empty))
                            {
                                await this.dialog.QueueDialog(IDialogService.DialogType.Error, null, string.Format(this.manager.GetString("ERROR_INVALID_NEW_MATERIAL"), newProductStr));
                                this.NewProduct = string.Empty;
                            }
                            else
                            {
                                // The session values are set before Navigate so the target view
                                // can read them.
                                this.session.SortingTitle = string.Format(this.manager.GetString("SORT_TITLE_REDEDICATION"), newProductStr);
                                this.session.ScannedDeliverable = new Vallalor.Babel.BO.ProductRededicationMovement(product, adapProductNrToReuse);
                                this.Navigate("sortScanContainersView");
                                await Task.CompletedTask;
                                // This return leaves only the spinner lambda, so the reset after
                                // the spinner still runs, including after navigation.
                                return;
                            }
                        }
                    }
                },
                null,
                6 * 60 * 1000,
                true);
                // Runs after every outcome that reached the spinner; setting NewProduct empty
                // again passes through FinishInputAsync, which does nothing for empty input.
                this.NewProduct = string.Empty;
                this.ProductDescritpionLabel = "--";
            });
	    }

        /// <summary>
        /// Only updates the description. A product that fails the checks leaves the previous
        /// description in place rather than restoring "--".
        /// </summary>
        private Task ProductNumberChanged(string matNr)
        {
            if(string.IsNullOrEmpty(matNr))
            {
                return Task.CompletedTask;
            }
            var p = sessionService.GetProduct(matNr);
            // Uses the same acceptance rules as OkClicked but has no container mapping, so a
            // product can show a description and still be refused on OK when the mapper returns
            // empty.
            if (p != null && !p.IsEmpty && p.IsTracked && !p.IsBatchOrSplitValuation)
            {
                if(!p.IsConfigurable || !session.User.ParameterActive("CONFIGURABLE_NEEDS_ORDER_REF"))
                {
                    this.ProductDescritpionLabel = p.GetProductDescription().Description;
                }
            }
            return Task.CompletedTask;
        }

        public string NewProductLabelText
        {
            get => this.newProductLabelText;
            // Unlike NewProduct, this setter and the other label setters raise PropertyChanged on
            // every assignment, even when the value is unchanged.
            set
            {
                this.newProductLabelText = value;
                OnPropertyChanged("NewProductLabelText");
            }
        }

        public string OkButtonText
        {
            get => this.okButtonText;
            set
            {
                this.okButtonText = value;
                OnPropertyChanged("OkButtonText");
            }
        }

        public string NewProduct
        {
            get => this.newProduct;
            set
            {
                this.newProduct = value;
                OnPropertyChanged("NewProduct");
                // Every assignment, including the programmatic clears, hands the value to
                // FinishInputAsync with ProductNumberChanged as the handler.
                this.FinishInputAsync<string>(value, ProductNumberChanged, 1);
            }
        }

        public string ProductDescritpionLabel
        {
            get => productDescritpionLabel;
            set
            {
                this.productDescritpionLabel = value;
                OnPropertyChanged("ProductDescritpionLabel");
            }
        }
    }
}
