/*
 * Each test starts the app, types a user into field 3 and a password into field 4, taps 8 and
 * checks only the last screen. DRIVER sees the delivery and loading entries but not Filling, a
 * wrong password keeps the login view with its message, and a ja-JP culture still reaches the
 * application menu.
 */
using Xunit;

namespace Babel.Tests
{
    public class LoginTests
    {
        [Fact]
        public void SeedUserLogsInAndSeesTheApplicationsItsRightsAllow()
        {
            using var app = AppRun.Start();
            string output = app.Run("type 3 DRIVER", "type 4 driver", "tap 8");
            string menu = AppRun.LastScreen(output);
            Assert.Contains("=== GlSelectApplicationView ===", menu);
            Assert.Contains("Online delivery", menu);
            Assert.Contains("Load vehicle", menu);
            Assert.DoesNotContain("Filling", menu);
        }

        [Fact]
        public void WrongPasswordIsRefusedAndTheUserStaysOnTheLoginPage()
        {
            using var app = AppRun.Start();
            string output = app.Run("type 3 MEYER", "type 4 wrong", "tap 8");
            string screen = AppRun.LastScreen(output);
            Assert.Contains("=== GlLoginView ===", screen);
            Assert.Contains("Wrong password", screen);
        }

        [Fact]
        public void UserOnADeviceInAnUnlistedLanguageLogsIn()
        {
            using var app = AppRun.Start();
            // The culture is set before Run is called, and the login must still succeed under
            // ja-JP.
            app.Culture = "ja-JP";
            string output = app.Run("type 3 MEYER", "type 4 secret", "tap 8");
            Assert.Contains("=== GlSelectApplicationView ===", AppRun.LastScreen(output));
        }
    }
}
