/*
 * Holds a delivery and passes it to FinishDeliveryGmOperation.Operate when executed. Unlike
 * FinishDelivery, it carries no date or online flag.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class FinishDeliveryGm : ICommand
    {
        private FinishDeliveryGmOperation operation;
        private Delivery delivery;
        
        public FinishDeliveryGm(FinishDeliveryGmOperation operation, Delivery delivery)
        {
            this.delivery = delivery;
            this.operation = operation;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            operation.Operate(delivery);
        }
    }
}
