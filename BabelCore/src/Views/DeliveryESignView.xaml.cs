/*
 * Hosts a signature pad for the injected action. Each NotifyView callback from the action attaches
 * the action's IESignCore signature view to this page's grid and scroll view once, then clears
 * IsEsignDisplayed. Leaving the page unsubscribes, and button taps go to the action.
 */
using Vallalor.Babel.Printing;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Microsoft.Extensions.Logging;
using Vallalor.Babel.Util;
using Prism.Events;
using System.Diagnostics.CodeAnalysis;
using BabelGlobalLocalization;

namespace Vallalor.Babel.Views;

public partial class DeliveryESignView : ABaseContentPage
{
    private readonly DeliveryESignAction action;
    private bool isContentSet;

    [Inject]
    public DeliveryESignView(DeliveryESignAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        BindingContext = action;

        this.action = action ?? throw new ArgumentNullException(nameof(action));
        // Combining keeps any handlers already on NotifyView instead of replacing them.
        action.NotifyView = action.NotifyView + OnNotifyView;
    }

    private void SetESignPage()
    {
        // Does nothing until AndroidESign implements IESignCore and the grid exists.
        if (action.AndroidESign is not IESignCore esign || esignGrid == null) return;

        // Repeated notifications attach the view only once per page instance.
        if (!isContentSet)
        {
            esign.InitSignatureView(esignGrid, eSignScrollView);
            isContentSet = true;
        }

        action.IsEsignDisplayed = false;
    }

    private void OnNotifyView()
    {
        SetESignPage();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // Removes the constructor's handler so the action stops calling this page.
        if (action != null && action.NotifyView != null) action.NotifyView = action.NotifyView - OnNotifyView;
    }

    private void OnResetSignatureClicked(object sender, EventArgs e)
    {
        action.ResetSignatureClicked();
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        action.OkClicked();
    }
}
