/*
 * Code-behind page that builds its XAML layout, binds it to the injected RededicEnterProductAction
 * and hands OK clicks to that action.
 */
using System;
using Autofac;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class RededicEnterProductView : ABaseContentPage
{
    /// <summary>
    /// Kept so the click handler can reach the same action passed to the base constructor.
    /// </summary>
    RededicEnterProductAction action;

    [Inject]
    public RededicEnterProductView(RededicEnterProductAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
	{
		InitializeComponent();
        // Bindings resolve against the action instance.
        BindingContext = action;
        this.action = action;
    }

	void OnOkClicked(object sender, EventArgs e)
	{
		action.OkClicked();
	}
}
