/*
 * Binds a delivery, a date string and an online flag, and forwards them to
 * FinishDeliveryOperation.Operate when Execute runs.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class FinishDelivery : ICommand
    {
        private FinishDeliveryOperation operation;
        private Delivery delivery;
        /// <summary>
        /// Kept as a string and passed as is; no parsing or format check happens here.
        /// </summary>
        private string date;
        private bool online;

        public FinishDelivery(FinishDeliveryOperation operation, Delivery delivery, string date, bool online)
        {
            this.operation = operation;
            this.delivery = delivery;
            this.date = date;
            this.online = online;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            operation.Operate(delivery, date, online);
        }
    }
}
