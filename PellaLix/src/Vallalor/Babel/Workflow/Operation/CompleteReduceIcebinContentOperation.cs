/*
 * Lowers an ice bin's recorded amount to a new quantity and books the removed difference as a
 * CostcenterMovement through the session service. Negative input is clamped to zero. A missing
 * user or missing content makes the call a no-op. A quantity above the content is rejected with an
 * error dialog, and an unchanged quantity books nothing.
 */
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace Vallalor.Babel.Workflow.Operation
{
    public class CompleteReduceIcebinContentOperation
    {
        private Interface.IBabelResourceManager manager = null!;
        private BabelGlobalInterface.Interface.IDialogService dialog = null!;
        private PellaLix.Session.ISession session = null!;
        private PellaLix.Session.Service.IBabelSessionService sessionService = null!;


        public CompleteReduceIcebinContentOperation(Interface.IBabelResourceManager manager, BabelGlobalInterface.Interface.IDialogService dialog, PellaLix.Session.ISession session, PellaLix.Session.Service.IBabelSessionService sessionService)
        {
            this.manager = manager;
            this.dialog = dialog;
            this.session = session;
            this.sessionService = sessionService;
        }

        public void Operate(BO.IceBin icebin, decimal newQuantity)
        {
            if (newQuantity < 0.0M)
            {
                newQuantity = 0.0M;
            }

            if (session.User == null || icebin.Content == null)
            {
                return;
            }

            // Amount to remove. For example, content 10 and new quantity 4 give 6, while a new
            // quantity of -3 is first clamped to 0 and gives 10. A negative result means the
            // request would increase the content.
            decimal dFactor = icebin.Content.Quantity - newQuantity;

            if (dFactor < 0.0M)
            {
                dialog.QueueDialog(BabelGlobalInterface.Interface.IDialogService.DialogType.Error, string.Format(manager.GetString("ERROR_QUANTITY_TOO_BIG"), icebin.ActualAmount.ToString())).GetAwaiter().GetResult();
                throw new ActionAbortedException();
            }

            if (dFactor == 0.0M)
            {
                return;
            }

            // Set before the service call and not reverted here if the booking fails.
            icebin.ActualAmount = newQuantity;

            BO.CostcenterMovement costcenterMovement = new BO.CostcenterMovement
                                                            ("201",
                                                             session.User.GetParameterValue("REDUCE_CONTENT_COSTCENTER")
                                                            );

            // The offset is a copy of the content, so the original keeps its quantity. The copy
            // carries the removed amount in the bin's unit, tied to the bin's batch number.
            BO.IUntracked offsetContent = (icebin.Content.Clone() as BO.IUntracked)!;

            offsetContent.Quantity = dFactor;
            offsetContent.Unit = icebin.AmountUnit;
            costcenterMovement.AddUntracked(offsetContent, icebin.BatchNumber);

            if (!sessionService.CompleteReduceIcebinQuantity(costcenterMovement, icebin))
            {
                throw new ActionAbortedException();
            }
        }
    }
}
