using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;
/// <summary>
///     Represents a view for creating a delivery on cost center, supporting navigation and dependency injection.
/// </summary>
public partial class DeliveryCreateDeliveryOnCostcenterView: ABaseContentPage
{
    private readonly DeliveryCreateDeliveryOnCostcenterAction action;
    
    
    /// <summary>
    ///     Initializes a new instance of the <see cref="DeliveryCreateDeliveryOnCostcenterView" /> class.
    /// </summary>
    /// <param name="action">Initial delivery action data.</param>
    /// <param name="keyboardHelper">Helper for keyboard interactions.</param>
    /// <param name="keyListener">Listener for key events.</param>
    /// <param name="keyboardPolicyProvider">Provider for keyboard focus policies.</param>
    /// <param name="eventAggregator">Aggregator for handling application events.</param>
    [Inject]
    public DeliveryCreateDeliveryOnCostcenterView(DeliveryCreateDeliveryOnCostcenterAction action,
        IKeyboardHelper keyboardHelper, IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider,keyListener,eventAggregator)
    {
        // Builds the XAML controls, including deliveryConstValue, which OnOkClicked reads, so this
        // must run before any handler can fire.
        InitializeComponent();
        // All bindings in the XAML, such as the label, entry and button texts, resolve against the
        // action.
        BindingContext = action;
        this.action = action;
    }


    private void OnOkClicked(object sender, EventArgs e)
    {
        // Reads the cost center straight from the entry, which the XAML caps at 10 characters. The
        // header text is not passed here and reaches the action only through its binding.
        var deliveryConst = deliveryConstValue.Text;
        action.OkClicked(deliveryConst);
    }
    
}
