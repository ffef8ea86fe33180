using Android.Content;
using Com.Evsanix.Datacapture.Core.Data;
using Com.Evsanix.Datacapture.Core.Source;
using Com.Evsanix.Datacapture.Core.Ui;
using Java.Interop;
using Vallalor.Babel.Config;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Platforms.Android.Scanning;
using Vallalor.Babel.Platforms.Android.Scanning.M3;
using Vallalor.Babel.Platforms.Android.Scanning.Evsanix;
using Vallalor.Babel.Platforms.Receiver;
using Vallalor.Babel.Platforms.Android.Zebra;
using Vallalor.Babel.Util;
using Prism.Events;
using BabelGlobalUtil.Events;
using ScannerState = Vallalor.Babel.Interface.IScannerService.ScannerStates;
using DeviceType = Vallalor.Babel.Interface.DeviceType;
using BabelGlobalUtil;



namespace Vallalor.Babel.Platforms.Android.Services
{
    /// <summary>
    /// Android-specific implementation of the scanner service.
    /// Manages the initialization and lifecycle of barcode scanners on Android devices.
    /// </summary>
    public class AndroidScannerService : IScannerService
    {
        /// <summary>
        /// Service for logging debug and error information
        /// </summary>
        private readonly ILoggingService loggingService;

        /// <summary>
        /// Android application context for accessing system resources
        /// </summary>
        private readonly Context context;

        /// <summary>
        /// Event aggregator for publishing and subscribing to application events
        /// </summary>
        private readonly IEventAggregator eventAggregator;

        /// <summary>
        /// The scanner manager instance for the specific device type
        /// </summary>
        private IScannerManager? scannerManager;

        /// <summary>
        /// Flag indicating whether the scanner profile has been successfully installed
        /// </summary>
        private bool isInstalled;

        /// <summary>
        /// A synchronization object for controlling access to critical sections of code related
        /// to the scanner service and its associated resources.
        /// </summary>
        private readonly object scannerLock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="AndroidScannerService"/> class.
        /// </summary>
        /// <param name="loggingService">The logging service for debugging and error tracking.</param>
        /// <param name="context">The Android application context.</param>
        /// <param name="eventAggregator">The event aggregator for application events.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when any of the required parameters is null.
        /// </exception>
        [Inject]
        public AndroidScannerService(
            ILoggingService loggingService,
            Context context,
            IEventAggregator eventAggregator)
        {
            this.loggingService = loggingService ?? throw new ArgumentNullException(nameof(loggingService));
            this.context = context ?? throw new ArgumentNullException(nameof(context));
            this.eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
        }

        /// <summary>
        /// Initializes the appropriate scanner manager based on the detected device type.
        /// Creates manager instances for Zebra, M3, Honeywell, or camera-based scanners.
        /// Any failure is logged and leaves the service without a scanner manager.
        /// </summary>
        public void InitializeScanner()
        {
            // The same lock guards initialization, state queries, start/stop and Dispose, so none
            // of them sees a half-assigned manager.
            lock (scannerLock)
            {
                try
                {
                        scannerManager?.Dispose();
                        scannerManager = null;

                        var deviceType = GetDeviceType();
                        loggingService.Debug(this, $"Initializing scanner for device type: {deviceType}");

                        // Each branch also sets or clears the static
                        // ABroadcastReceiver.ScannerCallback. Only the branch that ran last
                        // determines where barcodes go.
                        scannerManager = deviceType switch
                        {
                            DeviceType.Zebra => CreateAndInitializeManager(() =>
                                new ZabraScannerManager(isInstalled, OnScannerProfileInstalled)),

                            DeviceType.M3 => CreateAndInitializeManager(() =>
                                new M3ScannerManager()),

                            DeviceType.Honeywell => CreateAndInitializeManager(() =>
                                new HoneywellScannerManager(isInstalled, OnScannerProfileInstalled)),

                            DeviceType.Camera => InitializeAndroidWithCameraScanner(),

                            DeviceType.Unsupported => HandleUnsupportedDevice(),

                            _ => HandleUnsupportedDevice()
                        };
                    }
                    catch (Exception ex)
                    {
                        loggingService.Error(this, "Scanner initialization failed.", ex);
                        // After a failure the manager is null and the callback cleared, so
                        // ScannerState reports Unavailable.
                        scannerManager = HandleUnsupportedDevice();
                    }
            }
        }

        /// <summary>
        /// Callback method invoked when the scanner profile installation is complete.
        /// Updates the installation status flag.
        /// </summary>
        /// <param name="success">True if the scanner profile is installed successfully; otherwise, false.</param>
        private void OnScannerProfileInstalled(bool success)
        {
            loggingService.Debug(this, $"PDA Scanning profile installation complete. Success: {success}");
            // May be called from the profile import outside scannerLock. The value is read only
            // when the next manager is created.
            this.isInstalled = success;
        }

        /// <summary>
        /// Creates and initializes a scanner manager instance using the provided factory method.
        /// Sets up the barcode callback to handle scanned barcodes.
        /// </summary>
        /// <param name="factory">Factory method that creates the appropriate scanner manager instance.</param>
        /// <returns>The initialized scanner manager instance.</returns>
        private IScannerManager CreateAndInitializeManager(Func<IScannerManager> factory)
        {
            var manager = factory();
            manager.Initialize();
            // The callback is set only after Initialize returns. If Initialize throws, the catch
            // in InitializeScanner clears it instead.
            ABroadcastReceiver.ScannerCallback = OnManagerDataChanged;
            return manager;
        }

        /// <summary>
        /// Initializes the Android scanner with camera support.
        /// The barcode callback is set once the camera scanner has been initialized.
        /// </summary>
        /// <returns>The initialized Evsanix scanner manager instance.</returns>
        private IScannerManager InitializeAndroidWithCameraScanner()
        {
            loggingService.Debug(this, "Initializing Android scanner with camera...");

            // A shared singleton, so Dispose on this service disposes the same instance every
            // caller gets.
            var manager = EvsanixManager.Instance;
            // The barcode callback is wired only when Evsanix invokes this continuation. Scans
            // before that are not forwarded.
            manager.Initialize(() =>
            {
                ABroadcastReceiver.ScannerCallback = OnManagerDataChanged;
         
            });
            
            return manager;
        }

        /// <summary>
        /// Handles initialization for unsupported device types.
        /// Logs the information and returns null as no scanner manager is created.
        /// </summary>
        /// <returns>Always returns null for unsupported device types.</returns>
        private IScannerManager? HandleUnsupportedDevice()
        {
            // Clearing the static callback stops barcodes from being routed to a previous manager.
            ABroadcastReceiver.ScannerCallback = null;
            loggingService.Debug(this, "Unsupported PDA device. Scanner manager not initialized.");
            return null;
        }

        /// <summary>
        /// Gets the current state of the barcode scanner.
        /// </summary>
        /// <returns>The current ScannerState, or ScannerState.Unavailable if no scanner manager is initialized.</returns>
        public ScannerState ScannerState()
        {
            lock (scannerLock)
            {
                // A null manager, such as on an unsupported device or after Dispose, reports
                // Unavailable.
                return scannerManager?.ScannerState ?? IScannerService.ScannerStates.Unavailable;
            }
        }

        /// <summary>
        /// Starts the barcode scanning operation using the initialized scanner manager.
        /// </summary>
        /// <param name="isManualScanning">True if manual scanning mode should be used; otherwise, false for automatic scanning.</param>
        public void StartScanning(bool isManualScanning = false)
        {
            lock (scannerLock)
            {
                scannerManager?.StartScanning(isManualScanning);
            }
        }

        /// <summary>
        /// Stops the barcode scanning operation using the initialized scanner manager.
        /// </summary>
        public void StopScanning()
        {
            lock (scannerLock)
            {
                scannerManager?.StopScanning();
            }
        }

        /// <summary>
        /// Releases the resources used by the Android scanner manager.
        /// Disposes the scanner manager and removes the barcode callback subscription.
        /// </summary>
        public void Dispose()
        {
            loggingService.Debug(this, "Disposing AndroidScannerService...");

            lock (scannerLock)
            {
                // Dispose can be repeated: the second call finds a null manager and only clears
                // the callback again.
                if (scannerManager != null)
                {
                    scannerManager.Dispose();
                    scannerManager = null;
                }

                ABroadcastReceiver.ScannerCallback = null;
                loggingService.Debug(this, "AndroidScannerService disposed successfully.");
            }
        }

        /// <summary>
        /// Handles barcode scanned events from the scanner manager.
        /// Publishes the scanned barcode through the event aggregator for application-wide distribution.
        /// </summary>
        /// <param name="barcode">The scanned barcode string.</param>
        private void OnManagerDataChanged(string barcode)
        {
            // The barcode string is forwarded unchanged to all BarcodeScannedEvent subscribers.
            eventAggregator.GetEvent<BarcodeScannedEvent>().Publish(barcode);
        }

        /// <summary>
        /// Determines the device type based on hardware manufacturer and available features.
        /// Identifies Zebra, M3, Honeywell devices or falls back to checking for camera availability.
        /// </summary>
        /// <returns>The detected device type enumeration value.</returns>
        public DeviceType GetDeviceType()
        {
            // The match is a case-insensitive substring test, and order matters. Any manufacturer
            // containing "m3" that is not Zebra maps to M3 before Honeywell is checked.
            string manufacturer = global::Android.OS.Build.Manufacturer?.ToLowerInvariant() ?? string.Empty;

            if (manufacturer.Contains("zebra"))
            {
                return DeviceType.Zebra;
            }

            if (manufacturer.Contains("m3"))
            {
                return DeviceType.M3;
            }

            if (manufacturer.Contains("honeywell"))
            {
                return DeviceType.Honeywell;
            }

            // The camera fallback is used only when no known manufacturer matched.
            if (HasCamera())
            {
                return DeviceType.Camera;
            }

            return DeviceType.Unsupported;
        }

        /// <summary>
        /// Checks if the device has camera hardware support.
        /// Used to determine if camera-based barcode scanning is available.
        /// </summary>
        /// <returns>True if the device has camera hardware; otherwise, false.</returns>
        private bool HasCamera()
        {
            var pm = context.PackageManager;
            // A null PackageManager is treated as no camera.
            bool hasCamera = pm?.HasSystemFeature(global::Android.Content.PM.PackageManager.FeatureCamera) ?? false;
            return hasCamera;
        }
    }
}
