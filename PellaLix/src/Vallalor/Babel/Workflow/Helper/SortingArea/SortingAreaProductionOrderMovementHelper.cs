/*
 * Sorting-area helper for positions booked against a production order. It takes all of its
 * behaviour from ASortingAreaOnlineDeliveryHelper and supplies only ProductionOrder as its
 * position type through SetPositionType.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Process;
using Vallalor.Babel.Interface;
using PellaLix.Session;

namespace Vallalor.Babel.Workflow.Helper.SortingArea
{
    public class SortingAreaProductionOrderMovementHelper : ASortingAreaOnlineDeliveryHelper
    {
        public SortingAreaProductionOrderMovementHelper(ContainerListPosition container, Process.SortingArea sortingArea, ExternalReturn externalReturn, ISession session, IBabelResourceManager manager, ILoggingService logging)
            : base(container, sortingArea, externalReturn, session, manager, logging)
        { }

        protected override void SetPositionType()
        {
            type = ContainerListPositionType.ProductionOrder;
        }
    }
}
