/*
 * Collects the services that apply to one scanned container and records the container in a
 * ContainerServices object. Each service material in the container's service-item links is first
 * looked up in the session's cached OnlineExtraServices. Materials not found there are fetched as
 * hardware in a single batch call, and materials found in neither place are skipped. Finally the
 * same ContainerListPosition object is appended to both Container and AddedContainer.
 */
using PellaLix.Session;
using PellaLix.Session.Service;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Process;
using Vallalor.Babel.Util;
using System.Collections.Generic;

namespace Vallalor.Babel.Workflow.Operation
{
    public class GetContainerServicesOperation
    {
        private ISession session;
        private IBabelSessionService sessionService;

        public GetContainerServicesOperation(ISession session, IBabelSessionService sessionService)
        {
            this.session = session;
            this.sessionService = sessionService;
        }

        public void Operate(IContainer container, ContainerServices containerServices)
        {
            List<CServiceItemContainer> cServiceItemContainer = new List<CServiceItemContainer>();
            List<IContainer> list = new List<IContainer>();
            List<string> stringList = new List<string>();

            list.Add(container);

            // The return value is not used; the links are read from the cServiceItemContainer list
            // passed in.
            this.sessionService.GetContainerServiceQty(list, false, cServiceItemContainer, true);

            AvailableExtraService extraService = null;

            foreach (var item in cServiceItemContainer)
            {
                // A cache hit becomes an ExtraService built from the cached product, and a miss is
                // set aside for the hardware lookup.
                if (this.session.OnlineExtraServices.TryGetValue(item.ServiceMatnr, out extraService))
                {
                    containerServices.Services.Add(new ExtraService(extraService.Product));
                }
                else
                {
                    stringList.Add(item.ServiceMatnr);
                }
            }

            if (stringList.Count > 0)
            {
                // One call covers all of the missing materials, and its result is keyed by
                // material number.
                Dictionary<string, Product> products = this.sessionService.GetHardware(stringList);

                foreach (string item in stringList)
                {
                    if (products.ContainsKey(item))
                    {
                        containerServices.Services.Add(new Hardware(products[item]));
                    }
                }
            }

            var containerListPosition = new ContainerListPosition(container);
            containerServices.Container.Add(containerListPosition);
            containerServices.AddedContainer.Add(containerListPosition);
        }
    }
}
