/*
 * Internal contract for the barcode capture overlay. It exposes a settable viewfinder, brush and
 * scan-area-guide switch, a string-keyed property setter, and the obsolete Style.
 */
using System;
using Evsanix.DataCapture.Common.Internals;
using Evsanix.DataCapture.Core.UI.Style;
using Evsanix.DataCapture.Core.UI.Viewfinder;

namespace Evsanix.DataCapture.Barcode.UI.Overlay.Internals
{
    internal interface IBarcodeCaptureOverlay : IOwnedBy<BarcodeCaptureOverlay>, IDisposable
    {
        IViewfinder Viewfinder { get; set; }

        Brush Brush { get; set; }

        bool ShouldShowScanAreaGuides { get; set; }

        /// <summary>
        /// Get-only and obsolete without error, so existing reads still compile but produce
        /// warnings.
        /// </summary>
        [Obsolete("Deprecated", false)]
        BarcodeCaptureOverlayStyle Style { get; }

        void SetProperty(string name, object value);
    }
}
