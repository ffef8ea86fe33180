using Android.Content;
using Android.OS;
using Autofac;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;
using Vallalor.Babel.Config;
using Vallalor.Babel.Platforms.Android.Scanning;
using Vallalor.Babel.Platforms.Android.Scanning.Zebra;
using Vallalor.Babel.Util;
using ScannerState = Vallalor.Babel.Interface.IScannerService.ScannerStates;


namespace Vallalor.Babel.Platforms.Android.Zebra
{
    /// <summary>
    /// Abstract base class for barcode scanner managers on Android devices that encapsulates common functionality
    /// for different scanner hardware implementations.
    /// </summary>
    /// <remarks>
    /// This class provides a standardized interface for managing barcode scanners across different manufacturers
    /// and device types, following the Template Method pattern to define common operations while allowing
    /// customization through abstract methods.
    /// </remarks>
    public abstract class ABaseScannerManager : IScannerManager
    {
        /// <summary>
        /// Gets the current state of the scanner, indicating whether it's on standby, scanning, or disposed.
        /// </summary>
        /// <value>
        /// The current <see cref="ScannerState"/> value representing the scanner's operational state.
        /// </value>
        /// <remarks>
        /// Implementations should update this property to reflect changes in scanner state. Consumers can check
        /// this property to determine if the scanner is ready for use before attempting scanning operations.
        /// </remarks>
        public ScannerState ScannerState { get; protected set; } = ScannerState.Standby;

        /// <summary>
        /// Android application context required for hardware access and system services.
        /// </summary>
        protected readonly Context context;

        /// <summary>
        /// Logging service for diagnostics, error reporting, and operational status messages.
        /// </summary>
        protected readonly ILoggingService logging;

        /// <summary>
        /// Initializes a new instance of the <see cref="ABaseScannerManager"/> class.
        /// </summary>
        /// <remarks>
        /// Obtains required dependencies from the application's dependency injection container.
        /// </remarks>
        protected ABaseScannerManager()
        {
            // Dependencies come from the global container in the constructor, so it must be built
            // before any manager is created.
            context = DIRegistration.Container.Resolve<Context>();
            logging = DIRegistration.Container.Resolve<ILoggingService>();
        }

        /// <summary>
        /// Releases resources used by this scanner manager.
        /// </summary>
        /// <remarks>Call this method when the scanner manager is no longer needed to stop scanning and switch to the disposed state.</remarks>
        public virtual void Dispose()
        {
            // The disable broadcast is sent before the state becomes Disposed, and the Disposed
            // state stays final.
            StopScanning();
            ScannerState = ScannerState.Disposed;
        }

        /// <summary>
        /// Starts scanning for barcodes using the device's scanner hardware. 
        /// </summary>
        /// <param name="IsManualScanning">Specifies whether manual scanning is enabled; if true, scanning continues only while the scanner button is held down, and if false, scanning continues until a barcode is detected. The default is false.</param>
        public virtual void StartScanning(bool IsManualScanning = false)
        {
            // Enable the scanner plugin via DataWedge Intent.
            ControlScanner(ScannerPluginAction.Enable);

            // The state changes as soon as the broadcast is sent. No confirmation from the scanner
            // is awaited.
            ScannerState = ScannerState.Scanning;
            logging.Debug(this, "Scanner started scanning.");
        }

        /// <summary>
        /// Stop barcode scanning on the device.
        /// </summary>
        public virtual void StopScanning()
        {
            // Disable the scanner plugin via DataWedge Intent.
            ControlScanner(ScannerPluginAction.Disable);

            // The state returns to Standby right after the disable broadcast, again without any
            // confirmation.
            ScannerState = ScannerState.Standby;
            logging.Debug(this, "Scanner stopped scanning.");
        }

        /// <summary>
        /// Controls whether the scanner plugin is enabled or disabled.
        /// </summary>
        /// <param name="disable">Specifies the action to enable or disable the scanner plugin.</param>
        protected abstract void ControlScanner(ScannerPluginAction disable);

        /// <summary>
        /// Initializes the barcode scanner with optional additional configuration.
        /// </summary>
        /// <param name="action">Optional action to be executed after the basic initialization is complete.</param>
        public abstract void Initialize(Action? action = null);

        /// <summary>
        /// Lock object used to synchronize critical sections during initialization and shutdown operations.
        /// </summary>
        protected static readonly object scannerControlLock = new();

        /// <summary>
        /// Indicates whether the DataWedge profile has been successfully installed on the device.
        /// </summary>
        /// <remarks>
        /// This flag tracks the profile installation state to prevent duplicate installation attempts
        /// and to provide queryable state for application logic.
        /// </remarks>
        protected bool isInstalled = false;

        /// <summary>
        /// Semaphore used to ensure thread-safe access during profile import operations.
        /// Prevents multiple simultaneous import operations which could cause resource contention.
        /// </summary>
        protected static readonly SemaphoreSlim importLock = new SemaphoreSlim(1, 1);
    }
}
