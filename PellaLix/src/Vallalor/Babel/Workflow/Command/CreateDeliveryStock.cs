/*
 * Captures the plants, purchasing data, two flags and vehicle and driver details for a stock
 * delivery, and passes all nine to CreateDeliveryStockOperation.Operate when Execute runs.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class CreateDeliveryStock : ICommand
    {
        private CreateDeliveryStockOperation operation;
        private string supplyingPlant;
        private string receivingPlant;
        private string purchOrg;
        private string purchGroup;
        private string vehicleId;
        private string driverId;
        private string driverName;
        /// <summary>
        /// isEmpties and confirmStatusChange are only carried through; nothing in this class
        /// branches on them.
        /// </summary>
        private bool isEmpties;
        private bool confirmStatusChange;

        public CreateDeliveryStock(
            CreateDeliveryStockOperation operation,
            string supplyingPlant,
            string receivingPlant,
            string purchOrg,
            string purchGroup,
            bool isEmpties,
            bool confirmStatusChange,
            string vehicleId,
            string driverId,
            string driverName)
        {
            // The fields are assigned in a different order than the parameters. This has no effect
            // because each one is assigned by name; only the order in Execute matters.
            this.operation = operation;
            this.supplyingPlant = supplyingPlant;
            this.receivingPlant = receivingPlant;
            this.purchOrg = purchOrg;
            this.purchGroup = purchGroup;
            this.vehicleId = vehicleId;
            this.driverId = driverId;
            this.driverName = driverName;
            this.isEmpties = isEmpties;
            this.confirmStatusChange = confirmStatusChange;
        }


        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            // The arguments follow the constructor's parameter order, with the flags before
            // vehicle and driver. Seven of them are strings, so a swap here would compile and pass
            // wrong values.
            this.operation.Operate(
                this.supplyingPlant,
                this.receivingPlant,
                this.purchOrg,
                this.purchGroup,
                this.isEmpties,
                this.confirmStatusChange,
                this.vehicleId,
                this.driverId,
                this.driverName);
        }
    }
}
