/*
 * Binds a delivery, a container, a DeliveryItemType and an IContainerAction, and hands them to
 * DeliverContainerOperation.Operate when Execute runs, so the delivery step can run through
 * ICommand.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class DeliverContainer : ICommand
    {
        private DeliverContainerOperation operation;
        private Delivery delivery;
        private IContainer container;
        private DeliveryItemType deliveryItemType;
        /// <summary>
        /// The action object is passed on as given; this class never calls it itself.
        /// </summary>
        private IContainerAction action;

        public DeliverContainer(DeliverContainerOperation operation, Delivery delivery, IContainer container, DeliveryItemType deliveryItemType, IContainerAction action)
        {
            this.operation = operation;
            this.delivery = delivery;
            this.container = container;
            this.deliveryItemType = deliveryItemType;
            this.action = action;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            operation.Operate(delivery, container, deliveryItemType, action);
        }
    }
}
