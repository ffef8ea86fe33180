using Autofac;
using BabelGlobalInterface;
using BabelGlobalInterface.Interface;
using BabelGlobalLocalization;
using BabelGlobalUtil;
using BabelGlobalUtil.Dialog;
using BabelGlobalUtil.Util;
using PellaLix.Config;
using PellaLix.Data.Objects;
using PellaLix.Session;
using PellaLix.Session.Util;
using Prism.Events;
using Vallalor.Babel.Config;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Dialog.Policy;
using Vallalor.Babel.ImageManager;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Navigation;
using Vallalor.Babel.Persistence.Persistence.Backup.Images;
using Vallalor.Babel.Printing.Layout;
using Vallalor.Babel.Printing.Printer;
using Vallalor.Babel.SAP;
using Vallalor.Babel.Services;
using Vallalor.Babel.Timer;
using Vallalor.Babel.Workflow.Operation;
using Module = Autofac.Module;

namespace Vallalor.Babel.Util.DI;

/// <summary>
/// Autofac module for the services that neither the presentation, business nor data module
/// registers: logging, strings, configuration, events, dispatcher, spinner, timers, printing and the
/// configuration object every action is built with.
/// </summary>
public class ServiceModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // One logger, one event aggregator, one dispatcher for the whole app.
        builder.RegisterType<LoggingService>().As<ILoggingService>().SingleInstance();
        builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
        builder.RegisterType<UIDispatcherService>().As<IUIDispatcherService>().SingleInstance();
        builder.RegisterType<BabelResourceManager>().As<IBabelResourceManager>().SingleInstance();

        // Configuration and language are shared, so a change is seen everywhere.
        builder.RegisterType<BabelConfig>().As<IBabelConfig>().SingleInstance();
        builder.RegisterType<Languages>().As<ILanguages>().SingleInstance();
        builder.RegisterType<HardwareType>().As<IHardwareType>().SingleInstance();
        builder.RegisterType<AppVersionServiceProvider>().As<IAppVersionServiceProvider>().SingleInstance();
        // The current session is the one the session manager holds.
        builder.Register(c => c.Resolve<ISessionManager>().GetSession()).As<ISession>().ExternallyOwned();

        // The dialog service also draws the spinner for the spinner task service.
        builder.Register(c => (ISpinnerUI)c.Resolve<IDialogService>()).As<ISpinnerUI>().SingleInstance();
        builder.RegisterType<SpinnerTaskService>().As<ISpinnerTaskService>().SingleInstance();
        builder.RegisterType<SpinnerTextProvider>().As<ISpinnerTextProvider>().SingleInstance();
        builder.RegisterType<CloseSpinnerTimeoutHandler>().As<ISpinnerTimeoutHandler>().SingleInstance();
        builder.RegisterType<HardTimeoutAwaiter>().As<IHardTimeoutAwaiter>().SingleInstance();

        builder.RegisterType<DynamicBackgroundTaskQueue>().As<IBackgroundTaskQueue>().SingleInstance();
        builder.RegisterType<AppLifecycleService>().As<IAppLifecycleService>().SingleInstance();
        builder.RegisterType<BabelTimer>().As<IBabelTimer>().SingleInstance();
        builder.RegisterType<CallbackRegistry>().As<ICallbackRegistry>().SingleInstance();
        builder.RegisterType<HapticFeedbackService>().As<IHapticFeedbackService>().SingleInstance();
        builder.RegisterType<DefaultWebRequestFactory>().As<IWebRequestFactory>().InstancePerDependency();
        builder.RegisterType<ImagesBackupManager>().As<IImagesBackupManager>().InstancePerDependency();

        // Printing
        builder.RegisterType<PrinterFactory>().As<IPrinterFactory>().InstancePerDependency();
        // Its layout table is static and filled by the constructor, which can run once a process.
        builder.RegisterType<PrintLayoutFactory>().As<IPrintLayoutFactory>().SingleInstance();
        builder.RegisterType<PrintContainerTagOperation>().As<IPrintContainerTagOperation>().InstancePerDependency();

        // Parameter objects of the SAP services and of every action. KeyListener and
        // EventAggregator are optional members of ActionConfig, hence the property injection.
        builder.RegisterType<SapCoreDeps>().AsSelf().InstancePerDependency();
        builder.RegisterType<SapUiDeps>().AsSelf().InstancePerDependency();
        builder.RegisterType<ActionConfig>().AsSelf().PropertiesAutowired().InstancePerDependency();
    }
}
