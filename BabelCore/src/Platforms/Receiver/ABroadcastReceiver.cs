/*
 * Receives barcode scan broadcasts from Honeywell and Zebra scanners and passes non-empty scan
 * text to one shared static callback. A common abstract base resolves the logging service from the
 * DI container and holds ScannerCallback, which both receivers invoke, so whatever was assigned
 * last receives every scan. Each receiver reads its own intent extra and drops null intents and
 * empty data.
 */
using Android.App;
using Android.Content;
using Android.Runtime;

using Autofac;

using BabelGlobalUtil;

namespace Vallalor.Babel.Platforms.Receiver
{
    public abstract class ABroadcastReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Static, so it is shared by every receiver instance of both subclasses, since Android
        /// constructs receivers itself. While it is null, scans are only logged and then dropped.
        /// </summary>
        public static Action<string> ScannerCallback { get; set; }

        protected readonly ILoggingService log;

        protected ABroadcastReceiver()
        {
            // A failed resolve is swallowed and leaves log null. This is why every log call uses
            // ?., and a receiver can still be created and receive scans without logging.
            try
            {
                log = DIRegistration.Container.Resolve<ILoggingService>();
            }
            catch (Exception)
            {

            }
        }
    }

    /// <summary>
    /// Honeywell Barcode Scanner 
    /// 
    /// SOURCE TO DOCUMENTATION:
    /// 
    /// "https://developer.honeywell.com/documents/2928544/2933937/1977911-HSM-Android-SSI-Mobile-Developers-Guide%20-%20Rev%20F1.pdf
    /// ?_gl=1*1wjthw6*_gcl_au*MTA1MDM5NzI4MC4xNzM5NzMxMjgy*_ga*MTMzNDM1NTA4MS4xNzM5NzMxMjgy*_ga_ST88XX32SP*MTc0MDYxOTA5My4zLjEuMTc0MDYxOTM5Ni42MC4wLjA."
    /// 
    /// OTHER SOURCES:
    /// 
    /// https://docs.honeywellaidc.com/Home/scanoptions
    /// https://docs.honeywellaidc.com/TechPubs/Intents_k2.html
    /// 
    /// </summary>
    [BroadcastReceiver(Name = "com.vallalor.babel.HoneywellScanReceiver", Enabled = true, Exported = true)]
    [IntentFilter(new[] { "com.vallalor.babel.SCAN_DATA_BABEL" }, Categories = new[] { Intent.CategoryDefault })]
    [Preserve(AllMembers = true)] // Ensures the receiver is included in the build
    public class HoneywellScanReceiver : ABroadcastReceiver
    {
        public HoneywellScanReceiver()
        {
            
        }

        public override void OnReceive(Context context, Intent intent)
        {
            if (intent == null)
            {
                log?.Debug(this, "Intent is null, aborting OnReceive.");
                return;
            }

            // A missing "data" extra becomes an empty string, which the check below discards.
            var scannedData = intent.GetStringExtra("data") ?? string.Empty;

            // Every non-null broadcast is logged, including ones with empty data.
            log?.Debug(this, $"Received scanned data: {scannedData}");

            if (string.IsNullOrEmpty(scannedData)) return;

            ScannerCallback?.Invoke(scannedData);
        }
    }

    /// <summary>
    /// Zebra Barcode Scanner 
    /// 
    /// SOURCE TO DOCUMENTATION :
    /// 
    /// "https://techdocs.zebra.com/enterprise-browser/1-37/api/legacy_api/android/datawedge/"
    /// 
    /// SOURCE TO OFFICIAL SAMPLE :
    /// 
    /// "https://github.com/ZebraDevs/Barcode-Receiver-Examples-Repo/tree/main/EnterpriseBrowserApps/EB_Android_Barcode_with_Toast_App"
    /// 
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = true, Name = "com.vallalor.babel.ZebraScanReceiver")]
    [IntentFilter(new[] { "com.vallalor.babel", "com.symbol.datawedge.api.RESULT_ACTION" }, Categories = new[] { Intent.CategoryDefault })]
    [Preserve(AllMembers = true)] // Ensures the receiver is included in the build
    public class ZebraScanReceiver : ABroadcastReceiver
    {
        public ZebraScanReceiver()
        {

        }

        public override void OnReceive(Context context, Intent intent)
        {
            if (intent == null)
            {
                log?.Debug(this, "Intent is null, aborting OnReceive.");
                return;
            }

            // Only broadcasts that carry this extra are treated as scans. Other broadcasts
            // matching the filter are only logged.
            if (intent.HasExtra("com.symbol.datawedge.data_string"))
            {
               var scannedData = intent.GetStringExtra("com.symbol.datawedge.data_string");

                log?.Debug(this, $"Received scanned data: {scannedData}");

                // An extra that is present but null or empty is ignored without reaching the
                // callback.
                if (string.IsNullOrEmpty(scannedData)) return;

                ScannerCallback?.Invoke(scannedData);
            }
            else
            {
                log?.Debug(this, "Intent does not contain 'com.symbol.datawedge.data_string'.");
            }
        }

        
    }
}
