using System;
using System.Collections.Generic;
using System.Threading;
using Autofac;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Platforms.Android.Action;
using Vallalor.Babel.Platforms.Android.Permission;
using Vallalor.Babel.Platforms.Android.View;
using Vallalor.Babel.Platforms.Receiver;
using Prism.Events;
using Evsanix.DataCapture.Barcode.Capture;
using Evsanix.DataCapture.Barcode.Data;
using Evsanix.DataCapture.Core.Capture;
using Evsanix.DataCapture.Core.Source;

namespace Vallalor.Babel.Platforms.Android.Scanning.Evsanix;

/// <summary>
/// Singleton manager class for handling Evsanix barcode scanning functionality.
/// Manages Evsanix data capture context, camera source, barcode capture configuration,
/// and coordinates between different scanning components.
/// </summary>
public class EvsanixManager : IScannerManager, IDisposable
{
    /// <summary>
    /// Evsanix license key for SDK activation.
    /// </summary>
    public const string EVSANIX_LICENSE_KEY = "YOUR_EVSANIX_LICENSE_KEY";
    /// <summary>
    /// Under PublicationOnly, racing threads may each run the constructor, but only one instance is
    /// ever published.
    /// </summary>
    private static readonly Lazy<EvsanixManager> instance = new(() => new EvsanixManager(), LazyThreadSafetyMode.PublicationOnly);

    /// <summary>
    /// Gets the singleton instance of EvsanixManager.
    /// </summary>
    public static EvsanixManager Instance => instance.Value;
    private GlEvsanixAction? action;
    private INavigator navigator;
    private ILoggingService logging;
    private GlEvsanixView? glEvsanixView;
    private System.Action? androidScannerDataAction;
    private bool forwardingBarcode;
    private IScannerService.ScannerStates currentState = IScannerService.ScannerStates.Initialized;

    /// <summary>
    /// Gets the current camera instance used for data capture.
    /// </summary>
    public Camera? CurrentCamera { get; private set; } = Camera.GetCamera(CameraPosition.WorldFacing);

    /// <summary>
    /// Gets the recommended camera settings for barcode capture.
    /// </summary>
    public CameraSettings CameraSettings { get; } = BarcodeCapture.RecommendedCameraSettings;

    /// <summary>
    /// Initializes a new instance of the EvsanixManager class.
    /// Sets up data capture context, camera source, and barcode capture configuration.
    /// </summary>
    private EvsanixManager()
    {
        navigator = DIRegistration.Container!.Resolve<INavigator>()!;
        logging = DIRegistration.Container!.Resolve<ILoggingService>()!;
        // The constructor builds the capture context and limits decoding to Code 39, Code 128 and
        // Interleaved 2 of 5. Capture stays disabled until StartScanning runs.
        DataCaptureContext = DataCaptureContext.ForLicenseKey(EVSANIX_LICENSE_KEY);
        CurrentCamera?.ApplySettingsAsync(CameraSettings);
        DataCaptureContext.SetFrameSourceAsync(CurrentCamera);

        BarcodeCaptureSettings = BarcodeCaptureSettings.Create();
        var symbologies = new HashSet<Symbology>
        {
            Symbology.Code39,
            Symbology.Code128,
            Symbology.InterleavedTwoOfFive
        };

        BarcodeCaptureSettings.EnableSymbologies(symbologies);
        BarcodeCapture = BarcodeCapture.Create(DataCaptureContext, BarcodeCaptureSettings);
    }
    
    /// <summary>
    /// Attaches a new Android scanner action, detaching any previously attached.
    /// Wires up the data-changed callback.
    /// </summary>
    private void AttachAction(GlEvsanixAction action)
    {
        // The old action is unhooked first, so a replaced action no longer pushes state changes
        // into this manager.
        if (this.action is not null)
        {
            this.action.ScannerStateChanged -= HandleScannerStateChanged;
        }

        this.action = action ?? throw new ArgumentNullException(nameof(action));
        // This replaces the shared static barcode callback, so any callback set earlier stops
        // receiving scans.
        ABroadcastReceiver.ScannerCallback = OnManagerDataChanged;
        this.action.ScannerStateChanged += HandleScannerStateChanged;
    }

    /// <summary>
    /// Central barcode callback: closes the scan UI, notifies the Android
    /// callback and the session, and resets state to <see cref="IScannerService.ScannerStates.Initialized"/>.
    /// </summary>
    private void OnManagerDataChanged(string barcode)
    {
        if (forwardingBarcode)
        {
            return;
        }

        if (glEvsanixView is not null)
        {
            // The modal is closed before anyone is notified, so listeners see the scan view
            // already dismissed.
            navigator.CloseModalView();
            glEvsanixView = null;
        }

        androidScannerDataAction?.Invoke();
        forwardingBarcode = true;
        try
        {
            ABroadcastReceiver.ScannerCallback?.Invoke(barcode);
        }
        finally
        {
            forwardingBarcode = false;
        }
        
        // The state is set back to Initialized, so the next manual StartScanning call is not
        // stopped by the Enabled check.
        ScannerState = IScannerService.ScannerStates.Initialized;
    }
    
    public DataCaptureContext DataCaptureContext { get; private set; }
    public BarcodeCapture BarcodeCapture { get; private set; }
    public BarcodeCaptureSettings BarcodeCaptureSettings { get; private set; }

    /// <summary>
    /// Gets the current scanner state.
    /// </summary>
    public IScannerService.ScannerStates ScannerState {
        get => currentState;
        private set
        {
            currentState = value;
            // The event fires on every assignment, even when the value is unchanged.
            OnStateChanged?.Invoke(this, currentState);
        }
    }

    /// <summary>
    /// Event raised when the scanner state changes.
    /// </summary>
    public event EventHandler<IScannerService.ScannerStates>? OnStateChanged;

    /// <summary>
    /// Forwards scanner state changes from the Android action to the session.
    /// </summary>
    private void HandleScannerStateChanged(object? sender, IScannerService.ScannerStates newState)
    {
        ScannerState = newState;
    }

    /// <summary>
    /// Starts barcode scanning for manual scans only.
    /// Navigates to the Evsanix scanning view and enables barcode capture.
    /// </summary>
    /// <param name="isManualScanning">Whether scanning is triggered by a hardware trigger (<see langword="false"/>) or manually (<see langword="true"/>).</param>
    public async void StartScanning(bool isManualScanning = false)
    {
        // Only manual requests open the camera view, and hardware trigger calls are ignored here.
        if (ScannerState == IScannerService.ScannerStates.Enabled
            || !isManualScanning)
        {
            return;
        }
        
        if (CurrentCamera is not null)
        {
            // The state is marked Enabled before the first await, so a second call made during the
            // await returns early.
            ScannerState = IScannerService.ScannerStates.Enabled;
            await DataCaptureContext.SetFrameSourceAsync(CurrentCamera);
            BarcodeCapture.Enabled = true;
            
            IEventAggregator eventAggregator = DIRegistration.Container!.Resolve<IEventAggregator>()!;
            AttachAction(new GlEvsanixAction(eventAggregator));

            if (action is not null)
            {
                glEvsanixView = new GlEvsanixView(action);
                await navigator.NavigateToModalView(glEvsanixView);
            }
        }
    }

    /// <summary>
    /// Stops barcode scanning and disables the barcode capture.
    /// </summary>
    public async void StopScanning()
    {
        if (ScannerState != IScannerService.ScannerStates.Enabled)
        {
            BarcodeCapture.Enabled = false;
            await DataCaptureContext.SetFrameSourceAsync(null);
        }
    }

    /// <summary>
    /// Disposes unless <see cref="ScannerState"/> is <see cref="IScannerService.ScannerStates.Enabled"/> 
    /// </summary>
    public void Dispose()
    {
        StopScanning();
        // Dispose does nothing while a scan is Enabled, which leaves an active scan view with its
        // action.
        if (action is not null && ScannerState != IScannerService.ScannerStates.Enabled)
        {
            action.ScannerStateChanged -= HandleScannerStateChanged;
            action.Dispose();
            ScannerState = IScannerService.ScannerStates.Disposed;
            logging.Debug(this, "´Evsanix disposed");
        }
    }

    public void Initialize(System.Action? action = null)
    {
        // The action is stored and is called after each camera scan, before the barcode is
        // forwarded.
        androidScannerDataAction = action;
    }
}
