/*
 * Plain holder pairing a full material number with an empty one for a company code. ProductMapper
 * stores these by Oid and builds its full-to-empty and empty-to-full tables from them.
 */
namespace Vallalor.Babel.BO.Util
{
    public class ProductMapping
    {
        private string fullNumber;
        private string emptyNumber;
        private string buKrs;

        public ProductMapping()
        {
        }
        public ProductMapping(string buKrs, string fullNumber, string emptyNumber)
        {
            this.buKrs = buKrs;
            this.fullNumber = fullNumber;
            this.emptyNumber = emptyNumber;
        }

        #region Properties
        
        /// <summary>
        /// Derived from BuKrs + "#" + FullNumber, so a second mapping for the same company and full
        /// number replaces the first in ProductMapper. The setter discards values.
        /// </summary>
        public string Oid
        {
            get
            {
                return this.BuKrs + "#" + this.FullNumber;
            }
            set { }
        }

        public string BuKrs
        {
            get { return buKrs; }
            set { buKrs = value; }
        }

        public string FullNumber
        {
            get { return fullNumber; }
            set { fullNumber = value; }
        }

        public string EmptyNumber
        {
            get { return emptyNumber; }
            set { emptyNumber = value; }
        }

        /// <summary>
        /// Always "1"; assignments are ignored.
        /// </summary>
        public string Id
        {
            get
            {
                return "1";
            }
            set { }
        }
        
        #endregion
    }
}
