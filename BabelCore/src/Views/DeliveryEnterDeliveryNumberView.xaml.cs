using System.Windows.Input;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class DeliveryEnterDeliveryNumberView : ABaseContentPage
{
    private readonly DeliveryEnterDeliveryNumberAction action;

    [Inject]
    public DeliveryEnterDeliveryNumberView(DeliveryEnterDeliveryNumberAction action,
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        BindingContext = action;
        this.action = action;
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        // Reads the entry directly, so the number passed on is what is shown at click time.
        action.OkClicked(deliveryNoValue.Text);
    }

    private void OnNewDeliveryClicked(object sender, EventArgs e)
    {
        action.NewDeliveryClicked();
    }

    private void OnNewDeliveryOnCostcenterClicked(object sender, EventArgs e)
    {
        action.NewDeliveryOnCostcenterClicked();
    }

    private void OnNewDeliveryOnProductionOrderClicked(object sender, EventArgs e)
    {
        action.NewDeliveryOnProductionOrderClicked();
    }

    private void OnNewDeliveryStockClicked(object sender, EventArgs e)
    {
        action.NewDeliveryStockClicked();
    }

    private void OnSyncClicked(object sender, EventArgs e)
    {
        action.SyncClicked();
    }

    /// <summary>
    /// The button is enabled only while the confirmation box is ticked; the box is cleared again
    /// after each use.
    /// </summary>
    private void OnDeleteOfflineDataClicked(object sender, EventArgs e)
    {
        deleteOfflineDataCheckBox.IsChecked = false;
        action.DeleteOfflineData();
    }
}
