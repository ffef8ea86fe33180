using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Prism.Events;

namespace Vallalor.Babel.Views;

/// <summary>
/// View, um eine Delivery von einer Production Order zu erstellen.
/// </summary>
public partial class DeliveryCreateDeliveryOnProductionOrderView : ABaseContentPage
{
    /// <summary>
    /// Initialised to null! only to satisfy nullable analysis; the constructor always assigns the
    /// injected action.
    /// </summary>
    private readonly DeliveryCreateDeliveryOnProductionOrderAction action = null!;
    
    /// <summary>
    /// Konstruktor. Erzeugt die View für die Erstellung einer Delivery von einer Production Order.
    /// </summary>
    /// <param name="action">Action.</param>
    /// <param name="keyboardHelper">Der <see cref="IKeyboardHelper"/>.</param>
    /// <param name="keyboardPolicyProvider">Der <see cref="IKeyboardFocusPolicyProvider"/>.</param>
    /// <param name="keyListener">Der von Navigation/Life-Cycle verwendete <see cref="IKeyListener"/>.</param>
    /// <param name="eventAggregator">Der Event-Aggregator. Wird für den LifeCycice benötigt.</param>
    public DeliveryCreateDeliveryOnProductionOrderView(DeliveryCreateDeliveryOnProductionOrderAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) :
        base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)        
    {
        InitializeComponent();
        // BindingContext is the action itself, so the XAML bindings (label texts,
        // ProductionOrderText, HeaderText, OkButtonText) resolve against its properties.
        BindingContext = action;
        this.action = action;
    }
    
    /// <summary>
    /// Wired from the XAML Clicked handler; all confirm logic stays in the action, the view only
    /// forwards the click.
    /// </summary>
    private void OnOkClicked(object sender, EventArgs e)
    {
        action.OkClicked();
    }
}
