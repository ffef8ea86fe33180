/*
 * Main delivery page: it hands one action instance to both the base page and the bindings, and
 * turns each button click into a single call on that action. The page keeps no state of its own.
 * BindingContext is set only after InitializeComponent has built the controls.
 */
using System.Windows.Input;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class DeliveryMainView : ABaseContentPage
{
    private readonly DeliveryMainAction action;

    [Inject]
    public DeliveryMainView(DeliveryMainAction action,
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        // The base page and the bindings share this one action, so a state change made by a click
        // handler shows in the bound controls.
        BindingContext = action;
        this.action = action;
    }

    /// <summary>
    /// None of these handlers reads a control or passes an argument, so everything each step needs
    /// must come from the action itself.
    /// </summary>
    private void OnDeliverClicked(object sender, EventArgs e)
    {
        action.DeliverClicked();
    }

    private void OnReturnClicked(object sender, EventArgs e)
    {
        action.ReturnClicked();
    }

    private void OnClaimClicked(object sender, EventArgs e)
    {
        action.ClaimClicked();
    }

    private void OnExtraServicesClicked(object sender, EventArgs e)
    {
        action.ExtraServicesClicked();
    }

    private void OnHeaderTextClicked(object sender, EventArgs e)
    {
        action.HeaderTextClicked();
    }

    private void OnTakeCylinderPictureClicked(object sender, EventArgs e)
    {
        action.TakeCylinderPictureClicked();
    }

    private void OnPreviewClicked(object sender, EventArgs e)
    {
        // The preview button calls PreviewDeliveryClicked; this is the one handler whose action
        // method has a different name.
        action.PreviewDeliveryClicked();
    }

    private void OnFinishDeliveryClicked(object sender, EventArgs e)
    {
        action.FinishDeliveryClicked();
    }

    private void OnOtherDeliveryClicked(object sender, EventArgs e)
    {
        action.OtherDeliveryClicked();
    }
}
