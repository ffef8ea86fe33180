/*
 * Internal contract for the settings behind the public SparkScanSettings type. It covers
 * per-symbology settings, enabled symbologies, the duplicate-code filter, battery saving and scan
 * intention. Through IDisposable, every implementation must also be disposable.
 */
using System;
using System.Collections.Generic;
using Evsanix.DataCapture.Barcode.Capture;
using Evsanix.DataCapture.Barcode.Data;
using Evsanix.DataCapture.Common.Internals;
using Evsanix.DataCapture.Core.Source;

namespace Evsanix.DataCapture.Barcode.Spark.Capture.Internals
{
    internal interface ISparkScanSettings : IOwnedBy<SparkScanSettings>, IDisposable
    {
        SymbologySettings GetSymbologySettings(Symbology symbology);

        /// <summary>
        /// Properties are also reachable by string name: an untyped set and get, a generic typed
        /// get, and a Try-style read that reports success through its bool result.
        /// </summary>
        void SetProperty(string name, object value);

        object GetProperty(string name);

        T GetProperty<T>(string name);

        bool TryGetProperty<T>(string name, out T result);

        /// <summary>
        /// A TimeSpan, so the filter is expressed as a time interval and not as a count of scans.
        /// </summary>
        TimeSpan CodeDuplicateFilter { get; set; }

        ICollection<Symbology> EnabledSymbologies { get; }

        /// <summary>
        /// Switches one symbology on or off, whereas EnableSymbologies takes a whole collection
        /// with no flag.
        /// </summary>
        void EnableSymbology(Symbology symbology, bool enabled);

        void EnableSymbologies(ICollection<Symbology> symbologies);

        BatterySavingMode BatterySaving { get; set; }

        ScanIntention ScanIntention { get; set; }
    }
}
