/*
 * Sends barcode entry and the Resolve and Finish clicks to the injected pallet scan cylinders
 * action, which is also the page's binding context. Tapping a product group flips its expanded
 * state and sets each detail row's visibility to match. Rows marked as initially visible stay
 * shown when the group collapses.
 */
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Prism.Events;
using System.Windows.Input;

namespace Vallalor.Babel.Views;

public partial class PalletScanCylindersView : ABaseContentPage
{
	private readonly PellaLix.Action.PalletScanCylindersAction action;

    #region Constructors

    public PalletScanCylindersView(PellaLix.Action.PalletScanCylindersAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        AcceptBarcodeCommand = new Command(OnAcceptBarcode);

        InitializeComponent();
        this.BindingContext = action;
        this.action = action;

        // A null group is ignored. Otherwise each detail row follows the group's new expanded
        // state.
        FrameTappedCommand = new Command<ProductList>(group =>
        {
            if (group != null)
            {
                group.IsExpanded = !group.IsExpanded;

                foreach (var detail in group.Details)
                {
                    ToggleDetailVisibility(detail, group.IsExpanded);
                }
            }
        });
    }
    #endregion Constructors

    #region Properties
    public ICommand AcceptBarcodeCommand { get; }
    #endregion Properties

    #region methodes
    private void OnAcceptBarcode()
    {
        // The text in barcodeView goes unchanged to OkClicked, with no checks here.
        var barcode = barcodeView.BarcodeText;
        action.OkClicked(barcode);
    }

    
    private void ToggleDetailVisibility(ToggleHeader detail, bool IsExpanded)
    {
        if (detail != null)
        {
            // For example, when a group collapses, a row whose InitialVisibility is true stays
            // visible and a row whose InitialVisibility is false is hidden.
            detail.IsVisible = IsExpanded || detail.InitialVisibility;
        }
    }
    #endregion methods
    public ICommand FrameTappedCommand { get; }

    private void OnResolveClicked(object sender, EventArgs e)
    {
        action.ResolveClicked();
    }

    private void OnFinishClicked(object sender, EventArgs e)
    {
        action.FinishClicked();
    }
}
