/*
 * Overrides several handlers of the default validation error handler for the container-services
 * flow. Each override either resolves to null, sometimes after queuing an OK dialog, or hands the
 * case to a base-class method. A temporary barcode skips the edit path only when it already
 * carries the user's configured prefix. Expired test dates are always dropped here.
 */
using System;
using System.Threading.Tasks;

using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Validating.Validators.Exceptions;
using Vallalor.Babel.Validating.Validators;
using PellaLix.Session.Service;
using System.Collections.Generic;
using PellaLix.Session;
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Validating.ErrorHandler
{
    public class ContainerServicesErrorHandler : DefaultValidationErrorHandler
    {
        public ContainerServicesErrorHandler(ISession session, IBabelSessionService sessionService, IDialogService dialog, 
                                             IBabelResourceManager manager, ILoggingService log) : base(session, sessionService, dialog, manager, log)
        {
        }
        protected override async Task<HandleValidationErrorException> HandleTemporaryBarcodeScanned(IContainer container, string message, string caption, List<string> messages)
        {
            //If barcode is already a temp barcode, we can skip the container-edit screen
            if (container.Barcode.StartsWith(session.User.GetParameterValue("TEMP_BC_PREFIX"), StringComparison.CurrentCultureIgnoreCase))
            {
                // The dialog is only queued with the given caption and message, and the null
                // result means no exception goes back to the caller.
                await dialog.QueueDialog(IDialogService.DialogType.OK, caption, message, null, null, false);
                return null;
            }
            // Any other barcode goes through the base helper, which tags the error as
            // IncompleteClientData.
            return await ShowAndReturnException(message, caption, ValidatingError.IncompleteClientData);
        }
        protected override async Task<HandleValidationErrorException> HandleContainerMessageError(IContainer container, string message, string caption, List<string> messages)
        {
            await dialog.QueueDialog(IDialogService.DialogType.OK, caption, message, null, null, false);

            return null;
        }
        protected override async Task<HandleValidationErrorException> HandleContainerPicked(IContainer container, string message, string caption, List<string> messages)
        {
            // A picked container whose check result has the picking type string "019" is accepted
            // without any dialog; every other picking type falls through to the base handling.
            if (container.CheckResult.PickingType.Equals("019"))
            {
                return null;
            }
            return await base.HandleContainerPicked(container, message, caption, messages);
        }
        /// <summary>
        /// Returns an already completed task with a null result, so an expired test date raises
        /// neither a dialog nor an exception in this flow.
        /// </summary>
        public override Task<HandleValidationErrorException> HandleExpiredTestDate(IContainer container, string message, string caption, List<string> messages)
        {
            return Task.FromResult<HandleValidationErrorException>(null);
        }
    }
}
