/*
 * Shows a page whose bindings read from the injected action, and passes OK clicks to that action;
 * the base page receives the action plus the keyboard and event services.
 */
using System;
using Vallalor.Babel.Util;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Microsoft.Maui.ApplicationModel;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class DeliveryStartPerformanceDataView : ABaseContentPage
{
    private DeliveryStartPerformanceDataAction action;

    [Inject]
    public DeliveryStartPerformanceDataView(DeliveryStartPerformanceDataAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        // The action serves as the binding source for the page's bindings.
        BindingContext = action;
        // Keeps a typed reference so OnOkClicked can call OkClicked directly.
        this.action = action;
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        action.OkClicked();
    }
}
