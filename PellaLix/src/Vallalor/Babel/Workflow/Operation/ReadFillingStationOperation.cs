/*
 * Loads a filling station by its identifier and attaches it to the session's fill batch only when
 * it belongs to the session's plant and lists the given user among its user ids. Each rejection
 * throws ActionAbortedException. When showErrors is set, a yellow dialog is queued and waited for
 * first, so the message exists before the exception unwinds.
 */
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace Vallalor.Babel.Workflow.Operation
{
    public class ReadFillingStationOperation
	{
        private IBabelResourceManager manager;
        private IDialogService dialog;
        private ISession session;
        private IBabelSessionService sessionService;

        public ReadFillingStationOperation(IBabelResourceManager manager, IDialogService dialog, ISession session, IBabelSessionService sessionService)
        {
            this.manager = manager;
            this.dialog = dialog;
            this.session = session;
            this.sessionService = sessionService;
        }
        public void Operate(string fillingStation, User user, bool showErrors)
        {
            // A null result aborts without a dialog of its own here; showErrors is also handed to
            // the lookup.
            FillingStation fs = sessionService.GetFillingStation(fillingStation, false, true, showErrors);
            if (fs == null)
            {
                throw new ActionAbortedException();
            }

            bool isInUsers = false;
            if (fs.Plant.Equals(session.Plant.Werks))
            {
                // Ids are compared exactly with Equals, and the loop keeps going after a match;
                // one match is enough.
                foreach (string fsUser in fs.UserIds)
                {
                    if (fsUser.Equals(user.UserId))
                    {
                        isInUsers = true;
                    }
                }
                if (!isInUsers)
                {
                    if (showErrors) { dialog.QueueDialog(IDialogService.DialogType.Yellow, null, String.Format(manager.GetString("ERROR_FILLSTATION_USER"), user.UserId, fillingStation)).GetAwaiter().GetResult(); }
                    throw new ActionAbortedException();
                }
            }
            else
            {
                if (showErrors) { dialog.QueueDialog(IDialogService.DialogType.Yellow, null, String.Format(manager.GetString("ERROR_FILLSTATION_PLANT"), fs.Plant, session.Plant.Werks)).GetAwaiter().GetResult(); }
                throw new ActionAbortedException();
            }

            // Reached only when both the plant check and the user check pass.
            session.FillBatch.FillingStation = fs;
        }

    }
}
