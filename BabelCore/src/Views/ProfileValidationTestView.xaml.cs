/*
 * Code-behind for a validation test screen that starts with a scan overlay covering the form.
 * While the page is shown it subscribes to BarcodeScannedEvent, and each scan is moved to the UI
 * thread and offered to the action. Once the action accepts a scan, the overlay hides and focus
 * moves to the entry field. The skip button does the same after an alert. When the action raises
 * NavigationBackRequested, the modal is closed through the navigator resolved from the DI
 * container.
 */
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;
using Autofac;
using BabelGlobalUtil;
using BabelGlobalUtil.Events;

namespace Vallalor.Babel.Views;

public partial class ProfileValidationTestView : ABaseContentPage
{
    private readonly ProfileValidationTestAction action;
    /// <summary>
    /// Set between OnAppearing and OnDisappearing; null while the page is not subscribed.
    /// </summary>
    private IDisposable barcodeSubscription;

    [Inject]
    public ProfileValidationTestView(ProfileValidationTestAction action,
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        BindingContext = action;
        this.action = action;
        action.NavigationBackRequested += OnNavigationBackRequested;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Each appearance shows the overlay again, even if an earlier scan had dismissed it.
        scanOverlay.IsVisible = true;
        // ??= prevents a second subscription if OnAppearing runs twice without OnDisappearing; the
        // true argument asks Prism to keep a strong reference to the handler.
        barcodeSubscription ??= eventAggregator.GetEvent<BarcodeScannedEvent>().Subscribe(OnBarcodeReceived, true);
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        barcodeSubscription?.Dispose();
        // Reset to null so the next OnAppearing subscribes again.
        barcodeSubscription = null;
    }

    /// <summary>
    /// Scans go to the action while the overlay is up; afterwards the test barcode is read through
    /// the entry field.
    /// </summary>
    private void OnBarcodeReceived(BarcodeEventData eventData)
    {
        // View changes are dispatched to the UI thread because the event can be delivered on
        // another thread.
        Dispatcher.Dispatch(() =>
        {
            // The overlay is checked inside the dispatch, so a scan that arrives after the overlay
            // closed is not offered; a null event is passed on as an empty barcode.
            if (scanOverlay.IsVisible && action.OnScanDuringOverlay(eventData?.Barcode ?? string.Empty))
            {
                scanOverlay.IsVisible = false;
                scanEntry.Focus();
            }
        });
    }

    private async void OnLoadingLabelTapped(object sender, TappedEventArgs e)
    {
        await action.OnLoadingLabelClickedAsync();
    }

    private async void OnOverlaySkipClicked(object sender, EventArgs e)
    {
        // The overlay closes only after the alert is dismissed.
        await DisplayAlert(action.OverlaySkipAlertTitle, action.OverlaySkipAlertMessage, action.OverlaySkipAlertButton);
        scanOverlay.IsVisible = false;
        scanEntry.Focus();
    }

    private async void OnValidateClicked(object sender, EventArgs e)
    {
        action.LogValidationQuestionsStatus();
        await action.OnValidateClickedAsync();
    }

    private async void OnSkipClicked(object sender, EventArgs e)
    {
        await action.OnSkipClicked();
    }

    private async void OnNavigationBackRequested(object sender, EventArgs e)
    {
        // The navigator is resolved from the container on each call, not injected.
        await DIRegistration.Container.Resolve<INavigator>().CloseModalView();
    }
}
