/*
 * Turns an M3 device's built-in scanner on and off with broadcast intents, and receives decoded
 * barcodes through a nested broadcast receiver. StartScanning registers ScanReceiver for the
 * barcode broadcast once, sends the enable broadcast and sets the state to Enabled. StopScanning
 * sends the disable broadcast, unregisters the receiver and returns the state to Initialized.
 * stateLock guards the state, the registration flag and the disposed flag in StartScanning,
 * StopScanning, ControlScanner and Dispose, and after Dispose the first three do nothing. Scanned
 * text reaches the app through the ScannerCallback inherited from ABroadcastReceiver.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using BabelGlobalUtil;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Platforms.Android.Permission;
using Vallalor.Babel.Platforms.Android.Scanning.Zebra;
using Vallalor.Babel.Platforms.Android.Zebra;
using Vallalor.Babel.Platforms.Receiver;
using AEnvironment = Android.OS.Environment;

namespace Vallalor.Babel.Platforms.Android.Scanning.M3;

/// <summary>
/// Scanner manager for M3 devices.
/// </summary>
public class M3ScannerManager : ABaseScannerManager
{
    /// <summary>
    /// Action that decoded scans arrive on; the receiver is registered for it, and OnReceive checks
    /// it again.
    /// </summary>
    private const string SCANNER_ACTION_BARCODE = "com.android.server.scannerservice.broadcast";
    public const string SCANNER_EXTRA_BARCODE_DATA = "m3scannerdata";
    public const string SCANNER_EXTRA_BARCODE_CODE_TYPE = "m3scanner_code_type";

    /// <summary>
    /// Sent with the scanneronoff extra set to 1 to enable or 0 to disable the scanner.
    /// </summary>
    private const string SCANNER_ACTION_ENABLE = "com.android.server.scannerservice.m3onoff";
    private const string SCANNER_EXTRA_ENABLE = "scanneronoff";

    private readonly ScanReceiver scanReceiver;
    /// <summary>
    /// Lets RegisterReceiver run only once, and UnregisterReceiver run only while the receiver is
    /// registered.
    /// </summary>
    private bool isReceiverRegistered;
    private bool isDisposed;

    private readonly object stateLock = new();
    
    /// <summary>
    /// Initializes a new instance of <see cref="M3ScannerManager"/>.
    /// </summary>
    public M3ScannerManager()
    {
        // Uses the base class logging. ScanReceiver throws ArgumentNullException if that is null,
        // so the manager cannot be built without it.
        scanReceiver = new ScanReceiver(logging!);
    }

    public override void StartScanning(bool isManualScanning = false)
    {
        lock (stateLock)
        {
            if (isDisposed)
            {
                logging?.Debug(this, "StartScanning called on disposed M3ScannerManager – ignoring.", null, nameof(StartScanning));
                return;
            }

            // A second start while Enabled neither re-registers nor sends another enable
            // broadcast.
            if (ScannerState == IScannerService.ScannerStates.Enabled)
            {
                return;
            }

            if (!isReceiverRegistered)
            {
                IntentFilter filter = new IntentFilter(SCANNER_ACTION_BARCODE);
                Application.Context.RegisterReceiver(scanReceiver, filter);
                isReceiverRegistered = true;
                logging?.Debug(this, "M3 ScanReceiver registered.", null, nameof(StartScanning));
            }

            // The state becomes Enabled only after the enable broadcast has been sent.
            Enable(true);
            ScannerState = IScannerService.ScannerStates.Enabled;
            logging?.Debug(this, "M3 scanner started.", null, nameof(StartScanning));
        }
    }

    public override void StopScanning()
    {
        lock (stateLock)
        {
            if (isDisposed)
            {
                logging?.Debug(this, "StopScanning called on disposed M3ScannerManager – ignoring.", null, nameof(StopScanning));
                return;
            }

            // The disable broadcast goes out even when the state is already Initialized. The early
            // return below skips only the unregister and the state change.
            Enable(false);

            if (ScannerState == IScannerService.ScannerStates.Initialized)
            {
                return;
            }

            if (isReceiverRegistered)
            {
                try
                {
                    Application.Context.UnregisterReceiver(scanReceiver);
                }
                catch (Exception ex)
                {
                    logging?.Error(this, "Error while unregistering M3 ScanReceiver in StopScanning.", ex, nameof(StopScanning));
                }

                // The flag is cleared even if unregistering threw, so the next StartScanning
                // registers the receiver again.
                isReceiverRegistered = false;
                logging?.Debug(this, "M3 ScanReceiver unregistered.", null, nameof(StopScanning));
            }

            ScannerState = IScannerService.ScannerStates.Initialized;
            logging?.Debug(this, "M3 scanner stopped.", null, nameof(StopScanning));
        }
    }

    /// <summary>
    /// This method takes no lock itself; each caller here holds stateLock when calling it.
    /// Broadcast errors are logged and swallowed, so the caller's state change still happens.
    /// </summary>
    private void Enable(bool enable)
    {
        try
        {
            Intent scanIntent = new Intent(SCANNER_ACTION_ENABLE);
            scanIntent.PutExtra(SCANNER_EXTRA_ENABLE, enable ? 1 : 0);
            Application.Context.SendBroadcast(scanIntent);
            logging?.Debug(this, "M3 scanner " + (enable ? "enabled" : "disabled") + " via broadcast.", null, nameof(Enable));
        }
        catch (Exception ex)
        {
            logging?.Error(this, "Error sending M3 scanner enable/disable broadcast.", ex, nameof(Enable));
        }
    }

    public override void Dispose()
    {
        lock (stateLock)
        {
            if (isDisposed)
            {
                return; // guard against double‑dispose
            }

            try
            {
                // Unlike StopScanning, this sends the disable broadcast only when the scanner is
                // Enabled.
                if (ScannerState == IScannerService.ScannerStates.Enabled)
                {
                    Enable(false);
                    ScannerState = IScannerService.ScannerStates.Initialized;
                }

                if (isReceiverRegistered)
                {
                    try
                    {
                        Application.Context.UnregisterReceiver(scanReceiver);
                    }
                    catch (Exception ex)
                    {
                        logging?.Error(this, "Error while unregistering M3 ScanReceiver in Dispose.", ex, nameof(Dispose));
                    }

                    isReceiverRegistered = false;
                }
            }
            finally
            {
                // Kept in finally, so the base cleanup, the receiver's disposal and the disposed
                // flag are applied even if disabling or unregistering throws.
                base.Dispose();
                // Dispose the receiver sub‑object
                scanReceiver?.Dispose();
                isDisposed = true;
                logging?.Debug(this, "M3ScannerManager disposed.", null, nameof(Dispose));
            }
        }
    }

    protected override void ControlScanner(ScannerPluginAction action)
    {
        lock (stateLock)
        {
            if (isDisposed)
            {
                logging?.Debug(this, "ControlScanner called on disposed M3ScannerManager – ignoring.", null, nameof(ControlScanner));
                return;
            }

            // Any action other than Enable disables the scanner.
            bool enable = action == ScannerPluginAction.Enable;
            Enable(enable);
        }
    }

    public override void Initialize(System.Action? action = null)
    {
        // No global initialization needed for M3.
    }
    
    /// <summary>
    /// Broadcast receiver used for handling decoded barcode data.
    /// </summary>
    public class ScanReceiver : ABroadcastReceiver, IDisposable
    {
        private readonly ILoggingService logging;
        
        /// <summary>
        /// Declared volatile, so a Dispose on another thread is seen by the next OnReceive, which
        /// then drops the intent.
        /// </summary>
        private volatile bool disposed;

        public ScanReceiver(ILoggingService loggingService)
        {
            logging = loggingService ?? throw new ArgumentNullException(nameof(loggingService));
        }
        
        /// <summary>
        /// Releases resources held by the receiver.
        /// </summary>
        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            // Call the base type's own Dispose so any unmanaged references
            // that might exist inside <see cref="ABroadcastReceiver"/> are released.
            base.Dispose();
        }

        /// <summary>
        /// Handles incoming broadcast intents and forwards scanned data to the registered callback.
        /// </summary>
        /// <param name="context">Android context.</param>
        /// <param name="intent">Intent containing scan data.</param>
        public override void OnReceive(Context? context, Intent? intent)
        {
            if (disposed)
                return;

            // A null intent or another action is ignored. A null or empty data extra is logged but
            // not forwarded.
            if (intent?.Action == SCANNER_ACTION_BARCODE)
            {
                string? sData = intent.GetStringExtra(SCANNER_EXTRA_BARCODE_DATA);
                logging.Debug(this, $"M3 Scanner_Data {sData}", null, nameof(OnReceive));

                if (!string.IsNullOrEmpty(sData))
                {
                    // ScannerCallback is the callback held by ABroadcastReceiver, which the
                    // Evsanix manager also assigns, so each scan goes to whichever callback is set
                    // at that moment.
                    ScannerCallback?.Invoke(sData);
                }
            }
        }
    }
}
