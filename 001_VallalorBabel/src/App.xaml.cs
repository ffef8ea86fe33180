using Autofac;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;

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
            DIRegistration.Container.Resolve<INavigator>().FirstCall();
            return new Window(MainView);
        }
    }
}
