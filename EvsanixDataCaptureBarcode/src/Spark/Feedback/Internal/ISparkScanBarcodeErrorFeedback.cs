/*
 * Internal contract for the error feedback given on a scanned barcode. It exposes the message, the
 * delay before capturing resumes, the visual color and brush, and the core Feedback. Every member
 * is get-only through this interface.
 */
using System;
using Android.Graphics;
using Evsanix.DataCapture.Common.Internals;
using Evsanix.DataCapture.Core.UI.Style;

namespace Evsanix.DataCapture.Barcode.Spark.Feedback.Internal
{
    internal interface ISparkScanBarcodeErrorFeedback : IOwnedBy<SparkScanBarcodeErrorFeedback>, IDisposable
    {
        string Message { get; }

        TimeSpan ResumeCapturingDelay { get; }

        Color VisualFeedbackColor { get; }

        Brush Brush { get; }

        global::Evsanix.DataCapture.Core.Common.Feedback.Feedback Feedback { get; }
    }
}
