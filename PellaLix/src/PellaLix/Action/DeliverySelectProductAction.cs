using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Interface;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using PellaLix.Action.Abstract;

namespace PellaLix.Action
{
    /// <summary>
    /// Provides actions for the view for selecting the product of the currently selected delivery position. 
    /// The corresponding container has been scanned in previous views.
    /// </summary>
    public class DeliverySelectProductAction : ASelectProductAction
    {
        /// <summary>
        /// Gets the data source.
        /// </summary>
        /// <value>The action data source.</value>
        override protected object DataSourceAction
        {
            get
            {
                // Lists only items still open on both counts. Ordered 3, actual 2, delivered
                // containers 1 is listed; ordered 3 with actual 3 is not.
                var deliveryItems = new List<DeliveryItem>();
                foreach (DeliveryItem deliveryItem in session.SelectedDelivery.Items)
                {
                    if (deliveryItem.QuantityOrdered > deliveryItem.QuantityActual && deliveryItem.QuantityOrdered > deliveryItem.DeliveredContainerCount)
                    {
                        // An item whose container type differs from the scanned container is still
                        // offered only when it is a cylinder and the pallet mode is not CANCEL.
                        if (!session.ScannedContainer.ContainerType.Equals(deliveryItem.Product.ContainerType))
                        {
                            if (session.PalletProcessingMode.Equals(PalletDialogResult.CANCEL) || !deliveryItem.Product.IsCylinder)
                            {
                                continue;
                            }
                        }

                        deliveryItems.Add(deliveryItem);
                    }
                }
                return deliveryItems;
            }
        }

        /// <summary>
        /// Gets the action property for display data.
        /// </summary>
        /// <value>The member property of the action for display data.</value>
        override protected string DisplayMemberAction
        {
            get { return "ProductDescription"; }
        }

        /// <summary>
        /// Gets the value property for selection data.
        /// </summary>
        /// <value>The value member property of the action.</value>
        override protected string ValueMemberAction
        {
            get
            {
                return "MatNr";
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeliverySelectProductAction"/> class.
        /// </summary>
        /// <param name="actionConfig"></param>
        /// <param name="uIDispatcherService"></param>
        /// <param name="hardwareType"></param>
        [Inject]
        public DeliverySelectProductAction(ActionConfig actionConfig,
            IUIDispatcherService uIDispatcherService,
            IHardwareType hardwareType
            )
            : base(hardwareType, uIDispatcherService, actionConfig)
        {
        }

        /// <summary>
        /// Command executed when clicking the OK button.
        /// Creates a workflow controller with the command for delivering the container. Assigns the product to the container and delivers it. 
        /// </summary>
        public async void OkClicked()
        {
            if (session.SelectedDelivery == null || session.ScannedContainer == null)
            {
                return;
            }

            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    IDeliverable? deliverable = session.SelectedDelivery;

                    IContainer? container = session.ScannedContainer;

                    // With no product selected, the container is reported as not needed for this
                    // delivery and nothing is delivered.
                    if (string.IsNullOrEmpty(SelectedMatNr))
                    {
                        dialog.QueueDialog(IDialogService.DialogType.ALERT, null, string.Format(manager.GetString("INFO_CONTAINER_NOT_NECESSARY"), container.Barcode, deliverable.Number)).GetAwaiter().GetResult();
                        return;
                    }

                    // A false result from UpdateContainers stops here before any workflow runs.
                    if (!await UpdateContainers(container, SelectedMatNr))
                    {
                        return;
                    }

                    try
                    {
                        IWorkflowController controller = new WorkflowController(new DeliverContainer(new DeliverContainerOperation(manager, session, dialog), session.SelectedDelivery, session.ScannedContainer, DeliveryItemType.Component, this));
                        controller.Process(false);
                    }
                    catch (ContainerNotNeededException exception)
                    {
                        // After this alert the code still falls through to the history step back
                        // below.
                        dialog.QueueDialog(IDialogService.DialogType.ALERT, null, string.Format(manager.GetString("INFO_CONTAINER_NOT_NECESSARY"), container.Barcode, deliverable.Number)).GetAwaiter().GetResult();
                    }
                    catch (GotoMdmException ex)
                    {
                        // This exception ends the handler silently and stays on this view.
                        return;
                    }
                    catch (Exception exception)
                    {
                        // Any other failure is logged and its message shown, and the view is kept.
                        log.Error(this, "DeliverySelectProductAction", exception, "OkClicked", 105);
                        dialog.QueueDialog(IDialogService.DialogType.ALERT, null, exception.Message).GetAwaiter().GetResult();
                        return;
                    }
                    // The view steps back only after a successful delivery or a
                    // container-not-needed notice.
                    navigator.HistoryStepBack();
                    await Task.CompletedTask;
                },
                null);
        }

        /// <summary>
        /// Determines the buttons to be displayed
        /// </summary>
        /// <returns>The buttons to display.</returns>
        protected byte PalletDialogButtons2Display(IContainer container)
        {
            // A pallet holding cylinders offers take pallet and break pallet; an empty pallet
            // offers only take pallet; any other container adds the scanned container choice as
            // well.
            return container is Pallet
                ? ((container as Pallet).Cylinder.Count > 0 ? (byte)(PalletDialogButtons.TakePallet | PalletDialogButtons.BreakPallet) : (byte)PalletDialogButtons.TakePallet)
                : (byte)(PalletDialogButtons.TakePallet | PalletDialogButtons.BreakPallet | PalletDialogButtons.TakeContainerOut);
        }
    }
}
