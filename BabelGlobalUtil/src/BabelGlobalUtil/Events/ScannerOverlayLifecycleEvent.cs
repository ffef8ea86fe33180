using Prism.Events;

namespace BabelGlobalUtil.Events
{
    /// <summary>
    /// Publishes **true** when the scanner overlay becomes *visible*
    /// and **false** when it is *hidden*.
    /// </summary>
    public sealed class ScannerOverlayLifecycleEvent : PubSubEvent<bool>
    {
    }
}
