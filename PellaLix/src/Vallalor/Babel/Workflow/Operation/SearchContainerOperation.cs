/*
 * Runs a container search for the container type selected in the session and stores the result in
 * session.SearchResults. Each type passes its own fixed code to SearchContainer. Only the cylinder
 * search also sends the manufacturer cylinder number; the others send an empty string.
 */
using System;
using PellaLix.Session;
using PellaLix.Session.Service;
using Vallalor.Babel.BO;

namespace Vallalor.Babel.Workflow.Operation
{
    public class SearchContainerOperation
    {
        private ISession session;
        private IBabelSessionService sessionService;

        public SearchContainerOperation(ISession session, IBabelSessionService sessionService)
        {
            this.session = session;
            this.sessionService = sessionService;
        }

        public void Operate(string containerNumber, string manufCylNumber)
        {
            // Without a session or session service, the call does nothing and reports nothing.
            if (session == null || sessionService == null) return;

            // A type not listed here leaves SearchResults as it was, so earlier results stay.
            switch (session.SelectedContainerType)
            {
                case ContainerType.Bundle:
                    session.SearchResults = sessionService.SearchContainer(containerNumber,String.Empty, "02");
                    break;
                case ContainerType.Cylinder:
                    session.SearchResults = sessionService.SearchContainer(containerNumber, manufCylNumber, "01");
                    break;
                case ContainerType.Generic:
                    session.SearchResults = sessionService.SearchContainer(containerNumber, String.Empty, "05");
                    break;
                case ContainerType.IceBin:
                    session.SearchResults = sessionService.SearchContainer(containerNumber, String.Empty, "04");
                    break;
                case ContainerType.Pallet:
                    session.SearchResults = sessionService.SearchContainer(containerNumber, String.Empty, "03");
                    break;
            }
        }
    }
}
