/*
 * Sealed command that passes a PoLoginOk to LoginOkOperation.Operate when executed.
 */
using Vallalor.Babel.Workflow.Helper.PO;
using Vallalor.Babel.Workflow.Operation;
using System;

namespace Vallalor.Babel.Workflow.Command
{
    public sealed class LoginOk : ICommand
    {
        private LoginOkOperation action;
        private PoLoginOk poLoginOk;

        public LoginOk(LoginOkOperation action, PoLoginOk poLoginOk)
        {
            this.poLoginOk = poLoginOk;
            this.action = action;
        }

        /// <summary>
        /// Executes the Operate method
        /// </summary>
        public void Execute()
        {
            try
            {
                this.action.Operate(this.poLoginOk);
            }
            catch (Exception)
            {
                // A bare throw keeps the original stack trace, so exceptions from Operate reach
                // the caller exactly as they would without the try block.
                throw;
            }
        }
    }
}
