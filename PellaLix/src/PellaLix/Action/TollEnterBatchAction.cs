/*
 * Lets the user enter a batch and a best-before or production date for one purchase order item,
 * then writes both onto that item and onto the scanned containers. TasksOnInitialization picks the
 * item from the session: the order's selected item, else the first incomplete item matching the
 * scanned pallet, cylinder or container, else an item matching the scanned untracked product; if
 * none matches it cancels. InitData then fills the date, batch and material fields. OkClicked
 * stores the values, removes the item from IncompleteItems, and either reopens this view or steps
 * back. CancelClicked undoes the picks and clears the session scans. The containerScanned and
 * icebinScanned flags set during initialization choose the branches in OkClicked and
 * CancelClicked.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Config;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;

namespace PellaLix.Action
{
    public class TollEnterBatchAction : AContainerAction
    {
        /// <summary>
        /// Item being edited; stays null when initialization finds nothing, which makes InitData
        /// and OkClicked return early.
        /// </summary>
        private PurchaseOrderItem purchaseOrderItem;
        /// <summary>
        /// True when any container was scanned, including an ice bin.
        /// </summary>
        private bool containerScanned;
        /// <summary>
        /// True only when the scanned container is an IceBin; ice bins are handled with the
        /// untracked item, not the pallet/cylinder path.
        /// </summary>
        private bool icebinScanned;

        [Inject]
        public TollEnterBatchAction(ActionConfig actionConfig, IHardwareType hardwareType) : base(hardwareType, actionConfig)
        {
            this.requiresTasksOnInitialization = true;
        }

        public override void Perform()
        {
            this.NavigationActionText = manager.GetString("ENTER_BATCH");
            this.BatchLabelText = manager.GetString("BATCH");
            this.OkButtonText = manager.GetString("OK");
            // The same user parameter is checked again in InitData, so the labels and the
            // prefilled date always agree. With no user, `?? false` selects the best-before
            // variant.
            if (session.User?.ParameterActive("TOLLMA_ENTER_PRODUCTION_DATE") ?? false)
            {
                this.BestBeforeLabelText = manager.GetString("PRODUCTION_DATE");
                this.InfoLabelText = manager.GetString("ENTER_BATCH_INFO_PRODDATE");
            }
            else
            {
                this.BestBeforeLabelText = manager.GetString("LABEL_BESTBEFORE");
                this.InfoLabelText = manager.GetString("ENTER_BATCH_INFO");
            }    
        }

        protected override async Task TasksOnInitialization()
        {
            // Leaving early here also skips InitData, so the batch and date fields stay unfilled.
            if (!(session.ScannedDeliverable is PurchaseOrder purchaseOrder))
            {
                return;
            }
            if (session.User == null)
            {
                return;
            }

            // Nothing can be edited when there is no selected item and no untracked scan, and the
            // order has no incomplete items or no container was scanned, so the screen is left.
            if ((purchaseOrder.IncompleteItems.Count == 0 || session.ScannedContainer == null) && session.ScannedUntracked == null && purchaseOrder.SelectedItem == null)
            {
                navigator.HistoryStepBack();
            }
            else
            {
                containerScanned = session.ScannedContainer != null;
                // An ice bin counts as scanned but is excluded from the pallet search below, so it
                // falls through to the untracked-product search.
                icebinScanned = (session.ScannedContainer != null) && ((session.ScannedContainer as IceBin) != null);
                if (purchaseOrder.SelectedItem != null)
                {
                    purchaseOrderItem = purchaseOrder.SelectedItem;
                }
                else
                {
                    purchaseOrderItem = null;
                    Pallet pallet = null;
                    // The first incomplete item that matches wins, so the order of IncompleteItems
                    // decides ties. Example: a pallet holds batch-managed product A and
                    // non-batch-managed product B, with IncompleteItems [B-item, A-item]; B-item
                    // is skipped because no batch-managed cylinder has B, and A-item is chosen.
                    if (containerScanned && !icebinScanned)
                    {
                        foreach (PurchaseOrderItem poi in purchaseOrder.IncompleteItems)
                        {
                            // A scanned pallet is used directly; a scanned cylinder stands for its
                            // pallet if it is on one. The result is the same on every pass.
                            if (session.ScannedContainer as Pallet != null)
                            {
                                pallet = session.ScannedContainer as Pallet;
                            }
                            else if (session.ScannedContainer as Cylinder != null && (session.ScannedContainer as Cylinder).Pallet != null)
                            {
                                pallet = (session.ScannedContainer as Cylinder).Pallet;
                            }

                            if (pallet != null)
                            {
                                foreach (Cylinder cylinder in pallet.Cylinder)
                                {
                                    // On a pallet, an item matches only through a cylinder whose
                                    // product is batch or split-valuation managed.
                                    if (cylinder.FullProduct.IsBatchOrSplitValuation && poi.Product.Equals(cylinder.FullProduct))
                                    {
                                        purchaseOrderItem = poi;
                                        break;
                                    }
                                }
                                if (purchaseOrderItem != null)
                                {
                                    break;
                                }
                            }
                            else if (poi.Product.Equals(session.ScannedContainer.FullProduct))
                            {
                                purchaseOrderItem = poi;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // This searches all items, not only incomplete ones, for the untracked
                        // product.
                        foreach (PurchaseOrderItem poi in purchaseOrder.Items)
                        {
                            if (session.ScannedUntracked != null && poi.Product.Equals(session.ScannedUntracked.Product))
                            {
                                purchaseOrderItem = poi;
                                break;
                            }
                        }
                    }

                    if (purchaseOrderItem == null)
                    {
                        // With no match, CancelClicked clears the order's incomplete state and
                        // session scans, and InitData is not reached.
                        await CancelClicked();
                        return;
                    }
                }
            }

            InitData();
            await Task.CompletedTask;
        }

        /// <summary>
        /// Prefills the form from purchaseOrderItem. Each BestBeforeDate assignment also goes
        /// through the property setter and its FinishInputAsync call.
        /// </summary>
        private void InitData()
        {
            if (purchaseOrderItem == null)
            {
                return;
            }
            try
            {
                // Default date: today when production dates are entered, otherwise the product's
                // own best-before date.
                if (session.User?.ParameterActive("TOLLMA_ENTER_PRODUCTION_DATE") ?? false)
                {
                    this.BestBeforeDate = StringUtil.ConvertDate(DateTime.Today);
                }
                else
                {
                    this.BestBeforeDate = StringUtil.ConvertDate(purchaseOrderItem.Product.GetBestBeforeDate());
                }
                // A non-empty ExpireDate already stored on the item overrides either default, so
                // reopening the screen shows the earlier entry.
                this.BestBeforeDate = (purchaseOrderItem.ExpireDate.Equals(string.Empty)) ? BestBeforeDate : StringUtil.ConvertDate(purchaseOrderItem.ExpireDate);
            }
            catch (WrongDateFormatException)
            {
                // If any of the conversions fails on format, today's date is used instead of
                // leaving the field empty.
                this.BestBeforeDate = StringUtil.ConvertDate(DateTime.Today);
            }

            this.Batch = purchaseOrderItem.Charge;
            this.MatNrLabelText = purchaseOrderItem.Product.ProductNumber;
            this.MatDescrLabelText = purchaseOrderItem.Product.GetProductDescription().Description;
        }

        /// <summary>
        /// Applies the entered batch and date. This is async void, so callers cannot await it, and
        /// exceptions other than the caught date error are not returned to them.
        /// </summary>
        public async void OkClicked()
        {
            bool noBestBeforeDateAndBatchManaged = false;

            // Returns silently when there is no deliverable, no item, or a null or empty batch.
            if (session.ScannedDeliverable == null || string.IsNullOrEmpty(Batch) || purchaseOrderItem == null)
            {
                return;
            }
            else if (Batch.Trim().Equals(string.Empty))
            {
                await dialog.QueueDialog(IDialogService.DialogType.Error, message: manager.GetString("ENTER_BATCH"));
            }
            else
            {
                if (!(session.ScannedDeliverable is PurchaseOrder purchaseOrder))
                {
                    return;
                }

                // Charge is written before the date is checked, so a bad date leaves the new
                // Charge on the item. The containers and IncompleteItems are left untouched in
                // that case.
                purchaseOrderItem.Charge = Batch;
                try
                {
                    // ConvertDate normalises the typed text, ConvertString2DateTime parses it, and
                    // GetSapInternalDateString produces the stored form of ExpireDate.
                    purchaseOrderItem.ExpireDate = StringUtil.GetSapInternalDateString(StringUtil.ConvertString2DateTime(StringUtil.ConvertDate(BestBeforeDate)));
                }
                catch (WrongDateFormatException wdfe)
                {
                    await dialog.QueueDialog(IDialogService.DialogType.Error, message: manager.GetString("WRONG_DATE_FORMAT") + ": " + wdfe.Date);
                    log.Error(this, "TollEnterBatchAction - OkClicked", wdfe, nameof(OkClicked));
                    return;
                }

                // Container path: a cylinder on a pallet is replaced by its pallet. A loose
                // cylinder or a bundle receives the values directly.
                if (containerScanned && !icebinScanned)
                {
                    IContainer container = session.ScannedContainer;
                    if (container as Cylinder != null)
                    {
                        if ((container as Cylinder).Pallet != null)
                        {
                            container = (container as Cylinder).Pallet;
                        }
                        else
                        {
                            (container as Cylinder).BestBeforeDate = purchaseOrderItem.ExpireDate;
                            (container as Cylinder).BatchNumber = purchaseOrderItem.Charge;
                        }
                    }
                    else if (container as Bundle != null)
                    {
                        (container as Bundle).BestBeforeDate = purchaseOrderItem.ExpireDate;
                        (container as Bundle).BatchNumber = purchaseOrderItem.Charge;
                    }

                    // All cylinders on the pallet with the item's product get the values. The flag
                    // is raised if any batch-managed cylinder, of any product, still has an empty
                    // best-before date.
                    if (container as Pallet != null)
                    {
                        foreach (Cylinder cylinder in (container as Pallet).Cylinder)
                        {
                            if (cylinder.FullProduct.Equals(purchaseOrderItem.Product))
                            {
                                cylinder.BestBeforeDate = purchaseOrderItem.ExpireDate;
                                cylinder.BatchNumber = purchaseOrderItem.Charge;
                            }
                            if (cylinder.BestBeforeDate.Equals(string.Empty) && cylinder.FullProduct.IsBatchOrSplitValuation)
                            {
                                noBestBeforeDateAndBatchManaged = true;
                            }
                        }
                    }
                }
                else if (session.ScannedUntracked != null)
                {
                    session.ScannedUntracked.BestBeforeDate = purchaseOrderItem.ExpireDate;
                    session.ScannedUntracked.BatchNumber = purchaseOrderItem.Charge;

                    if (icebinScanned)
                    {
                        IceBin iceBin = (session.ScannedContainer as IceBin);
                        iceBin.BestBeforeDate = purchaseOrderItem.ExpireDate;
                        iceBin.BatchNumber = purchaseOrderItem.Charge;
                    }
                }

                // Removing the item marks its batch entry as done.
                if (purchaseOrder.IncompleteItems.Contains(purchaseOrderItem))
                {
                    purchaseOrder.IncompleteItems.Remove(purchaseOrderItem);
                }

                // Both operands are plain bools, so `&` gives the same result as `&&`. Example: a
                // pallet holds batch-managed products A and B. After entering A, B's cylinders
                // still lack a date and B's item is still incomplete, so this view opens again
                // instead of stepping back.
                if (purchaseOrder.IncompleteItems.Count > 0 & noBestBeforeDateAndBatchManaged)
                {
                    Navigate("tollEnterBatchView");
                }
                else
                {
                    navigator.HistoryStepBack();
                }
            }
        }

        /// <summary>
        /// Returns true when there is no purchase order and nothing is undone. Returns false after
        /// clearing the order's incomplete items and the session scans. The TaskCompletionSource
        /// only carries that value.
        /// </summary>
        public override async Task<bool> CancelClicked()
        {
            var result = new TaskCompletionSource<bool>();

            if (session.ScannedDeliverable == null)
            {
                result.TrySetResult(true);
                return await result.Task;
            }

            if (!(session.ScannedDeliverable is PurchaseOrder purchaseOrder))
            {
                result.TrySetResult(true);
                return await result.Task;
            }

            foreach (PurchaseOrderItem poi in purchaseOrder.IncompleteItems)
            {
                // Always removes index 0. The loop ends only when RemovePickedContainer lowers
                // PickedContainerCount.
                while (poi.PickedContainerCount > 0)
                {
                    poi.RemovePickedContainer(poi.GetPickedContainer(0));
                }

                // Incomplete untracked entries are removed only when no container was scanned,
                // which matches the untracked path in initialization.
                if (!containerScanned)
                {
                    poi.RemoveIncompleteUntracked();
                }
            }

            // Clearing the incomplete items and the scans makes the next scan start from an empty
            // state.
            purchaseOrder.IncompleteItems.Clear();
            session.ScannedContainer = null;
            session.ScannedIceBin = null;
            session.ScannedUntracked = null;
            result.TrySetResult(false);
            return await result.Task;
        }

        /// <summary>
        /// Normalises the typed date through ConvertDate and writes it back. On a format error the
        /// text is left as typed.
        /// </summary>
        Task ConvertBestBeforeDateAsync(string text)
        {
            try
            {
                var str = StringUtil.ConvertDate(text);
                BestBeforeDate = str;
            }
            catch (WrongDateFormatException)
            {
            }
            return Task.CompletedTask;
        }

        private string batch;
        public string Batch
        {
            get { return batch; }
            set
            {
                batch = value;
                OnPropertyChanged("Batch");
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
                OnPropertyChanged("OkButtonText");
            }
        }

        private string matDescrLabelText;
        public string MatDescrLabelText
        {
            get
            {
                return matDescrLabelText;
            }
            set
            {
                matDescrLabelText = value;
                OnPropertyChanged("MatDescrLabelText");
            }
        }

        private string matNrLabelText;
        public string MatNrLabelText
        {
            get
            {
                return matNrLabelText;
            }
            set
            {
                matNrLabelText = value;
                OnPropertyChanged("MatNrLabelText");
            }
        }

        private string bestBeforeDate;
        public string BestBeforeDate
        {
            get
            {
                return bestBeforeDate;
            }
            set
            {
                // This equality check also stops the cycle with ConvertBestBeforeDateAsync: once
                // the converted text equals the stored text, the setter returns before calling
                // FinishInputAsync again.
                if (value == bestBeforeDate)
                    return;
                bestBeforeDate = value;
                OnPropertyChanged("BestBeforeDate");
                // Passes the new text to FinishInputAsync with ConvertBestBeforeDateAsync as the
                // callback, which may assign BestBeforeDate again.
                this.FinishInputAsync(value, this.ConvertBestBeforeDateAsync, 1);
            }
        }

        private string infoLabelText;
        public string InfoLabelText
        {
            get
            {
                return infoLabelText;
            }
            set
            {
                infoLabelText = value;
                OnPropertyChanged("InfoLabelText");
            }
        }

        private string bestBeforeLabelText;
        public string BestBeforeLabelText
        {
            get
            {
                return bestBeforeLabelText;
            }
            set
            {
                bestBeforeLabelText = value;
                OnPropertyChanged("BestBeforeLabelText");
            }
        }

        private string batchLabelText;
        public string BatchLabelText
        {
            get
            {
                return batchLabelText;
            }
            set
            {
                batchLabelText = value;
                OnPropertyChanged("BatchLabelText");
            }
        }

    }
}
