/*
 * Exposes the batch data of a barcoded item: batch number, dates, company code, full and empty
 * products and fill counter. It also has read-only kind flags and SetEmpty.
 */
using Vallalor.Babel.Persistence;
using System;

namespace Vallalor.Babel.BO
{
    public interface IBatchable
    {
        public string Barcode { get; }
        public string BatchNumber { get; set; }
        public string BestBeforeDate { get; set; }
        public string NextImpDate { get; set; }
        public DateTime MinShelfLifeUnderRunDate { get; }
        public string CompanyCode { get; set; }
        public Product FullProduct { get; set; }
        public Product EmptyProduct { get; set; }
        public int FillCounter { get; set; }
        public bool IsBundle { get; }
        public bool IsCylinder { get; }
        public bool IsIceBin { get; }
        /// <summary>
        /// StorageLoc is write-only here, so callers can assign it but cannot read it back through
        /// this interface.
        /// </summary>
        public string StorageLoc
        {
            set;
        }
        public string ContainerId { get; }
        public string ClaimLabel { get; set; }

        public void SetEmpty();
    }
}
