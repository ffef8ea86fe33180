/*
 * Changes only the handling of unexpected errors: any extra messages are appended to the main
 * message and shown together as one information dialog.
 */
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Interface;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Vallalor.Babel.Validating.ErrorHandler
{
    public class MdmSearchErrorHandler : DefaultValidationErrorHandler
    {
        public MdmSearchErrorHandler(ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager, ILoggingService log)
                                                                                    : base(session, sessionService, dialog, manager, log) { }

        protected override async Task<HandleValidationErrorException> HandleUnexpectedError(Vallalor.Babel.BO.IContainer container, string message, string caption, List<string> messages)
        {
            // An empty messages list shows nothing. Each extra message is added after a blank
            // line, so "A" with ["B","C"] becomes "A\n\nB\n\nC". The result is null in both cases.
            if (messages.Count > 0)
            {
                foreach (string msg in messages)
                    message += "\n\n" + msg;

                await dialog.QueueDialog(IDialogService.DialogType.Information, caption, message);
            }
            return null;
        }
    }
}
