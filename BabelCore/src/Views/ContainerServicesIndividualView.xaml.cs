/*
 * Code-behind for a page whose bindings and user actions all go to one
 * ContainerServicesIndividualAction, supplied by injection and also passed to the base page.
 * Accepting a barcode reads the text from barcodeView and hands it to the action's OkClicked,
 * while the select-all, delete and complete click handlers each call the matching action method.
 */
using System.Windows.Input;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class ContainerServicesIndividualView : ABaseContentPage
{
    private readonly ContainerServicesIndividualAction _action;

    [Inject]
    public ContainerServicesIndividualView(
        ContainerServicesIndividualAction action,
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator) :
        base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        AcceptBarcodeCommand = new Command(OnAcceptBarcode);
        // XAML bindings without their own source resolve against the action, not this page.
        BindingContext = action;
        _action = action;

        InitializeComponent();
    }

    public ICommand AcceptBarcodeCommand { get; }

    private void OnAcceptBarcode()
    {
        // The text is read when the command runs and passed on unchanged, even if empty.
        string barcode = barcodeView.BarcodeText;
        _action.OkClicked(barcode);
    }

    private void OnSelectAllClicked(object sender, EventArgs e)
    {
        _action?.CheckAllButtonClicked();
    }

    private void OnDeleteClicked(object sender, EventArgs e)
    {
        _action?.DeleteClicked();
    }

    private void OnCompleteClicked(object sender, EventArgs e)
    {
        _action?.CompleteClicked();
    }
}
