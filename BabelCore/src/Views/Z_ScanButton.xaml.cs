/*
 * Shows a scan button only for keyboard-wedge scanners. When tapped, it tells listeners the
 * session's continuous-scan mode and then starts a scan. The constructor resolves its services
 * from the app's Autofac container rather than receiving them by injection. The bindable
 * IsScanButtonVisible property is copied onto IsVisible through its change callback.
 */
using System.ComponentModel;
using Autofac;
using Vallalor.Babel.Interface;
using Prism.Events;
using BabelGlobalUtil;
using BabelGlobalUtil.Events;
using BabelGlobalInterface.Interface;
using PellaLix.Session.Util;

using DeviceType = Vallalor.Babel.Interface.DeviceType;
namespace Vallalor.Babel.Views;

public partial class Z_ScanButton : ContentView
{
    IEventAggregator eventAggregator;
    IScannerService scannerService;
    private ISessionManager sessionManager;

    public static readonly BindableProperty IsScanButtonVisibleProperty =
        BindableProperty.Create(
            nameof(IsScanButtonVisible),
            typeof(bool),
            typeof(Z_ScanButton),
            true,
            BindingMode.TwoWay,
            propertyChanged: OnVisibilityChanged);

    public bool IsScanButtonVisible
    {
        get => (bool)GetValue(IsScanButtonVisibleProperty);
        set => SetValue(IsScanButtonVisibleProperty, value);
    }

    public Z_ScanButton()
    {
        InitializeComponent();
        this.eventAggregator = DIRegistration.Container.Resolve<IEventAggregator>();
        this.scannerService = DIRegistration.Container.Resolve<IScannerService>();
        this.sessionManager = DIRegistration.Container.Resolve<ISessionManager>();

        // For any other device, setting false fires OnVisibilityChanged and hides the control. For
        // a wedge, the value stays at its default of true, so no callback runs and IsVisible keeps
        // its own default.
        if (this.scannerService.GetDeviceType() == DeviceType.WindowsKeyboardWedge)
        {
            this.IsScanButtonVisible = true;          
        }
		else
		{
            this.IsScanButtonVisible = false;
        }
    }

    void OnScanClicked(object sender, EventArgs e)
    {
        // The session is read on every click, so the published mode is the current one, not the
        // one at construction.
        bool isContinuousScan = this.sessionManager.GetSession().IsContinuousScan;
        this.eventAggregator?.GetEvent<ContinuousScanModeEvent>().Publish(isContinuousScan);

        if (this.scannerService.GetDeviceType() == DeviceType.WindowsKeyboardWedge)
        {
            this.eventAggregator?.GetEvent<ScannerOverlayLifecycleEvent>().Publish(true);
        }       
        
        // Both events are published before StartScanning, so listeners learn the mode and overlay
        // state ahead of the scan.
        this.scannerService?.StartScanning(true);
    }

    static void OnVisibilityChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is Z_ScanButton button)
        {
            // The value is copied to IsVisible, so a binding that sets the property shows or hides
            // the whole control.
            button.IsVisible = (bool)newValue;
        }
    }
}
