/*
 * Reads the process order for the current fill batch, taking the number from a scan or from
 * OkClicked. The number is written to the batch's filling, and the ReadProcessOrder workflow,
 * which also gets the inspection plan, sets the filling's ProcessOrder. If a process order
 * results, tracked products go to barcode scanning with the container type taken from the product,
 * and untracked products go to quantity entry. The isOkRunning flag stops overlapping runs.
 */
using System;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using System.Threading;
using System.Threading.Tasks;

namespace PellaLix.Action
{
    public class FillEnterProcessOrderAction : AAction
    {
        /// <summary>
        /// 0 means idle and 1 means an OkClicked run is in progress; it is only changed through
        /// Interlocked.Exchange.
        /// </summary>
        private int isOkRunning = 0;
        protected override bool EnableScanning => true;

        string barcodeLabelText;
        public string BarcodeLabelText
        {
            get => barcodeLabelText;
            set
            {
                barcodeLabelText = value;
                OnPropertyChanged("BarcodeLabelText");
            }
        }

        string batchNumber;
        public string BatchNumber
        {
            get => batchNumber;
            set
            {
                batchNumber = value;
                OnPropertyChanged("BatchNumber");
            }
        }

        string processOrder;
        public string ProcessOrder
        {
            get => processOrder;
            set
            {
                SetProperty(ref processOrder, value);
            }
        }

        string processOrderLabelText;
        public string ProcessOrderLabelText
        {
            get => processOrderLabelText;
            set
            {
                processOrderLabelText = value;
                OnPropertyChanged("ProcessOrderLabelText");
            }
        }

        string okButtonText;
        public string OkButtonText
        {
            get => okButtonText;
            set
            {
                okButtonText = value;
                OnPropertyChanged("OkButtonText");
            }
        }

        [Inject]
        public FillEnterProcessOrderAction(ActionConfig actionConfig) : base(actionConfig)
        {
        }

        public override void Perform()
        {
            NavigationActionText = manager.GetString("MODHEAD_ENTER_PROCESSORDER");
            ProcessOrderLabelText = manager.GetString("LABEL_PROCESSORDER");
            OkButtonText = manager.GetString("OK");
            // The process order field is cleared each time the view is performed.
            ProcessOrder = string.Empty;
        }

        public async void OkClicked(string barcodeAsString)
        {
            // This check comes before the guard, so an early return here never sets isOkRunning.
            if(session.FillBatch == null)
            {
                return;
            }

            if (Interlocked.Exchange(ref isOkRunning, 1) == 1)
            {
                return;
            }

            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                // An empty barcode still shows the spinner but does nothing.
                if (!string.IsNullOrEmpty(barcodeAsString))
                {
                    try
                    {
                        // The number is written before the workflow runs and stays on the filling
                        // even if reading fails.
                        session.FillBatch.GetFilling().ProcessOrderNumber = barcodeAsString;
                        IWorkflowController controller = new WorkflowController(new ReadProcessOrder(new ReadProcessOrderOperation(manager, dialog, session, sessionService), 
                            session.FillBatch.GetFilling(), session.FillBatch.InspectionPlan));
                        controller.Process(false);

                        // If no process order results, there is no navigation and the user stays
                        // on this view.
                        if (session.FillBatch.GetFilling().ProcessOrder != null)
                        {
                            if (session.FillBatch.Product.IsTracked)
                            {
                                // The container type is set before the scan view opens, taken from
                                // the product's TypeOfContainer.
                                session.SelectedContainerType = session.FillBatch.Product.TypeOfContainer;
                                base.Navigate("fillScanBarcodeView");
                            }
                            else
                            {
                                base.Navigate("glEnterQuantityView");
                            }
                            return;
                        }

                    }
                    catch (Exception ex)
                    {
                        // Errors are only logged; no dialog is shown and the view stays.
                        log.Error(this, "FillEnterProcessOrderAction - OkClicked", ex);
                    }
                }
                await Task.CompletedTask;

            }
            , timeoutMilliseconds: 360000);


            // The guard is released after the spinner task completes, so the next scan can be
            // processed.
            Interlocked.Exchange(ref isOkRunning, 0);
        }

        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);

            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }
           
            // Unlike the batch number view, a scan here both fills the field and submits it right
            // away.
            ProcessOrder = barcodeAsString;
            OkClicked(barcodeAsString);
        }
    }
}
