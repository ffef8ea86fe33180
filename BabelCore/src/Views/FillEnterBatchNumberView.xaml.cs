/*
 * A MAUI page for entering a batch number: it binds its controls to the injected action and
 * forwards OK clicks to it, while keyboard and event services go to the base page.
 */
namespace Vallalor.Babel.Views
{
	using global::System;
	using global::Microsoft.Maui.Controls;
	using global::Microsoft.Maui.Controls.Xaml;
	using global::BabelGlobalInterface.Interface;
	using global::PellaLix.Action;
	using global::Prism.Events;
	using global::BabelGlobalInterface;
	public partial class FillEnterBatchNumberView : global::Vallalor.Babel.Views.ABaseContentPage
	{
		private FillEnterBatchNumberAction action = null;

		/// <summary>
		/// The base constructor takes the focus policy provider before the key listener, the
		/// reverse of this constructor's parameter order.
		/// </summary>
		[global::Vallalor.Babel.Util.InjectAttribute]
		public FillEnterBatchNumberView (FillEnterBatchNumberAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator)
		: base(action,  keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
		{
			this.InitializeComponent();
			// XAML bindings on this page resolve against the action.
			this.BindingContext = action;
			this.action = action;
		}

		private void OnOkClicked (object sender, EventArgs e)
		{
			// The page keeps no state of its own, so the click is handled entirely by the action.
			action.OkClicked();
		}
	}
}
