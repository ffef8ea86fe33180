/*
 * Exception carrying the ProcessOrder list it was given, exposed as ProcessOrders; it stores the
 * same list instance, so later changes to that list show through.
 */
using System;
using System.Collections.Generic;
using BO = Vallalor.Babel.BO;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class MultipleProcessOrdersException : Exception
    {
        private List<BO.ProcessOrder> orders;

        public MultipleProcessOrdersException(List<BO.ProcessOrder> orders)
        {
            this.orders = orders;
        }

        public List<BO.ProcessOrder> ProcessOrders
        {
            get { return orders; }
        }
    }
}
