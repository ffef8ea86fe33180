/*
 * Page that binds its action as the view model, forwards each button click to a matching action
 * method, and mirrors keyboard visibility into the action's IsKeyboardVisible while the page is
 * shown. Tracking starts in OnAppearing and is undone in OnDisappearing, sharing the handler
 * stored in kbHandler.
 */
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.Views;

public partial class MdmInputGenericDataView : ABaseContentPage
{
    private readonly MdmInputGenericDataAction action;
    /// <summary>
    /// Keeps the exact delegate that was subscribed, because unsubscribing with a newly built
    /// lambda would not remove it.
    /// </summary>
    private Action<bool>? kbHandler;

    [Inject]
    public MdmInputGenericDataView(
            MdmInputGenericDataAction action,
            IKeyboardHelper keyboardHelper,
            IKeyListener keyListener,
            IKeyboardFocusPolicyProvider keyboardPolicyProvider,
            Prism.Events.IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();

        // The action serves as the source for the markup's bindings and as the target of the click
        // handlers.
        BindingContext = action;
        this.action = action;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        if (keyboardHelper is not null)
        {
            // The visibility change is queued through the page's Dispatcher rather than applied on
            // whichever thread raises the event.
            kbHandler = (v =>
                Dispatcher.Dispatch(() => action.IsKeyboardVisible = v));
            keyboardHelper.KeyboardVisibilityChanged += kbHandler;
            keyboardHelper.StartKeyboardVisibilityTracking();
            // Seeds the current state, since the event only reports later changes.
            action.IsKeyboardVisible = keyboardHelper.IsKeyboardVisible;
        }
    }

    protected override void OnDisappearing()
    {
        // Skips cleanup when nothing was subscribed; nulling the handler stops a repeated call
        // from unsubscribing or stopping tracking twice.
        if (keyboardHelper is not null && kbHandler is not null)
        {
            keyboardHelper.KeyboardVisibilityChanged -= kbHandler;
            kbHandler = null;
            keyboardHelper.StopKeyboardVisibilityTracking();
        }
        base.OnDisappearing();
    }
    //****************************************************************

    void OnSearchClicked(object sender, EventArgs e)
    {
        // Each click handler only delegates to the action and ignores its arguments.
        action.SearchCustomerClicked();
    }
    //****************************************************************

    void OnChangeBarcodeClicked(object sender, EventArgs e)
    {
        action.ChangeBarcodeClicked();
    }
    //****************************************************************

    void OnWorkInfoClicked(object sender, EventArgs e)
    {
        action.WorkInfoClicked();
    }
    //****************************************************************

    void OnMessageClicked(object sender, EventArgs e)
    {
        action.MaintainMessageClicked();
    }
    //****************************************************************

    void OnOKClicked(object sender, EventArgs e)
    {
        action.OkClicked();
    }
}
