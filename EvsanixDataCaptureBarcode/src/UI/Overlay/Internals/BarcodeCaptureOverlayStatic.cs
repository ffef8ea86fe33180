/*
 * Stores two brush-factory delegates and returns what they produce when asked; each getter throws
 * InvalidOperationException while its delegate is unset. Registering replaces any earlier
 * delegate, and nothing is cached, so every get call reruns the current delegate.
 */
using System;
using Evsanix.DataCapture.Core.UI.Style;

namespace Evsanix.DataCapture.Barcode.UI.Overlay.Internals
{
    internal class BarcodeCaptureOverlayStatic: IBarcodeCaptureOverlayStatic
    {
        private Func<Brush> defaultBrushProvider = null;
        [Obsolete("Deprecated")]
        private Func<BarcodeCaptureOverlayStyle, Brush> defaultBrushForStyle = null;

        public Brush GetDefaultBrush() {
            if (this.defaultBrushProvider == null) {
                throw new InvalidOperationException("Default brush provider not registered");
            } else {
                return this.defaultBrushProvider();
            }
        }
        [Obsolete("Deprecated")]
        public Brush GetDefaultBrushForStyle(BarcodeCaptureOverlayStyle style) {
            // Null until RegisterDefaultBrushForStyleProvider runs; the style value is passed to
            // the delegate unchanged.
            if (this.defaultBrushForStyle == null) {
                throw new InvalidOperationException("Default brush for style provider not registered");
            } else {
                return this.defaultBrushForStyle(style);
            }
        }

        public void RegisterDefaultBrushProvider(Func<Brush> provider) {
            // Passing null here makes later GetDefaultBrush calls throw again.
            defaultBrushProvider = provider;
        }
        [Obsolete("Deprecated")]
        public void RegisterDefaultBrushForStyleProvider(Func<BarcodeCaptureOverlayStyle, Brush> provider) {
            defaultBrushForStyle = provider;
        }
    }
}
