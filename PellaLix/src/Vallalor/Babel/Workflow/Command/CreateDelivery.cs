/*
 * Holds the inputs for one of three ways of creating a delivery and picks among them in Execute.
 * Each constructor fills only its own fields: the billing one sets the sales and transport values,
 * the recycling one a Costcenter and PO number, and the toll-filling one a ProductionOrder and PO
 * number. Execute selects the CreateDeliveryOperation.Operate overload by checking which object
 * field is non-null.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class CreateDelivery : ICommand
    {
        private CreateDeliveryOperation operation;
        private string customerNo;
        private string plant;
        private string salesOrganisation;
        private string distributionChannel;
        private string division;
        private string salesGroup;
        private string deliveryType;
        private string customerPoNumber;
        private string customerPoDate;
        private string vehicleId;
        private string driverId;
        private string driverName;
        private bool isSoldToCustomer;
        private bool isFreeOfCharge;
        /// <summary>
        /// Set only by the recycling constructor; Execute tests it first.
        /// </summary>
        private Costcenter costcenter;
        /// <summary>
        /// Set only by the toll-filling constructor; Execute tests it second.
        /// </summary>
        private ProductionOrder productionOrder;

        /// <summary>
        /// is used for the billing 
        /// </summary>
        public CreateDelivery(
            CreateDeliveryOperation operation,
            bool isSoldToCustomer,
            string customerNo,
            string plant,
            string salesOrganisation,
            string distributionChannel,
            string division,
            string deliveryType,
            string salesGroup,
            string customerPoNumber,
            string customerPoDate,
            bool isFreeOfCharge,
            string vehicleId,
            string driverId,
            string driverName)
        {
            // This constructor leaves costcenter and productionOrder null, and that is what sends
            // Execute to the billing overload.
            this.operation = operation;
            this.customerNo = customerNo;
            this.plant = plant;
            this.salesOrganisation = salesOrganisation;
            this.distributionChannel = distributionChannel;
            this.division = division;
            this.salesGroup = salesGroup;
            this.deliveryType = deliveryType;
            this.isSoldToCustomer = isSoldToCustomer;
            this.customerPoNumber = customerPoNumber;
            this.customerPoDate = customerPoDate;
            this.isFreeOfCharge = isFreeOfCharge;
            this.vehicleId = vehicleId;
            this.driverId = driverId;
            this.driverName = driverName;
        }

        /// <summary>
        /// is used for the recycling
        /// </summary>
        public CreateDelivery(CreateDeliveryOperation operation, Costcenter costcenter, string customerPoNumber)
        {
            // If costcenter is passed as null, Execute skips this path and calls the billing
            // overload with unset fields, meaning null strings and false flags.
            this.operation = operation;
            this.costcenter = costcenter;
            this.customerPoNumber = customerPoNumber;
        }

        /// <summary>
        /// is used for toll filling
        /// </summary>
        public CreateDelivery(CreateDeliveryOperation operation, ProductionOrder productionOrder, string customerPoNumber)
        {
            this.operation = operation;
            this.productionOrder = productionOrder;
            this.customerPoNumber = customerPoNumber;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            // The order of the checks decides the case. With costcenter set, the recycling
            // overload runs and returns, so productionOrder is never examined; for example, new
            // CreateDelivery(op, cc, "P") gives Operate(cc, "P").
            if (costcenter != null) { this.operation.Operate(this.costcenter, this.customerPoNumber); return; }
            if (productionOrder != null) { this.operation.Operate(this.productionOrder, this.customerPoNumber); return; }

            // Reached only when both object fields are null. The arguments follow the billing
            // constructor's parameter order, with deliveryType before salesGroup.
            this.operation.Operate(isSoldToCustomer, customerNo, plant, salesOrganisation, distributionChannel, division, deliveryType, salesGroup, customerPoNumber, customerPoDate, isFreeOfCharge, vehicleId, driverId, driverName);
        }
    }
}
