/*
 * Page whose data context is a SortPalletisingAction, and whose accept command hands the text from
 * its barcode view to that action's OkClicked.
 */
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;
using System.Windows.Input;

namespace Vallalor.Babel.Views;

using PellaLix.Action;

public partial class SortPalletisingView : ABaseContentPage
{
	private SortPalletisingAction _action;
    
    [Inject]
	public SortPalletisingView(
		SortPalletisingAction action, 
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
	{
        // Assigned before InitializeComponent, so the command already exists while the XAML loads.
        AcceptBarcodeCommand = new Command(OnAcceptBarcode);

        InitializeComponent();
        BindingContext = action;
        _action = action;
    }
	
    public ICommand AcceptBarcodeCommand { get; }

    private void OnAcceptBarcode()
    {
        // Reads the barcode text at the moment the command runs.
        _action.OkClicked(barcodeView.BarcodeText);
    }
}
