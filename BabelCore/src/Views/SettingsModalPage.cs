using Autofac;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;

namespace Vallalor.Babel.Views
{
    /// <summary>
    /// Modal page opened from the header's settings icon; IsFromGlLogin tells whether it was opened
    /// on the login page. Close returns to the page below.
    /// </summary>
    public class SettingsModalPage : ContentPage
    {
        public SettingsModalPage(bool IsFromGlLogin)
        {
            this.IsFromGlLogin = IsFromGlLogin;
            Title = "Settings";
            BackgroundColor = Application.Current?.Resources.TryGetValue("fenvovan-light-grey", out var color) == true ? (Color)color : Colors.White;

            var closeButton = new Button { Text = "OK", AutomationId = "SettingsCloseButton", ClassId = "OKButton" };
            closeButton.Clicked += async (s, e) => await DIRegistration.Container.Resolve<INavigator>().CloseModalView();

            Content = new VerticalStackLayout
            {
                Padding = new Thickness(20),
                Spacing = 10,
                Children = { closeButton }
            };
        }

        public bool IsFromGlLogin { get; }
    }
}
