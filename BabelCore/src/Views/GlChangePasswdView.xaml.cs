/*
 * Builds a page whose injected action serves as both its data-binding source and the receiver of
 * its OK button, and hands that action plus the keyboard and event services to the base page.
 */
namespace Vallalor.Babel.Views;

using global::Vallalor.Babel.Util;

using PellaLix.Action;

using Microsoft.Maui.Controls;

using System;
using BabelGlobalInterface.Interface;
using Prism.Events;

public partial class GlChangePasswdView : ABaseContentPage
{
    private GlChangePasswdAction action;

    [Inject]
    public GlChangePasswdView(
        GlChangePasswdAction action,
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator
    )
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        this.InitializeComponent();
        // Bindings in the loaded markup resolve against the same action instance that OK clicks
        // reach.
        this.BindingContext = action;
        this.action = action;
    }

    /// <summary>
    /// Sender and event arguments are ignored; all handling happens in the action.
    /// </summary>
    private void OnOkClicked(object sender, EventArgs e)
    {
        this.action.OkClicked();
    }
}
