/*
 * A MAUI page that binds its controls to an injected MdmInputPalletDataAction, passes each button
 * click to a matching action method, and mirrors the soft keyboard's visibility into the action's
 * IsKeyboardVisible property. Keyboard tracking starts in OnAppearing and stops in OnDisappearing,
 * so the subscription lasts only while the page is shown.
 */
using Vallalor.Babel.Util;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Prism.Events;
using Microsoft.Maui.Controls;

namespace Vallalor.Babel.Views;

public partial class MdmInputPalletDataView : ABaseContentPage
{
    private MdmInputPalletDataAction action;
    /// <summary>
    /// Holds the exact delegate that was subscribed, so OnDisappearing can unsubscribe it; a new
    /// lambda would not match, and the old handler would stay attached.
    /// </summary>
    private Action<bool> kbHandler;

    [Inject]
    public MdmInputPalletDataView(
        MdmInputPalletDataAction action,
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        BindingContext = action;
        this.action = action;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        if (keyboardHelper != null)
        {
            kbHandler = v =>
            {
                // Runs the update on the page's dispatcher, so the bound property changes on the
                // UI thread.
                Dispatcher.Dispatch(() =>
                    action.IsKeyboardVisible = v);
            };

            keyboardHelper.KeyboardVisibilityChanged += kbHandler;
            keyboardHelper.StartKeyboardVisibilityTracking();
            // Sets the current state so the property is correct before any change event arrives.
            action.IsKeyboardVisible = keyboardHelper.IsKeyboardVisible;
        }
    }

    protected override void OnDisappearing()
    {
        // The handler check skips teardown when OnAppearing never subscribed, for example when
        // keyboardHelper was null.
        if (keyboardHelper != null && kbHandler != null)
        {
            keyboardHelper.KeyboardVisibilityChanged -= kbHandler;
            // Clearing the field makes a repeated OnDisappearing do nothing.
            kbHandler = null;

            keyboardHelper.StopKeyboardVisibilityTracking();
        }

        base.OnDisappearing();
    }

    private void OnSearchClicked(object sender, EventArgs e)
    {
        action.SearchCustomerClicked();
    }

    private void OnWorkInfoClicked(object sender, EventArgs e)
    {
        action.WorkInfoClicked();
    }

    private void OnMessageClicked(object sender, EventArgs e)
    {
        action.MaintainMessageClicked();
    }

    private void OnChangeBarcodeClicked(object sender, EventArgs e)
    {
        action.ChangeBarcodeClicked();
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        action.OkClicked();
    }
}
