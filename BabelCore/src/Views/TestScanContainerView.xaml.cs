/*
 * A page that passes user input to an injected action object, which is also its binding context.
 * The complete click calls the action directly, while the accept command reads the barcode view's
 * text and hands it to the action's OK handler.
 */
using System;
using Vallalor.Babel.Util;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using System.Windows.Input;
using PellaLix.Action;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class TestScanContainerView : ABaseContentPage
{
    private readonly TestScanContainerAction action;

    [Inject]
    public TestScanContainerView(
        TestScanContainerAction action,
        BabelGlobalInterface.Interface.IKeyboardHelper keyboardHelper,
        BabelGlobalInterface.Interface.IKeyListener keyListener,
        BabelGlobalInterface.Interface.IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        // The property is get-only and raises no change notification, so it is set before
        // InitializeComponent in case markup binds to it while loading.
        AcceptBarcodeCommand = new Command(OnAcceptBarcode);

        InitializeComponent();
        BindingContext = action;
        this.action = action;
    }

    private void OnCompleteClicked(object sender, EventArgs e)
    {
        action.CompleteClicked();
    }

    public ICommand AcceptBarcodeCommand { get; }

    private void OnAcceptBarcode()
    {
        // The text is passed on as it is, with no check here for empty or null.
        var barcode = barcodeView.BarcodeText;
        action.OkClicked(barcode);
    }
}
