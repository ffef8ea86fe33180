/*
 * Page code-behind that passes the injected action and input services to the base page and binds
 * its XAML to that action, then forwards two button clicks to the action's EnterClicked and
 * PrepareOnlyClicked.
 */
using System;
using Vallalor.Babel.Util;
using PellaLix;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class FillIcebinEnterQuantityView : ABaseContentPage
{
    /// <summary>
    /// Holds the same instance used as BindingContext, so click handlers and bindings share one
    /// state.
    /// </summary>
    private FillIcebinEnterQuantityAction action;

    [Inject]
    public FillIcebinEnterQuantityView(FillIcebinEnterQuantityAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) 
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        // Assigned after InitializeComponent, so the XAML bindings resolve against the action
        // object.
        BindingContext = action;
        this.action = action;
    }

    private void OnAddButtonTextClicked(object sender, EventArgs e)
    {
        action.EnterClicked();
    }

    private void OnPreparationClicked(object sender, EventArgs e)
    {
        action.PrepareOnlyClicked();
    }
}
