/*
 * Binds a delivery and a language string and passes them to PrintDeliveryOperation.Operate when
 * Execute runs.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class PrintDelivery : ICommand
    {
        private PrintDeliveryOperation operation;
        private Delivery delivery;
        private string lang;

        public PrintDelivery(PrintDeliveryOperation operation, Delivery delivery, string lang)
        {
            this.operation = operation;
            this.delivery = delivery;
            this.lang = lang;
        }
        public PrintDeliveryOperation Operation { get => operation; }
        public Delivery Delivery { get => delivery; }
        /// <summary>
        /// This property is virtual, and Execute reads the language through it rather than the
        /// field, so a subclass can change the language sent without touching Execute.
        /// </summary>
        public virtual string Lang { get => lang;}

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute() => this.Operation.Operate(this.Delivery, this.Lang);
    }
}
