/*
 * Takes the configurable items of an OutOfBlockedStockMovement one at a time and asks the user for
 * a new sales order number and item for each. Once the queue is empty, it offers to complete
 * sorting through a workflow. Perform resets the texts and loads the queue, then
 * TasksOnInitialization starts InitData, which shows the front item and removes it from the queue.
 * OkClicked, from the button or a scan, writes the entered values into the shown item and calls
 * InitData again. The isOkRunning flag stops overlapping OK calls.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Vallalor.Babel.BO;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Interface;



namespace PellaLix.Action
{
    public class SortEnterSalesOrderItemNoAction : AAction
    {
        /// <summary>
        /// Items still waiting. InitData removes each one from the front as it is shown.
        /// </summary>
        private List<GMItem> items2Process = new List<GMItem>();
        /// <summary>
        /// The item currently on screen; OkClicked writes the entered order number and item into
        /// it.
        /// </summary>
        private GMItem actualItem;

        /// <summary>
        /// 0 means idle and 1 means an OK is being processed; it is switched with
        /// Interlocked.Exchange so concurrent calls see one consistent value.
        /// </summary>
        private int isOkRunning = 0;

        protected override bool EnableScanning { get { return true; } }

        string okButtonText;
        public string OkButtonText
        {
            get
            {
                return okButtonText;
            }
            set
            {
                // Change notifications are raised only when the value really changes.
                if (okButtonText != value)
                {
                    okButtonText = value;
                    OnPropertyChanged(nameof(OkButtonText));
                }
            }
        }

        string orderNumberLabelText;
        public string OrderNumberLabelText
        {
            get
            {
                return orderNumberLabelText;
            }
            set
            {
                if (orderNumberLabelText != value)
                {
                    orderNumberLabelText = value;
                    OnPropertyChanged(nameof(OrderNumberLabelText));
                }
            }
        }

        string orderItemLabelText;
        public string OrderItemLabelText
        {
            get
            {
                return orderItemLabelText;
            }
            set
            {
                if (orderItemLabelText != value)
                {
                    orderItemLabelText = value;
                    OnPropertyChanged(nameof(OrderItemLabelText));
                }
            }
        }

        string orderNumberText;
        public string OrderNumberText
        {
            get
            {
                return orderNumberText;
            }
            set
            {
                SetProperty(ref orderNumberText, value);
            }
        }

        string orderItemNumberText;
        public string OrderItemNumberText
        {
            get
            {
                return orderItemNumberText;
            }
            set
            {
                if (orderItemNumberText != value)
                {
                    orderItemNumberText = value;
                    OnPropertyChanged(nameof(OrderItemNumberText));
                }
            }
        }

        string infoLabelText;
        public string InfoLabelText
        {
            get
            {
                return infoLabelText;
            }
            set
            {
                if (infoLabelText != value)
                {
                    infoLabelText = value;
                    OnPropertyChanged(nameof(InfoLabelText));
                }
            }
        }

        [Inject]
        public SortEnterSalesOrderItemNoAction(ActionConfig actionConfig) : base(actionConfig)
        {
        }

        public override void Perform()
        {
            NavigationActionText = manager.GetString("ENTER_NEW_SALES_ORDER_ITEM_NUMBER");
            // Flag for the base class so that TasksOnInitialization runs for this action.
            requiresTasksOnInitialization = true;

            OkButtonText = manager.GetString("OK");
            OrderNumberLabelText = manager.GetString("OBJECT_SD_ORDER");
            OrderItemLabelText = manager.GetString("OBJECT_SD_ORDER_ITEM");
            OrderNumberText = string.Empty;
            OrderItemNumberText = string.Empty;
            InfoLabelText = string.Empty;
            items2Process.Clear();

            // For any other deliverable type the queue stays empty, and InitData goes straight to
            // the finish prompt.
            if (session.ScannedDeliverable is OutOfBlockedStockMovement)
                items2Process = (session.ScannedDeliverable as OutOfBlockedStockMovement).GetConfigurableItems();
        }

        protected override async Task TasksOnInitialization()
        {
            // InitData is async void, so this task completes without waiting for the spinner work
            // inside it.
            InitData();
            await Task.CompletedTask;
        }

        private async void InitData()
        {
            // Without a deliverable, neither an item nor the finish prompt is shown.
            if (session.ScannedDeliverable == null)
            {
                return;
            }

            await base.dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                if (items2Process.Count > 0)
                {
                    actualItem = items2Process[0];

                    String container = StringUtil.CreateBarcodeList(actualItem.PickedContainer, true);

                    string orderNumber = string.Empty;
                    string orderItem = string.Empty;
                    // Only the first picked container supplies the current order number and item;
                    // with no containers both stay empty.
                    foreach (IContainer pc in actualItem.PickedContainer)
                    {
                        orderNumber = pc.AufNr;
                        orderItem = pc.PosNr;
                        break;
                    }

                    InfoLabelText = string.Format(manager.GetString("DIALOG_ENTER_NEW_SALES_ORDER_NUMBER"), orderNumber + "/" + orderItem, container);

                    OrderNumberText = OrderItemNumberText = string.Empty;

                    // The fields are prefilled only when the item already holds values that differ
                    // from the container's. For example, container 4711/10 with item values
                    // 4711/10 leaves both fields blank for fresh input.
                    if (!orderNumber.Equals(actualItem.SalesOrder) || !orderItem.Equals(actualItem.SalesOrderItem))
                    {
                        OrderNumberText = actualItem.SalesOrder;
                        OrderItemNumberText = actualItem.SalesOrderItem;
                    }

                    // Removed before any input arrives; actualItem still refers to it so that
                    // OkClicked can update it.
                    items2Process.Remove(actualItem);
                }
                else
                {
                    // Yes runs the CompleteSorting workflow on the deliverable. A
                    // ContainerLockedException keeps the user on this view, while other exceptions
                    // are swallowed and navigation to the out-of-blocked view still happens. No
                    // steps back in history.
                    await dialog.QueueDialog(IDialogService.DialogType.INFO_YES_NO, IDialogService.DialogButtons.YES_NO, null,
                                manager.GetString("DIALOG_FINISH_TRANSACTION"),
                        [
                            async () =>
                            {
                                try
                                {
                                    IWorkflowController workflowController = new PellaLix.Workflow.WorkflowController(new CompleteSorting(new CompleteSortingOperation(sessionService, session),
                                    session.ScannedDeliverable as IGoodsMovement, null, null));

                                    workflowController.Process();
                                }
                                catch (ContainerLockedException)
                                {
                                    return;
                                }
                                catch (Exception)
                                {}

                                Navigate("sortOutOfBlockedView");
                                await Task.CompletedTask;
                            },
                            async () =>
                            {
                                navigator.HistoryStepBack();
                                await Task.CompletedTask;
                            }
                        ]);
                }

                await Task.CompletedTask;

            }, timeoutMilliseconds: (300 * 1200));
        }

        /// <summary>
        /// The order number comes from the parameter and the item number from the
        /// OrderItemNumberText property. The call returns at once when both are empty or when
        /// another OK is still running. Inside the spinner, both must be non-blank after trimming
        /// before the values are written into actualItem and InitData moves on to the next item.
        /// </summary>
        public async void OkClicked(string orderNumberText)
        {
            if (string.IsNullOrEmpty(orderNumberText) && string.IsNullOrEmpty(OrderItemNumberText))
            {
                return;
            }

            if (Interlocked.Exchange(ref isOkRunning, 1) == 1)
            {
                return;
            }            

            await base.dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                if(orderNumberText.Trim().Equals(string.Empty) || OrderItemNumberText.Trim().Equals(string.Empty))
                {
                    // both ordernumber and itemnumber must have a value, otherwise we can not save the changes.
                    return;
                }

                actualItem.SalesOrder = orderNumberText;
                actualItem.SalesOrderItem = OrderItemNumberText;
                // Not awaited, because InitData is async void.
                InitData();
                await Task.CompletedTask;
            }, timeoutMilliseconds: (300 * 1200));

            // Clears the guard once the spinner task has finished, so the next OK is accepted.
            Interlocked.Exchange(ref isOkRunning, 0);
        }

        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);

            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }

            // A scan fills the order number and submits straight away with the current item text;
            // if that text is blank, the trim check in OkClicked returns without saving.
            OrderNumberText =barcodeAsString;
            OkClicked(barcodeAsString);            
        }
    }
}
