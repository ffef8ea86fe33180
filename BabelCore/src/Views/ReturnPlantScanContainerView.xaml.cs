/*
 * Page that forwards user input to its injected action: the complete button calls CompleteClicked,
 * and the accept-barcode command passes the scanned text to OkClicked.
 */
using System.Windows.Input;
using Vallalor.Babel.Util;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class ReturnPlantScanContainerView : ABaseContentPage
{
    private ReturnPlantScanContainerAction action;

    [Inject]
    public ReturnPlantScanContainerView(ReturnPlantScanContainerAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) :
        base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        // Created before InitializeComponent, so the command already exists while the page's
        // markup loads.
        AcceptBarcodeCommand = new Command(OnAcceptBarcode);
        
        InitializeComponent();
        // Bindings in the markup resolve against the action, not this page.
        BindingContext = action;
        this.action = action;
    }

    void OnCompleteButtonClicked(object sender, EventArgs e)
    {
        action.CompleteClicked();
    }

    public ICommand AcceptBarcodeCommand { get; }

    void OnAcceptBarcode()
    {
        // Text is passed through unchecked, so empty input still reaches OkClicked.
        string value = barcodeView.BarcodeText;
        action.OkClicked(value);
    }
}
