/*
 * Drives a container search screen. Perform resets the two inputs and sets the title, prompt,
 * labels and manufacturer field visibility from the session's selected container type.
 * ContinueClicked clears any earlier search result, decides which of the owner number and
 * manufacturer number to pass on, and runs the search through ProcessContainerNumber under a
 * spinner. The search runs a SearchContainer workflow, and its results are read back from
 * session.SearchResults; when that list has entries, the view moves to the container list. Every
 * bound property raises a change notification, so the view refreshes when Perform or
 * ContinueClicked assigns it.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Util;

namespace PellaLix.Action
{
    public class MdmSearchContainerAction : AAction
    {
        private string? manufCylNumber;
        private string? containerNumb;
        private string containerNumbLabelText;
        private string manufCylNumberLabelText;
        private string continueButtonText;
        private bool manufacturerVisible;

        [Inject]
        public MdmSearchContainerAction(ActionConfig actionConfig) : base(actionConfig)
        {
        }

        public override void Perform()
        {
            // These are assigned through the properties rather than the fields, so the bound
            // inputs are also emptied on screen each time the action is performed.
            ManufCylNumber = string.Empty;
            ContainerNumb = string.Empty;

            NavigationFormTitle = manager.GetString("MASTERDATA_MAINTENANCE");

            // There is no default branch, so an unlisted type leaves the prompt and manufacturer
            // visibility as they were. None also keeps the previous prompt but shows the
            // manufacturer field. Cylinder is the only other type that shows it.
            switch (session.SelectedContainerType)
            {
                case Vallalor.Babel.BO.ContainerType.Bundle:
                    NavigationActionText = manager.GetString("ENTER_BUNDLE");
                    ManufacturerVisible = false;
                    break;
                case Vallalor.Babel.BO.ContainerType.Cylinder:
                    NavigationActionText = manager.GetString("CYLINDERNRINPUT");
                    ManufacturerVisible = true;
                    break;
                case Vallalor.Babel.BO.ContainerType.Generic:
                    NavigationActionText = manager.GetString("ENTER_GENERIC");
                    ManufacturerVisible = false;
                    break;
                case Vallalor.Babel.BO.ContainerType.IceBin:
                    NavigationActionText = manager.GetString("ENTER_ICEBIN");
                    ManufacturerVisible = false;
                    break;
                case Vallalor.Babel.BO.ContainerType.Pallet:
                    NavigationActionText = manager.GetString("ENTER_PALLET");
                    ManufacturerVisible = false;
                    break;
                case Vallalor.Babel.BO.ContainerType.None:
                    ManufacturerVisible = true;
                    break;
            }
            ContainerNumbLabelText = manager.GetString("OWNERNR");
            ManufCylNumberLabelText = manager.GetString("MANUFACTURERNR");
            ContinueButtonText = manager.GetString("PROCEED");
        }

        public async void ContinueClicked()
        {
            // This runs first so that results from an earlier search can't trigger the list
            // navigation in ProcessContainerNumber when the new search leaves SearchResults null.
            ResetSearchResult();
            // If both inputs are empty, nothing is searched; outside Testing the inputs are simply
            // cleared again.
            if (!string.IsNullOrEmpty(containerNumb) && !string.IsNullOrEmpty(manufCylNumber))
            {
                await ProcessContainerNumber(containerNumb, manufCylNumber);
            }
            else if (!string.IsNullOrEmpty(containerNumb))
            {
                await ProcessContainerNumber(containerNumb, string.Empty);
            }
            else if (!string.IsNullOrEmpty(manufCylNumber))
            {
                await ProcessContainerNumber(string.Empty, manufCylNumber);
            }
            else if (session.Transaction.Transaction == Transactions.Testing)
            {
                // The field is set to empty because ProcessContainerNumber reads the containerNumb
                // field rather than its first argument, and its Testing check compares that field
                // with the empty string.
                containerNumb = string.Empty;
                await ProcessContainerNumber(string.Empty, string.Empty);
            }

            // This runs after the search has been awaited, so the inputs are read during the
            // search and only emptied afterwards; going through the properties updates the view.
            ContainerNumb = string.Empty;
            ManufCylNumber = string.Empty;
        }

        protected void ResetSearchResult()
        {
            session.SearchResults = null;
        }

        /// <summary>
        /// Inside this method manufCylNumber is the parameter, which hides the field of the same
        /// name, while containerNumb is the field. Both are upper-cased before use, so an owner
        /// input of "ab12" is searched as "AB12".
        /// </summary>
        private async Task ProcessContainerNumber(string? containerNuber, string? manufCylNumber)
        {
            containerNumb = containerNumb.ToUpper();
            manufCylNumber = manufCylNumber.ToUpper();

            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                if (containerNumb.Equals(string.Empty) && manufCylNumber.Equals(string.Empty) && session.Transaction.Transaction == Transactions.Testing)
                {
                    Navigate("mdmDecideSearchOrMdmView");
                }
                else
                {
                    try
                    {
                        // Process(false) runs the SearchContainer command. Its operation receives
                        // the session, and the check below reads session.SearchResults once the
                        // call returns.
                        IWorkflowController workflowController = new WorkflowController(new SearchContainer(new SearchContainerOperation(session, sessionService), containerNumb, manufCylNumber));
                        workflowController.Process(false);
                    }
                    catch (Exception e)
                    {
                        // A failing search is only logged and not rethrown, so control still
                        // reaches the result check. That check navigates only if
                        // session.SearchResults holds entries.
                        log.Error(this, "MdmSearchContainerAction - ContinueClicked", e);
                    }

                    // A null or empty result list leaves the user on this view, and no message is
                    // shown from here.
                    if (session.SearchResults != null && session.SearchResults.Count > 0)
                    {
                        Navigate("mdmContainerListView");
                    }
                }
                await Task.CompletedTask;
            });
        }

        /// <summary>
        /// If a navigation mark exists, this returns to it and reports true; otherwise it falls
        /// back to the base cancel behaviour.
        /// </summary>
        public override async Task<bool> CancelClicked()
        {
            if (navigator.HasReturnMark())
            {
                navigator.BackToLastMark();
                return await Task.FromResult(true);
            }
            return await base.CancelClicked();
        }

        /// <summary>
        /// The setter stores the value and raises a change notification on every set, even when the
        /// value is unchanged. The properties below follow the same pattern.
        /// </summary>
        public string? ManufCylNumber
        {
            set
            {
                manufCylNumber = value;
                OnPropertyChanged(nameof(ManufCylNumber));
            }
            get
            {
                return manufCylNumber;
            }
        }

        public string? ContainerNumb
        {
            set
            {
                containerNumb = value;
                OnPropertyChanged(nameof(ContainerNumb));
            }
            get
            {
                return containerNumb;
            }
        }

        public string ContainerNumbLabelText
        {
            set
            {
                containerNumbLabelText = value;
                OnPropertyChanged(nameof(ContainerNumbLabelText));
            }
            get
            {
                return containerNumbLabelText;
            }
        }

        public string ManufCylNumberLabelText
        {
            set
            {
                manufCylNumberLabelText = value;
                OnPropertyChanged(nameof(ManufCylNumberLabelText));
            }
            get
            {
                return manufCylNumberLabelText;
            }
        }

        public string ContinueButtonText
        {
            set
            {
                continueButtonText = value;
                OnPropertyChanged(nameof(ContinueButtonText));
            }
            get
            {
                return continueButtonText;
            }
        }

        /// <summary>
        /// Perform sets this to true only for Cylinder and None, which shows the manufacturer
        /// number input.
        /// </summary>
        public bool ManufacturerVisible
        {
            set
            {
                manufacturerVisible = value;
                OnPropertyChanged(nameof(ManufacturerVisible));
            }
            get
            {
                return manufacturerVisible;
            }
        }
    }
}
