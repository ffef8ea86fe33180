/*
 * Static-side contract supplying the overlay's default brush, plus an obsolete style-specific
 * variant.
 */
using System;
using Evsanix.DataCapture.Core.UI.Style;

namespace Evsanix.DataCapture.Barcode.UI.Overlay.Internals
{
    internal interface IBarcodeCaptureOverlayStatic
    {
        Brush GetDefaultBrush();

        [Obsolete("Deprecated", false)]
        Brush GetDefaultBrushForStyle(BarcodeCaptureOverlayStyle style);
    }
}
