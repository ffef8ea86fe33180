/*
 * Internal contract for the default scanning mode. It exposes the mode's scanning behavior (single
 * or continuous) and its preview behavior, both read-only.
 */
using System;
using Evsanix.DataCapture.Common.Internals;

namespace Evsanix.DataCapture.Barcode.Spark.UI.Internals
{
    internal interface ISparkScanScanningModeDefault : IOwnedBy<SparkScanScanningModeDefault>, IDisposable
    {
        SparkScanScanningBehavior ScanningBehavior { get; }

        SparkScanPreviewBehavior PreviewBehavior { get; }
    }
}
