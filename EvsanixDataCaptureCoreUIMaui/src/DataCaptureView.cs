/*
 * Presents a native data-capture view as a MAUI control. Each setting is a bindable property, and
 * the handler copies its value onto the native view when the handler connects and on each change.
 * Imperative calls such as overlays, controls, listeners and named properties are sent as string
 * commands through Handler.Invoke. The size event and the coordinate mapping go straight to
 * Handler.PlatformView. Every one of these paths needs an attached handler: before one exists,
 * commands and subscriptions do nothing and mapping returns zero values.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Handlers;
using Evsanix.DataCapture.Core.Common.Geometry;
using Evsanix.DataCapture.Core.Capture;
using Evsanix.DataCapture.Core.UI.Gestures;
using Evsanix.DataCapture.Core.UI.Maui.Internals;

namespace Evsanix.DataCapture.Core.UI.Maui;

public class DataCaptureView : Microsoft.Maui.Controls.View
{
	/// <summary>
	/// Leaves DataCaptureContext null, and the handler then creates the native view with that null
	/// context.
	/// </summary>
	public DataCaptureView()
	{
	}

	/// <summary>
	/// The property is OneTime and has no public setter, so the context is fixed when the view is
	/// built. The only write in this class is in the constructor that takes a context.
	/// </summary>
	public static readonly Microsoft.Maui.Controls.BindableProperty DataCaptureContextProperty =
		Microsoft.Maui.Controls.BindableProperty.Create(nameof(DataCaptureContext), typeof(DataCaptureContext), typeof(DataCaptureView), null, Microsoft.Maui.Controls.BindingMode.OneTime);
	public DataCaptureContext? DataCaptureContext => GetValue(DataCaptureContextProperty) as DataCaptureContext;

	public DataCaptureView(DataCaptureContext dataCaptureContext)
	{
		SetValue(DataCaptureContextProperty, dataCaptureContext);
	}

	public static readonly Microsoft.Maui.Controls.BindableProperty ScanAreaMarginsProperty =
		Microsoft.Maui.Controls.BindableProperty.Create(nameof(ScanAreaMargins), typeof(MarginsWithUnit), typeof(DataCaptureView), MarginsWithUnit.Zero);
	public MarginsWithUnit ScanAreaMargins
	{
		get => (MarginsWithUnit)GetValue(ScanAreaMarginsProperty);
		set => SetValue(ScanAreaMarginsProperty, value);
	}

	/// <summary>
	/// The default places the point at 0.5 in fraction units on both axes.
	/// </summary>
	public static readonly Microsoft.Maui.Controls.BindableProperty PointOfInterestProperty =
		Microsoft.Maui.Controls.BindableProperty.Create(nameof(PointOfInterest), typeof(PointWithUnit), typeof(DataCaptureView), new PointWithUnit(new FloatWithUnit(0.5f, MeasureUnit.Fraction), new FloatWithUnit(0.5f, MeasureUnit.Fraction)));
	public PointWithUnit PointOfInterest
	{
		get => (PointWithUnit)GetValue(PointOfInterestProperty);
		set => SetValue(PointOfInterestProperty, value);
	}

	public static readonly Microsoft.Maui.Controls.BindableProperty LogoAnchorProperty =
		Microsoft.Maui.Controls.BindableProperty.Create(nameof(LogoAnchor), typeof(Anchor), typeof(DataCaptureView), Anchor.BottomRight);
	public Anchor LogoAnchor
	{
		get => (Anchor)GetValue(LogoAnchorProperty);
		set => SetValue(LogoAnchorProperty, value);
	}

	public static readonly Microsoft.Maui.Controls.BindableProperty LogoOffsetProperty =
		Microsoft.Maui.Controls.BindableProperty.Create(nameof(LogoOffset), typeof(PointWithUnit), typeof(DataCaptureView), PointWithUnit.Zero);
	public PointWithUnit LogoOffset
	{
		get => (PointWithUnit)GetValue(LogoOffsetProperty);
		set => SetValue(LogoOffsetProperty, value);
	}

	public static readonly Microsoft.Maui.Controls.BindableProperty LogoStyleProperty =
		Microsoft.Maui.Controls.BindableProperty.Create(nameof(LogoStyle), typeof(LogoStyle), typeof(DataCaptureView), LogoStyle.Extended);
	public LogoStyle LogoStyle
	{
		get => (LogoStyle)GetValue(LogoStyleProperty);
		set => SetValue(LogoStyleProperty, value);
	}

	/// <summary>
	/// BindableProperty keeps a single default instance, so every view that never sets these
	/// properties shares the same TapToFocus object and the same SwipeToZoom object.
	/// </summary>
	public static readonly Microsoft.Maui.Controls.BindableProperty FocusGestureProperty =
		Microsoft.Maui.Controls.BindableProperty.Create(nameof(FocusGesture), typeof(IFocusGesture), typeof(DataCaptureView), new TapToFocus());
	public IFocusGesture? FocusGesture
	{
		// The getter reads with as, so assigning null reads back as null, and the handler then
		// passes that null on to the native view.
		get => GetValue(FocusGestureProperty) as IFocusGesture;
		set => SetValue(FocusGestureProperty, value);
	}

	public static readonly Microsoft.Maui.Controls.BindableProperty ZoomGestureProperty =
		Microsoft.Maui.Controls.BindableProperty.Create(nameof(ZoomGesture), typeof(IZoomGesture), typeof(DataCaptureView), new SwipeToZoom());
	public IZoomGesture? ZoomGesture
	{
		get => GetValue(ZoomGestureProperty) as IZoomGesture;
		set => SetValue(ZoomGestureProperty, value);
	}

	/// <summary>
	/// The delegate is attached directly to the native view that exists at subscription time and is
	/// not stored here. A delegate added before a handler is connected is not attached, and one
	/// added to an earlier native view stays only on that view.
	/// </summary>
	public event EventHandler<DataCaptureViewEventArgs> SizeChanged
	{
		add
		{
			if (Handler?.PlatformView is Evsanix.DataCapture.Core.UI.DataCaptureView platformView)
			{
				platformView.SizeChanged += value;
			}
		}
		remove
		{
			if (Handler?.PlatformView is Evsanix.DataCapture.Core.UI.DataCaptureView platformView)
			{
				platformView.SizeChanged -= value;
			}
		}
	}

	/// <summary>
	/// Each add or remove method sends its argument under a command name that must match a key in
	/// DataCaptureViewHandler.CommandMapper. With no handler attached, the call does nothing.
	/// </summary>
	public void AddOverlay(UI.Overlay.IDataCaptureOverlay overlay)
	{
		Handler?.Invoke("AddOverlay", overlay);
	}

	public void RemoveOverlay(UI.Overlay.IDataCaptureOverlay overlay)
	{
		Handler?.Invoke("RemoveOverlay", overlay);
	}

	public void AddControl(UI.Control.IControl control)
	{
		Handler?.Invoke("AddControl", control);
	}

	public void RemoveControl(UI.Control.IControl control)
	{
		Handler?.Invoke("RemoveControl", control);
	}

	public void AddListener(IDataCaptureViewListener listener)
	{
		Handler?.Invoke("AddListener", listener);
	}

	public void RemoveListener(IDataCaptureViewListener listener)
	{
		Handler?.Invoke("RemoveListener", listener);
	}

	/// <summary>
	/// Name and value are packed into one DataCaptureViewPropertyArgs because Invoke carries a
	/// single argument. The handler unpacks it for the native SetProperty.
	/// </summary>
	public void SetProperty(String name, Object value)
	{
		var args = new DataCaptureViewPropertyArgs(name, value);
		Handler?.Invoke("SetProperty", args);
	}

	/// <summary>
	/// Returns Point.Zero when there is no handler or the platform view is not the native
	/// data-capture view.
	/// </summary>
	public Point MapFramePointToView(Point point)
	{
		return (Handler?.PlatformView as Evsanix.DataCapture.Core.UI.DataCaptureView)?.MapFramePointToView(point) ?? Point.Zero;
	}

	/// <summary>
	/// Returns Quadrilateral.Zero under the same conditions as MapFramePointToView.
	/// </summary>
	public Quadrilateral MapFrameQuadrilateralToView(Quadrilateral quadrilateral)
	{
		return (Handler?.PlatformView as Evsanix.DataCapture.Core.UI.DataCaptureView)?.MapFrameQuadrilateralToView(quadrilateral) ?? Quadrilateral.Zero;
	}
}
