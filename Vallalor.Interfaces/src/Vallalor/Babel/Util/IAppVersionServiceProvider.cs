/*
 * Returns the app's build number as an integer.
 */
namespace Vallalor.Babel.Util
{
    public interface IAppVersionServiceProvider
    {
        int AppBuildNumber();
    }
}
