/*
 * Runs a workflow command with optional transaction handling while keeping the screen on. Both
 * services are resolved from the static DI container when the controller is constructed. Process
 * starts a transaction, executes the command, then commits, or rolls back and rethrows on failure.
 * The keep-screen-on service is disabled in the finally block on every exit path, including the
 * early return.
 */
using Autofac;
using PellaLix.Session;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Update;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using System;

namespace PellaLix.Workflow
{
    public class WorkflowController:AWorkflowController
    {
        private readonly IPersistenceConnection persistenceConnection;
        private readonly IKeepScreenOnService keepScreenOnService;

        public WorkflowController(ICommand command):base(command)
        {
            this.persistenceConnection = DIRegistration.Container.Resolve<IPersistenceConnection>();
            this.keepScreenOnService = DIRegistration.Container.Resolve<IKeepScreenOnService>();

        }

        /// <summary>
        /// With setTransaction false the command runs with no transaction calls at all.
        /// </summary>
        public override void Process(bool setTransaction)
        {
            try
            {
                this.keepScreenOnService.Enable();

                if (setTransaction)
                {
                    // When a transaction is already running, the command joins it; nothing here
                    // commits or rolls back, which is left to the code that started it.
                    if (this.persistenceConnection.TransactionIsRunning)
                    {
                        this.command.Execute();
                        return;
                    }
                    else
                    {
                        this.persistenceConnection.StartTransaction();
                    }
                }

                try
                {
                    this.command.Execute();
                }
                catch (Exception exAny)
                {
                    if (setTransaction)
                    {
                        try
                        {
                            // The command's exception is logged only at debug level before
                            // rollback.
                            log.Debug(this, "WorkflowController - Process", exAny);
                            this.persistenceConnection.RollbackTransaction();
                        }
                        catch (Exception exRollbackTransaction)
                        {
                            log.Error(this, "WorkflowController - Process: Rollback transaction failed", exRollbackTransaction);
                            // If rollback fails, this rethrows the rollback exception, and the
                            // command's original exception is not propagated.
                            throw;
                        }
                    }
                    throw;
                }

                if (setTransaction)
                {
                    try
                    {
                        // Commit runs only when Execute returned without throwing.
                        this.persistenceConnection.CommitTransaction();
                    }
                    catch (Exception exCommitTransaction)
                    {
                        log.Error(this, "AndroidWorkflowController - CommitTransaction failed", exCommitTransaction);
                        throw;
                    }
                }


            }
            finally
            {
                keepScreenOnService?.Disable();
            }
        }
    }
}
