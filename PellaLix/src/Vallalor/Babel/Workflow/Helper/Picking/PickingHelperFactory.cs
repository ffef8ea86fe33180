/*
 * Chooses the picking helper for a deliverable by its runtime type. Each call resolves the
 * logging, session, resource, dialog and session services from DIRegistration.Container and passes
 * them to the chosen helper's constructor.
 */
using System;
using Autofac;
using PellaLix.Session.Service;
using PellaLix.Session.Util;
using Vallalor.Babel.BO;
using IContainer = Vallalor.Babel.BO.IContainer;
using Vallalor.Babel.Interface;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;

namespace Vallalor.Babel.Workflow.Helper.Picking
{
	public class PickingHelperFactory
	{
		public static IPickingHelper GetInstance(IDeliverable deliverable, IContainer container)
		{
			var logging = DIRegistration.Container.Resolve<ILoggingService>();
			var session = DIRegistration.Container.Resolve<ISessionManager>().GetSession();
			var manager = DIRegistration.Container.Resolve<IBabelResourceManager>();
			var dialog = DIRegistration.Container.Resolve<IDialogService>();
			var service = DIRegistration.Container.Resolve<IBabelSessionService>();
			
			// Types are tested in this order and the first match wins, so a deliverable that
			// passes two checks gets the earlier helper. The shipment and delivery helpers take
			// the dialog, resource manager and session service in a different argument order from
			// the others.
			if (deliverable is Shipment)
			{
				return new ShipmentPickingHelper(deliverable, container, logging, session, dialog, manager, service);
			}

			if (deliverable is Delivery)
			{
				return new DeliveryPickingHelper(deliverable, container, logging, session, dialog, manager, service);
			}

			if (deliverable is PurchaseOrder)
			{
				return new POPickingHelper(deliverable, container, logging, session, service, dialog, manager);
			}
			
			if (deliverable is Inventory)
			{
				return new InventoryPickingHelper(deliverable, container, logging, session, service, dialog, manager);
			}
			
			if (deliverable is IGoodsMovement)
			{
				return new GoodsMovementPickingHelper(deliverable, container, logging, session, service, dialog, manager);
			}

			if (deliverable is UnloadCollection)
			{
				return new UnloadPickingHelper(deliverable, container, logging, session, service, dialog, manager);
			}

			// An unmatched type ends in a plain Exception, and so does a null deliverable, because
			// "is" is false for null.
			throw new Exception("The method or operation is not implemented.");
		}

		public static IUntrackedHelper GetInstance(IDeliverable deliverable, IUntracked untracked, string status)
		{
			var logging = DIRegistration.Container.Resolve<ILoggingService>();
			var session = DIRegistration.Container.Resolve<ISessionManager>().GetSession();
			var manager = DIRegistration.Container.Resolve<IBabelResourceManager>();
			var dialog = DIRegistration.Container.Resolve<IDialogService>();
			var service = DIRegistration.Container.Resolve<IBabelSessionService>();

			// Only deliveries and unload collections get specialised untracked helpers. Any other
			// deliverable, null included, falls back to UntrackedPickingHelper, so this overload
			// does not throw for an unknown type.
			if (deliverable is Delivery)
			{
				return new DeliverUntrackedPickingHelper(deliverable, untracked, status, session, service, manager, dialog);
			}

			if (deliverable is UnloadCollection)
			{
				return new UnloadUntrackedPickingHelper(deliverable, untracked, status, session, service, manager, dialog);
			}	

			return new UntrackedPickingHelper(deliverable, untracked, status, session, service, manager, dialog);
		}
	}
}
