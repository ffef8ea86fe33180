/*
 * Completes a sorting area. Before handing it to the session service, it overwrites the Number of
 * each cost-center movement with "201" and each production-order movement with "261"; other
 * deliverables keep their numbers. The service's boolean result only chooses which debug message
 * is logged, so a failed completion does not throw here.
 */
using PellaLix.Session;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Process;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.Exceptions;
using BabelGlobalInterface.Interface;
using PellaLix.Session.Service;
using System.Diagnostics;

namespace Vallalor.Babel.Workflow.Operation
{
    public class SortAreaCompleteOperation
    {
        private readonly ILoggingService log;
        private IBabelSessionService sessionService;

        public SortAreaCompleteOperation(ILoggingService log, IBabelSessionService sessionService) 
        {
            this.log = log;
            this.sessionService = sessionService;
        }
        public void Operate(SortingArea sortingArea)
        {
            foreach (IDeliverable item in sortingArea.GetDeliverables())
            { 
                if (item is CostcenterMovement)
                {
                    item.Number = "201";
                }
                else if (item is ProductionOrderMovement)
                {
                    item.Number = "261";
                }
            }
            bool result = sessionService.CompleteSortingArea(sortingArea);
            if (result)
            {
                log.Debug(this, "SortAreaCompleteOperation - complete sorting successfully finished");
            }
            else
            {
                log.Debug(this, "SortAreaCompleteOperation - complete sorting finished with errors");
            }
        }
    }
}
