/*
 * Online-delivery helper for cost-center positions: all booking logic comes from the base class,
 * and this type only sets its position type to CostCenter.
 */
using PellaLix.Session;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Process;

namespace Vallalor.Babel.Workflow.Helper.SortingArea
{
    public class SortingAreaCostCenterMovementHelper : ASortingAreaOnlineDeliveryHelper
    {
        public SortingAreaCostCenterMovementHelper(ContainerListPosition container, Process.SortingArea sortingArea, ExternalReturn externalReturn, ISession session, IBabelResourceManager manager, ILoggingService logging)
            : base(container, sortingArea, externalReturn, session, manager, logging)
        {

        }

        /// <summary>
        /// Called from the base constructor, so the type is set before this class's own constructor
        /// body runs.
        /// </summary>
        protected override void SetPositionType()
        {
            this.type = ContainerListPositionType.CostCenter;
        }
    }
}
