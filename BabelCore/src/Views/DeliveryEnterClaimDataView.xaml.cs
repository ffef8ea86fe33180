/*
 * Code-behind for a page that hands the injected action the document number typed into a text
 * field when OK is clicked; that action is also the page's binding context.
 */
using Autofac;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;
namespace Vallalor.Babel.Views;

using PellaLix.Action;


public partial class DeliveryEnterClaimDataView : ABaseContentPage
{
    private readonly DeliveryEnterClaimDataAction action;
    
    [Inject]
    public DeliveryEnterClaimDataView(DeliveryEnterClaimDataAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base (action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        // XAML bindings on this page resolve against the action.
        BindingContext = action;
        this.action = action;
    }

    private void OnOkClicked(object? sender, EventArgs e)
    {
        // A null Text becomes an empty string, so OkClicked never receives null.
        var documentNumber = documentNumberValue.Text ==  null ? string.Empty : documentNumberValue.Text;
        action.OkClicked(documentNumber);
    }
}
