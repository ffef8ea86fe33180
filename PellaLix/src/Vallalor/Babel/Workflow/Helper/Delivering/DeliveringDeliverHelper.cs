using System.Threading.Tasks;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using PellaLix.Session;
using PellaLix.Session.Service;

namespace Vallalor.Babel.Workflow.Helper.Delivering
{
    /// <summary>
    /// Helper Class, um einen Container oder eine Umlaufleihgut bei Lieferscheinen zu behandeln.
    /// </summary>
    public class DeliveringDeliverHelper : ADeliveringDeliverHelper
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="delivery">Lieferschein</param>
        /// <param name="container">Container / Umlaufleihgut</param>
        /// <param name="dialog">Dialog fuer Nachfragen</param>
        public DeliveringDeliverHelper(Delivery delivery, IContainer container, IDialogService dialog, ILoggingService logging,
            ISession session, IBabelResourceManager manager, IBabelSessionService sessionService)
            : base(delivery, container, DeliveryItemType.AnyDeliver, dialog, logging, session, sessionService, manager)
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
            // Online, the server checks the container state against any delivery item type.
            if (session.BabelIsOnline)
                return CheckContainerState(DeliveryItemType.AnyDeliver);

            // Offline, a container is fit for a delivery note only if it already carries a picking
            // number.
            return Task.FromResult(!container.PickingNumber.Equals(string.Empty));
        }

        /// <summary>
        /// Fuegt den Container als Zusatzbeladung in den Lieferschein ein. Falls die Zusatzbeladung
        /// bereits in der Beladungspositionen zu fnden ist, dann wird die Default-Prozedur durchgefuehrt.
        /// </summary>
        public override async Task AddContainerAsExtraload()
        {
            // A rejected extra load is shown to the user and then aborted, so nothing is added.
            if (!AllowsContainerAsExtraLoad())
            {
                await ShowNotNeededInformation(containerItemMapping.ExtraLoad);
                throw new Operation.Exceptions.ActionAbortedException();
            }
            else
            {
                // The storage location is checked before the new-note shortcut, so it applies to
                // new notes as well.
                CheckExtraLoadStorageLocation();

                // New notes skip the confirmation dialog and are only checked for availability
                // before adding.
                if (Deliverable is Delivery del && del.IsNew)
                {
                    sessionService.CheckAvailability(containerItemMapping);
                    await base.AddContainerAsExtraload();

                    return;
                }

                // On existing notes the user must confirm the extra load. Availability is checked
                // only after confirmation.
                if (await ShowNotNeededDialog(containerItemMapping.ExtraLoad))
                {
                    sessionService.CheckAvailability(containerItemMapping);
                    await base.AddContainerAsExtraload();
                }
                else
                    throw new Operation.Exceptions.ActionAbortedException();
            }
        }
    }
}
