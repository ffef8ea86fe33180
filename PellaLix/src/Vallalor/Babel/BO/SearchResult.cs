/*
 * Wraps one ZMCT_S_SEARCH_RESULT record and exposes its fields as read-only properties, each
 * reading straight from the stored record.
 */
using SapWas;

namespace Vallalor.Babel.BO
{
    public class SearchResult
    {
        /// <summary>
        /// Stored as given; no property writes to it.
        /// </summary>
        private ZMCT_S_SEARCH_RESULT searchData;

        /// <summary>
        /// Initializes a new instance of the SearchResult class.
        /// </summary>
        /// <param name="searchData">The search data.</param>
        public SearchResult(ZMCT_S_SEARCH_RESULT searchData)
        {
            this.searchData = searchData;
        }

        /// <summary>
        /// Assigns no record, so the properties only return search data when the other constructor
        /// was used.
        /// </summary>
        public SearchResult()
        {
        }


        public string Barcode
        {
            get { return searchData.BARCODE; }
        }                   

        public string ContainerId
        {
            get { return searchData.CONTAINERID; }
        }            
         
        public string ContainerNumb
        {
            get { return searchData.CONTAINERNUMB; }
        }               
         
        public string CustomerNumber
        {
            get { return searchData.CUSTOMERNUMBER; }
        }           
         
        public string Gewei
        {
            get { return searchData.GEWEI; }
        }                    
         
        public string ManufacturerId
        {
            get { return searchData.MANUFACTURERID; }
        }             
         
        public string ManufCylNumber
        {
            get { return searchData.MANUFCYLNUMBER; }
        }           
         
        public string MatNr
        {
            get { return searchData.MATNR; }
        }                     
         
        /// <summary>
        /// Returned as stored; no conversion or rounding is applied here, and the same holds for
        /// Weight.
        /// </summary>
        public decimal WaterCapa
        {
            get { return searchData.WATERCAPA; }
        }               
         
        public string WaterVolUnit
        {
            get { return searchData.WATERVOLUNIT; }
        }             
         
        public decimal Weight
        {
            get { return searchData.WEIGHT; }
        }                   
    }
}
