/*
 * Creates the helper that handles a scanned container or untracked material on a delivery. Each
 * call resolves the dialog, logging, resource manager and session services from the application's
 * Autofac container, takes the session from the session manager, and hands all of them to a new
 * helper. For containers the item type picks the helper class. Untracked material always gets
 * DeliveringUntrackedHelper, which keeps the item type itself.
 */
using Autofac;
using BabelGlobalUtil;
using Vallalor.Babel.BO;
using IContainer = Vallalor.Babel.BO.IContainer;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Workflow.Helper.Delivering;
using PellaLix.Session.Service;
using PellaLix.Session.Util;
using BabelGlobalInterface.Interface;
using PellaLix.Session;

namespace Vallalor.Babel.Workflow.Helper
{
    /// <summary>
    /// Holds no state; both GetInstance overloads are static and build a fresh helper on every
    /// call.
    /// </summary>
    public class DeliveringHelperFactory
    {
        /// <summary>
        /// Gibt Instanz fuer einen Container zurueck, die fuer den übergebenen Abholschein und 
        /// Lieferschein angepasst sind.
        /// </summary>
        /// <param name="delivery">Abhol- oder Lieferschein</param>
        /// <param name="container">Container</param>
        /// <returns>Instanz fuer eine DeliveringHelper</returns>
        public static IDeliveringHelper GetInstance(DeliveryItemType deliveryItemType, Delivery delivery, IContainer container)
        {
            // Services are resolved on every call rather than cached, so each helper gets whatever
            // the container and session manager supply at that moment.
            IDialogService dialog = DIRegistration.Container.Resolve<IDialogService>();
            ILoggingService logging = DIRegistration.Container.Resolve<ILoggingService>();
            PellaLix.Session.ISession session = DIRegistration.Container.Resolve<ISessionManager>().GetSession();
            Vallalor.Babel.Interface.IBabelResourceManager manager = DIRegistration.Container.Resolve<Vallalor.Babel.Interface.IBabelResourceManager>();
            IBabelSessionService sessionService = DIRegistration.Container.Resolve<IBabelSessionService>();

            // Component and DeliverReturnsPo map to the same class. That class's constructor
            // chooses its own item type from delivery.IsComponent instead of the one passed here.
            switch (deliveryItemType)
            {
                case DeliveryItemType.Claim:
                    return new DeliveringClaimHelper(delivery, container, logging, session, sessionService, dialog, manager);
                case DeliveryItemType.AnyDeliver:
                    return new DeliveringDeliverHelper(delivery, container, dialog, logging, session, manager, sessionService);
                case DeliveryItemType.AnyReturn:
                    return new DeliveringReturnHelper(delivery, container, logging, session, sessionService, dialog, manager);
                case DeliveryItemType.Component:
                    return new DeliveringComponentHelper(delivery, container, dialog, logging, session, sessionService, manager);
                case DeliveryItemType.DeliverReturnsPo:
                    return new DeliveringComponentHelper(delivery, container, dialog, logging, session, sessionService, manager);
                case DeliveryItemType.Stock:
                    return new DeliveringStockHelper(delivery, container, dialog, logging, session, manager, sessionService);
            }

            // Any other item type, for example Service, yields null, so callers must check the
            // result before using it.
            return null;
        }

        /// <summary>
        /// Gibt Instanz fuer ein Untrackedmaterial zurueck, die fuer den übergebenen Abholschein und 
        /// Lieferschein angepasst sind.
        /// </summary>
        /// <param name="delivery">Abhol- oder Lieferschein</param>
        /// <param name="untracked">Untracked</param>
        /// <returns>Instanz fuer eine DeliveringHelper</returns>
        public static IUntrackedHelper GetInstance(DeliveryItemType deliveryItemType, Delivery delivery, IUntracked untracked)
        {
            // Unlike the container overload, no logging service is resolved, since the untracked
            // helper's constructor takes none.
            IDialogService dialog = DIRegistration.Container.Resolve<IDialogService>();
            PellaLix.Session.ISession session = DIRegistration.Container.Resolve<ISessionManager>().GetSession();
            Vallalor.Babel.Interface.IBabelResourceManager manager = DIRegistration.Container.Resolve<Vallalor.Babel.Interface.IBabelResourceManager>();
            IBabelSessionService sessionService = DIRegistration.Container.Resolve<IBabelSessionService>();

            // Every item type, including returns and claims, goes to this one class, which uses
            // the type when matching items and choosing the stock status.
            return new DeliveringUntrackedHelper(deliveryItemType, delivery, untracked, session, manager, dialog, sessionService);
        }
    }
}
