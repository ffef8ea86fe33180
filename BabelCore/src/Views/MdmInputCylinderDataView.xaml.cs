/*
 * Page for entering cylinder data. The page binds to the action, and the customer search and OK
 * buttons each call the action without reading any field from the page.
 */
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class MdmInputCylinderDataView : ABaseContentPage
{
    private readonly MdmInputCylinderDataAction action;

    [Inject]
    public MdmInputCylinderDataView(MdmInputCylinderDataAction action,
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        BindingContext = action;
        this.action = action;
    }

    private void OnSearchCustomerClicked(object sender, EventArgs e)
    {
        // Customer search is left entirely to the action; the page changes no field itself.
        action.SearchCustomerClicked();
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        action.OkClicked();
    }
}
