using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;
using PellaLix.Action;

namespace Vallalor.Babel.Views;

/// <summary>
/// View for displaying container types which exist for the delivery. When clicked a separate screen is displayed which allows the user to set the container's properties.
/// </summary>
public partial class MdmSelectContainerTypeView : ABaseContentPage
{
	#region private members

	// binding to action
	private readonly MdmSelectContainerTypeAction action;

	#endregion

	/// <summary>
	/// Standard constructor
	/// </summary>
	/// <param name="action">The corresponding action. Injected by DI</param>
	/// <param name="keyboardHelper">The injected keyboard helper service. Needed to show/hide the onscreen keyboard.</param>
	/// <param name="keyListener">The injected key listener</param>
	/// <param name="eventAggregator">event aggregator to subscribe to events above the Action layer</param>
	[Inject]
	public MdmSelectContainerTypeView(MdmSelectContainerTypeAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
	{
		// Loads the XAML, including the Clicked handlers wired below, so it must run before any
		// property or handler of this page is used.
		InitializeComponent();

		// set the binding context to the action
		BindingContext = action;
		// Kept alongside BindingContext so the click handlers call the action directly instead of
		// going through a binding.
		this.action = action;
	}

	private void OnCylinderClicked(object sender, EventArgs e)
	{
		// The cylinder button calls BottlesClicked; it has no IsVisible binding, so it always
		// shows.
		action.BottlesClicked();
	}

	/// <summary>
	/// Reached only while PalletsVisible is true, since the XAML hides the button otherwise.
	/// </summary>
	private void OnPalletClicked(object sender, EventArgs e)
	{
		action.PalletsClicked();
	}

	private void OnBundlesClicked(object sender, EventArgs e)
	{
		action.BundlesClicked();
	}
	/// <summary>
	/// The dry-ice box button is shown only when IceBinsVisible is true.
	/// </summary>
	private void OnBoxClicked(object sender, EventArgs e)
	{
		action.DryIceBoxesClicked();
	}
	private void OnGenericContainerClicked(object sender, EventArgs e)
	{
		action.GenericContainerClicked();
	}
}
