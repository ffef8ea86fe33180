using System.ComponentModel;
using System.Runtime.CompilerServices;
using Android.Content;
using BabelGlobalUtil.Events.MessageKeys;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Platforms.Receiver;
using Prism.Events;
using Evsanix.DataCapture.Barcode.Capture;
using Evsanix.DataCapture.Barcode.Data;
using Evsanix.DataCapture.Core.Capture;
using Evsanix.DataCapture.Core.Source;
using Evsanix.DataCapture.Core.UI.Viewfinder;
using BarcodeCaptureEventArgs = Evsanix.DataCapture.Barcode.Capture.BarcodeCaptureEventArgs;
using System;
namespace Vallalor.Babel.Platforms.Android.Action;

/// <summary>
/// Evsanix barcode scanner implementation for PDA (Android) devices.
/// </summary>
/// <remarks>
/// After each scan, scanning is disabled and the camera is switched off.
///
/// Lifecycle events ResumeEvent / SleepEvent are subscribed so the camera frame source
/// is paused and resumed without tearing it down.
/// </remarks>
public class GlEvsanixAction : ABroadcastReceiver, INotifyPropertyChanged, IDisposable
{
    public event EventHandler<IScannerService.ScannerStates>? ScannerStateChanged;

    private readonly EventHandler<BarcodeCaptureEventArgs> barcodeScannedHandler;
    private readonly Action resumeHandler;
    private readonly Action sleepHandler;
    private bool disposed;

    private IViewfinder? viewfinder;
    public IViewfinder? Viewfinder
    {
        get => viewfinder;
        set { viewfinder = value; OnPropertyChanged(); }
    }

    private IEventAggregator eventAggregator;

    /// <summary>Camera controlled by <see cref="Platforms.Android.Scanning.Evsanix.EvsanixManager"/>.</summary>
    public Camera Camera { get; } = Scanning.Evsanix.EvsanixManager.Instance.CurrentCamera;

    /// <summary>Data capture context.</summary>
    public DataCaptureContext DataCaptureContext { get; } = Scanning.Evsanix.EvsanixManager.Instance.DataCaptureContext;

    /// <summary>Barcode capture instance.</summary>
    public BarcodeCapture BarcodeCapture { get; } = Scanning.Evsanix.EvsanixManager.Instance.BarcodeCapture;

    /// <summary>Feedback emitted on successful scan.</summary>
    public Evsanix.DataCapture.Core.Common.Feedback.Feedback Feedback { get; } = Evsanix.DataCapture.Core.Common.Feedback.Feedback.DefaultFeedback;

    private IScannerService.ScannerStates scannerState;
    /// <summary>Current scanner state — Idle when camera is sleeping, Scanning when active.</summary>
    public IScannerService.ScannerStates ScannerState
    {
        get => scannerState;
        set
        {
            scannerState = value;
            OnPropertyChanged();
            ScannerStateChanged?.Invoke(this, value);
        }
    }

    public GlEvsanixAction(IEventAggregator eventAggregator)
    {
        this.eventAggregator = eventAggregator;

        // Handlers are kept in fields so that Dispose and UnsubscribeFromAppMessages remove the
        // same delegate instances that were added.
        barcodeScannedHandler = async (sender, args) => await OnBarcodeScanned(sender, args);
        BarcodeCapture.BarcodeScanned += barcodeScannedHandler;

        resumeHandler = async () => await OnResumeAsync();
        sleepHandler = async () => await OnSleep();

        SubscribeToAppMessages();

        BarcodeCapture.Feedback.Success = new Evsanix.DataCapture.Core.Common.Feedback.Feedback(
            Evsanix.DataCapture.Core.Common.Feedback.Vibration.DefaultVibration);

        // This sets the field directly, so no PropertyChanged fires for the initial viewfinder.
        viewfinder = new RectangularViewfinder(RectangularViewfinderStyle.Rounded, RectangularViewfinderLineStyle.Bold);
        // No outside handler can be attached yet, so this only sets the starting state.
        ScannerState = IScannerService.ScannerStates.Scanning;
    }

    /// <summary>Pauses the camera frame source when the screen sleeps. Does NOT stop barcode capture.</summary>
    public Task OnSleep()
    {
        ScannerState = IScannerService.ScannerStates.Idle;
        // With no camera the task completes at once, and the state still goes to Idle.
        return Camera?.SwitchToDesiredStateAsync(FrameSourceState.Off) ?? Task.CompletedTask;
    }

    /// <summary>Resumes the camera frame source when the screen wakes, requesting camera permission if needed.</summary>
    public async Task OnResumeAsync()
    {
        // The state reads Scanning even if permission is then denied and the camera stays off.
        ScannerState = IScannerService.ScannerStates.Scanning;

        var status = await Microsoft.Maui.ApplicationModel.Permissions.CheckStatusAsync<Microsoft.Maui.ApplicationModel.Permissions.Camera>();
        if (status != Microsoft.Maui.ApplicationModel.PermissionStatus.Granted)
        {
            // A denied request is not retried here; the next resume checks again.
            status = await Microsoft.Maui.ApplicationModel.Permissions.RequestAsync<Microsoft.Maui.ApplicationModel.Permissions.Camera>();
            if (status == Microsoft.Maui.ApplicationModel.PermissionStatus.Granted)
            {
                await ResumeFrameSource();
            }
        }
        else
        {
            await ResumeFrameSource();
        }
    }

    private Task ResumeFrameSource()
        => Camera?.SwitchToDesiredStateAsync(FrameSourceState.On) ?? Task.CompletedTask;

    /// <summary>
    /// Barcode scan callback — emits feedback, forwards barcode data to the scanner callback,
    /// then disables scanning and switches camera to Off.
    /// </summary>
    private async Task OnBarcodeScanned(object? sender, BarcodeCaptureEventArgs args)
    {
        // A session can report no newly recognized code. In that case the method returns without
        // feedback, a state change or a camera change.
        if (args.Session.NewlyRecognizedBarcode == null)
            return;

        Feedback.Emit();

        var barcode = args.Session.NewlyRecognizedBarcode;
        // Capture is disabled before the code is forwarded, so no second scan event arrives while
        // the callback runs. Nothing in this class turns capture back on, and resuming the camera
        // alone does not re-enable it.
        BarcodeCapture.Enabled = false;

        var description = new SymbologyDescription(barcode.Symbology);

        // A null or empty payload is not forwarded, but feedback, disabling and switching the
        // camera off still happen.
        if (!string.IsNullOrEmpty(barcode.Data))
        {
            ABroadcastReceiver.ScannerCallback?.Invoke(barcode.Data);
        }

        // Idle is raised before the camera switch is awaited, so listeners see it while the camera
        // may still be on.
        ScannerState = IScannerService.ScannerStates.Idle;

        if (Camera != null)
        {
            await Camera.SwitchToDesiredStateAsync(FrameSourceState.Off);
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;
    public void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>Unsubscribes event handlers and releases resources.</summary>
    public new void Dispose()
    {
        // Repeat calls return early, so base.Dispose runs only once from here.
        if (disposed) return;
        disposed = true;

        BarcodeCapture.BarcodeScanned -= barcodeScannedHandler;
        UnsubscribeFromAppMessages();
        // This drops outside subscribers so they are not kept alive by this instance.
        ScannerStateChanged = null;

        base.Dispose();
    }

    private void SubscribeToAppMessages()
    {
        eventAggregator.GetEvent<ResumeEvent>().Subscribe(resumeHandler!);
        eventAggregator.GetEvent<SleepEvent>().Subscribe(sleepHandler!);
    }

    private void UnsubscribeFromAppMessages()
    {
        eventAggregator.GetEvent<ResumeEvent>().Unsubscribe(resumeHandler!);
        eventAggregator.GetEvent<SleepEvent>().Unsubscribe(sleepHandler!);
    }

    public override void OnReceive(Context? context, Intent intent)
    {
    }

}
