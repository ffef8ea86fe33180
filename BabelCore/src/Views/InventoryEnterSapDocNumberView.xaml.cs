/*
 * Code-behind for a page whose XAML binds to an injected InventoryEnterSapDocNumberAction, which
 * also receives the OK button's clicks.
 */
using System;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Microsoft.Maui.Controls;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class InventoryEnterSapDocNumberView : ABaseContentPage
{
    private InventoryEnterSapDocNumberAction action;

    [Inject]
	public InventoryEnterSapDocNumberView(
	    InventoryEnterSapDocNumberAction action,
	    IKeyboardHelper keyboardHelper,
		IKeyListener keyListener,
		IKeyboardFocusPolicyProvider keyboardPolicyProvider,
		IEventAggregator eventAggregator) : base(action,keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        // The action serves as the XAML binding source, so bindings resolve against it.
        BindingContext = action;
        this.action = action;
    }
    
    private void OnOkClicked(object sender, EventArgs e)
    {
        // The page adds no logic of its own here; the action handles OK.
        action.OkClicked();
    }
}
