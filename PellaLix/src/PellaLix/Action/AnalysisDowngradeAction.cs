/*
 * Lets the user choose a replacement product for a batch whose analysis failed, then closes the
 * analysis as downgraded. Each change of ProductNumber looks the product up and shows its
 * description only when it is a non-empty product without batch or split valuation. OkClicked
 * repeats that lookup and shows a warning or error for rejected or unknown products. For an
 * accepted product it stores the number as DowngradeProduct, sets result "02", runs
 * CompleteAnalysis through a WorkflowController, removes the analysis from the session and returns
 * to container scanning.
 */
using System;
using System.Threading.Tasks;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.ImageManager;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace PellaLix.Action
{
    /// <summary>
    /// Screen model for the downgrade view; it relies on session.Analysing set by the batch
    /// analysis screen.
    /// </summary>
    public class AnalysisDowngradeAction : AAction
    {
        // ***********************************************************************
        // Main Action Methods
        // ***********************************************************************

        [Inject]
        public AnalysisDowngradeAction(ActionConfig actionConfig, IImageManager imageManager)
            : base(actionConfig)
        {
        }

        public override void Perform()
        {
            // navigation
            NavigationActionText = manager.GetString("PRODUCT");

            ProductLabelText = manager.GetString("PRODUCT");
            OkButtonText = manager.GetString("OK");
            // Placeholder for the description field before any product is entered.
            ProductDescriptionLabelText = "--";
            
            // Assigning through the property runs ProductNumberChanged, which returns an empty
            // string for empty input, so the "--" set just above is replaced with an empty
            // description.
            ProductNumber = string.Empty;
        }

        // ***********************************************************************
        // View Actions
        // ***********************************************************************

        public async void OkClicked()
        {
            await ExecuteProtected("DowngradeAnalysis", async () =>
            {
                // An empty entry does nothing: no dialog, no lookup.
                if (string.IsNullOrEmpty(ProductNumber))
                    return;
                
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    // Looks the product up again at confirmation time, so the rules are enforced
                    // even if the description check was passed earlier.
                    Vallalor.Babel.BO.Product product = sessionService.GetProduct(ProductNumber);
                    if (product != null) {
                        if (product.IsEmpty) {
                            // An empty product is rejected with a warning; execution then falls
                            // through to the end and clears the entry.
                            dialog.QueueDialog(IDialogService.DialogType.Warning, null, manager.GetString("ERROR_EMPTY_DOWNGRADE_PRODUCT"))
                                  .GetAwaiter().GetResult();
                        } else if (product.IsBatchOrSplitValuation) {
                            // Products with batch or split valuation cannot be downgrade targets;
                            // the message gets the entered number as its argument.
                            dialog.QueueDialog(IDialogService.DialogType.Warning, null, 
                                string.Format(manager.GetString("ERROR_BATCHABLE_PRODUCT_NOT_ALLOWED"), ProductNumber)).GetAwaiter().GetResult();
                        } else {
                            // Both values must be on the analysis before the completion command is
                            // created, because it receives session.Analysing.
                            session.Analysing.DowngradeProduct = ProductNumber;
                            session.Analysing.AnalysisResult = "02";//analysis result nok, downgraded
                            try {
                                CompleteAnalysis cmp = new CompleteAnalysis(
                                    new Vallalor.Babel.Workflow.Operation.CompleteAnalysisOperation(
                                        sessionService), session.Analysing);
                                IWorkflowController workflowController = new WorkflowController(cmp);
                                workflowController.Process(false);
                            } catch (Exception ex) {
                                // On failure the analysis stays in the session and the entered
                                // number is kept, because the return skips the clearing at the
                                // end.
                                log.Error(this, "OkClicked", ex);
                                return;
                            }
                            // After a successful completion the analysis is removed from the
                            // session before going back to container scanning.
                            session.Analysing = null;
                            Navigate("mdmScanContainerView");
                        }
                    } else {
                        // Unknown product: an error naming the entered number. The return keeps
                        // the entry so the user can correct it.
                        if (!ProductNumber.Equals(string.Empty)) {
                        dialog.QueueDialog(IDialogService.DialogType.Error, null, string.Format(manager.GetString("ERROR_PRODUCT_DOES_NOT_EXIST"), ProductNumber)).GetAwaiter().GetResult();
                        }
                        return;
                    }
                    // Reached after the warnings and after a successful completion; through the
                    // setter this also clears the description field.
                    ProductNumber = string.Empty;
                    await Task.CompletedTask;
                });
            });
        }

        /// <summary>
        /// Returns the description to show for an entered product number, or an empty string for
        /// empty input, unknown numbers and products OkClicked would reject.
        /// </summary>
        private string ProductNumberChanged(string matNr)
        {
            if (string.IsNullOrEmpty(matNr))
            {
                return string.Empty;
            }
            // ProductNr has changed!
            Vallalor.Babel.BO.Product product = sessionService.GetProduct(matNr);

            // Same acceptance rules as OkClicked: the product must exist, be non-empty and have no
            // batch or split valuation.
            if (product != null && !product.IsEmpty && !product.IsBatchOrSplitValuation)
            {
                return product.GetProductDescription().Description;
            }
            else
            {
                return string.Empty;
            }
        }

        // ***********************************************************************
        // View Bindings
        // ***********************************************************************

        public string ProductLabelText
        {
            get { return productLabelText; }
            set
            {
                productLabelText = value;
                OnPropertyChanged("ProductLabelText");
            }
        }
        private string productLabelText;

        public string OkButtonText
        {
            get { return okButtonText; }
            set
            {
                okButtonText = value;
                OnPropertyChanged("OkButtonText");
            }
        }
        private string okButtonText;

        public string ProductDescriptionLabelText
        {
            get { return productDescriptionLabelText; }
            set
            {
                productDescriptionLabelText = value;
                OnPropertyChanged("ProductDescriptionLabelText");
            }
        }
        private string productDescriptionLabelText;

        public string ProductNumber
        {
            get
            {
                return productNumber;
            }
            set
            {
                productNumber = value;
                // The description is updated before ProductNumber itself is announced, so the view
                // sees both values together.
                ProductDescriptionLabelText = ProductNumberChanged(productNumber);
                OnPropertyChanged("ProductNumber");
            }
        }

        private string productNumber;
    }
}
