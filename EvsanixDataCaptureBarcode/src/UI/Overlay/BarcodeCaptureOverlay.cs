using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System;
using System.Threading;
using Evsanix.DataCapture.Barcode.UI.Overlay.Platform.Android;
using Evsanix.DataCapture.Barcode.UI.Overlay.Internals;
using Evsanix.DataCapture.Barcode.Capture;
using Evsanix.DataCapture.Barcode.Extensions.Android;
using Evsanix.DataCapture.Common.Internals;
using Evsanix.DataCapture.Core.UI;
using Evsanix.DataCapture.Core.UI.Overlay;
using Evsanix.DataCapture.Core.UI.Overlay.Platform.Android;
using Evsanix.DataCapture.Core.UI.Style;
using Evsanix.DataCapture.Core.UI.Style.Internals;
using Evsanix.DataCapture.Core.UI.Viewfinder;


namespace Evsanix.DataCapture.Barcode.UI.Overlay
{
    /// <summary>
    /// <para>
    /// An overlay over the camera preview that is used to visualize the barcodes that have been scanned.
    /// </para>
    /// <para>
    /// An instance of `BarcodeCaptureOverlay` can be created with <see cref="BarcodeCaptureOverlay.Create"/>
    /// by providing an instance of <see cref="BarcodeCapture"/> and
    /// <see cref="DataCaptureView"/>. The overlay is automatically added to the view.
    /// </para>
    /// </summary>
    public class BarcodeCaptureOverlay: IDataCaptureOverlay, IDisposable
    {
        /// <summary>
        /// Keys under which the static constructor registers the two overlay factories; the
        /// constructors pick one by name, so both must match the registrations.
        /// </summary>
        private const string DefaultRegistrarName = "DefaultRegistrarName";
        private const string WithStyleRegistrarName = "WithStyleRegistrarName";

        /// <summary>
        /// Cache for the style-based default brushes, filled lazily by DefaultBrushForStyle.
        /// PublicationOnly lets racing threads each build the dictionary, with only one instance
        /// kept.
        /// </summary>
        [Obsolete("Deprecated")]
        private static readonly Lazy<IDictionary<BarcodeCaptureOverlayStyle, Brush>> DefaultBrushes = new Lazy<IDictionary<BarcodeCaptureOverlayStyle, Brush>>(() =>
            new Dictionary<BarcodeCaptureOverlayStyle, Brush>(), LazyThreadSafetyMode.PublicationOnly);

        /// <summary>
        /// Resolved on first use, after the static constructor has registered the factory, so the
        /// default brush providers are in place before DefaultBrush or DefaultBrushForStyle reads
        /// them.
        /// </summary>
        private static readonly Lazy<IBarcodeCaptureOverlayStatic> StaticRegistry = new Lazy<IBarcodeCaptureOverlayStatic>(
            Container.Resolve<IBarcodeCaptureOverlayStatic>, LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>
        /// The cast assumes every implementation resolved here is a BarcodeCaptureOverlayProxy; any
        /// other type throws InvalidCastException.
        /// </summary>
        IDataCaptureOverlayProxy IDataCaptureOverlay.GetProxy() {
            return (((BarcodeCaptureOverlayProxy)Implementation)) as IDataCaptureOverlayProxy;
        }

        /// <summary>
        /// Registers the factories this class resolves through Container. It runs before any
        /// instance or static member is used, so resolution in the constructors finds them.
        /// </summary>
        static BarcodeCaptureOverlay() {
            Container.Register<IBarcodeCaptureOverlay>(WithStyleRegistrarName, parameters =>
            {
                var barcodeCapture = (BarcodeCapture)parameters["barcodeCapture"];
                var view = parameters["view"] as DataCaptureView;
                // A null style in the parameters yields a null nullable, but the constructor only
                // picks this factory when a style was given.
                var style = (BarcodeCaptureOverlayStyle?)parameters["style"];
                return BarcodeCaptureOverlayProxy.CreateProxy(barcodeCapture, view, style);
            });
            Container.Register<IBarcodeCaptureOverlay>(DefaultRegistrarName, parameters =>
            {
                var barcodeCapture = (BarcodeCapture)parameters["barcodeCapture"];
                // The view may be null; the overlay is then created without being added to a view.
                var view = parameters["view"] as DataCaptureView;
                return BarcodeCaptureOverlayProxy.CreateProxy(barcodeCapture, view);
            });
            Container.Register<IBarcodeCaptureOverlayStatic>(() =>
            {
                var result = new BarcodeCaptureOverlayStatic();
                // Both providers wrap the native brush returned by the proxy in a managed Brush on
                // each call; caching for the style-based one happens in DefaultBrushForStyle.
                result.RegisterDefaultBrushForStyleProvider(style =>
                {
                    return new Brush((IBrush)BarcodeCaptureOverlayProxy.DefaultBrushForStyleProxy(style.ToNative()));
                });
                result.RegisterDefaultBrushProvider(() =>
                {
                    return new Brush((IBrush)BarcodeCaptureOverlayProxy.DefaultBrushProxy());
                });
                return result;
            });
        }

        /// <summary>
        /// Every public member forwards here; it is set once in a constructor and never reassigned.
        /// </summary>
        internal IBarcodeCaptureOverlay Implementation { get; private set; }

        /// <summary>
        /// Creates an overlay with a specific visual representation, i.e., the
        /// <see cref="BarcodeCaptureOverlayStyle"/>.
        /// </summary>
        /// <param name="barcodeCapture">The associated barcode capture mode.</param>
        /// <param name="view">The view that the overlay will be added to.</param>
        /// <param name="style">The overlay's style.</param>
        [Obsolete("Use the version without style parameter instead")]
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Backwards compatibility")]
        internal BarcodeCaptureOverlay(BarcodeCapture barcodeCapture, DataCaptureView view, BarcodeCaptureOverlayStyle? style = null) {
            // Falls back to the default factory when no style is passed, so a null style behaves
            // like the style-less constructor.
            Implementation = Container.Resolve<IBarcodeCaptureOverlay>(
                (style != null) ? WithStyleRegistrarName : DefaultRegistrarName,
                new Dictionary<string, object>
                {
                    { "barcodeCapture", barcodeCapture },
                    { "view", view },
                    { "style", style }
                });
            // Back-reference so the implementation can reach the wrapper that owns it.
            Implementation.Owner = this;
        }

        internal BarcodeCaptureOverlay(BarcodeCapture barcodeCapture, DataCaptureView view) {
            Implementation = Container.Resolve<IBarcodeCaptureOverlay>(
                DefaultRegistrarName,
                new Dictionary<string, object>
                {
                    { "barcodeCapture", barcodeCapture },
                    { "view", view }
                });
            Implementation.Owner = this;
        }

        /// <summary>
        /// Creates an overlay.
        /// </summary>
        /// <param name="barcodeCapture">The associated barcode capture mode.</param>
        /// <param name="view">The view that the overlay will be added to.</param>
        [Obsolete("Use the version without style parameter instead")]
        public static BarcodeCaptureOverlay Create(BarcodeCapture barcodeCapture, DataCaptureView view, BarcodeCaptureOverlayStyle style) {
            // Only barcodeCapture is checked; a null view is allowed and produces an overlay not
            // attached to any view.
            ArgumentValidation.RequireNotNull(barcodeCapture, "barcodeCapture");
            return new BarcodeCaptureOverlay(barcodeCapture, view, style: style);
        }

        /// <summary>
        /// Creates an overlay.
        /// </summary>
        /// <param name="barcodeCapture">The associated barcode capture mode.</param>
        /// <param name="view">The view that the overlay will be added to.</param>
        public static BarcodeCaptureOverlay Create(BarcodeCapture barcodeCapture, DataCaptureView view) {
            ArgumentValidation.RequireNotNull(barcodeCapture, "barcodeCapture");
            return new BarcodeCaptureOverlay(barcodeCapture, view: view);
        }

        /// <summary>
        /// Creates an overlay with a specific visual representation, i.e., the
        /// <see cref="BarcodeCaptureOverlayStyle"/>. The resulting overlay
        /// is <b>not</b> automatically added to the view and needs to be added manually, or by using the constructor
        /// with a <see cref="DataCaptureView"/> parameter.
        /// </summary>
        /// <param name="barcodeCapture">The associated barcode capture mode.</param>
        /// <param name="style">The overlay's style.</param>
        [Obsolete("Use the version without style parameter instead")]
        public static BarcodeCaptureOverlay Create(BarcodeCapture barcodeCapture, BarcodeCaptureOverlayStyle style) {
            ArgumentValidation.RequireNotNull(barcodeCapture, "barcodeCapture");
            return new BarcodeCaptureOverlay(barcodeCapture, view: null, style: style);
        }

        /// <summary>
        /// Creates an overlay. The resulting overlay is <b>not</b> automatically added to the view and needs to be
        /// added manually, or by using the constructor with a <see cref="DataCaptureView"/> parameter.
        /// </summary>
        /// <param name="barcodeCapture">The associated barcode capture mode.</param>
        public static BarcodeCaptureOverlay Create(BarcodeCapture barcodeCapture) {
            ArgumentValidation.RequireNotNull(barcodeCapture, "barcodeCapture");
            return new BarcodeCaptureOverlay(barcodeCapture, view: null);
        }

        /// <summary>
        /// The current viewfinder that is used to guide the process of scanning barcodes.
        /// </summary>
        /// <value>Pass <see langword="null"/> to show no viewfinder.</value>
        public IViewfinder Viewfinder { 
            get => Implementation.Viewfinder;
            set => Implementation.Viewfinder = value;
        }

        /// <summary>
        /// A brush that is used to color recognized codes. <seealso cref="Brush"/>
        /// </summary>
        public Brush Brush {
            get => Implementation.Brush;
            // A null brush is rejected before it reaches the implementation.
            set => Implementation.Brush = ArgumentValidation.RequireNotNull(value, "Brush");
        }

        /// <summary>
        /// A static property to obtain the default brush.
        /// </summary>
        public static Brush DefaultBrush {
            // Throws InvalidOperationException if no default brush provider was registered.
            get => StaticRegistry.Value.GetDefaultBrush();
        }

        /// <summary>
        /// Get the default brushes provided by the SDK.
        /// </summary>
        /// <param name="style">The style for which to get the brushes</param>
        /// <returns>The default brushes for the given style.</returns>
        [Obsolete("Use the version without style parameter instead")]
        public static Brush DefaultBrushForStyle(BarcodeCaptureOverlayStyle style) {
            // A cache hit returns the stored brush. A miss leaves value null, so the second test
            // is false and the brush is fetched and stored. Two threads missing at once both
            // fetch, and the later write wins; the plain Dictionary is not synchronized.
            if (DefaultBrushes.Value.TryGetValue(style, out var value) || value != null) {
                return value;
            } else {
                value = StaticRegistry.Value.GetDefaultBrushForStyle(style);
                DefaultBrushes.Value[style] = value;
                return value;
            }
        }

        /// <summary>
        /// A flag to determine whether the SDK should show scan area guides or not.
        /// </summary>
        public bool ShouldShowScanAreaGuides
        {
            get => Implementation.ShouldShowScanAreaGuides;
            set => Implementation.ShouldShowScanAreaGuides = value;
        }

        /// <summary>
        /// The overlay's style.
        /// </summary>
        [Obsolete("Deprecated")]
        public BarcodeCaptureOverlayStyle Style => Implementation.Style;

        /// <summary>
        /// Sets a property that is not directly accessible through the API.
        /// </summary>
        /// <param name="name">Name of the property</param>
        /// <param name="value">Value of the property</param>
        public void SetProperty(string name, object value) {
            ArgumentValidation.RequireNotNull(name, "name");
            // name must be non-null; value is passed on unchecked.
            Implementation?.SetProperty(name, value);
        }

        public void Dispose() {
            // Disposes only the implementation; the wrapper holds no other resources.
            Implementation.Dispose();
        }
    }
}
