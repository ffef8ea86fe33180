/*
 * Internal contract for the toast settings. It holds an on/off switch, optional background and
 * text colors, and the text of each toast message. The messages come in enabled/disabled pairs for
 * target mode, continuous mode and torch, plus paused, zoom in/out and camera-facing texts. Every
 * member is settable.
 */
using System;
using Android.Graphics;
using Evsanix.DataCapture.Common.Internals;

namespace Evsanix.DataCapture.Barcode.Spark.UI.Internals
{
    internal interface ISparkScanToastSettings : IOwnedBy<SparkScanToastSettings>, IDisposable
    {
        bool ToastEnabled { get; set; }

        /// <summary>
        /// Both colors are nullable, so null is a legal stored value distinct from any actual
        /// color.
        /// </summary>
        Color? ToastBackgroundColor { get; set; }

        Color? ToastTextColor { get; set; }

        string TargetModeEnabledMessage { get; set; }

        string TargetModeDisabledMessage { get; set; }

        string ContinuousModeEnabledMessage { get; set; }

        string ContinuousModeDisabledMessage { get; set; }

        string ScanPausedMessage { get; set; }

        string ZoomedInMessage { get; set; }

        string ZoomedOutMessage { get; set; }

        string TorchEnabledMessage { get; set; }

        string TorchDisabledMessage { get; set; }

        string UserFacingCameraEnabledMessage { get; set; }

        string WorldFacingCameraEnabledMessage { get; set; }
    }
}
