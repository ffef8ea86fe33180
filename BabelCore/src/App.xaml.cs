using System.Reflection;
using Autofac;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Config;

namespace Vallalor.Babel
{
    /// <summary>
    /// The application: App.xaml holds the app-wide styles and colours. The window shows MainView, a
    /// NavigationPage whose root the navigator sets on its first call (the login page).
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The navigation page of the main window; the navigator pushes the screens onto it.
        /// </summary>
        public static NavigationPage MainView { get; set; }

        public App()
        {
            InitializeComponent();
        }

        protected override Window CreateWindow(IActivationState activationState)
        {
            // The build's version (YYYY.MM.DD+HHMM) goes with every login, so SAP can refuse an
            // outdated one.
            DIRegistration.Container.Resolve<IBabelConfig>().Version = typeof(App).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()!.InformationalVersion;
            // Loads the offline ticket and what is stored with it, so an offline start logs in
            // from the ticket; the queued writes are finished when the window closes.
            IPersistenceConnection persistence = DIRegistration.Container.Resolve<IPersistenceConnection>();
            persistence.StartUp();
            DIRegistration.Container.Resolve<INavigator>().FirstCall();
            var window = new Window(MainView);
            window.Destroying += (_, _) => persistence.ShutDown();
            return window;
        }
    }
}
