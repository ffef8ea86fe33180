using System.Windows.Input;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class SortScanContainersView : ABaseContentPage
{
    private readonly SortScanContainersAction action;

    [Inject]
    public SortScanContainersView(SortScanContainersAction action,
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

    private void OnAcceptBarcode()
    {
        // Reads the control at the moment OK is pressed.
        action.OkClicked(barcodeView.BarcodeText);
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

    private void OnPalletiseClicked(object sender, EventArgs e)
    {
        action.PalletiseClicked();
    }

    private void OnMovementClicked(object sender, EventArgs e)
    {
        action.MovementClicked();
    }
}
