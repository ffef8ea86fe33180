/*
 * Lists the products still open on the delivery being picked that fit the scanned container, and
 * picks that container for the chosen product. DataSourceAction supplies the list to the base
 * selection class, which gets ProductDescription and MatNr as display and value member names.
 * OkClicked updates the container with the selected material number, runs the PickContainer
 * workflow and steps back in navigation on success. Both use session.DeliveryToProcess when it is
 * set and the scanned deliverable otherwise.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using BabelGlobalInterface.Interface;
using System.Threading.Tasks;
using IWorkflowController = Vallalor.Babel.Workflow.IWorkflowController;
using PellaLix.Workflow;
using IContainer = Vallalor.Babel.BO.IContainer;

namespace PellaLix.Action
{
    public class PickSelectProductAction : ASelectProductAction
    {

        #region constructor

        [Inject]
        public PickSelectProductAction(ActionConfig actionConfig, IHardwareType hardwareType, IPersistenceConnection persistenceConnection, IUIDispatcherService uIDispatcherService) : base(hardwareType, uIDispatcherService, actionConfig)
        {

        }
        #endregion



        #region datasource

        protected override object DataSourceAction
        {
            get
            {
                var query = new List<QuantityCacheItem>();

                // When DeliveryToProcess is null the scanned deliverable must be a Delivery, as
                // the cast requires.
                foreach (DeliveryItem item in session.DeliveryToProcess == null ? ((Delivery)session.ScannedDeliverable).Items : session.DeliveryToProcess.Items)
                {
                    // Fully picked lines are skipped: ordered 5 with actual 5 is left out, ordered
                    // 5 with actual 3 is listed.
                    if (item.QuantityOrdered > item.QuantityActual)
                    {
                        if (!session.ScannedContainer.ContainerType.Equals(item.Product.ContainerType))
                        {
                            // The double negative reduces to pallet mode not None and product is a
                            // cylinder. A container type that differs from the product's is
                            // accepted only in that case.
                            if (!(session.PalletProcessingMode.Equals(PalletDialogResult.None) || !item.Product.IsCylinder))
                            {
                                query.Add(new QuantityCacheItem(item));
                            }
                        }
                        else
                        {
                            // Open lines whose product matches the scanned container's type are
                            // always listed.
                            query.Add(new QuantityCacheItem(item));
                        }
                    }
                }
                return query;
            }
        }
        #endregion

        /// <summary>
        /// Property name of QuantityCacheItem handed to the base class as the display member.
        /// </summary>
        protected override string DisplayMemberAction { get => "ProductDescription"; }

        protected override string ViewName => "GlSelectProductView";

        /// <summary>
        /// Property name of QuantityCacheItem handed to the base class as the value member, read
        /// back as SelectedMatNr.
        /// </summary>
        protected override string ValueMemberAction { get => "MatNr"; }




       
        public async void OkClicked()
        {
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                IDeliverable deliverable;
                // Same choice of deliverable as DataSourceAction, so the pick targets the delivery
                // the product list came from.
                if (session.DeliveryToProcess != null)
                {
                    deliverable = session.DeliveryToProcess;
                }
                else
                {
                    deliverable = session.ScannedDeliverable;
                }

                IContainer container = session.ScannedContainer;

                // Bereits gefüllten Tank scannen und erneute Produktauswahl, muss zu einer Meldung führen.
                // Auch wenn die Produktauswahl nur aus dem Text "Keine Produkte mehr" besteht.
                if (string.IsNullOrEmpty(SelectedMatNr))
                {
                    // Blocks until the queued dialog task completes before leaving the spinner
                    // task.
                    this.dialog
                        .QueueDialog(
                            IDialogService.DialogType.Error,
                            null,
                            string.Format(this.manager.GetString("INFO_CONTAINER_NOT_NECESSARY"), container.Barcode, deliverable.Number))
                        .GetAwaiter()
                        .GetResult();

                    return;
                }

                // Called synchronously with the chosen material number; false ends the run without
                // picking and without a message from this method.
                bool success = UpdateContainers(container, SelectedMatNr).GetAwaiter().GetResult();

                if (!success)
                    return;

                try
                {
                    ((IWorkflowController)new WorkflowController(
                            new Vallalor.Babel.Workflow.Command.PickContainer(
                                new PickContainerOperation(this.manager, this.dialog, this.session),
                                deliverable,
                                container,
                                "01",
                                this,
                                true)))
                        .Process();
                }
                catch (ContainerNotNeededException ex)
                {
                    // Gets the same message as an empty selection, naming the container barcode
                    // and the delivery number.
                    this.dialog
                        .QueueDialog(
                            IDialogService.DialogType.Error,
                            null,
                            string.Format(this.manager.GetString("INFO_CONTAINER_NOT_NECESSARY"), container.Barcode, deliverable.Number))
                        .GetAwaiter()
                        .GetResult();
                    return;
                }
                catch (GotoMdmException ex)
                {
                    // Ends quietly: no dialog and no step back in navigation.
                    return;
                }
                catch (Exception ex)
                {
                    // Any other failure shows its exception message and leaves the user on this
                    // view.
                    this.dialog
                        .QueueDialog(
                            IDialogService.DialogType.Error,
                            null,
                            ex.Message)
                        .GetAwaiter()
                        .GetResult();
                    return;
                }

                // Reached only when the pick succeeded.
                this.navigator.HistoryStepBack();
                await Task.CompletedTask;

            },
            timeoutMilliseconds: 360000);
        }
    }
}
