/*
 * Overlay style with a single Frame member, marked obsolete so that uses produce warnings and not
 * errors.
 */
using System;

namespace Evsanix.DataCapture.Barcode.UI.Overlay
{
    [Obsolete("Deprecated", false)]
    public enum BarcodeCaptureOverlayStyle
    {
        Frame = 0
    }
}
