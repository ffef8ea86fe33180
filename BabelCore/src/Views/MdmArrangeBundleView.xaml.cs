/*
 * A page that passes OK button clicks and accepted barcodes to the same action object, which is
 * also its binding context. Both paths call OkClicked: the button passes an empty string and the
 * barcode command passes the text of barcodeView.
 */
using Autofac;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;
using System.Windows.Input;

namespace Vallalor.Babel.Views;

public partial class MdmArrangeBundleView : ABaseContentPage
{    
    private MdmArrangeBundleAction action;

    [Inject]
    public MdmArrangeBundleView(MdmArrangeBundleAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        // Set before InitializeComponent, so the command exists while the XAML loads.
        AcceptBarcodeCommand = new Command(OnAcceptBarcode);   

        InitializeComponent();

        BindingContext = action;
        this.action = action;        
    }
  
    private void OnOkClicked(object sender, EventArgs e)
    {
        // The button has no barcode, so it passes an empty string.
        action.OkClicked(string.Empty);
    }

    public ICommand AcceptBarcodeCommand { get; }

    private void OnAcceptBarcode()
    {
        // The text is read when the command runs.
        var barcode = barcodeView.BarcodeText;
        action.OkClicked(barcode);
    }
    
}
