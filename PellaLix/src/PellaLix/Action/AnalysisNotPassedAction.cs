/*
 * Shows the three ways to handle a failed batch. Perform fills the button texts and shows the
 * downgrade button only when the batch is not a group filling. The two scrap handlers put a result
 * code on session.Analysing, save it through PerformOperation, and return to the container scan
 * view only when that save reports true. Downgrade only navigates, and all batch state stays in
 * the shared session.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using System;
using System.Text;
using System.Threading.Tasks;

namespace PellaLix.Action
{
    /// <summary>
    /// Lets staff choose how a failed batch is handled. Each choice stores a result code on
    /// session.Analysing and saves it.
    /// </summary>
    public class AnalysisNotPassedAction : AAction
    {
        [Inject]
        public AnalysisNotPassedAction(ActionConfig actionConfig)
            : base(actionConfig)
        { }

        public override void Perform()
        {
            NavigationActionText = manager.GetString("");
            ScrapGasButtonText = manager.GetString("SCRAP_GAS");
            ScrapAllButtonText = manager.GetString("SCRAP_GAS_AND_CONTENT");
            DowngradeButtonText = manager.GetString("DOWNGRADE");
            CancelButtonText = manager.GetString("END");

            // Downgrade is not offered for group fillings.
            DowngradeButtonVisible = !session.Analysing.IsGroupFilling;
        }


        #region properties

        /// <summary>
        /// Each text property raises a change notice on every set, even when the value is
        /// unchanged, so bound views always refresh after Perform.
        /// </summary>
        private string scrapGasButtonText;
        public string ScrapGasButtonText
        {
            get { return scrapGasButtonText; }
            set { scrapGasButtonText = value; OnPropertyChanged(nameof(ScrapGasButtonText)); }
        }
        private string scrapAllButtonText;
        public string ScrapAllButtonText
        {
            get { return scrapAllButtonText; }
            set { scrapAllButtonText = value; OnPropertyChanged(nameof(ScrapAllButtonText)); }
        }
        private string downgradeButtonText;
        public string DowngradeButtonText
        {
            get { return downgradeButtonText; }
            set { downgradeButtonText = value; OnPropertyChanged(nameof(DowngradeButtonText)); }
        }
        private string cancelButtonText;
        public string CancelButtonText
        {
            get { return cancelButtonText; }
            set { cancelButtonText = value; OnPropertyChanged(nameof(CancelButtonText)); }
        }
        /// <summary>
        /// This stays false, which hides the downgrade button, until Perform has run.
        /// </summary>
        private bool downgradeButtonVisible;
        public bool DowngradeButtonVisible
        {
            get { return downgradeButtonVisible; }
            set { downgradeButtonVisible = value; OnPropertyChanged(nameof(DowngradeButtonVisible)); }
        }

        #endregion properties

        #region handling for clicks
        public async void ScrapGasClicked()
        {
            await ExecuteProtected("ScrapGas", async () =>
            {
                if (session.Analysing != null)
                {
                    // "03" is scrap gas. The code must be set before PerformOperation, because the
                    // command sends session.Analysing as it stands.
                    session.Analysing.AnalysisResult = "03";
                    // On false the screen stays put, and session.Analysing keeps the "03" code
                    // that was just written.
                    if (PerformOperation())
                        Navigate("mdmScanContainerView");
                }
                await Task.CompletedTask;
            });
        }

        public async void ScrapAllClicked()
        { 
            await ExecuteProtected("ScrapAll", async () =>
            {
                if (session.Analysing != null)
                {
                    // "04" is scrap gas and content.
                    session.Analysing.AnalysisResult = "04";
                    // On a failed save, "04" stays on session.Analysing. A later choice overwrites
                    // it before saving again.
                    if (PerformOperation())
                        Navigate("mdmScanContainerView");
                }
                await Task.CompletedTask;
            });
        }
        /// <summary>
        /// Nothing is saved here; the downgrade is handled on the next view.
        /// </summary>
        public void DowngradeClicked()
        {
            Navigate("analysisDowngradeView");
        }
        #endregion


        /// <summary>
        /// Failures are logged and yield false, so callers do not navigate on.
        /// </summary>
        private bool PerformOperation()
        {
            // Both callers already check for a batch. This check still keeps the save from running
            // with a null batch and returns false, so no navigation follows.
            if (session.Analysing == null) return false;
            try
            {
                var command = new CompleteAnalysis(new CompleteAnalysisOperation(sessionService), session.Analysing);
                IWorkflowController controller = new WorkflowController(command);
                // Process has returned before true is reported, so an exception thrown while
                // saving becomes false here and never reaches the click handler.
                controller.Process();
            }
            catch (Exception ex)
            {
                // The callers do not show this error. The screen stays open and staff can pick a
                // result again.
                log.Error(this, "PerformOperation", ex);
                return false;
            }
            return true;
        }
    }
}
