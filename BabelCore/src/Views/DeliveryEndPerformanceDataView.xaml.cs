/*
 * Page for delivery-end performance data that binds its XAML to the injected action object and
 * passes the OK button click on to it.
 */
#nullable disable
namespace Vallalor.Babel.Views;

using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Vallalor.Babel.Views;
using Prism.Events;

/// <summary>
/// DeliveryEndPerformanceDataView.
/// </summary>
public partial class DeliveryEndPerformanceDataView : ABaseContentPage
{
    /// <summary>
    /// Kept so the click handler can reach the action after construction.
    /// </summary>
    private DeliveryEndPerformanceDataAction action;

    [Vallalor.Babel.Util.Inject]
    public DeliveryEndPerformanceDataView(DeliveryEndPerformanceDataAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        this.InitializeComponent();
        // Makes the action the source for the page's XAML bindings.
        this.BindingContext = action;
        this.action = action;
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        ((DeliveryStartPerformanceDataAction)this.action).OkClicked();
    }
}
