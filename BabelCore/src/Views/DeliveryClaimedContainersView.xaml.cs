using System.Windows.Input;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class DeliveryClaimedContainersView : ABaseContentPage
{
    private readonly DeliveryClaimedContainersAction action;

    [Inject]
    public DeliveryClaimedContainersView(DeliveryClaimedContainersAction action,
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        // Created before InitializeComponent: the barcode control binds to these through the page
        // reference.
        AcceptBarcodeCommand = new Command(OnAcceptBarcode);
        FrameTappedCommand = new Command<global::ProductList>(OnFrameTapped);
        InitializeComponent();
        BindingContext = action;
        this.action = action;
    }

    public ICommand AcceptBarcodeCommand { get; }

    public ICommand FrameTappedCommand { get; }

    private async void OnAcceptBarcode()
    {
        // Reads the control at the moment OK is pressed.
        await action.OkClicked(barcodeView.BarcodeText);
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

    private void OnSelectProductClicked(object sender, EventArgs e)
    {
        action.SelectProductClicked();
    }

    private void OnPrintClicked(object sender, EventArgs e)
    {
        action.PrintClicked();
    }

    private void OnSaveClicked(object sender, EventArgs e)
    {
        action.SaveClicked();
    }
}
