/*
 * Holds four inventory selection values as strings: fiscal year, storage location number, stock
 * type and container state.
 */
namespace Vallalor.Babel.BO
{
    public class TempInventoryInfo
    {
	    /// <summary>
	    /// All four start as string.Empty, so an untouched instance returns empty strings rather
	    /// than null; the setters accept any value, null included, without checks.
	    /// </summary>
	    private string fiscalYear = string.Empty;
        private string storeLocNumber = string.Empty;
        private string stockType = string.Empty;
        private string containerState = string.Empty;

        public TempInventoryInfo()
        {
        }

        public string FiscalYear
        {
            get { return this.fiscalYear; }
            set { this.fiscalYear = value; }
        }

        public string StoreLocNumber
        {
            get { return this.storeLocNumber; }
            set { this.storeLocNumber = value; }
        }

        public string StockType
        {
            get { return this.stockType; }
            set { this.stockType = value; }
        }

        public string ContainerState
        {
            get { return this.containerState; }
            set { this.containerState = value; }
        }
    }
}
