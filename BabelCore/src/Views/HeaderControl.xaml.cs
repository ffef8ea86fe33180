/*
 * Handles a tap on the header image by playing a brief shrink-and-restore animation, then opening
 * a SettingsModalPage as a modal with the static login flag. An instance flag blocks overlapping
 * taps until that finishes.
 */
using Autofac;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;
using System.Diagnostics;

namespace Vallalor.Babel.Views
{
    public partial class HeaderControl : ContentView
    {
        /// <summary>
        /// Static, so every header instance passes the same value.
        /// </summary>
        public static bool IsFromGlLogin { get; internal set; } = false;
        private bool isNavigating;
        public HeaderControl()
        {
            InitializeComponent();
        }
        private async void OnImageTapped(object? sender, EventArgs e)
        {
            var logger = DIRegistration.Container.Resolve<ILoggingService>();
            logger.Debug(this, $"OnImageTapped called. Sender={sender?.GetType().Name ?? "null"}");

            // Fallback guard: prevent double navigation if button visibility
            // might have changed between the first tap and the second tap.
            if (isNavigating)
            {
                logger.Debug(this, "OnImageTapped ignored, navigation already in progress.");
                return;
            }

            try
            {
                // Set before any await so a second tap mid-animation returns at the guard.
                isNavigating = true;

                if (sender is Image img)
                {
                    // Scales to 90% and back, 80 ms each; skipped for non-Image senders.
                    await img.ScaleTo(0.9, 80);
                    await img.ScaleTo(1, 80);
                }

                var navigator = DIRegistration.Container.Resolve<INavigator>();

                await navigator.NavigateToModalView(new SettingsModalPage(IsFromGlLogin: IsFromGlLogin));
            }
            finally
            {
                // In finally so a failed navigation can't leave taps blocked.
                isNavigating = false;
            }
        }
    }
}
