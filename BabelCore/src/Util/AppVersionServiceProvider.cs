/*
 * Returns the app build number by converting the platform build string to an integer.
 */
namespace Vallalor.Babel.Util;

public class AppVersionServiceProvider : IAppVersionServiceProvider
{
    public int AppBuildNumber()
    {
        return Convert.ToInt32(AppInfo.BuildString);
    }
}
