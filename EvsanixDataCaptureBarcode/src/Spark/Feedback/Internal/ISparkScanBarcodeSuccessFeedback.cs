/*
 * Internal contract for success feedback on a scanned barcode. It matches the error-feedback
 * contract without the message and resume delay, keeping only the color, brush and core Feedback,
 * all read-only.
 */
using System;
using Android.Graphics;
using Evsanix.DataCapture.Common.Internals;
using Evsanix.DataCapture.Core.UI.Style;

namespace Evsanix.DataCapture.Barcode.Spark.Feedback.Internal
{
    internal interface ISparkScanBarcodeSuccessFeedback : IOwnedBy<SparkScanBarcodeSuccessFeedback>, IDisposable
    {
        Color VisualFeedbackColor { get; }

        Brush Brush { get; }

        global::Evsanix.DataCapture.Core.Common.Feedback.Feedback Feedback { get; }
    }
}
