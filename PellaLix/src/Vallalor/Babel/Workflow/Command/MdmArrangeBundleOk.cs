/*
 * Binds a cylinder and a bundle and passes them to MdmArrangeBundleOkOperation.Operate when
 * Execute runs.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class MdmArrangeBundleOk : ICommand
    {
        private MdmArrangeBundleOkOperation operation;
        private Bundle bundle;
        private Cylinder cylinder;

        /// <summary>
        /// Takes the cylinder before the bundle, the same order Execute uses, although the fields
        /// are declared the other way round.
        /// </summary>
        public MdmArrangeBundleOk(MdmArrangeBundleOkOperation operation, Cylinder cylinder, Bundle bundle)
        {
            this.operation = operation;
            this.bundle = bundle;
            this.cylinder = cylinder;
        }

        /// <summary>
        /// Executes the Operate method
        /// </summary>
        public void Execute()
        {
            this.operation.Operate(cylinder, bundle);
        }
    }
}
