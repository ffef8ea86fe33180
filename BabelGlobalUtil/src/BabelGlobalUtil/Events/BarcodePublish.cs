using Prism.Events;
using System;

namespace BabelGlobalUtil.Events
{
    public class BarcodeEventData
    {
        /// <summary>
        /// Default ctor for Prism.
        /// </summary>
        public BarcodeEventData()
        {
        }
        public BarcodeEventData(string barcode)
        {
            // Each explicit scan gets a new id so repeated scans of the same code can be told
            // apart.
            this.Barcode = barcode;
            this.ScanId = Guid.NewGuid();
        }

        /// <summary>
        /// The scanned barcode string.
        /// </summary>
        public string Barcode { get; set; } = string.Empty;

        /// <summary>
        /// Unique ID of this particular scan event.
        /// </summary>
        public Guid ScanId { get; set; } = Guid.NewGuid();
    }
    public class BarcodeScannedEvent : CachedEvent<BarcodeEventData>
    {
    }
}
