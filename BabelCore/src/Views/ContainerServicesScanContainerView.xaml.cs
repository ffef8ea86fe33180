using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Layouts;
using Prism.Events;
using System.ComponentModel;
using System.Windows.Input;

namespace Vallalor.Babel.Views;

/// <summary>
/// Container Services Scan Container View.
/// Uses the Z_Barcode control for barcode input.
/// Shows the list of scanned containers as key/value entries.
/// </summary>
public partial class ContainerServicesScanContainerView : ABaseContentPage
{
    private ContainerServicesScanContainerAction action;

    [InjectAttribute]
    public ContainerServicesScanContainerView(ContainerServicesScanContainerAction action, IKeyboardHelper keyboardHelper,
        IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        // The command must exist before InitializeComponent, because the XAML binds
        // BarcodeOkCommand to this property through x:Reference and the property has no change
        // notification, so a null read then would stay null.
        AcceptBarcodeCommand = new Command(OnAcceptBarcode);
        InitializeComponent();

        // The action serves as both view model for all bindings and handler for user events.
        BindingContext = action;
        this.action = action;
    }

    /// <summary>
    /// Command bound to the Z_Barcode.BarcodeOkCommand property.
    /// Passes the current barcode text to the action.
    /// </summary>
    public ICommand AcceptBarcodeCommand { get; }

    private void OnAcceptBarcode()
    {
        // The text is read from the control at accept time, not from the bound ScannedBarcode, so
        // the value passed is what the control currently holds.
        string barcode = barcodeView.BarcodeText;
        action.OkClicked(barcode);
    }

    private void OnCompleteClicked(object? sender, EventArgs e)
    {
        action?.CompleteClicked();
    }
}
