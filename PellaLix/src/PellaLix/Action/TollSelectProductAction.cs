/*
 * Lets the user pick which purchase-order product a scanned container is filled with during toll
 * manufacturing, then books the container against that order. DataSourceAction filters the
 * purchase order items against the scanned container to build the selectable list, and
 * DisplayMemberAction and ValueMemberAction tell the base selection class to show
 * ProductDescription and use MatNr as the value. OkClicked takes the selected material number,
 * maps it onto the container through UpdateContainers, and runs the pick workflow. It then goes to
 * batch entry, to pallet cylinder scanning or one history step back, depending on how the workflow
 * ends. Setting SearchText feeds ExecuteSearch, which re-filters the list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;


namespace PellaLix.Action
{
    public class TollSelectProductAction : ASelectProductAction
    {
        [Inject]
        public TollSelectProductAction(ActionConfig actionConfig, IHardwareType hardwareType, IUIDispatcherService uIDispatcherService)
            : base(hardwareType, uIDispatcherService, actionConfig)
        {
        }

        public override void Perform()
        {
            NavigationFormTitle = manager.GetString("TOLL_MANUFACTURING");
            base.Perform();
        }
       protected override object DataSourceAction
        {
            get
            {
                // Read once per list build; when the parameter is inactive the ownership test
                // below passes for every item.
                bool productOwnershipMismatch =
                    session.User.ParameterActive("ALERT_OWNERSHIP_MISMATCH");
                List<QuantityCacheItem> products = new List<QuantityCacheItem>();
                foreach (PurchaseOrderItem item in (session.ScannedDeliverable as PurchaseOrder).Items)
                {
                    // Only items still short of their ordered quantity are offered, e.g. ordered 5
                    // and actual 3 passes, while ordered 5 and actual 5 drops the item.
                    bool qty = (item.QuantityOrdered > item.QuantityActual);
                    bool isTracked = item.Product.IsTracked;
                    bool standard = (session.ScannedContainer.ContainerType == item.Product.ContainerType);
                    // A product fits the container either by exact container type or, while any
                    // pallet processing mode other than None is active, by being a cylinder.
                    bool cylinderOnPallet = session.PalletProcessingMode != PalletDialogResult.None &&
                                            item.Product.IsCylinder;
                    bool bothCylinder = standard || cylinderOnPallet;
                    bool ownership = ((!productOwnershipMismatch ||
                                       !session.ScannedContainer.IsOwnershipMismatch(item.Product)));
                    // If the container has no full product yet, only non-configurable products are
                    // offered; if it has one, the item's configurable flag must equal that of the
                    // full product.
                    bool configurableFull = (session.ScannedContainer.FullProduct == null);
                    bool configurableMatch = ((session.ScannedContainer.FullProduct != null) &&
                                              (session.ScannedContainer.FullProduct.IsConfigurable ==
                                               item.Product.IsConfigurable));
                    bool configurable = (configurableFull && !item.Product.IsConfigurable) || configurableMatch;

                    // All five tests must hold, so one failing test drops the item from the list.
                    if (qty && isTracked && bothCylinder && ownership && configurable)
                    {
                        // Each entry carries the item's MatNr and ProductDescription, which the
                        // display and value member names below point at.
                        products.Add(new QuantityCacheItem(item.MatNr, item.ContainerStatus, item.QuantityOrdered,
                            item.ProductDescription, item.Product.SalesUnit, item.Product.Volum.ToString(),
                            item.Product.VolEh, item.Product.IsCustomerOwned, item.Stocktype,
                            item.DisplayedStorageLocation, item.DisplayedContainerType, item.Product.IsContainerProduct));
                    }
                }

                // An empty list, not null, is returned when no item qualifies.
                return products;
            }
        }
        
        protected override string DisplayMemberAction {
            get { return "ProductDescription"; }
        }
        protected override string ValueMemberAction {
            get { return "MatNr"; }
        }
         private string searchText;
 
        /// <summary>
        /// Stores the query as the filter text and reapplies the filter; nothing is awaited except
        /// an already completed task, so the returned task is finished when the method returns.
        /// </summary>
        public async Task ExecuteSearch(string query)
        {
            FilterText = query;
            ApplyFilterAndResetPaging();
            await Task.CompletedTask;
        }
       
        /// <summary>
        /// Does nothing unless both a container and a deliverable have been scanned; all further
        /// work runs inside the spinner task.
        /// </summary>
        public async void OkClicked()
        {

            if (session.ScannedContainer == null || session.ScannedDeliverable == null)
                return;

            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                IContainer container = session.ScannedContainer;

                // With no material number selected the container is not needed for this order, so
                // the user is told so and nothing is booked or navigated.
                if (string.IsNullOrEmpty(SelectedMatNr))
                {
                    string text = string.Format(manager.GetString("INFO_CONTAINER_NOT_NECESSARY"),
                        container.Barcode, session.ScannedDeliverable.Number);
                    // GetResult blocks the spinner task until the dialog call completes.
                    dialog.QueueDialog(IDialogService.DialogType.INFORMATION, null, text, null).GetAwaiter().GetResult();
                    return;
                }

                // A false result, meaning no container or no selection, stops before the pick
                // workflow.
                if (!await UpdateContainers(container, SelectedMatNr))
                    return;

                try
                {
                    // Picks the container onto the deliverable with code "01"; the other outcomes
                    // of this workflow arrive as the exceptions caught below rather than as a
                    // return value.
                    new WorkflowController(new PickContainer(new PickContainerOperation(manager,
                        dialog, session), session.ScannedDeliverable, container, "01", this, true)).Process(false);

                    // Batch entry is needed only when order items remain incomplete and the
                    // container's full product is batch managed; otherwise control falls through
                    // to the history step back.
                    if ((session.ScannedDeliverable as PurchaseOrder).IncompleteItems.Count > 0
                        && session.ScannedContainer.FullProduct.IsBatchManaged)
                    {
                        Navigate("tollEnterBatchView");
                        return;
                    }
                }
                catch (PalletisedContainerScannedException e)
                {
                    // Only the MIXEDLOAD result diverts to cylinder scanning. Other pallet results fall
                    // through to the step back below.
                    if (e.Result == PalletDialogResult.MIXEDLOAD)
                    {
                        // Marks the current navigation position, then builds the palletisation
                        // from the container itself when it is a pallet or from the pallet of a
                        // scanned cylinder.
                        navigator.SetMark();
                        session.Palletisation =
                            new Palletisation(container is Pallet ? container as Pallet : (container as Cylinder).Pallet);

                        Navigate("palletScanCylindersView");
                        return;
                    }
                }
                catch (ContainerNotNeededException)
                {
                    // This path does not return, so after the information dialog the history step
                    // back still runs.
                    log.Debug(this, "OkClicked: ContainerNotNeededException");

                    string text = string.Format(manager.GetString("INFO_CONTAINER_NOT_NECESSARY"),
                        container.Barcode,
                        session.ScannedDeliverable.Number);
                    dialog.QueueDialog(IDialogService.DialogType.INFORMATION, null, text, null).GetAwaiter().GetResult();
                }
                catch (GotoMdmException)
                {
                    // Returns with no dialog and without the history step back.
                    return;
                }
                catch (Exception e)
                {
                    // Any other failure shows its message to the user and also skips the history
                    // step back.
                    log.Debug(this, "OkClicked: " + e);
                    dialog.QueueDialog(IDialogService.DialogType.INFORMATION, null, e.Message, null).GetAwaiter().GetResult();
                    return;
                }

                // Reached after a pick that needs no batch entry, after
                // ContainerNotNeededException, and after non-MIX pallet results.
                navigator.HistoryStepBack();
            });
        }

        /// <summary>
        /// Maps the selected material number onto the container and warns on an ownership mismatch
        /// without blocking; the result is false only when the container or the selection is
        /// missing.
        /// </summary>
        protected override Task<bool> UpdateContainers(IContainer container, string matnr)
        {
            if (container == null || string.IsNullOrEmpty(SelectedMatNr))
                return Task.FromResult(false);
            // The empty product is saved before the mapping call and restored only when the mapped
            // full product is configurable and MatNrEmpty is the empty string.
            Product backup = container.EmptyProduct;
            ProductUtil.Instance.FindProductMapping(SelectedMatNr, container);
            if (container.FullProduct != null && container.FullProduct.IsConfigurable && string.Empty.Equals(container.MatNrEmpty))
            {
                container.EmptyProduct = backup;
            }

            // The ownership warning is informational only: after the dialog the method still
            // returns true and the pick goes ahead.
            if (!session.User.GetParameterValue("ALERT_OWNERSHIP_MISMATCH").Equals(string.Empty) &&
               container.IsOwnershipMismatch(container.FullProduct))
            {
                // The barcode is appended directly after the localized message text.
                string errorMessage = container.IsCustomerOwned ? manager.GetString("ERROR_OWNERSHIP_CUSTOMER") : manager.GetString("ERROR_OWNERSHIP_FENVOVAN");
                errorMessage += container.Barcode;

                dialog.QueueDialog(IDialogService.DialogType.INFORMATION, null, errorMessage, null).GetAwaiter().GetResult();
            }
            return Task.FromResult(true);
        }
        /// <summary>
        /// A new value raises the change notification and hands the text to FinishInputAsync with
        /// ExecuteSearch as the callback; assigning the same value does nothing.
        /// </summary>
        public string SearchText
        {
            get { return searchText; }
            set
            {
                if (searchText != value)
                {
                    searchText = value;
                    OnPropertyChanged(nameof(SearchText));

                    // call async method: (IAsyncCommandAction)ExecuteSearch
                    this.FinishInputAsync(value, ExecuteSearch);
                }
            }
        }
    }   
}
