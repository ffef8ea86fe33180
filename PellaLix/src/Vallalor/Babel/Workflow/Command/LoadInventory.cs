/*
 * Captures five strings for loading an inventory and forwards them to
 * LoadInventoryOperation.Operate when Execute runs.
 */
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class LoadInventory : ICommand
    {
        private LoadInventoryOperation operation;
        /// <summary>
        /// The empty-string defaults never survive construction, since the only constructor assigns
        /// every field; null arguments stay null.
        /// </summary>
        private string inventory = string.Empty;
        private string storageLocation = string.Empty;
        private string stockType = string.Empty;
        private string status = string.Empty;
        private string fiscalYear = string.Empty;

        public LoadInventory(LoadInventoryOperation operation, string inventory, string storageLocation, string stockType, string status, string fiscalYear)
        {
            this.operation = operation;
            this.inventory = inventory;
            this.storageLocation = storageLocation;
            this.stockType = stockType;
            this.status = status;
            this.fiscalYear = fiscalYear;
        }


        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            // All five are strings passed by position in constructor order, so a swap here would
            // compile and send, for example, the fiscal year as the status.
            this.operation.Operate(this.inventory, this.storageLocation, this.stockType, this.status, this.fiscalYear);
        }
    }
}
