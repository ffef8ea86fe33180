/*
 * Page for toll palletising that binds its markup to the injected action and, when the
 * accept-barcode command runs, hands the barcode text currently entered to the action's OK
 * handling.
 */
namespace Vallalor.Babel.Views;

using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Microsoft.Maui.Controls;
using Prism.Events;

[SuppressMessage("Style", "IDE0290:Primärkonstruktor verwenden", Justification = "<Ausstehend>")]
public partial class TollPalletisingView: ABaseContentPage
{
    private readonly TollPalletisingAction action;

    [Inject]
    public TollPalletisingView(
        TollPalletisingAction action,
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        // The command is created before InitializeComponent so it already exists while the markup
        // is loaded.
        this.AcceptBarcodeCommand = new Command(this.OnAcceptBarcode);
        this.InitializeComponent();
        // Bindings in the page resolve against the action rather than the page itself.
        this.BindingContext = action;
        this.action = action;
    }

    public ICommand AcceptBarcodeCommand { get; }

    private void OnAcceptBarcode()
    {
        var barcode = this.barcodeView.BarcodeText;
        this.action.OkClicked(barcode);
    }
}
