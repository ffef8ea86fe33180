/*
 * Shows the latest scanned barcode in a MAUI view and hands it to a bound command when the OK
 * button is pressed. While the view has a parent it listens for BarcodeScannedEvent through the
 * event aggregator, but it only accepts scans while the onScreen flag is set; Loaded, Unloaded and
 * IsVisible or Parent changes keep that flag up to date. Each non-empty scan is shown as received
 * in ZBarcodeValue and upper-cased into the two-way BarcodeText. In continuous mode each scan
 * schedules a scanner restart three seconds later, and a newer scan or leaving the screen cancels
 * it. The continuous flag is copied into the session whenever it changes.
 */
using System.ComponentModel;
using Vallalor.Babel.Interface;
using System.Windows.Input;
using Vallalor.Babel.Util;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using PellaLix.Session;
using PellaLix.Session.Util;
using BabelGlobalInterface.Interface;
using Autofac;
using BabelGlobalUtil;
using Prism.Events;
using BabelGlobalUtil.Events;

using DeviceType = Vallalor.Babel.Interface.DeviceType;
namespace Vallalor.Babel.Views;

public partial class Z_Barcode : ContentView, IDisposable
{
    #region Bindable Properties

    // Command used when the OK button is clicked
    public static readonly BindableProperty BarcodeOkCommandProperty =
        BindableProperty.Create(
            nameof(BarcodeOkCommand),
            typeof(ICommand),
            typeof(Z_Barcode));

    // Bindable property for the barcode text
    public static readonly BindableProperty BarcodeTextProperty =
        BindableProperty.Create(
            nameof(BarcodeText),
            typeof(string),
            typeof(Z_Barcode),
            default(string),
            BindingMode.TwoWay);

    // Class id for OK button (automation / styling)
    public static readonly BindableProperty OkButtonClassIdProperty =
        BindableProperty.Create(
            nameof(OkButtonClassId),
            typeof(string),
            typeof(Z_Barcode),
            propertyChanged: OnOkButtonClassIdChanged);

    /// <summary>
    /// Two-way flag for continuous scanning; every change is written to the current session by
    /// OnIsContinuousScanChanged.
    /// </summary>
    public static readonly BindableProperty IsContinuousScanProperty =
        BindableProperty.Create(nameof(IsContinuousScan), typeof(bool), typeof(Z_Barcode), false, BindingMode.TwoWay, propertyChanged: OnIsContinuousScanChanged);

    public ICommand BarcodeOkCommand
    {
        get => (ICommand)GetValue(BarcodeOkCommandProperty);
        set => SetValue(BarcodeOkCommandProperty, value);
    }

    public string BarcodeText
    {
        get => (string)GetValue(BarcodeTextProperty);
        set => SetValue(BarcodeTextProperty, value);
    }

    public string OkButtonClassId
    {
        get => (string)GetValue(OkButtonClassIdProperty);
        set => SetValue(OkButtonClassIdProperty, value);
    }

    private static void OnOkButtonClassIdChanged(BindableObject bindable, object oldVal, object newVal)
    {
        // If OkButton is null the new class id is dropped, and nothing in this class applies it
        // later.
        if (bindable is Z_Barcode view && view.OkButton != null)
        {
            view.OkButton.ClassId = newVal as string;
        }
    }

    public bool IsContinuousScan
    {
        get => (bool)GetValue(IsContinuousScanProperty);
        set => SetValue(IsContinuousScanProperty, value);
    }
    private static void OnIsContinuousScanChanged(BindableObject bindable, object oldVal, object newVal)
    {
        if (bindable is Z_Barcode view && newVal is bool v)
        {
            // The constructor sets IsContinuousScan from the session, so a true session value
            // comes back here and is written to the session unchanged.
            view.sessionManager.GetSession().IsContinuousScan = v;
        }
    }
    #endregion

    #region  Constructor, property change handling

    readonly IEventAggregator eventAggregator;
    readonly IUIDispatcherService uiDispatcher;
    readonly IScannerService scannerService;
    readonly ILoggingService log;
    readonly ISessionManager sessionManager;
    /// <summary>
    /// Token for the barcode event subscription; it exists only while the view has a parent.
    /// </summary>
    IDisposable? barcodeSubscription;
    /// <summary>
    /// Cancels the one pending delayed scanner restart; a new scan or going off screen replaces or
    /// clears it.
    /// </summary>
    private CancellationTokenSource? continuousScanCts;

    /// <summary>
    /// Gate for incoming scans; set only by UpdateOnScreenState and cleared only by SetOffScreen.
    /// </summary>
    bool onScreen;

    /// <summary>
    /// The parameterless constructor, used when the view is created from XAML, resolves its
    /// services from the global container.
    /// </summary>
    public Z_Barcode() : this(DIRegistration.Container)
    {
    }

    public Z_Barcode(ILifetimeScope scope)
    {
        InitializeComponent();
        eventAggregator = scope.Resolve<IEventAggregator>();
        uiDispatcher = scope.Resolve<IUIDispatcherService>();
        scannerService = scope.Resolve<IScannerService>();
        log = scope.Resolve<ILoggingService>();
        sessionManager = scope.Resolve<ISessionManager>();

        SetPlatformVisibility();
        IsContinuousScan = sessionManager.GetSession().IsContinuousScan;

        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
        PropertyChanged += OnSelfPropertyChanged;
    }

     protected override void OnParentSet()
    {
        base.OnParentSet();

        if (Parent != null)
        {
            // The ??= keeps a view that is re-parented from subscribing twice. The true argument
            // keeps a strong reference to this handler, so the token must be disposed to release
            // the view.
            barcodeSubscription ??=
                eventAggregator
                    .GetEvent<BarcodeScannedEvent>()
                    .Subscribe(OnBarcodeReceived, true);
        }
        else
        {
            // Unsubscribes when the view leaves the tree, so a detached view receives no further
            // scans.
            barcodeSubscription?.Dispose();
            barcodeSubscription = null;
        }
    }

    /// <summary>
    /// Cancels any pending restart, drops the subscription and detaches the handlers that the
    /// constructor attached.
    /// </summary>
    public void Dispose()
    {
        continuousScanCts?.Cancel();
        continuousScanCts?.Dispose();
        barcodeSubscription?.Dispose();
        Loaded -= OnLoaded;
        Unloaded -= OnUnloaded;
        PropertyChanged -= OnSelfPropertyChanged;
    }

    #endregion

    #region Enter-Leave Detection

    void OnLoaded(object sender, EventArgs e)
    {
        UpdateOnScreenState();
    }

    void OnUnloaded(object sender, EventArgs e)
    {
        SetOffScreen();
    }

    void OnSelfPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only visibility and parent changes can change whether the view counts as on screen.
        if (e.PropertyName == nameof(IsVisible)
            || e.PropertyName == nameof(Parent))
        {
            UpdateOnScreenState();
        }
    }

    void UpdateOnScreenState()
    {
       // Counts as on screen only when this view is visible, attached to a window, and its nearest
       // enclosing page is visible.
       var isField =
            IsVisible &&
            Window is not null &&
            GetParentPage() is { IsVisible: true };

        if (isField)
        {
            onScreen = true;
        }
        else
        {
            SetOffScreen();
        }
    }

    void SetOffScreen()
    {
        // The early return makes cleanup run once per change from on screen to off screen.
        if (!onScreen)
            return;

        onScreen = false;

        // Cancelling here stops a pending continuous-mode restart from firing after the view has
        // left the screen.
        continuousScanCts?.Cancel();
        continuousScanCts?.Dispose();
        continuousScanCts = null;        

        // The control updates are sent to the main thread because this method can be reached from
        // non-UI callers.
        uiDispatcher.BeginInvokeOnMainThread(() =>
        {
            BarcodeText = null;
            ZBarcodeValue.Text = string.Empty;
            eventAggregator.GetEvent<BarcodeScannedEvent>().ResetCache();
        });
    }

    #endregion

    /// <summary>
    /// Walks up the Parent chain and returns the first Page it finds, or null if the view is not
    /// inside a page.
    /// </summary>
    Page? GetParentPage()
    {
        Element? current = Parent;

        while (current is not null)
        {
            if (current is Page page)
                return page;

            current = current.Parent;
        }

        return null;
    }

    private void SetPlatformVisibility()
    {
        // Only Get - not changed Property
        var isFixedit = scannerService.GetDeviceType() == DeviceType.Fixedit;
        // The continuous-scan checkbox and label are shown only on the Fixedit device type.
        barcodeCheckBoxContinuous.IsVisible = isFixedit;
        continuousScanLabel.IsVisible = isFixedit;
    }

    private void OnBarcodeReceived(BarcodeEventData eventData)
    {
        // A null event or a null barcode becomes an empty string, which the whitespace check below
        // ignores.
        var barcode = eventData?.Barcode ?? string.Empty;

        // Scans that arrive while the view is off screen are dropped without touching the display.
        if (!onScreen)
        {
            SetOffScreen();
            return;
        }

        eventAggregator.GetEvent<BarcodeScannedEvent>().ResetCache();

        uiDispatcher.BeginInvokeOnMainThread(() =>
        {            
            // The field is cleared first, so a blank or whitespace-only scan leaves it empty.
            ZBarcodeValue.Text = string.Empty;

            if (!string.IsNullOrWhiteSpace(barcode))
            {                
                // For example, a scan of "ab12" sets BarcodeText to "AB12" while the field shows
                // "ab12".
                BarcodeText = barcode.ToUpper();
                ZBarcodeValue.Text = barcode;

                if (IsContinuousScan)
                {                    
                    // Replacing the source cancels the previous wait, so a quick series of scans
                    // leads to only one restart, three seconds after the last scan.
                    continuousScanCts?.Cancel();
                    continuousScanCts?.Dispose();
                    continuousScanCts = new CancellationTokenSource();
                    var token = continuousScanCts.Token;

                    _ = Task.Run(async () =>
                    {
                        try
                        {
                            // A cancelled delay throws, and the empty catch below swallows that
                            // exception.
                            await Task.Delay(3000, token);

                            if (token.IsCancellationRequested)
                                return;

                            await uiDispatcher.BeginInvokeOnMainThreadAsync(() =>
                            {
                                // Checked again on the main thread because the view may have left
                                // the screen, or the mode may have been turned off, during the
                                // delay.
                                if (onScreen && IsContinuousScan)
                                {
                                    scannerService.StartScanning(true);
                                }
                                return Task.CompletedTask;
                            });
                        }
                        catch (Exception)
                        {
                        }
                    }, token);
                }
            }

        });
    }
     
   /// <summary>
   /// The bounce animation finishes before the command is checked and run.
   /// </summary>
   private async void OnOkBarcodeClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync(OkButton);
        // When no barcode has been set, pressing OK does nothing beyond the animation.
        if (BarcodeText is null)
        {
            return;
        }
        if (BarcodeOkCommand?.CanExecute(BarcodeText) == true)
        {
            // Upper-cased again because the two-way binding may have set BarcodeText in lower
            // case. CanExecute was checked with the value before this change.
            BarcodeText = BarcodeText.ToUpper();
            BarcodeOkCommand.Execute(BarcodeText);
        }
    }
}
