using System.Threading.Tasks;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using PellaLix.Session.Service;
using PellaLix.Session;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace Vallalor.Babel.Workflow.Helper.Delivering
{
    /// <summary>
    /// Helper Class, um einen Container oder eine Umlaufleihgut bei Lieferscheinen zu behandeln.
    /// </summary>
    class DeliveringStockHelper : ADeliveringDeliverHelper
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="delivery">Lieferschein</param>
        /// <param name="container">Container / Umlaufleihgut</param>
        /// <param name="dialog">Dialog fuer Nachfragen</param>
        public DeliveringStockHelper(Delivery delivery, IContainer container, IDialogService dialog, ILoggingService logging, 
            ISession session, IBabelResourceManager manager, IBabelSessionService sessionService)
            : base(delivery, container, DeliveryItemType.Stock, dialog, logging, session, sessionService, manager)
        {
        }

        /// <summary>
        /// Zur Umsetzung im Workflow im Bezug zur Transaktion wird geprueft, ob fuer den Lieferschein 
        /// noch nicht behandelte Positionen existieren, die in der jeweiligen Transaktion gemacht
        /// werden können.
        /// </summary>
        /// <returns>true wenn Transaktion möglich</returns>
        public override Task<bool> IsForTransaction()
        {
            // Online, the server checks the container state for stock notes. Offline every
            // container is accepted.
            if (session.BabelIsOnline)
                return CheckContainerState(DeliveryItemType.Stock);

            return Task.FromResult(true);
        }

        /// <summary>
        /// Fuegt den Container als Zusatzbeladung in den Lieferschein ein. Falls die Zusatzbeladung
        /// bereits in der Beladungspositionen zu fnden ist, dann wird die Default-Prozedur durchgefuehrt.
        /// </summary>
        public override async Task AddContainerAsExtraload()
        {
            // Stock notes have no confirmation dialog and no new-note shortcut. A permitted extra
            // load is always checked for storage location and availability, and then added.
            if (AllowsContainerAsExtraLoad())
            {
                // The storage location is checked before availability, so a wrong location fails
                // before the stock query.
                CheckExtraLoadStorageLocation();

                sessionService.CheckAvailability(containerItemMapping);
                await base.AddContainerAsExtraload();
            }
            else
            {
                // A rejected extra load is shown and then aborted, so nothing is added.
                await ShowNotNeededInformation(containerItemMapping.ExtraLoad);

                throw new ActionAbortedException();
            }
        }
    }
}
