/*
 * Connects the MAUI DataCaptureView to the native view of the same name. A property mapper,
 * chained to the standard view mapper, copies each bindable setting onto the native view, and MAUI
 * runs these entries when the handler connects and again on each property change. A command mapper
 * turns the strings sent by Handler.Invoke into calls on the native view, each after a type check
 * on its argument. The native view is created from the virtual view's context, which is read only
 * at that point.
 */
using Microsoft.Maui;
using Microsoft.Maui.Handlers; 
using Evsanix.DataCapture.Core.Capture;
using Evsanix.DataCapture.Core.Common.Geometry;
using Evsanix.DataCapture.Core.Internal.Module.Ui.View;
using Evsanix.DataCapture.Core.UI.Control;
using Evsanix.DataCapture.Core.UI.Gestures;
using Evsanix.DataCapture.Core.UI.Overlay;
using Evsanix.DataCapture.Core.UI.Viewfinder;
using Evsanix.DataCapture.Core.UI.Maui.Internals;

namespace Evsanix.DataCapture.Core.UI.Maui;

/// <summary>
/// The generic arguments type VirtualView as the MAUI control and PlatformView as the native view,
/// so the map methods below use both without casts.
/// </summary>
public class DataCaptureViewHandler : Microsoft.Maui.Handlers.ViewHandler<DataCaptureView, Evsanix.DataCapture.Core.UI.DataCaptureView>
{
	/// <summary>
	/// Uses the static mappers declared below, which are initialized before any instance
	/// constructor runs.
	/// </summary>
	public DataCaptureViewHandler() : base(PropertyMapper, CommandMapper)
	{
	}

	/// <summary>
	/// Lets a caller supply its own mappers, for example one built on PropertyMapper with extra
	/// keys.
	/// </summary>
	public DataCaptureViewHandler(IPropertyMapper mapper, CommandMapper? commandMapper = null) : base(mapper, commandMapper)
	{
	}

	/// <summary>
	/// Each property map method copies one value straight across. Null values, as the nullable
	/// getters can return, are passed on unchanged.
	/// </summary>
	private static void MapDataCaptureContext(DataCaptureViewHandler handler, DataCaptureView view)
	{
		handler.PlatformView.DataCaptureContext = view.DataCaptureContext;
	}

	private static void MapScanAreaMargins(DataCaptureViewHandler handler, DataCaptureView view)
	{
		handler.PlatformView.ScanAreaMargins = view.ScanAreaMargins;
	}

	private static void MapPointOfInterest(DataCaptureViewHandler handler, DataCaptureView view)
	{
		handler.PlatformView.PointOfInterest = view.PointOfInterest;
	}

	private static void MapLogoAnchor(DataCaptureViewHandler handler, DataCaptureView view)
	{
		handler.PlatformView.LogoAnchor = view.LogoAnchor;
	}

	private static void MapLogoOffset(DataCaptureViewHandler handler, DataCaptureView view)
	{
		handler.PlatformView.LogoOffset = view.LogoOffset;
	}

	private static void MapLogoStyle(DataCaptureViewHandler handler, DataCaptureView view)
	{
		handler.PlatformView.LogoStyle = view.LogoStyle;
	}

	private static void MapFocusGesture(DataCaptureViewHandler handler, DataCaptureView view)
	{
		handler.PlatformView.FocusGesture = view.FocusGesture;
	}

	private static void MapZoomGesture(DataCaptureViewHandler handler, DataCaptureView view)
	{
		handler.PlatformView.ZoomGesture = view.ZoomGesture;
	}

	/// <summary>
	/// Keys come from nameof and so equal the names registered with BindableProperty.Create, which
	/// is how a change to a property finds its entry here. Chaining ViewMapper keeps the standard
	/// view properties, such as visibility and size, mapped as well.
	/// </summary>
	public static readonly IPropertyMapper<DataCaptureView, DataCaptureViewHandler> PropertyMapper =
			new PropertyMapper<DataCaptureView, DataCaptureViewHandler>(Microsoft.Maui.Handlers.ViewHandler.ViewMapper)
			{
				[nameof(DataCaptureView.DataCaptureContext)] = MapDataCaptureContext,
				[nameof(DataCaptureView.ScanAreaMargins)] = MapScanAreaMargins,
				[nameof(DataCaptureView.PointOfInterest)] = MapPointOfInterest,
				[nameof(DataCaptureView.LogoAnchor)] = MapLogoAnchor,
				[nameof(DataCaptureView.LogoOffset)] = MapLogoOffset,
				[nameof(DataCaptureView.LogoStyle)] = MapLogoStyle,
				[nameof(DataCaptureView.FocusGesture)] = MapFocusGesture,
				[nameof(DataCaptureView.ZoomGesture)] = MapZoomGesture
			};

	/// <summary>
	/// An argument of any other type, or null, is ignored without error. Every command method here
	/// follows the same pattern.
	/// </summary>
	private static void MapAddOverlay(DataCaptureViewHandler handler, DataCaptureView view, object? arg)
	{
		if (arg is UI.Overlay.IDataCaptureOverlay overlay)
		{
			handler.PlatformView.AddOverlay(overlay);
		}
	}

	private static void MapRemoveOverlay(DataCaptureViewHandler handler, DataCaptureView view, object? arg)
	{
		if (arg is UI.Overlay.IDataCaptureOverlay overlay)
		{
			handler.PlatformView.RemoveOverlay(overlay);
		}
	}

	private static void MapAddControl(DataCaptureViewHandler handler, DataCaptureView view, object? arg)
	{
		if (arg is UI.Control.IControl control)
		{
			handler.PlatformView.AddControl(control);
		}
	}

	private static void MapRemoveControl(DataCaptureViewHandler handler, DataCaptureView view, object? arg)
	{
		if (arg is UI.Control.IControl control)
		{
			handler.PlatformView.RemoveControl(control);
		}
	}

	private static void MapAddListener(DataCaptureViewHandler handler, DataCaptureView view, object? arg)
	{
		if (arg is IDataCaptureViewListener listener)
		{
			handler.PlatformView.AddListener(listener);
		}
	}

	private static void MapRemoveListener(DataCaptureViewHandler handler, DataCaptureView view, object? arg)
	{
		if (arg is IDataCaptureViewListener listener)
		{
			handler.PlatformView.RemoveListener(listener);
		}
	}

	/// <summary>
	/// Unpacks the wrapper built by DataCaptureView.SetProperty and passes the name and the
	/// possibly null value to the native view.
	/// </summary>
	private static void MapSetProperty(DataCaptureViewHandler handler, DataCaptureView view, object? arg)
	{
		if (arg is DataCaptureViewPropertyArgs args)
		{
			handler.PlatformView.SetProperty(args.Name, args.Value);
		}
	}

	/// <summary>
	/// Keys must equal the strings passed to Handler.Invoke in DataCaptureView. A name with no
	/// matching entry reaches none of these methods. Chaining ViewCommandMapper keeps the standard
	/// view commands available.
	/// </summary>
	public static readonly CommandMapper<DataCaptureView, DataCaptureViewHandler> CommandMapper =
			new(Microsoft.Maui.Handlers.ViewHandler.ViewCommandMapper)
			{
				["AddOverlay"] = MapAddOverlay,
				["RemoveOverlay"] = MapRemoveOverlay,
				["AddControl"] = MapAddControl,
				["RemoveControl"] = MapRemoveControl,
				["AddListener"] = MapAddListener,
				["RemoveListener"] = MapRemoveListener,
				["SetProperty"] = MapSetProperty
			};

	/// <summary>
	/// Context! assumes MAUI has set the platform context before it asks for the platform view. The
	/// virtual view's context, which may be null, is read only here, so a later change would not
	/// reach the native view.
	/// </summary>
	protected override Evsanix.DataCapture.Core.UI.DataCaptureView CreatePlatformView()
	{
		return Evsanix.DataCapture.Core.UI.DataCaptureView.Create(Context!, VirtualView.DataCaptureContext);
	}
	protected override void DisconnectHandler(Evsanix.DataCapture.Core.UI.DataCaptureView platformView)
	{
		base.DisconnectHandler(platformView);
	}
}
