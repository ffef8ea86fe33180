/*
 * A page that uses the injected action as its binding context and keeps it in a field, so that
 * pressing OK hands the barcode field's current text to the action's ContinueClicked.
 */
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;
using System.Diagnostics.CodeAnalysis;

namespace Vallalor.Babel.Views;

public partial class MdmChangeBarcodeView : ABaseContentPage
{
    private MdmChangeBarcodeAction action;

    [Inject]
    public MdmChangeBarcodeView(MdmChangeBarcodeAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        BindingContext = action;
        this.action = action;
    }

    private void OnOKClicked(object sender, EventArgs e)
    {
        // The text is passed on as it is, with no trimming or check here for an empty or null
        // value.
        String barcode = barcodeValue.Text;
        action.ContinueClicked(barcode);
    }
}
