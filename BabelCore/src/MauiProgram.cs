using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using BabelGlobalInterface.Interface;
using BabelGlobalLocalization;
using BabelGlobalUtil;
using CommunityToolkit.Maui;
using MauiIcons.Fluent;
using Vallalor.Babel.Handlers;
using Vallalor.Babel.ImageManager;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Platforms.Windows.Printig;
using Vallalor.Babel.Platforms.Windows.Printing;
using Vallalor.Babel.Platforms.Windows.Services;
using Vallalor.Babel.Platforms.Windows.Update;
using Vallalor.Babel.Platforms.Windows.Util;
using Vallalor.Babel.Platforms.Windows.Util.Keyboard;
using Vallalor.Babel.Printing;
using Vallalor.Babel.Printing.ESign;
using Vallalor.Babel.Printing.Printer;
using Vallalor.Babel.Update;
using Vallalor.Babel.Util;
using Vallalor.Babel.Util.DI;
using Vallalor.Babel.WmControls.Wireless;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Hosting;
using Vallalor.Babel.Windows.Images.Cylinder;

namespace Vallalor.Babel
{
	public static class MauiProgram
	{
		public static MauiApp CreateMauiApp()
		{
			// Registers code-page encodings, which .NET does not include by default; without it,
			// requesting a legacy code page by number throws.
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
			// Subscribes to every diagnostic source before the container is built, so Autofac's
			// resolution events are observed from the start.
			System.Diagnostics.DiagnosticListener.AllListeners.Subscribe(new AutofacDiagnosticObserver());
			MauiAppBuilder appBuilder = MauiApp.CreateBuilder();
			appBuilder.UseMauiApp<App>().UseMauiCommunityToolkit().UseFluentMauiIcons().ConfigureFonts(delegate (IFontCollection fonts)
			{
				fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
				fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
			});
			appBuilder.ConfigureMauiHandlers(delegate (IMauiHandlersCollection handlers)
			{
				handlers.AddHandler<Microsoft.Maui.Controls.Button, MultiLineButtonHandler>();
			});
#if WINDOWS
			// Appends to the global button mapper, so every native button uses the system focus
			// visual, including buttons built by the custom handler.
			ButtonHandler.Mapper.AppendToMapping("FocusVisual", delegate (IButtonHandler handler, IButton view)
			{
				if (handler.PlatformView is Microsoft.UI.Xaml.Controls.Button button)
				{
					button.UseSystemFocusVisuals = true;
				}
			});
#endif
			ContainerBuilder containerBuilder = new ContainerBuilder();
			RegistrationModules(containerBuilder);
			ServiceCollection services = new ServiceCollection();
			services.AddLogging();
			services.AddLocalizationServices();
			RegisterPlatformSpecificServices(containerBuilder);
			// Populate runs after the platform registrations, so the logging and localisation
			// services from the collection are added last and can override earlier Autofac
			// registrations of the same service.
			containerBuilder.Populate(services);
			// The container is stored statically before the startup components run, because they
			// resolve from it and it is built before the MAUI app itself.
			DIRegistration.Container = containerBuilder.Build();
			// Startup components are optional; with none registered the loop simply does nothing
			// instead of failing.
			IEnumerable<ICustomViewComponentStartup> enumerable = DIRegistration.Container.ResolveOptional<IEnumerable<ICustomViewComponentStartup>>() ?? Enumerable.Empty<ICustomViewComponentStartup>();
			foreach (ICustomViewComponentStartup item in enumerable)
			{
				item.Run();
			}
			return appBuilder.Build();
		}

		/// <summary>
		/// Module registration order matters: a later module's registration of the same service
		/// wins when a single instance is resolved.
		/// </summary>
		private static void RegistrationModules(ContainerBuilder builder)
		{
			builder.RegisterModule<PresentationModule>();
			builder.RegisterModule<BusinessModule>();
			builder.RegisterModule<ServiceModule>();
			builder.RegisterModule<DataModule>();
		}

		private static void RegisterPlatformSpecificServices(ContainerBuilder containerBuilder)
		{
			containerBuilder.RegisterType<WindowsPathUtil>().As<IPathUtil>().InstancePerDependency();
			// Scanner, key listener and queue runner are singletons, so all pages share one device
			// connection and one queue.
			containerBuilder.RegisterType<WindowsScannerService>().As<IScannerService>().SingleInstance();
			containerBuilder.RegisterType<WindowsPremissionService>().As<IPremissionService>().InstancePerDependency();
			containerBuilder.RegisterType<WindowsImageCylinderManager>().As<IImageManager>().SingleInstance();
			containerBuilder.RegisterType<WindowsESignFactory>().As<IESignFactory>().InstancePerDependency();
			containerBuilder.RegisterType<WindowsWirelessConnection>().As<IWirelessConnection>().InstancePerDependency();
			containerBuilder.RegisterType<WindowsUpdater>().As<IUpdater>().InstancePerDependency();
			containerBuilder.RegisterType<WindowsSerialPort>().As<ISerialPort>().InstancePerDependency();
			containerBuilder.RegisterType<WindowsKeyListener>().As<IKeyListener>().SingleInstance();
			containerBuilder.RegisterType<WindowsESign>().As<IESignCore>().InstancePerDependency();
			containerBuilder.RegisterType<WindowsQueueRunner>().As<IQueueRunner>().SingleInstance();
			containerBuilder.RegisterType<WindowsKeepScreenOnService>().As<IKeepScreenOnService>().SingleInstance();
			containerBuilder.RegisterType<WindowsKeyboardHelper>().As<IKeyboardHelper>().SingleInstance();
			containerBuilder.RegisterType<WindowsKeyboardFocusPolicyProvider>().As<IKeyboardFocusPolicyProvider>().SingleInstance();
			containerBuilder.RegisterType<WindowsPickerRightArrow>().As<ICustomViewComponentStartup>().SingleInstance();
			containerBuilder.RegisterType<WindowsProfileValidationService>().As<IProfileValidationService>().SingleInstance();
		}
	}
}
