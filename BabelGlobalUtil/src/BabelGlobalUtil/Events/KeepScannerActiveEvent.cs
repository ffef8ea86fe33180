using Prism.Events;

namespace BabelGlobalUtil.Events
{
    /// <summary>
    /// Controls whether the barcode overlay should remain open after a scan.
    /// true = keep scanner open after each scan
    /// false = close scanner after first scan (default behavior)
    /// </summary>
    public class KeepScannerActiveEvent : CachedEvent<bool>
    {

    }
}
