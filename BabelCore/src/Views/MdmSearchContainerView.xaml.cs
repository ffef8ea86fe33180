/*
 * Code-behind for a page that binds its view to an injected action object and forwards continue
 * clicks to it, passing the keyboard, key-listener and event services to the base page.
 */
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class MdmSearchContainerView : ABaseContentPage
{
    private MdmSearchContainerAction action;

	[Inject]
    public MdmSearchContainerView(MdmSearchContainerAction action, IKeyboardHelper keyboardHelper,IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
	{
        this.InitializeComponent();
        // Bindings in the page's markup resolve against the action.
        this.BindingContext = action;
        this.action = action;
    }

    private void OnContinueClicked(object sender, EventArgs e)
    {
        // The click is handed to the action held in the field.
        action.ContinueClicked();
    }
}
