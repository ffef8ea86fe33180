/*
 * Exception that keeps the barcode and order number given at construction and exposes them
 * read-only. No message is passed to the base, so Message is the default Exception text.
 */
using System;

namespace Vallalor.Babel.Exceptions
{
    public class ContainerAlreadyBookedException : Exception
    {
        private string barcode = string.Empty;
        private string orderNumber = string.Empty;

        public ContainerAlreadyBookedException(string barcode, string orderNumber)
        {
            this.barcode = barcode;
            this.orderNumber = orderNumber;
        }

        public string Barcode
        {
            get { return this.barcode; }
        }

        public string OrderNumber
        {
            get { return this.orderNumber; }
        }
    }
}
