using Autofac;
using BabelGlobalUtil;
using Vallalor.Babel;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;

namespace PellaLix.Workflow
{
    /// <summary>
    /// Base of the workflow controllers: holds the command to run and the logger. Process()
    /// runs the command inside a local database transaction; Process(false) runs it without one.
    /// </summary>
    public abstract class AWorkflowController : IWorkflowController
    {
        protected readonly ICommand command;
        protected readonly ILoggingService log;

        protected AWorkflowController(ICommand command)
        {
            this.command = command;
            this.log = DIRegistration.Container.Resolve<ILoggingService>();
        }

        public void Process()
        {
            this.Process(true);
        }

        public virtual void Process(bool setTransaction)
        {
            this.command.Execute();
        }
    }
}
