using System.Collections.Generic;
using BabelGlobalInterface.Interface;
using PellaLix.Session;
using PellaLix.Session.Service;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace Vallalor.Babel.Workflow.Operation
{
    /// <summary>
    /// Adds the containers that SAP saved for the order to the delivery. The saved movement type
    /// decides the item type: deliver, return or claim. Other movement types are not added.
    /// </summary>
    public class AddBarcodesSavedForOrderOperation
    {
        private readonly IBabelResourceManager manager;
        private readonly IDialogService dialog;
        private readonly ISession session;
        private readonly IBabelSessionService sessionService;

        public AddBarcodesSavedForOrderOperation(IBabelResourceManager manager, IDialogService dialog, ISession session, IBabelSessionService sessionService)
        {
            this.manager = manager;
            this.dialog = dialog;
            this.session = session;
            this.sessionService = sessionService;
        }

        public void Operate(Delivery delivery)
        {
            foreach (KeyValuePair<IContainer, string> saved in delivery.BarcodesSavedForOrder)
            {
                DeliveryItemType deliveryItemType;
                switch (saved.Value)
                {
                    case ContainerMovement.MvtTypeDeliver:
                        deliveryItemType = delivery.GetOutboundDeliveryItemType();
                        break;
                    case ContainerMovement.MvtTypeReturn:
                        deliveryItemType = DeliveryItemType.AnyReturn;
                        break;
                    case ContainerMovement.MvtTypeClaim:
                        deliveryItemType = DeliveryItemType.Claim;
                        break;
                    default:
                        continue;
                }

                // Each container runs the same checks as a scanned one. A container that is
                // refused is skipped and the others are still added.
                try
                {
                    new DeliverContainerOperation(manager, session, dialog).Operate(delivery, saved.Key, deliveryItemType, null);
                }
                catch (ActionAbortedException) { }
            }

            // The saved barcodes are handled once; a reload of the delivery brings them back.
            delivery.ClearBarcodesSavedForOrder();
        }
    }
}
