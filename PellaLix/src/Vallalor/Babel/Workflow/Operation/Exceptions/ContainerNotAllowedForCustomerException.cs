/*
 * Collects the containers a delivery refuses for a customer into one exception, tracking the
 * earliest production date seen and the customer number that came with it.
 * AHelper.AllowsContainerDelivery merges later exceptions into the first through AddContainer,
 * then shows Message. Message fills the localized text with that date and the customer number,
 * then appends a barcode list.
 */
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using System;
using System.Collections.Generic;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    class ContainerNotAllowedForCustomerException : Exception
    {
        private DateTime productionDate;
        private String customerNumber;
        private List<BO.IContainer> containers = new List<BO.IContainer>();
        IBabelResourceManager manager;


        public ContainerNotAllowedForCustomerException(BO.IContainer container, DateTime productionDate, string customerNumber, IBabelResourceManager manager)
        {
            this.manager = manager;
            this.productionDate = productionDate;
            this.customerNumber = customerNumber;
            containers.Add(container);
        }

        public DateTime ProductionDate
        {
            get { return productionDate; }
        }
        public String CustomerNumber
        {
            get { return customerNumber; }
        }

        /// <summary>
        /// A container already in the list, found by Contains, is ignored. Otherwise it is added,
        /// and an earlier date replaces the stored date and customer number; an equal or later date
        /// keeps the current pair.
        /// </summary>
        public void AddContainer(BO.IContainer container, DateTime productionDate, String customerNumber)
        {
            if (!containers.Contains(container))
            {
                containers.Add(container);
                if (productionDate < this.productionDate)
                {
                    this.productionDate = productionDate;
                    this.customerNumber = customerNumber;
                }
            }
        }

        public override String Message
        {
            get
            {
                if (containers.Count > 0)
                {
                    // Leading zeros are cut from the customer number, and the barcode list is
                    // placed after a blank line.
                    return String.Format(manager.GetString("ERROR_CONTAINERS_TOO_NEW"), productionDate.ToShortDateString(), StringUtil.CutLeadingZeros(customerNumber)) + "\n\n" + StringUtil.CreateBarcodeList(containers, true);
                }
                
                return base.Message;
            }
        }
    }
}
