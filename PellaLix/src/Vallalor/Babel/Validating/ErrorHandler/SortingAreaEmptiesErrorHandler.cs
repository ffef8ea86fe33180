using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Validating.Validators;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Vallalor.Babel.Validating.ErrorHandler
{
    /// <summary>
    /// the error handler for the sorting area empties transaction
    /// </summary>
    public class SortingAreaEmptiesErrorHandler : SortingAreaErrorHandler
    {
        /// <summary>
        /// initialze a new instance of the sorting area empties error handler
        /// </summary>
        /// <param name="session"></param>
        /// <param name="sessionService"></param>
        /// <param name="dialog"></param>
        /// <param name="manager"></param>
        /// <param name="log"></param>
        public SortingAreaEmptiesErrorHandler(ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager, ILoggingService log) : base(session, sessionService, dialog, manager, log)
        {
        }

        #region HandleErrors
        /// <summary>
        /// handle the missing batch number behaivor
        /// </summary>
        /// <param name="container"></param>
        /// <param name="message"></param>
        /// <param name="caption"></param>
        /// <param name="messages"></param>
        /// <returns></returns>
        protected override Task<HandleValidationErrorException> HandleMissingBatchNumber(IContainer container, string message, string caption, List<string> messages)
        {
            // Empties are accepted without a batch number, and no message is shown.
            return null;
        }

        /// <summary>
        /// handle the missing order behaivor
        /// </summary>
        /// <param name="container"></param>
        /// <param name="message"></param>
        /// <param name="caption"></param>
        /// <param name="messages"></param>
        /// <returns></returns>
        protected override Task<HandleValidationErrorException> HandleMissingAufnr(IContainer container, string message, string caption, List<string> messages)
        {
            // A missing order is ignored as well. Every error not overridden here follows
            // SortingAreaErrorHandler, including its offline-lock and expiry rules.
            return null;
        }
        #endregion
    }
}
