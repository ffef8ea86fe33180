/*
 * Code-behind page that passes a delivery-stock action and keyboard and event services to the
 * shared base page, binds its XAML to that action, and hands the OK button click to it.
 */
using Vallalor.Babel.Util;

namespace Vallalor.Babel.Views;

public partial class DeliveryCreateDeliveryStockView: ABaseContentPage
{
    private readonly PellaLix.Action.DeliveryCreateDeliveryStockAction action;

    [Inject]
    public DeliveryCreateDeliveryStockView(PellaLix.Action.DeliveryCreateDeliveryStockAction action,
        BabelGlobalInterface.Interface.IKeyboardHelper keyboardHelper, BabelGlobalInterface.Interface.IKeyListener keyListener,
        BabelGlobalInterface.Interface.IKeyboardFocusPolicyProvider keyboardPolicyProvider, Prism.Events.IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        this.InitializeComponent();
        // XAML bindings resolve against the same action instance that was handed to the base
        // constructor.
        this.BindingContext = action;
        this.action = action;
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        // The handler only delegates, so the click's outcome depends entirely on the action.
        this.action.OkClicked();
    }
}
