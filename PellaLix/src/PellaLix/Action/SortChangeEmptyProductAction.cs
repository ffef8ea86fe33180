/*
 * Lets the user identify a product, swaps a full product for its mapped empty one, and on
 * confirmation works out which full product that empty one becomes. It then stores a
 * ProductRededicationMovement in the session and moves on to container scanning. A scan only fills
 * ProductNumber. ChildActionPerform runs ProductNumberChanged for a known ProductNumber. Editing
 * MatNr hands the value to FinishInputAsync with ProductNumberChanged as the callback, and
 * ProductNumberChanged may write MatNr again after a swap. ChangeEmptyProductClicked validates
 * MatNr, picks the full product by container type, mapping count, user parameter defaults or a
 * user choice, and guards against loading the same movement twice.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using BabelGlobalUtil.Util;



namespace PellaLix.Action
{
    public class SortChangeEmptyProductAction : ASortCommonAction
    {

        /// <summary>
        /// Returns true so the base class's scanning is active for this action; scanned values
        /// reach OnBarcodeScanned below.
        /// </summary>
        protected override bool EnableScanning { get { return true; } }

        string productNumber;
        public string ProductNumber
        {
            get { return productNumber; }
            set
            {
                SetProperty(ref productNumber, value);
            }
        }

        string productNumberLabelText;
        public string ProductNumberLabelText
        {
            get
            {
                return productNumberLabelText;
            }
            set
            {
                productNumberLabelText = value;
                OnPropertyChanged(nameof(ProductNumberLabelText));
            }
        }

        string productDescriptionLabelText;
        public string ProductDescriptionLabelText
        {
            get
            {
                // Null, empty or whitespace text shows as "--", so assigning string.Empty (as
                // ChildActionPerform does) still displays "--" while the field keeps the raw
                // value.
                return (!string.IsNullOrWhiteSpace(productDescriptionLabelText)) ? productDescriptionLabelText : "--";
            }
            set
            {
                productDescriptionLabelText = value;
                OnPropertyChanged(nameof(ProductDescriptionLabelText));
            }
        }

        string matNr;
        public string MatNr
        {
            get
            {
                return matNr;
            }
            set
            {
                matNr = value;
                OnPropertyChanged(nameof(MatNr));
                // The change notification is raised first, then every assignment, including the
                // one made inside ProductNumberChanged after a swap, passes the new value to
                // FinishInputAsync with ProductNumberChanged as the handler.
                FinishInputAsync(matNr, ProductNumberChanged, 1);
            }
        }

        string scanButtonText;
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

        [Inject]
        public SortChangeEmptyProductAction(ActionConfig actionConfig) : base(actionConfig)
        {
            // Turns off the base class flag showSpinnerOnPerformTasksInit for this action.
            showSpinnerOnPerformTasksInit = false;
        }

        protected override void ChildActionPerform()
        {
            NavigationActionText = manager.GetString("SORT_CHANGE_EMPTY_PRODUCT");
            // The title is set here only for a known product number; ProductNumberChanged below
            // overwrites it with the number of the empty product if a swap happens.
            if (!string.IsNullOrEmpty(ProductNumber))
            {
                session.SortingTitle = string.Format(manager.GetString("SORT_TITLE_CHANGE_EMPTY"), ProductNumber);
            }
            ProductNumberLabelText = manager.GetString("PRODUCT");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");

            if (string.IsNullOrEmpty(ProductNumber))
            {
                ProductDescriptionLabelText = string.Empty;
            }
            else
            {
                // Re-runs the lookup so that revisiting the view with a stored ProductNumber
                // restores the selected product, title and description.
                ProductNumberChanged(ProductNumber);
            }
        }

        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);

            // Empty scans stop here, after the base class has seen them.
            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }

            // The barcode only goes into ProductNumber; no product lookup runs until
            // ChildActionPerform or MatNr triggers ProductNumberChanged.
            ProductNumber = barcodeAsString;
        }

        /// <summary>
        /// Looks up the product and stores it as session.SelectedProduct. For a product that is not
        /// IsEmpty, it tries the mapped empty product and, if one exists, uses it and writes its
        /// number to MatNr. Title and description then come from whichever product is in use, while
        /// an unknown number shows "--". The work is synchronous and a completed task is returned.
        /// </summary>
        private Task ProductNumberChanged(string matNr)
        {
            Product prod = sessionService.GetProduct(matNr);
            // SelectedProduct keeps the product that was looked up, possibly null, and is not
            // replaced by the empty product found below.
            session.SelectedProduct = prod;

            if (prod != null)
            {
                if (!prod.IsEmpty)
                {
                    Product emptyProduct = sessionService.GetProduct(session.ProductMapper.GetEmpty(prod.ProductNumber));
                    if (emptyProduct != null)
                    {
                        prod = emptyProduct;
                        MatNr = prod.ProductNumber;
                    }
                }
                this.session.SortingTitle = string.Format(manager.GetString("SORT_TITLE_CHANGE_EMPTY"), prod.ProductNumber);
                ProductDescriptionLabelText = prod.GetProductDescription().Description;
            }
            else
            {
                ProductDescriptionLabelText = "--";
            }

            return Task.CompletedTask;
        }


        /// <summary>
        /// Validates MatNr, resolves the corresponding full product number and records the
        /// rededication movement. Each failing check shows an error dialog and stops without
        /// navigating.
        /// </summary>
        public async void ChangeEmptyProductClicked()
        {
            await ExecuteProtected("ChangeEmptyProduct", async () =>
            {
                if (string.IsNullOrEmpty(MatNr))
                {
                    await dialog.QueueDialog(IDialogService.DialogType.ERROR, null,
                        String.Format(manager.GetString("ERROR_MISSING_MANDATORY_DATA"), manager.GetString("NEW_PRODUCT")));
                    // Clearing MatNr also runs its setter, so FinishInputAsync receives the empty
                    // value.
                    MatNr = string.Empty;
                    return;
                }

                Product product = null;

                product = sessionService.GetProduct(MatNr);

                // Only an existing product that is not IsFull can be rededicated; otherwise the
                // entered number is reported and MatNr is cleared.
                if (product == null || product.IsFull)
                {
                    await dialog.QueueDialog(IDialogService.DialogType.ERROR, null,
                                            String.Format(manager.GetString("ERROR_INVALID_NEW_MATERIAL"), MatNr));
                    MatNr = string.Empty;
                    return;
                }

                await base.dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    string correspondingMatnr = string.Empty;

                    // Container types "01" and "02" look up mapped full products. Every other type
                    // maps the product to its own number at the else branch.
                    if (product.ContainerType.Equals("01") || product.ContainerType.Equals("02"))
                    {
                        // Change from empty to full for cylinders and single bundles.
                        // Check, if there are corresponding full products.
                        List<Product> fullProducts = session.ProductMapper.GetFullProducts4Empty(product);

                        // With no mapping, type "01" reads the cylinder default parameter and "02"
                        // the bundle default; an empty parameter value is rejected by the check
                        // after this block.
                        if (fullProducts.Count == 0)
                        {
                            // No corresponding full product, get a default.
                            correspondingMatnr = product.ContainerType.Equals("01") ? session.User.GetParameterValue("DEFAULT_CONF_MATNR_CYLINDER") :
                                                                                      session.User.GetParameterValue("DEFAULT_CONF_MATNR_BUNDLE");
                        }
                        else if (fullProducts.Count == 1)
                        {
                            // One corresponding product found, take this product.
                            correspondingMatnr = fullProducts[0].ProductNumber;
                        }
                        else
                        {
                            // multiple corresponding products found, ask user
                            correspondingMatnr = GetCorrespondingMatnrFromUser(fullProducts, product);

                            // The list here holds at least two products, so an empty result means
                            // no product was selected in the dialog.
                            if(correspondingMatnr.Equals(string.Empty))
                            {
                                // user has cancelled save operation
                                return;
                            }                            
                        }
                    }
                    else
                    {
                        correspondingMatnr = product.ProductNumber;
                    }

                    // Catches both a missing default parameter and any other unresolved number;
                    // the error text is formatted with that empty value.
                    if (correspondingMatnr == null || correspondingMatnr.Equals(string.Empty))
                    {
                        await dialog.QueueDialog(IDialogService.DialogType.ERROR, null,
                            String.Format(manager.GetString("ERROR_INVALID_NEW_MATERIAL"), correspondingMatnr));
                    }
                    else
                    {
                        // If the session already holds a rededication for the same MatNr and the
                        // same target number, the user is asked instead. Yes opens container
                        // scanning with the existing movement and No stays here, so no second
                        // movement is created either way.
                        if (session.ScannedDeliverable != null && session.ScannedDeliverable is ProductRededicationMovement &&
                            (session.ScannedDeliverable as ProductRededicationMovement).MatNr.Equals(MatNr) &&
                            (session.ScannedDeliverable as ProductRededicationMovement).CorrespondingMatnr.Equals(correspondingMatnr))
                        {
                            await dialog.QueueDialog(IDialogService.DialogType.INFO_YES_NO, IDialogService.DialogButtons.YES_NO,
                                null,
                                manager.GetString("ERROR_GOODSMOVEMENT_ALREADY_LOADED"),
                            [
                                async () =>
                                {
                                    Navigate("sortScanContainersView");
                                    await Task.CompletedTask;
                                },
                                async () =>
                                {
                                    await Task.CompletedTask;
                                }
                            ]);
                            return;
                        }

                        // Replaces whatever deliverable the session held before.
                        session.ScannedDeliverable = new ProductRededicationMovement(product, correspondingMatnr);
                        Navigate("sortScanContainersView");
                    }

                    await Task.CompletedTask;

                }, timeoutMilliseconds: (300 * 1200));

            });
        }

        /// <summary>
        /// Extends the caller's list with full products of the same container type that have no
        /// empty assignment. It shows them sorted ascending in a multiple-choice dialog and waits
        /// synchronously for it with GetAwaiter().GetResult(). The chosen product's number is
        /// returned, or string.Empty when no button action ran.
        /// </summary>
        private string GetCorrespondingMatnrFromUser(List<Product> fullProducts, Product emptyProduct)
        {
            string correspondingMatnr = string.Empty;

            List<Product> fullProductsWitoutEmptyAssignment = session.ProductMapper.GetFullProductsWithoutEmptyAssignment(emptyProduct.ContainerType);

            // This changes the caller's list in place, and duplicates between the two sources are
            // not removed.
            fullProducts.AddRange(fullProductsWitoutEmptyAssignment);

            if (fullProducts.Count == 0)
            {
                // No corresponding full product and no full product out of the same product type, get a default.
                correspondingMatnr = emptyProduct.ContainerType.Equals("01") ? session.User.GetParameterValue("DEFAULT_CONF_MATNR_CYLINDER") :
                                                                               session.User.GetParameterValue("DEFAULT_CONF_MATNR_BUNDLE");

            }
            else
            {

                List<IMultipleChoiceItem> multipleChoiceItems = new List<IMultipleChoiceItem>();

                foreach (Product dp in fullProducts)
                {
                    multipleChoiceItems.Add(dp);
                }

                // Sorting comes before the button texts are built, so that button positions line
                // up with list positions.
                multipleChoiceItems.Sort(new MultipleChoiceItemSortAscending());

                string[] buttonTexts = BabelGlobalUtil.StringUtil.GetMultipleChoiceTexts(multipleChoiceItems);

                IMultipleChoiceItem selectedItem = null;

                // Each button's action captures its own index and records the item at that
                // position in the sorted list as the selection.
                Func<Task>[] buttonActions = buttonTexts.Select((buttonText, index) => new Func<Task>(async () =>
                {
                    selectedItem = multipleChoiceItems[index];
                    await Task.CompletedTask;
                })).ToArray();


                dialog.QueueDialog(IDialogService.DialogType.SELECTION_BOX_MULTIPLE_CHOICE, null,
                                    manager.GetString("DIALOG_SELECT_FULL_PRODUCT"), buttonTexts, buttonActions).GetAwaiter().GetResult();

                // selectedItem stays null when the dialog ends without any button action running.
                if (selectedItem == null)
                {
                    return string.Empty;
                }
                else
                {
                    correspondingMatnr = (selectedItem as Product).ProductNumber;
                }
            }

            return correspondingMatnr;
        }


        /// <summary>
        /// Empty override, so this action sets up no storage locations.
        /// </summary>
        protected override void InitStorageLocations() { }
    }
}
