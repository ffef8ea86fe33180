/*
 * A page that hands the order item number typed in orderNumberTextValue to its action when OK is
 * clicked. The same injected action serves as the page's binding context and as the handler for
 * its input.
 */
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil.Localization;
using Vallalor.Babel.Util;
using Microsoft.Maui.Controls;
using Prism.Events;
using System;

namespace Vallalor.Babel.Views;

public partial class SortEnterSalesOrderItemNoView : ABaseContentPage
{
    private readonly SortEnterSalesOrderItemNoAction action;

    [Inject]
    public SortEnterSalesOrderItemNoView(SortEnterSalesOrderItemNoAction action,
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        // Builds the XAML controls first, so orderNumberTextValue exists before OkClicked can read
        // it.
        InitializeComponent();
        this.BindingContext = action;
        this.action = action;
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        // The text is passed as-is, without a check here, so it may be empty or null.
        action.OkClicked(orderNumberTextValue.Text);
    }
}
