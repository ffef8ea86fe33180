using System.Reflection;
using Microsoft.Maui;
using Microsoft.Maui.Animations;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Storage;

namespace TextHost;

/// <summary>
/// What a MAUI platform gives an app before and while it runs, supplied the way MAUI lets a
/// platform supply it: the dispatcher, preference storage, the main thread, app and device info,
/// and a MauiContext (through the application's handler) that carries the animation manager.
/// </summary>
public static class HostPlatform
{
	private const BindingFlags StaticMembers = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>Installs everything that must be in place before MauiProgram runs.</summary>
	public static void InstallServices(UiThread ui, IPreferences preferences, Assembly appAssembly)
	{
		DispatcherProvider.SetCurrent(new HostDispatcherProvider(ui));

		// Preferences, MainThread, AppInfo and DeviceInfo keep their platform implementation in
		// internal setters (the platform assemblies of MAUI set them); a host reaches them by name.
		CallInternal(typeof(Preferences), "SetDefault", preferences);
		CallInternal(typeof(MainThread), "SetCustomImplementation", (Func<bool>)(() => ui.IsCurrent), (Action<Action>)(action => ui.Post(action)));
		CallInternal(typeof(AppInfo), "SetCurrent", new HostAppInfo(appAssembly));
		CallInternal(typeof(DeviceInfo), "SetCurrent", new HostDeviceInfo());
	}

	/// <summary>
	/// Gives the application the handler a platform gives it, so elements find the MauiContext (its
	/// services, dispatcher and animation manager) through the application.
	/// </summary>
	public static MauiContext AttachApplication(Microsoft.Maui.Controls.Application app, IServiceProvider appServices, UiThread ui, Action onQuit)
	{
		var context = new MauiContext(new HostServices(appServices, ui));
		var handler = new HostApplicationHandler(onQuit);
		handler.SetMauiContext(context);
		app.Handler = handler;
		return context;
	}

	private static void CallInternal(Type type, string name, params object[] args)
	{
		MethodInfo method = type.GetMethods(StaticMembers).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length)
			?? throw new MissingMethodException(type.FullName, name);
		method.Invoke(null, args);
	}
}

/// <summary>The app's services, with the dispatcher and an animation manager of the UI thread.</summary>
internal sealed class HostServices : IServiceProvider
{
	private readonly IServiceProvider inner;
	private readonly IDispatcher dispatcher;
	private readonly IAnimationManager animationManager;
	private readonly Lazy<IMauiHandlersFactory> handlers;

	public HostServices(IServiceProvider inner, UiThread ui)
	{
		this.inner = inner;
		dispatcher = new HostDispatcherProvider(ui).GetForCurrentThread();
		animationManager = new AnimationManager(new UiTicker(ui));
		handlers = new(() => HostHandlersFactory.Wrap((IMauiHandlersFactory)inner.GetService(typeof(IMauiHandlersFactory))));
	}

	public object GetService(Type serviceType)
	{
		if (serviceType == typeof(IMauiHandlersFactory)) return handlers.Value;
		if (serviceType == typeof(IDispatcher)) return dispatcher;
		if (serviceType == typeof(IAnimationManager)) return animationManager;
		if (serviceType == typeof(ITicker)) return animationManager.Ticker;
		return inner.GetService(serviceType);
	}
}

/// <summary>
/// The handlers of views, as code that gives a view its handler by hand (ToHandler) gets them:
/// there is no native control here, so a view gets a handler without one, which draws nothing and
/// leaves the view as it is; everything else is asked of the app's own factory.
/// </summary>
public class HostHandlersFactory : DispatchProxy
{
	private IMauiHandlersFactory inner;

	public static IMauiHandlersFactory Wrap(IMauiHandlersFactory inner)
	{
		IMauiHandlersFactory proxy = Create<IMauiHandlersFactory, HostHandlersFactory>();
		((HostHandlersFactory)(object)proxy).inner = inner;
		return proxy;
	}

	protected override object Invoke(MethodInfo method, object[] args)
	{
		Type type = args.OfType<Type>().FirstOrDefault() ?? args.OfType<IElement>().FirstOrDefault()?.GetType()
			?? (method.IsGenericMethod ? method.GetGenericArguments()[0] : null);
		if (type != null && typeof(IView).IsAssignableFrom(type))
		{
			if (method.Name == "GetHandler") return new HostViewHandler();
			if (method.Name == "GetHandlerType") return typeof(HostViewHandler);
		}
		try
		{
			return method.Invoke(inner, args);
		}
		catch (TargetInvocationException e)
		{
			throw e.InnerException!;
		}
	}
}

/// <summary>
/// A view's handler without a native control; it maps no properties, and its commands are those
/// of every view (focus requests go to the element's FocusChangeRequested, as without a handler).
/// </summary>
internal sealed class HostViewHandler : ViewHandler<IView, object>
{
	public HostViewHandler()
		: base(new PropertyMapper<IView, HostViewHandler>(), new CommandMapper<IView, HostViewHandler>(ViewCommandMapper))
	{
	}

	protected override object CreatePlatformView() => new object();
}

/// <summary>The frame clock of animations: ticks on the UI thread while animations run.</summary>
internal sealed class UiTicker : ITicker
{
	private readonly UiThread ui;
	private Timer timer;

	public UiTicker(UiThread ui) => this.ui = ui;

	public bool IsRunning => timer != null;

	public bool SystemEnabled => true;

	public int MaxFps { get; set; } = 60;

	public Action Fire { get; set; }

	public void Start()
	{
		if (timer != null)
		{
			return;
		}
		int period = Math.Max(1, 1000 / Math.Max(1, MaxFps));
		timer = new Timer(_ => ui.Post(() => Fire?.Invoke(), WorkKind.Timer), null, period, period);
	}

	public void Stop()
	{
		timer?.Dispose();
		timer = null;
	}
}

/// <summary>The application's platform handler: no platform object; Quit ends the host.</summary>
internal sealed class HostApplicationHandler : ElementHandler<IApplication, object>
{
	public HostApplicationHandler(Action onQuit)
		: base(new PropertyMapper<IApplication, HostApplicationHandler>(), new CommandMapper<IApplication, HostApplicationHandler>
		{
			["Terminate"] = (handler, app, args) => onQuit(),
		})
	{
	}

	protected override object CreatePlatformElement() => new object();
}

/// <summary>App info as the desktop platform reads it from the app's assembly.</summary>
internal sealed class HostAppInfo : IAppInfo
{
	private readonly AssemblyName name;

	public HostAppInfo(Assembly appAssembly) => name = appAssembly.GetName();

	public string PackageName => name.Name;
	public string Name => name.Name;
	public string VersionString => Version.ToString();
	public Version Version => name.Version ?? new Version(1, 0);
	public string BuildString => Version.Build < 0 ? "0" : Version.Build.ToString();
	public void ShowSettingsUI() { }
	public AppTheme RequestedTheme => AppTheme.Light;
	public AppPackagingModel PackagingModel => AppPackagingModel.Unpackaged;
	public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
}

/// <summary>
/// The device: the desktop platform (the app registers its Windows implementations in MauiProgram).
/// </summary>
internal sealed class HostDeviceInfo : IDeviceInfo
{
	public string Model => "TextHost";
	public string Manufacturer => string.Empty;
	public string Name => Environment.MachineName;
	public string VersionString => Environment.OSVersion.Version.ToString();
	public Version Version => Environment.OSVersion.Version;
	public DevicePlatform Platform => DevicePlatform.WinUI;
	public DeviceIdiom Idiom => DeviceIdiom.Desktop;
	public DeviceType DeviceType => DeviceType.Physical;
}
