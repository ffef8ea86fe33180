/*
 * Drives the quantity-entry page for a scanned untracked item or a fill batch. It shows localized
 * labels, decides whether a batch field is needed, offers batch suggestions while the user types
 * or scans, and books the entered amount according to the current transaction. Perform sets the
 * labels for the transaction and then calls InitData, while TasksOnInitialization loads the
 * available batches for the scanned product into AllSuggestions. BatchNumber, SearchText and
 * FilterSuggestions are chained, so each batch change can refilter FilteredSuggestions and toggle
 * the popup flag. AddClicked validates and dispatches the amount, RemoveClicked negates the
 * quantity and reuses AddClicked, and OnNavigatedTo supplies the callback that AddClicked invokes
 * after a delivery-style booking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Process;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace PellaLix.Action
{
    public class GlEnterQuantityAction : AContainerAction, INavigationAware
    {
        // Felder
        private readonly ICallbackRegistry callback;
        /// <summary>
        /// Set in OnNavigatedTo and null until a matching callbackId arrives; only the
        /// delivery-style branch of AddClicked invokes it.
        /// </summary>
        private System.Action updatePage;

        private string searchText;
        private bool isSuggestionsVisible;
        private System.Collections.ObjectModel.ObservableCollection<string> filteredSuggestions;

        private string addButtonText;
        private string batchLabelText;
        /// <summary>
        /// Starts empty, so BatchNumber is never null even before its setter first runs.
        /// </summary>
        private string batchNumber = string.Empty;
        private bool batchVisible;
        private string productLabelText;
        private string qtyLabelText;
        private string quantity;
        private string removeButtonText;
        private bool removeButtonVisible;
        private string unitLabelText;

        // Properties
        protected override bool EnableScanning => true;

        /// <summary>
        /// Available batchs for the scanned untracked in current the process.
        /// IEnumerable is used to keep the base types General Purpose.
        /// </summary>
        public IEnumerable<string> AllSuggestions { get; set; }

        /// <summary>
        /// Filtered Suggestion List
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<string> FilteredSuggestions
        {
            get => filteredSuggestions;
            // Raises the change on every assignment, unlike IsSuggestionsVisible, which only
            // raises it on a real change.
            set
            {
                filteredSuggestions = value;
                OnPropertyChanged(nameof(FilteredSuggestions));
            }
        }

        /// <summary>
        /// Bind this in the XAML to show/hide the popup (DataTrigger or converter)
        /// </summary>
        public bool IsSuggestionsVisible
        {
            get => isSuggestionsVisible;
            set
            {
                if (isSuggestionsVisible != value)
                {
                    isSuggestionsVisible = value;
                    OnPropertyChanged(nameof(IsSuggestionsVisible));
                }
            }
        }

        /// <summary>
        /// Search Text: hook into existing BatchNumber so the existing Entry binding still works.
        /// </summary>
        public string SearchText
        {
            get => searchText;
            set
            {
                // Filtering runs only when the text really changes, so assigning the same batch
                // number again does not refilter, even if AllSuggestions was loaded in the
                // meantime.
                if (searchText != value)
                {
                    searchText = value;
                    OnPropertyChanged(nameof(SearchText));

                    // Live Filter
                    FilterSuggestions();
                }
            }
        }

        public string AddButtonText
        {
            get => addButtonText;
            set
            {
                addButtonText = value;
                OnPropertyChanged(nameof(AddButtonText));
            }
        }

        public string BatchLabelText
        {
            get => batchLabelText;
            set
            {
                batchLabelText = value;
                OnPropertyChanged(nameof(BatchLabelText));
            }
        }

        /// <summary>
        /// Every batch change, whether typed, scanned, auto-created or cleared, goes through
        /// SearchText. For example, null becomes an empty batch, SearchText becomes empty and
        /// FilterSuggestions hides the popup.
        /// </summary>
        public string BatchNumber
        {
            get => batchNumber;
            set
            {
                // ensure never null:
                batchNumber = value ?? string.Empty;
                // hook into SearchText, so the existing Entry binding still works:
                SearchText = batchNumber;
                OnPropertyChanged(nameof(BatchNumber));
            }
        }

        public bool BatchVisible
        {
            get => batchVisible;
            set
            {
                batchVisible = value;
                OnPropertyChanged(nameof(BatchVisible));
            }
        }

        public string ProductLabelText
        {
            get => productLabelText;
            set
            {
                productLabelText = value;
                OnPropertyChanged(nameof(ProductLabelText));
            }
        }

        public string QtyLabelText
        {
            get => qtyLabelText;
            set
            {
                qtyLabelText = value;
                OnPropertyChanged(nameof(QtyLabelText));
            }
        }

        public string Quantity
        {
            get => quantity;
            set
            {
                quantity = value;
                OnPropertyChanged(nameof(Quantity));
            }
        }

        public string RemoveButtonText
        {
            get => removeButtonText;
            set
            {
                removeButtonText = value;
                OnPropertyChanged(nameof(RemoveButtonText));
            }
        }

        public bool RemoveButtonVisible
        {
            get => removeButtonVisible;
            set
            {
                removeButtonVisible = value;
                OnPropertyChanged(nameof(RemoveButtonVisible));
            }
        }

        public string UnitLabelText
        {
            get => unitLabelText;
            set
            {
                unitLabelText = value;
                OnPropertyChanged(nameof(UnitLabelText));
            }
        }

        private string product;

        public string Product
        {
            get => product;
            set
            {
                product = value;
                OnPropertyChanged(nameof(Product));
            }
        }

        // Konstruktor
        [Inject]
        public GlEnterQuantityAction(ActionConfig actionConfig, IHardwareType hardwareType, ICallbackRegistry callback)
            : base(hardwareType, actionConfig)
        {
            // Created before any batch change, so FilterSuggestions always has a collection to
            // clear and fill.
            FilteredSuggestions = new System.Collections.ObjectModel.ObservableCollection<string>();
            this.callback = callback;
        }

        // Methoden
        public override void Perform()
        {
            // Requests TasksOnInitialization for this page, which is where the batch suggestions
            // are loaded.
            requiresTasksOnInitialization = true;

            NavigationFormTitle = manager.GetString("ONLINEDELIVERY");
            NavigationActionText = manager.GetString("ENTER_QUANTITY");
            ProductLabelText = manager.GetString("PRODUCT") + ":";
            QtyLabelText = manager.GetString("AMOUNT") + ":";
            BatchLabelText = manager.GetString("BATCH") + ":";
            // Cleared here; InitData may fill it from the untracked item, the ice bin or the
            // process order.
            UnitLabelText = string.Empty;

            // Filling and ReduceContent get their own confirm text and no remove button. Every
            // other transaction gets add and remove buttons, and the remove button drives
            // RemoveClicked.
            switch (session.Transaction.Transaction)
            {
                case Transactions.Filling:
                    AddButtonText = manager.GetString("CHARGECOMPLETE");
                    RemoveButtonVisible = false;
                    break;
                case Transactions.ReduceContent:
                    AddButtonText = manager.GetString("OK");
                    QtyLabelText = manager.GetString("CONTENT_QUANTITY");
                    RemoveButtonVisible = false;
                    break;
                default:
                    AddButtonText = manager.GetString("ADD");
                    RemoveButtonText = manager.GetString("REMOVE");
                    RemoveButtonVisible = true;
                    break;
            }

            InitData();
        }

        protected override async Task TasksOnInitialization()
        {
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                try
                {
                    // The batch lookup needs a product number; without one, AllSuggestions keeps
                    // whatever it held before.
                    if (session.ScannedUntracked != null
                        && !string.IsNullOrEmpty(session.ScannedUntracked.ProductNumber))
                    {
                        ICommand command = new GetAvailabeBatchs(
                            new GetAvailabeBatchsOperation(sessionService),
                            session.ScannedUntracked.ProductNumber);
                        CreateWorkflowController(command).Process(false);

                        // A null result leaves AllSuggestions unchanged rather than clearing it.
                        if (session.ActualAvailableBatchs != null)
                        {
                            AllSuggestions = session.ActualAvailableBatchs;
                        }
                    }
                }
                catch (Exception error)
                {
                    // Failures are logged and swallowed, so the page opens without suggestions
                    // instead of failing.
                    log.Error(this, "GlEnterQuantityAction - TasksOnInitialization", error, nameof(TasksOnInitialization));
                }

                await Task.CompletedTask;
            }, null, 360000);
        }

        /// <summary>
        /// Fills the product text, unit and batch defaults from the session, then decides batch
        /// visibility. A fill batch with a product is checked after the scanned untracked item, so
        /// its product, description and unit replace the item's values when both are present.
        /// </summary>
        protected void InitData()
        {
            IUntracked scannedUntracked = session.ScannedUntracked;
            Product product = null;

            if (scannedUntracked != null)
            {
                product = scannedUntracked.Product;

                if (session.Transaction.Transaction == Transactions.ReduceContent)
                {
                    // ReduceContent shows the description, an empty line, then the current bin
                    // content and unit; for description D, content 12 and unit kg this is D, a
                    // blank line, then "12 kg".
                    Product = scannedUntracked.Description + "\n\n" + session.ScannedIceBin.Content.Quantity + " "
                              + session.ScannedIceBin.AmountUnit;
                    UnitLabelText = session.ScannedIceBin.AmountUnit;
                }
                else
                {
                    Product = scannedUntracked.Description;
                    // An empty Unit on the item falls back to the unit description of its product.
                    UnitLabelText = scannedUntracked.Unit.Equals(string.Empty)
                        ? scannedUntracked.Product.GetUnitDescription()
                        : scannedUntracked.Unit;
                }
            }

            if (session.FillBatch != null && session.FillBatch.Product != null)
            {
                product = session.FillBatch.GetFilling().Product;
                Product = product.GetProductDescription().Description;

                if (session.FillBatch.GetFilling().ProcessOrder != null)
                {
                    UnitLabelText = session.FillBatch.GetFilling().ProcessOrder.Amein;
                }

                // A non-empty AUTO_BATCH_CREATOR parameter pre-fills a generated batch for
                // batch-managed products. Otherwise, products without batch or split valuation get
                // an empty batch, and all other products keep the current value.
                if (!session.User.GetParameterValue("AUTO_BATCH_CREATOR").Equals(string.Empty)
                    && product.IsBatchManaged)
                {
                    BatchNumber = sessionService.GetAutoBatch();
                }
                else if (!(product.IsBatchOrSplitValuation))
                {
                    BatchNumber = string.Empty;
                }
            }

            bool isProductBatchManaged = product != null && product.IsBatchManaged;
            // Batch entry is relevant except for TollManufacturing and ReduceContent, and for
            // Filling only when AUTO_BATCH_CREATOR is empty. For example, Filling with that
            // parameter set gives false, while Picking gives true.
            bool isBatchRelevantTransaction = !session.Transaction.Transaction.Equals(Transactions.TollManufacturing)
                                              && !session.Transaction.Transaction.Equals(
                                                  Transactions.ReduceContent)
                                              &&
                                              (session.Transaction.Transaction.Equals(Transactions.Filling) &&
                                               session.User.GetParameterValue("AUTO_BATCH_CREATOR").Equals(string.Empty)
                                               ||
                                               !session.Transaction.Transaction.Equals(Transactions.Filling));

            // Both conditions must hold, and a missing product always hides the batch field.
            if (isProductBatchManaged && isBatchRelevantTransaction)
            {
                BatchVisible = true;
            }
            else
            {
                BatchVisible = false;
            }
        }

        /// <summary>
        /// Validates the batch and quantity, then books the amount according to the transaction.
        /// Validation failures show an error and return before Quantity and BatchNumber are
        /// cleared, so the user can correct the input.
        /// </summary>
        public async void AddClicked()
        {
            await ExecuteProtected("AddQuantity", async () =>
            {
                // Without a user, nothing happens and no message is shown.
                if (session.User == null)
                {
                    return;
                }

                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    log.Debug(this, "glEnterQuantityAction: Add quantity " + (Quantity ?? string.Empty) + " of batch "
                                    + (BatchNumber ?? string.Empty), null, nameof(AddClicked));
                    // A null or whitespace-only batch counts as missing, but only while the batch
                    // field is shown.
                    if (BatchVisible && (BatchNumber?.Trim().Equals(string.Empty) ?? true))
                    {
                        dialog.QueueDialog(IDialogService.DialogType.Error, null, manager.GetString("ENTER_BATCH"))
                            .GetAwaiter().GetResult();
                        return;
                    }

                    decimal amount = default;
                    try
                    {
                        // decimal.Parse throws on null, empty or non-numeric text, and each of
                        // these ends in the invalid-quantity error showing the raw text.
                        amount = decimal.Parse(Quantity);
                    }
                    catch (Exception)
                    {
                        dialog.QueueDialog(IDialogService.DialogType.Error, null,
                                string.Format(manager.GetString("ERROR_INVALID_QUANTITY"), Quantity))
                            .GetAwaiter().GetResult();
                        return;
                    }

                    // Delivery, picking, unloading, toll manufacturing, sorting and stock taking
                    // only store the quantity and batch on the scanned item, step back, and invoke
                    // the refresh callback if one was provided.
                    switch (session.Transaction.Transaction)
                    {
                        case Transactions.OnlineDelivery:
                        case Transactions.OnlineDeliveryReturn:
                        case Transactions.OnlineDeliveryClaim:
                        case Transactions.OfflineDelivery:
                        case Transactions.OfflineDeliveryReturn:
                        case Transactions.OfflineDeliveryClaim:
                        case Transactions.Picking:
                        case Transactions.Unloading:
                        case Transactions.TollManufacturing:
                        case Transactions.Sorting:
                        case Transactions.StockTaking:
                            session.ScannedUntracked.Quantity = amount;
                            session.ScannedUntracked.BatchNumber = BatchNumber;
                            navigator.HistoryStepBack();
                            updatePage?.Invoke();
                            break;
                        case Transactions.Filling:
                            try
                            {
                                Filling filling = session.FillBatch.GetFilling();

                                // The overdelivery dialog appears only when
                                // FILLING_CHECK_OVERDELIVERY has a value and the order rejects the
                                // amount. The message shows the order number and the allowed
                                // quantity without trailing decimal zeros.
                                if (!session.User.GetParameterValue("FILLING_CHECK_OVERDELIVERY").Equals(string.Empty)
                                    && !filling.ProcessOrder.CheckOverDelivery(amount))
                                {
                                    string message = string.Format(manager.GetString("DIALOG_PROCESS_ORDER_OVERDELIVERY"),
                                        filling.ProcessOrder.ProcessOrderNumber,
                                        StringUtil.QuantityCutZeroDecimals(filling.ProcessOrder.AllowedBookingQuantity));

                                    dialog.QueueDialog(IDialogService.DialogType.Confirm, null, message).
                                        GetAwaiter().GetResult();

                                    // if the checkbox for overdelivery is activated the process has to be aborted
                                    if (session.User.ParameterActive("FILLING_CHECK_OVERDELIVERY"))
                                    {
                                        throw new ActionAbortedException();
                                    }
                                }

                                // Amount, batch and the untracked flag are set on the fill batch
                                // before FillUntracked runs, because that operation receives the
                                // filling and the session.
                                filling.FilledQuantity = amount;
                                session.FillBatch.BatchNumber = BatchNumber;
                                session.FillBatch.TrackedUsedAsUntracked = true;

                                ICommand command = new FillUntracked(
                                    new FillUntrackedOperation(manager, dialog, session,
                                        sessionService), filling);
                                CreateWorkflowController(command).Process(false);

                                navigator.HistoryStepBack();
                            }
                            catch (ActionAbortedException)
                            {
                                // An abort skips the booking but still leaves the page, and
                                // Quantity and BatchNumber are still cleared afterwards.
                                navigator.HistoryStepBack();
                            }

                            break;
                        case Transactions.ReduceContent:
                            try
                            {
                                ICommand command = new CompleteReduceIcebinContent(
                                    new CompleteReduceIcebinContentOperation(manager, dialog,
                                        session,
                                        sessionService), session.ScannedIceBin, amount);
                                CreateWorkflowController(command).Process(false);

                                // After a completed reduction, the scanned item, container and ice
                                // bin are all cleared from the session.
                                session.ScannedUntracked = null;
                                session.ScannedContainer = session.ScannedIceBin = null;

                                navigator.HistoryStepBack();
                            }
                            catch (ActionAbortedException)
                            {
                                // Returning here skips the reset below, so the entered quantity
                                // and batch stay on the page.
                                return;
                            }

                            break;
                        default:
                            // Any other transaction goes to the barcode scan view without booking
                            // the amount.
                            Navigate("fillScanBarcodeView");
                            break;
                    }

                    // Reached by every path that did not return early; clearing BatchNumber also
                    // empties SearchText and hides the suggestions.
                    Quantity = string.Empty;
                    BatchNumber = string.Empty;

                    await Task.CompletedTask;
                }, null, 360000);
            });
        }

        /// <summary>
        /// Turns the entry into a negative amount and books it through AddClicked. Leading minus
        /// signs are stripped first, so "5" and "-5" both become "-5", and "--3" becomes "-3".
        /// </summary>
        public void RemoveClicked()
        {   
            // no empty quantity allowed 
            if (string.IsNullOrEmpty(Quantity))
            {
                return;
            }

            string quant = "-" + Quantity.TrimStart(new char[] { '-' });

            Quantity = quant;

            // AddClicked is not awaited here, so this method returns while the booking may still
            // be running.
            AddClicked();
        }

        protected override void OnBarcodeScanned(string barcode)
        {
            // The base handling runs first; the scan is only taken as a batch while the batch
            // field is visible.
            base.OnBarcodeScanned(barcode);

            if (BatchVisible)
            {
                //get only the first 10 characters because a batch number has a fixed length of 10 characters
                string bcode = barcode.Length > 10 ? barcode.Substring(0, 10).ToUpper() : barcode.ToUpper();

                // For example, "ab12345678xyz" becomes "AB12345678", and a shorter code is only
                // upper-cased; setting BatchNumber then refilters the suggestions.
                BatchNumber = bcode;
            }
        }

        public override async Task<bool> CancelClicked()
        {
            // The untracked item is removed from the session before the base cancel runs.
            session.ScannedUntracked = null;
            return await base.CancelClicked();
        }

        /// <summary>
        /// Rebuilds FilteredSuggestions from AllSuggestions by case-insensitive prefix match on
        /// SearchText, and shows the popup only when something matched. With suggestions AB100,
        /// ab200 and C300, the text "ab" keeps AB100 and ab200.
        /// </summary>
        private void FilterSuggestions()
        {
            // Blank text or unloaded suggestions clear the list and hide the popup.
            if (string.IsNullOrWhiteSpace(SearchText) || AllSuggestions == null || filteredSuggestions == null)
            {
                FilteredSuggestions?.Clear();
                IsSuggestionsVisible = false;
                return;
            }

            var matches = AllSuggestions
                .Where(s => s.StartsWith(SearchText, StringComparison.OrdinalIgnoreCase))
                .ToList();

            // The same collection instance is cleared and refilled, so bound views see item
            // changes rather than a new collection.
            FilteredSuggestions?.Clear();

            foreach (var m in matches)
            {
                FilteredSuggestions?.Add(m);
            }

            IsSuggestionsVisible = filteredSuggestions.Any();
        }
        
        /// <summary>
        /// Takes the refresh callback registered under the callbackId parameter. Without that
        /// parameter or a matching entry, the previous callback stays in place.
        /// </summary>
        public void OnNavigatedTo(IDictionary<string, object> parameters)
        {
            if (parameters.TryGetValue("callbackId", out var val)
                && val is string id
                && callback.TryConsume(id, out var fn))
            {
                updatePage = fn;
            }
        }
    }
}
