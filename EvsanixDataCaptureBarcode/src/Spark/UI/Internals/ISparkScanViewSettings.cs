/*
 * Internal contract for the view settings. It covers trigger-button collapse and inactivity
 * timeouts, the default scanning mode, torch state, camera position and mini-preview size, and the
 * sound, haptic, hold-to-scan, hardware-trigger and visual-feedback switches. It also holds the
 * zoom factors and the toast settings.
 */
using System;
using Evsanix.DataCapture.Common.Internals;
using Evsanix.DataCapture.Core.Source;

namespace Evsanix.DataCapture.Barcode.Spark.UI.Internals
{
    internal interface ISparkScanViewSettings : IOwnedBy<SparkScanViewSettings>, IDisposable
    {
        TimeSpan TriggerButtonCollapseTimeout { get; set; }

        ISparkScanScanningMode DefaultScanningMode { get; set; }

        TorchState DefaultTorchState { get; set; }

        bool SoundEnabled { get; set; }

        bool HapticEnabled { get; set; }

        bool HoldToScanEnabled { get; set; }

        bool HardwareTriggerEnabled { get; set; }

        /// <summary>
        /// Nullable, so having no key code is representable separately from a flag that enables the
        /// hardware trigger.
        /// </summary>
        int? HardwareTriggerKeyCode { get; set; }

        /// <summary>
        /// The zoomed-out and zoomed-in levels are two independent floats, with no ordering between
        /// them enforced here.
        /// </summary>
        float ZoomFactorOut { get; set; }

        float ZoomFactorIn { get; set; }

        SparkScanToastSettings ToastSettings { get; set; }

        bool VisualFeedbackEnabled { get; set; }

        TimeSpan InactiveStateTimeout { get; set; }

        CameraPosition DefaultCameraPosition { get; set; }

        SparkScanMiniPreviewSize DefaultMiniPreviewSize { get; set; }
    }
}
