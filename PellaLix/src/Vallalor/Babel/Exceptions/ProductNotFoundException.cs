/*
 * Exception recording the material number and barcode it was created with, readable through MatNr
 * and Barcode exactly as they were passed.
 */
namespace Vallalor.Babel.Exceptions
{
    public class ProductNotFoundException : System.Exception
    {
        public ProductNotFoundException(string matNr, string barcode)
        {
            this.matNr = matNr;
            this.barcode = barcode;
        }

        public string MatNr
        {
            get { return this.matNr; }
        }

        public string Barcode
        {
            get { return this.barcode; }
        }

        private string matNr;
        private string barcode;
    }
}
