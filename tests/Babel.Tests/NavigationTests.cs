using System.Globalization;
using System.Xml.Linq;
using Autofac;
using BabelGlobalUtil;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using TextHost;
using Vallalor.Babel;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Navigation;
using Xunit;

namespace Babel.Tests
{
    public class NavigationTests
    {
        /// <summary>
        /// Every view navigation.xml names resolves from the app's container, loads its XAML with the
        /// app's styles and gets the action navigation.xml gives it. The only test that builds the
        /// app in this process (the container can be set once a process).
        /// </summary>
        [Fact]
        public void EveryViewOfTheNavigationLoadsWithItsAction()
        {
            string home = Directory.CreateTempSubdirectory("babel-views-").FullName;
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", home);
            // A desktop always has a user culture (the text host gives en-US where none is set).
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("en-US");
            var ui = new UiThread();
            HostPlatform.InstallServices(ui, new FilePreferences(Path.Combine(home, "prefs.json")), typeof(MauiProgram).Assembly);
            var failures = ui.Invoke(() =>
            {
                MauiApp mauiApp = MauiProgram.CreateMauiApp();
                var app = (Application)mauiApp.Services.GetService(typeof(IApplication))!;
                HostPlatform.AttachApplication(app, mauiApp.Services, ui, () => { });
                var navigation = XDocument.Load(typeof(ANavigator).Assembly.GetManifestResourceStream("BabelGlobalUtil.Resources.Raw.navigation.xml")!);
                var problems = new List<string>();
                foreach (XElement view in navigation.Descendants("view"))
                {
                    string name = view.Attribute("name")!.Value;
                    try
                    {
                        Type type = typeof(MauiProgram).Assembly.GetType(view.Attribute("class")!.Value, true)!;
                        var page = (Page)DIRegistration.Container.Resolve(type);
                        string action = view.Attribute("action")?.Value ?? string.Empty;
                        if (action != string.Empty && page.BindingContext?.GetType().FullName != action)
                        {
                            problems.Add($"{name}: action {page.BindingContext?.GetType().FullName ?? "none"}, navigation.xml says {action}");
                        }
                    }
                    catch (Exception ex)
                    {
                        problems.Add($"{name}: {ex.GetBaseException().Message}");
                    }
                }
                // As the window's Destroying does: the database writer thread is one a process.
                DIRegistration.Container.Resolve<IPersistenceConnection>().ShutDown();
                return problems;
            });
            Assert.True(navigation_has_views(), "navigation.xml holds no view");
            Assert.True(failures.Count == 0, string.Join("\n", failures));

            static bool navigation_has_views() => XDocument.Load(typeof(ANavigator).Assembly.GetManifestResourceStream("BabelGlobalUtil.Resources.Raw.navigation.xml")!).Descendants("view").Count() > 90;
        }
    }
}
