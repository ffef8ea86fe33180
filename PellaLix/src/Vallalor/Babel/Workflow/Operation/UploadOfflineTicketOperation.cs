/*
 * Uploads the session's offline ticket once per Operate call and exposes the outcome through
 * Success and Broken, which callers read afterwards.
 */
using Vallalor.Babel.Exceptions;
using PellaLix.Session;
using BabelGlobalInterface.Interface;
using PellaLix.Session.Service;

namespace Vallalor.Babel.Workflow.Operation
{
    public class UploadOfflineTicketOperation
    {

        /// <summary>
        /// Success starts true, so reading it before Operate reports success.
        /// </summary>
        private bool success = true;
        private bool broken;
        private ISession session;
        private IBabelSessionService sessionService;
        private INavigator navigator;

        public UploadOfflineTicketOperation(ISession session, IBabelSessionService sessionService, INavigator navigator)
        {
            this.session = session;
            this.sessionService = sessionService;
            this.navigator = navigator;
        }

        public bool Broken
        {
            get { return broken; }
        }
        public bool Success
        {
            get { return success; }
        }

        public void Operate()
        {
            try
            {
                success = sessionService.UploadOfflineTicket();
            }
            catch (WasConnectionErrorException ex)
            {
                // A connection error marks the upload as broken and failed and resets
                // navigator.SessionBroken to false; other exceptions propagate and leave both
                // flags unchanged.
                broken = true;
                success = false;
                navigator.SessionBroken = false;
            }
        }
    }
}
