using System.Windows.Input;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class UnloadScanContainersView : ABaseContentPage
{
    private readonly UnloadScanContainersAction action;

    [Inject]
    public UnloadScanContainersView(UnloadScanContainersAction action,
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
    /// With MATNR_FROM_PRODUCTLIST active, a tap also copies the card's material number into
    /// the barcode field.
    /// </summary>
    private void OnFrameTapped(global::ProductList group)
    {
        if (group == null)
        {
            return;
        }

        if (action.IsOnClickHandlerActive)
        {
            action.ScannedBarcode = group.Details.FirstOrDefault()?.Value;
        }

        group.IsExpanded = !group.IsExpanded;
        foreach (var detail in group.Details)
        {
            detail.IsVisible = group.IsExpanded || detail.InitialVisibility;
        }
    }

    private void OnCheckClicked(object sender, EventArgs e)
    {
        action.CheckClicked();
    }

    private void OnCompleteClicked(object sender, EventArgs e)
    {
        action.CompleteClicked();
    }
}
