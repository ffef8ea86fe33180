/*
 * Code-behind for a page that passes its action to the base page with keyboard and event services,
 * binds its XAML to that action, and forwards the OK click to it.
 */
using Vallalor.Babel.Util;
using BabelGlobalInterface.Interface;
using PellaLix.Action;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class TollEnterVendorEvaluationView : ABaseContentPage
{
    private TollEnterVendorEvaluationAction action;

    [Inject]
    public TollEnterVendorEvaluationView(TollEnterVendorEvaluationAction action,
                                         IKeyboardHelper keyboardHelper,
                                         IKeyListener keyListener,
                                         IKeyboardFocusPolicyProvider keyboardPolicyProvider,
                                         IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        // Set after InitializeComponent, so the bindings built from the XAML resolve against the
        // action.
        BindingContext = action;
        this.action = action;
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        // The page keeps no state of its own, so the action decides what OK does.
        action.OkClicked();
    }
}
