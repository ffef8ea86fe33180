/*
 * Page for checking the fillings number of a scanned barcode. The barcode control's command sends
 * the control's current text to the action, and the reset button calls the action with nothing
 * from the page. The same action is the base page's action and the binding context.
 */
using System.Windows.Input;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class FillCheckFillingsNumberView : ABaseContentPage
{
    private readonly FillCheckFillingsNumberAction action;

    [Inject]
    public FillCheckFillingsNumberView(FillCheckFillingsNumberAction action,
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        // Created before InitializeComponent: the barcode control binds to it through the page
        // reference.
        AcceptBarcodeCommand = new Command(OnAcceptBarcode);
        InitializeComponent();
        BindingContext = action;
        this.action = action;
    }

    public ICommand AcceptBarcodeCommand { get; }

    /// <summary>
    /// The command takes no parameter; the barcode comes only from the control, not from the
    /// command argument.
    /// </summary>
    private void OnAcceptBarcode()
    {
        // Reads the control at the moment OK is pressed.
        action.OkClicked(barcodeView.BarcodeText);
    }

    private void OnResetClicked(object sender, EventArgs e)
    {
        // Reset passes nothing from the page.
        action.ResetClicked();
    }
}
