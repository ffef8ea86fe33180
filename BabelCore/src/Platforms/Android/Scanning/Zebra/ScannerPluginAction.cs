namespace Vallalor.Babel.Platforms.Android.Scanning.Zebra
{
    /// <summary>
    /// Actions to enable/disable scanner plugins
    /// </summary>
    public enum ScannerPluginAction
    {
        /// <summary>
        /// Values for turning a scanner plug-in on or off.
        /// </summary>
        Enable,
        Disable
    }
}
