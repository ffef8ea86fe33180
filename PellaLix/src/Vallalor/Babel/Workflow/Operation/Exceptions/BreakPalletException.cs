/*
 * Exception carrying the workflow controller that breaks a pallet; AHelper.ProcessPallet throws it
 * in the BREAK case, and catchers read the controller from Wc.
 */
using PellaLix.Workflow;
using Vallalor.Babel.Util;
using System;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class BreakPalletException : Exception
    {
        private IWorkflowController wc;

        public BreakPalletException(IWorkflowController wc)
        {
            this.wc = wc;
        }

        public IWorkflowController Wc
        {
            get { return wc; }
        }
    }
}
