using System.Windows.Input;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class DeliveryExtraServicesView : ABaseContentPage
{
    private readonly DeliveryExtraServicesAction action;

    [Inject]
    public DeliveryExtraServicesView(DeliveryExtraServicesAction action,
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        FrameTappedCommand = new Command<global::ProductList>(OnFrameTapped);
        InitializeComponent();
        BindingContext = action;
        this.action = action;
    }

    public ICommand FrameTappedCommand { get; }

    /// <summary>
    /// Adds the service chosen in the picker; the action ignores the barcode argument.
    /// </summary>
    private async void OnOkClicked(object sender, EventArgs e)
    {
        await action.OkClicked(null);
    }

    /// <summary>
    /// A tap opens or closes the card; closed, only the rows that start visible stay shown.
    /// </summary>
    private void OnFrameTapped(global::ProductList group)
    {
        if (group == null)
        {
            return;
        }

        group.IsExpanded = !group.IsExpanded;
        foreach (var detail in group.Details)
        {
            detail.IsVisible = group.IsExpanded || detail.InitialVisibility;
        }
    }

    private void OnSaveClicked(object sender, EventArgs e)
    {
        action.SaveClicked();
    }
}
