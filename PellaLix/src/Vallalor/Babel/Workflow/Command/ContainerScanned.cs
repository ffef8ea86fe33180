/*
 * Captures the arguments of a container scan and forwards all six to
 * ContainerScannedOperation.Operate when Execute runs. The three constructor overloads differ only
 * in how many of the two trailing flags the caller sets. Any flag that is not passed is fixed to
 * false, so the shorter overloads behave like the full one called with false.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class ContainerScanned : ICommand
    {
        private ContainerScannedOperation operation;
        private string barcode;
        private ContainerType type;
        private string activeFlag;
        private bool scanForContainerOnly;

        /// <summary>
        /// Every constructor assigns these two flags, so their values never depend on field
        /// defaults.
        /// </summary>
        private bool allowTrackedUntracked;
        private bool getLastMovement;

        /// <summary>
        /// ContainerScanned with standard params (false for allowTrackedUntracked and getLastMovement)
        /// </summary>
        public ContainerScanned(ContainerScannedOperation operation, string barcode, ContainerType type, string activeFlag, bool scanForContainerOnly)
        {
            this.operation = operation;
            this.barcode = barcode;
            this.type = type;
            this.activeFlag = activeFlag;
            this.scanForContainerOnly = scanForContainerOnly;

            // This matches calling the full constructor with false, false; for example,
            // scanForContainerOnly true leads to Operate(..., true, false, false).
            allowTrackedUntracked = false;
            getLastMovement = false;
        }

        /// <summary>
        /// ContainerScanned with allowTrackedUntracked (false for getLAstMovement)
        /// </summary>
        public ContainerScanned(ContainerScannedOperation operation, string barcode, ContainerType type, string activeFlag, bool scanForContainerOnly, bool allowTrackedUntracked)
        {
            this.operation = operation;
            this.barcode = barcode;
            this.type = type;
            this.activeFlag = activeFlag;
            this.scanForContainerOnly = scanForContainerOnly;

            this.allowTrackedUntracked = allowTrackedUntracked;
            // Only allowTrackedUntracked comes from the caller here; getLastMovement stays false.
            getLastMovement = false;
        }

        /// <summary>
        /// Complete parameters
        /// </summary>
        public ContainerScanned(ContainerScannedOperation operation, string barcode, ContainerType type, string activeFlag, bool scanForContainerOnly, bool allowTrackedUntracked, bool getLastMovement)
        {
            this.operation = operation;
            this.barcode = barcode;
            this.type = type;
            this.activeFlag = activeFlag;
            this.scanForContainerOnly = scanForContainerOnly;

            this.allowTrackedUntracked = allowTrackedUntracked;
            this.getLastMovement = getLastMovement;
        }


        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            // The arguments keep the constructor's order. The three bools map by position, so
            // swapping two of them here would compile and silently mix the flags up.
            this.operation.Operate(barcode, type, activeFlag, scanForContainerOnly, allowTrackedUntracked, getLastMovement);
        }
    }
}
