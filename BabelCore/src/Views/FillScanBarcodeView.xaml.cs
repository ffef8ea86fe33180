/*
 * Code-behind for a barcode scanning view that hands user input to a FillScanBarcodeAction. The
 * constructor passes its services to the base class, builds the commands and sets the action as
 * the binding context. The accept, palletize and complete handlers each forward to one method of
 * the action, and only the accept path carries data: the text currently held by barcodeView.
 */
namespace Vallalor.Babel.Views;

using PellaLix.Action;

using BabelGlobalInterface.Interface;

using Vallalor.Babel.Util;

using Microsoft.Maui.Controls;

using Prism.Events;

using System.Windows.Input;

public partial class FillScanBarcodeView
{
    private readonly FillScanBarcodeAction action;

    [Inject]
    public FillScanBarcodeView(FillScanBarcodeAction action,
                               IKeyboardHelper keyboardHelper,
                               IKeyListener keyListener,
                               IKeyboardFocusPolicyProvider keyboardPolicyProvider,
                               IEventAggregator eventAggregator) :
        base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        this.AcceptBarcodeCommand = new Command(OnAcceptBarcode);

        this.InitializeComponent();
        // Bindings in the XAML resolve against the action, not against this view.
        this.BindingContext = action;
        this.action = action;
        this.FrameTappedCommand = new Command<object>(this.OnFrameTapped);
    }

    public ICommand FrameTappedCommand { get; }

    private void OnFrameTapped(object parameter)
    {
    }

    public ICommand AcceptBarcodeCommand { get; }

    private void OnAcceptBarcode()
    {
        var scannedValue = this.barcodeView.BarcodeText; // Direkte Abfrage der Z_Barcode-Eigenschaft
        // The text is read once, when the command runs, and passed on without any check, so an
        // empty or null value reaches OkClicked as it is.
        this.action.OkClicked(scannedValue);
    }

    // Handler für die "Palletisieren"-Schaltfläche
    private void OnPalletizeClicked(object sender, EventArgs e)
    {
        this.action.PalletizeClicked(); // Aufruf der Aktion im Hauptaktionsobjekt
    }

    // Handler für die "Charge abschließen"-Schaltfläche
    private void OnCompleteClicked(object sender, EventArgs e)
    {
        this.action.ChargeCompleteClicked(); // Aufruf der Aktion im Hauptaktionsobjekt
    }
}
