/*
 * Reports the main display's size in device-independent units and counts a screen as small when
 * that height is under 600.
 */
namespace Vallalor.Babel.Util
{
    using Microsoft.Maui.Devices;

    public static class ScreenHelper
    {
        public static (double Width, double Height) GetScreenSizeDp()
        {
            var displayInfo = DeviceDisplay.MainDisplayInfo;
            var density = displayInfo.Density;

            // Pixels are divided by density, so 1080 by 2400 at density 3 gives 360 by 800.
            double widthDp = displayInfo.Width / density;
            double heightDp = displayInfo.Height / density;

            return (widthDp, heightDp);
        }

        public static bool IsSmallScreen()
        {
            var (_, heightDp) = GetScreenSizeDp();
            return heightDp < 600;
        }
    }
}
