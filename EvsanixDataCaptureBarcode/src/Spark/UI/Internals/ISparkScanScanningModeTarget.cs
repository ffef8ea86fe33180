/*
 * Internal contract for the target scanning mode. It has the same read-only scanning and preview
 * behavior pair as the default mode.
 */
using System;
using Evsanix.DataCapture.Common.Internals;

namespace Evsanix.DataCapture.Barcode.Spark.UI.Internals
{
    internal interface ISparkScanScanningModeTarget : IOwnedBy<SparkScanScanningModeTarget>, IDisposable
    {
        SparkScanScanningBehavior ScanningBehavior { get; }

        SparkScanPreviewBehavior PreviewBehavior { get; }
    }
}
