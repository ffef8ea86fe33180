using System;
using System.Collections.Generic;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace Vallalor.Babel.Workflow.Operation
{
    /// <summary>
    /// Checks after a control analysis whether SAP still has the batch under analysis.
    /// ActionAbortedException means the analysis is complete; otherwise another round of values
    /// is needed.
    /// </summary>
    public class AnalysisCheckAnalysisCompleteOperation
    {
        private readonly IBabelResourceManager manager;
        private readonly PellaLix.Session.ISession session;
        private readonly PellaLix.Session.Service.IBabelSessionService sessionService;

        public AnalysisCheckAnalysisCompleteOperation(IBabelResourceManager manager, PellaLix.Session.ISession session, PellaLix.Session.Service.IBabelSessionService sessionService)
        {
            this.manager = manager;
            this.session = session;
            this.sessionService = sessionService;
        }

        public void Operate()
        {
            IBatchable batchableContainer = session.Analysing?.ScannedContainer as IBatchable;
            if (batchableContainer == null)
                throw new ActionAbortedException();

            string fillingStation = String.Empty;
            string date = String.Empty;
            string user = String.Empty;
            string productnumber = String.Empty;
            bool isControlAnalysis = false;
            bool qmActive = false;
            bool packagingRelease = false;

            // The batch is read again from SAP; it stays a control analysis as long as SAP still
            // asks for values.
            List<IBatchable> containerList = sessionService.GetBatchContainer(batchableContainer, ref fillingStation, ref date, ref user, ref productnumber, ref isControlAnalysis, ref qmActive, ref packagingRelease);
            if (containerList == null || !isControlAnalysis)
                throw new ActionAbortedException();
        }
    }
}
