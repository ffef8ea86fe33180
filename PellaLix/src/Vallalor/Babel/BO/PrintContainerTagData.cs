/*
 * Collects the outcome of printing container tags: a message, the barcodes gathered, and an
 * exception if one was recorded.
 */
using System;
using System.Collections.Generic;


namespace Vallalor.Babel.BO
{
    public class PrintContainerTagData
    {
        public PrintContainerTagData()
        {
            this.barcodes = new List<String>();
        }

        private String message;

        public virtual String Message
        {
            get { return message; }
            set { message = value; }
        }
        
        private List<String> barcodes;

        public List<String> Barcodes
        {
            get { return barcodes; }
            // Replacing the list also changes where AddBarcode writes. Setting it to null makes
            // AddBarcode throw.
            set { barcodes = value; }
        }

        private Exception exception;

        public virtual Exception Exception
        {
            get { return exception; }
            set { exception = value; }
        }


        /// <summary>
        /// The parameter name aside, the argument is appended to Barcodes as one barcode entry.
        /// </summary>
        internal void AddBarcode(String message)
        {
            this.barcodes.Add(message);
        }
    }
}
