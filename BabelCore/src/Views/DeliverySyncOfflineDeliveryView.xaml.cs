/*
 * Builds the offline delivery sync page and hands the injected action and keyboard and event
 * services to the base page.
 */
namespace Vallalor.Babel.Views;

using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

public partial class DeliverySyncOfflineDeliveryView : ABaseContentPage
{
	[Inject]
	public DeliverySyncOfflineDeliveryView(DeliverySyncOfflineDeliveryAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
	{
		InitializeComponent();
		// Bindings declared in the XAML resolve against the action's properties.
		BindingContext = action;
	}
}
