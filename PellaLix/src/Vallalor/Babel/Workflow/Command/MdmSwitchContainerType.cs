/*
 * Binds a container and a noDeaggregation flag and passes them to
 * MdmSwitchContainerTypeOperation.Operate when Execute runs.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class MdmSwitchContainerType : ICommand
    {
        private MdmSwitchContainerTypeOperation operation;
        private IContainer container;
        /// <summary>
        /// Forwarded as given. The only constructor requires the flag, so each caller must choose
        /// its value explicitly.
        /// </summary>
        private bool noDeaggregation;

        public MdmSwitchContainerType(MdmSwitchContainerTypeOperation operation, IContainer container, bool noDeaggregation)
        {
            this.operation = operation;
            this.container = container;
            this.noDeaggregation = noDeaggregation;
        }

        /// <summary>
        /// Executes the Operate method
        /// </summary>
        public void Execute()
        {
            this.operation.Operate(container, noDeaggregation);
        }
    }
}
